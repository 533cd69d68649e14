/*
 * Stages the tutorial level's scripted scenery. Start hides landscape pieces and blocks, then
 * iSequenceStart reveals the first pieces and gives movement back. The public Start* methods
 * launch the later reveal and camera coroutines, which are started by their string names.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Puz1_Events : MonoBehaviour {
	
	public Transform player;
	public Transform playerPoint;
	private Animator anim;

	public GameObject control;
	private BlockControl controlScript;
	public Transform mainCamera;
	/// <summary>
	/// Read at indices 0 to 3, so at least four points must be assigned.
	/// </summary>
	public Transform[] cameraPoints = new Transform[2]; 

	public Transform Landscape1A;
	public Transform Landscape1B;
	public Transform Landscape1C;
	public Transform Landscape1D;
	public Transform Landscape2;
	public Transform Landscape3;

	private bool alreadySequenced = false;
	
	public Transform[] blocks = new Transform[4];
	/// <summary>
	/// Entry i gives blocks[i] its landing position and its y rotation, so this list needs at least
	/// blocks.Length entries.
	/// </summary>
	public List<Transform> blockPoints = new List<Transform>();

	public bool forPublish = true;

	void Awake()
	{
		controlScript = control.GetComponent<BlockControl>();
	}

	// Use this for initialization
	void Start () 
	{
		if (forPublish)
		{
			controlScript.canMove = false;

			// Zero-time tweens drop these pieces 100 units at once; the reveal coroutines add the
			// same 100 back, which restores the authored layout.
			iTween.MoveAdd(Landscape1B.gameObject, iTween.Hash("y", -100f, "time", 0));
			iTween.MoveAdd(Landscape1C.gameObject, iTween.Hash("y", -100f, "time", 0));
			iTween.MoveAdd(Landscape1D.gameObject, iTween.Hash("y", -100f, "time", 0));
			iTween.MoveAdd(Landscape2.gameObject, iTween.Hash("y", -100f, "time", 0));
			iTween.MoveAdd(Landscape3.gameObject, iTween.Hash("y", -100f, "time", 0));

			anim = player.GetComponent<Animator>();
			for(int i = 0; i < blocks.Length; i++)
			{
				// Blocks wait 100 units up, already turned to their target y angle, so the later
				// MoveTo only has to bring them down.
				blocks[i].position = new Vector3(0.0f, 100.0f, 0.0f);
				iTween.RotateTo(blocks[i].gameObject, iTween.Hash("y", blockPoints[i].localEulerAngles.y, "time", 0, "islocal", true));
			}
			iTween.MoveTo(mainCamera.gameObject, iTween.Hash("position", cameraPoints[0], "time", 0));
			iTween.LookTo(player.gameObject, iTween.Hash("looktarget", playerPoint, "time", 0, "axis", "y"));

			StartCoroutine("iSequenceStart");
		}
	}

	public IEnumerator iSequenceStart()
	{
		// The camera glides to point 1 from 8 s. Pieces B, C and D start rising at 14, 14.5 and 15
		// s, each over 3 s, and movement is re-enabled at 17 s.
		yield return new WaitForSeconds(8f);
		iTween.MoveTo(mainCamera.gameObject, iTween.Hash("position", cameraPoints[1], "time", 10.0f, "easetype", "easeOutQuad"));

		yield return new WaitForSeconds(6f);
		iTween.MoveAdd(Landscape1B.gameObject, iTween.Hash("y", 100f, "time", 3));

		yield return new WaitForSeconds(0.5f);
		iTween.MoveAdd(Landscape1C.gameObject, iTween.Hash("y", 100f, "time", 3));

		yield return new WaitForSeconds(0.5f);
		iTween.MoveAdd(Landscape1D.gameObject, iTween.Hash("y", 100f, "time", 3));

		yield return new WaitForSeconds(2f);
		controlScript.canMove = true;
	}

	public void StartSequence1()
	{
		// iSequence1 sets the flag before its first wait, so only the first call runs it.
		if (!alreadySequenced)
		{
			StartCoroutine("iSequence1");
		}
	}

	public void StartSequence2()
	{
		StartCoroutine("iSequence2");
	}

	public void StartSequence2Camera()
	{
		StartCoroutine("iSequence2Camera");
	}

	public void StartFinalCamera()
	{
		iTween.MoveTo(mainCamera.gameObject, iTween.Hash("position", cameraPoints[3], "time", 10.0f, "easetype", "easeInOutQuad"));
		// Zooms the orthographic size from 15 to 10 over the same 10 s as the move, applied
		// through SetCameraOrtho.
		iTween.ValueTo(mainCamera.gameObject, iTween.Hash("from", 15.0f, "to", 10.0f, "time", 10.0f, "easetype", "easeInOutQuad", "onupdate", "SetCameraOrtho", "onupdatetarget", this.gameObject));
	}

	void SetCameraOrtho(float orthoSize)
	{
		Camera.main.orthographicSize = orthoSize;
	}

	public IEnumerator iSequence1()
	{
		alreadySequenced = true;
		yield return new WaitForSeconds(1f);

		// Brings blocks 0 to 2 in one after another, 0.5 s apart, each landing in 1 s.
		for(int i = 0; i < 3; i++)
		{
			iTween.MoveTo(blocks[i].gameObject, iTween.Hash("position", blockPoints[i], "time", 1));
			yield return new WaitForSeconds(0.5f);
		}
	}

	public IEnumerator iSequence2()
	{
		yield return new WaitForSeconds(1f);

		iTween.MoveAdd(Landscape3.gameObject, iTween.Hash("y", 100f, "time", 3));

		yield return new WaitForSeconds(2f);
		iTween.MoveAdd(Landscape2.gameObject, iTween.Hash("y", 100f, "time", 3));

		yield return new WaitForSeconds(4f);

		// The remaining blocks from index 3 land the same way, taking 2 s each, after both
		// landscapes have started rising.
		for(int i = 3; i < blocks.Length; i++)
		{
			iTween.MoveTo(blocks[i].gameObject, iTween.Hash("position", blockPoints[i], "time", 2));
			yield return new WaitForSeconds(0.5f);
		}
	}


	public IEnumerator iSequence2Camera()
	{
		yield return new WaitForSeconds(2f);
		iTween.MoveTo(mainCamera.gameObject, iTween.Hash("position", cameraPoints[2], "time", 8.0f, "easetype", "easeOutQuad"));
	}
}
