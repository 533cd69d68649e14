/*
 * Counts colliders tagged Blocks/Block_Top inside this trigger and lists them in colBlocks.
 * Puz7_Switch turns a platform only when counter is exactly 2.
 */
using UnityEngine;

public class Puz7_rot_col : MonoBehaviour {

	public bool rotColliding;

	public int counter;

	public System.Collections.Generic.List<GameObject> colBlocks = new System.Collections.Generic.List<GameObject>(); 

	void OnTriggerEnter(Collider col)
	{
		if (col.tag == "Blocks/Block_Top" )
		{
			colBlocks.Add(col.gameObject);
			counter += 1;
			rotColliding = true;
		}
	}
	void OnTriggerStay(Collider col)
	{
		if (col.tag == "Blocks/Block_Top")
		{
			rotColliding = true;
		}

		
	}

	void OnTriggerExit(Collider col)
	{
		if (col.tag == "Blocks/Block_Top" )
		{
			counter -= 1;
			colBlocks.Remove(col.gameObject);
			// One exit clears the flag, but OnTriggerStay restores it for blocks still inside.
			rotColliding = false;
		}
		
	}

}
