/*
 * At Start, BlockControl is always cached. When forPublish is set, every block is lifted to 100
 * units above the origin, turned to its matching point's local yaw, and the player is turned
 * toward playerPoint around y. Ten seconds later iSequence locks dragging, fires the player's
 * Idle1 trigger, drops the six blocks onto their points in turn, and then unlocks dragging.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Puz3_Events : MonoBehaviour {
	public Transform player;
	public Transform[] blocks = new Transform[6];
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
		// This is cached outside the forPublish check, so blockScript is set even when the intro
		// is skipped.
		blockScript = blockControl.GetComponent<BlockControl>();

		if(forPublish)
		{
			anim = player.GetComponent<Animator>();
			for(int i=0;i<blocks.Length;i++)
			{
				blocks[i].position = new Vector3(0,100,0);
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

		// anim is only assigned on the forPublish path, and that is also the only path that starts
		// this coroutine.
		anim.SetTrigger("Idle1");
		for(int i=0;i<blocks.Length;i++)
		{

			iTween.MoveTo(blocks[i].gameObject, iTween.Hash("position", blockPoints[i], "time", 1));
			// With six blocks spaced 0.5 s apart, the loop ends at 3.0 s, the last block lands at
			// 3.5 s, and dragging returns at 4.0 s.
			yield return new WaitForSeconds(.5f);
		}

		yield return new WaitForSeconds(1);
		blockScript.canDrag = true;
	}
}
