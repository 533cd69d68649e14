/*
 * Counts the blocks tagged Blocks/Block that overlap this trigger, ignoring Block4 and Block6 by
 * name. rotColliding turns true on a counted entry and turns false only on an exit that leaves
 * counter at 0.
 */
using UnityEngine;

public class Puz4_rot_col : MonoBehaviour {
	
	public bool rotColliding;
	public int counter;
	
	void OnTriggerEnter (Collider col) {
		
		if (col.tag == "Blocks/Block")
		{
			if (col.transform.gameObject.name != "Block4" && col.transform.gameObject.name != "Block6")
			{
				counter++;
				rotColliding = true;
			}
		}
	}
	
	void OnTriggerExit (Collider col) {
		if (col.tag == "Blocks/Block")
		{
			if (col.transform.gameObject.name != "Block4" && col.transform.gameObject.name != "Block6")
			{
				counter--;
			}

			// This check runs on every Blocks/Block exit, including Block4 and Block6, which never
			// change counter.
			if(counter == 0)
			{
				rotColliding = false;
			}
		}
	}	
}
