/*
 * At Start, BlockControl is always cached. When forPublish is set, every block is lifted to 300
 * units above the origin, turned to its point's world yaw, and the player is turned toward
 * playerPoint around y. Ten seconds later iSequence locks dragging, fires Idle1, pauses for a
 * second, drops the six blocks in turn, and then unlocks dragging.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Puz6_Events : MonoBehaviour {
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
		blockScript = blockControl.GetComponent<BlockControl>();

		if(forPublish)
		{
			anim = player.GetComponent<Animator>();	
			for(int i=0;i<blocks.Length;i++)
			{
				blocks[i].position = new Vector3(0,300,0);
				// Unlike the local yaw used with islocal, this reads the point's world yaw and
				// applies it without islocal.
				iTween.RotateTo(blocks[i].gameObject, iTween.Hash("y", blockPoints[i].eulerAngles.y, "time",0));
			}
			
			iTween.LookTo(player.gameObject, iTween.Hash("looktarget", new Vector3(playerPoint.position.x, player.position.y, playerPoint.position.z), "time", 0, "axis", "y"));
			StartCoroutine(iSequence(10));
		}
	}
	
	IEnumerator iSequence(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		blockScript.canDrag = false;

		anim.SetTrigger("Idle1");
		// The 1 s pause comes before any block moves. Dragging therefore stays locked for 1 + 3.0
		// + 1 = 5 s in all, and the last block lands 4.5 s after the lock.
		yield return new WaitForSeconds(1);
		for(int i=0;i<blocks.Length;i++)
		{
			iTween.MoveTo(blocks[i].gameObject, iTween.Hash("position", blockPoints[i], "time", 1));
			yield return new WaitForSeconds(0.5f);
		}

		yield return new WaitForSeconds(1);
		blockScript.canDrag = true;
	}
}
