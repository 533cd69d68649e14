/*
 * Plays a puzzle intro. At Start the blocks are parked at height 300 and turned to their points'
 * yaw, and the player is turned toward playerPoint. Eight seconds later the blocks fly to their
 * points 0.5 s apart while dragging is off.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Puz8_Events : MonoBehaviour {

	public Transform player, blockControl;
	BlockControl blockScript;
	public Transform playerPoint;
	public Transform mainCamera;
	Animator anim;

	public Transform [] cameraPoints = new Transform[2];
	public Transform [] blocks = new Transform[6];

	public List <Transform> blockPoints = new List<Transform> ();

	public bool forPublish = true;

	// Use this for initialization
	void Start ()
	{
		blockScript = blockControl.GetComponent<BlockControl> ();

		if (forPublish == true)
		{
			anim = player.GetComponent<Animator> ();

			for (int i = 0; i < blocks.Length; i++)
			{
				blocks [i].position = new Vector3 (0, 300, 0);
			}
			// Rotation and movement loop over blockPoints.Count while hiding loops over
			// blocks.Length, so blockPoints must not outnumber blocks. Blocks without a point stay
			// at height 300.
			for (int i = 0; i < blockPoints.Count; i++)
			{
				iTween.RotateTo (blocks[i].gameObject, iTween.Hash (
					"y", blockPoints[i].eulerAngles.y, "time", 0));
			}
			iTween.LookTo (player.gameObject, iTween.Hash (
				"looktarget", new Vector3 (playerPoint.position.x, player.position.y, playerPoint.position.z), 
				"time", 0, 
				"axis", "y"));
			StartCoroutine (iSequence (8));

		}



	}


	//Sequence
	IEnumerator iSequence (float waitTime)
	{
		yield return new WaitForSeconds (waitTime);
		blockScript.canDrag = false;
		anim.SetTrigger ("Idle1");
		for (int i = 0; i < blockPoints.Count; i++)
		{
			iTween.MoveTo (blocks [i].gameObject, iTween.Hash (
				"position", blockPoints [i], "time", 1));
			// With n points, dragging returns 0.5n + 1 s after the first move, for example 4 s for
			// six. The last move ends at 3.5 s.
			yield return new WaitForSeconds (0.5f);
		}

		yield return new WaitForSeconds (1);
		blockScript.canDrag = true;
	}

}
