/*
 * At Start, when forPublish is set, BlockControl is cached, every block is parked 150 units above
 * the origin and turned to its matching point's local yaw, and the player is turned toward
 * playerPoint around y. Ten seconds later iSequence locks dragging, drops the blocks onto their
 * points in quick succession, and then unlocks dragging.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Puz5_Events : MonoBehaviour {
	public Transform player;
	public Transform[] blocks = new Transform[4];
	public Transform blockControl;
	private BlockControl blockScript;
	public Transform playerPoint;
	public Transform mainCamera;
	public Transform[] cameraPoints = new Transform[2];
	public List<Transform> blockPoints = new List<Transform>();
	private Animator anim;
	public bool forPublish = true;

	
	// Use this for initialization
	void Start () {
		if(forPublish)
		{
			// blockScript is only set here, and this same branch is the only one that starts
			// iSequence.
			blockScript = blockControl.GetComponent<BlockControl>();
			anim = player.GetComponent<Animator>();

			for(int i=0;i<blocks.Length;i++)
			{
				blocks[i].position = new Vector3(0,150,0);
				iTween.RotateTo(blocks[i].gameObject, iTween.Hash("y", blockPoints[i].localEulerAngles.y, "time",0, "islocal", true));
			}

			iTween.LookTo(player.gameObject, iTween.Hash("looktarget", new Vector3(playerPoint.position.x, player.position.y, playerPoint.position.z), "time", 0, "axis", "y"));

			StartCoroutine(iSequence(10));
		}
	}
	
	IEnumerator iSequence(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		blockScript.canDrag = false;
		for(int i=0;i<blocks.Length;i++)
		{

			iTween.MoveTo(blocks[i].gameObject, iTween.Hash("position", blockPoints[i], "time", 1));
			// With four blocks spaced 0.35 s apart, the loop ends at 1.4 s, the last block lands
			// at 2.05 s, and dragging returns at 2.4 s.
			yield return new WaitForSeconds(0.35f);
		}

		yield return new WaitForSeconds(1);
		blockScript.canDrag = true;
	}
}
