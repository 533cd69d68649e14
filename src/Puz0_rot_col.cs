/*
 * Tracks Block_Top-tagged triggers overlapping this collider: colBlocks and counter grow on entry
 * and shrink on exit. rotColliding turns false on any exit, and OnTriggerStay sets it true again
 * while another block remains.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class Puz0_rot_col : MonoBehaviour {
	
	public bool rotColliding = false;
	public int counter = 0;
	public List<GameObject> colBlocks = new List<GameObject>();

	void OnTriggerEnter(Collider col)
	{
		if (col.tag == "Blocks/Block_Top")
		{
			colBlocks.Add(col.gameObject);
			counter++;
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
		if (col.tag == "Blocks/Block_Top")
		{
			counter--;
			
			colBlocks.Remove(col.gameObject);


			rotColliding = false;
		}
	}
}
