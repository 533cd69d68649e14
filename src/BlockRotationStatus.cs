/*
 * Tracks whether this object's trigger currently overlaps a top or bottom rotation zone,
 * identified by the other collider's tag, and exposes the result in isAtTop and isAtBtm for other
 * scripts.
 */
using UnityEngine;

public class BlockRotationStatus : MonoBehaviour {

    public bool isAtTop;
    public bool isAtBtm;

	void Start () {
	
	}


    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Rotate_Top")
        {
            isAtTop = true;
        }

        if (other.gameObject.tag == "Rotate_Btm")
        {
            isAtBtm = true;
        }
    }

    /// <summary>
    /// Re-asserts the flags on every physics step while the overlap lasts.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
        if (other.gameObject.tag == "Rotate_Top")
        {
            isAtTop = true;
        }

        if (other.gameObject.tag == "Rotate_Btm")
        {
            isAtBtm = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Rotate_Top")
        {
            isAtTop = false;
        }

        if (other.gameObject.tag == "Rotate_Btm")
        {
            isAtBtm = false;
        }
    }
}
