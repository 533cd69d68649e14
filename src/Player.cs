/*
 * Reacts to the player's triggers: sets the BlockControl's climbing flag while inside a climb
 * zone, and records the parent of any block top it stays inside.
 */
using UnityEngine;

public class Player : MonoBehaviour {

    public Transform control;
    BlockControl controlScript;

    public Transform playerParent;

	void Start () {
        controlScript = control.GetComponent<BlockControl>();
	}

    void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.tag == "Climb")
            controlScript.climbing = true;
    }

    void OnTriggerStay(Collider other)
    {
        if (other.gameObject.tag == "Blocks/Block_Top")
            playerParent = other.gameObject.transform.parent;
    }

    void OnTriggerExit(Collider other)
    {
        if(other.gameObject.tag == "Climb")
            controlScript.climbing = false;
    }
}
