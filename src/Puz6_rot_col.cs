/*
 * Keeps a count and a list of the colliders tagged Blocks/Block currently inside this trigger,
 * adding them on enter and removing them on exit.
 */
using UnityEngine;

public class Puz6_rot_col : MonoBehaviour {

	public bool rotColliding;

	public int counter;

	public System.Collections.Generic.List<GameObject> colBlocks = new System.Collections.Generic.List<GameObject>(); 

	void OnTriggerEnter(Collider col)
	{
		if (col.tag == "Blocks/Block" )
		{
			colBlocks.Add(col.gameObject);
			counter += 1;
			rotColliding = true;
		}

	}
	void OnTriggerStay(Collider col)
	{
		if (col.tag == "Blocks/Block")
		{
			rotColliding = true;
		}


	}

	void OnTriggerExit(Collider col)
	{
		if (col.tag == "Blocks/Block" )
		{
			counter -= 1;

			colBlocks.Remove (col.gameObject);

			// Any exit clears the flag even if blocks remain, but OnTriggerStay sets it again on
			// the next physics step for each block still inside.
			rotColliding = false;
		}

	}

}
