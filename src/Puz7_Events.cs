/*
 * Plays a puzzle intro. At Start the blocks are parked at height 300 and turned to their target
 * yaw, and the player is turned toward playerPoint. After 10 seconds the blocks fly in one by one
 * while dragging is off. blocks and blockPoints pair by index, so blockPoints needs at least
 * blocks.Length entries.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Puz7_Events : MonoBehaviour {

	public Transform player, blockControl;
	BlockControl blockScript;
	public Transform playerPoint;
	Animator anim;

	public Transform [] blocks = new Transform[6];

	public List <Transform> blockPoints = new List<Transform> ();

	public bool forPublish = true;

	// Use this for initialization
	void Start ()
	{
		blockScript = blockControl.GetComponent<BlockControl> ();

		// With forPublish false nothing is hidden or moved, and anim stays unset.
		if (forPublish == true)
		{
			anim = player.GetComponent<Animator> ();

			for (int i = 0; i < blocks.Length; i++)
			{
				blocks [i].position = new Vector3 (0, 300, 0);
				iTween.RotateTo (blocks [i].gameObject, iTween.Hash (
					"y", blockPoints [i].eulerAngles.y, "time", 0));
			}

			iTween.LookTo (player.gameObject, iTween.Hash (
				"looktarget", new Vector3 (playerPoint.position.x, player.position.y, playerPoint.position.z), 
				"time", 0, 
				"axis", "y"));
			StartCoroutine (iSequence (10));
		}



	}


	//Sequence
	IEnumerator iSequence (float waitTime)
	{
		yield return new WaitForSeconds (waitTime);

		blockScript.canDrag = false;
		anim.SetTrigger ("Idle1");
		yield return new WaitForSeconds (1);

		for (int i = 0; i < blocks.Length; i++)
		{
			iTween.MoveTo (blocks [i].gameObject, iTween.Hash (
				"position", blockPoints [i], "time", 1));
			// Moves start 0.5 s apart and last 1 s. With six blocks the last one lands 3.5 s after
			// the first starts, and dragging returns at 4 s.
			yield return new WaitForSeconds (0.5f);
		}

		yield return new WaitForSeconds (1);
		blockScript.canDrag = true;
	}

}
