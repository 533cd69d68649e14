/*
 * Lowers one of two floor switches while this object's trigger is inside it. When that switch's
 * rotation helper reports a counter of exactly 2, the platform above the switch turns 90 degrees
 * and carries the player and at most one matched block with it. OnTriggerEnter presses the switch,
 * parents the player and any block at the pivot to the platform, then starts iSwitch1 or iSwitch2.
 * OnTriggerExit raises the switch and unparents the player. Start must run before any trigger,
 * because it filters the points that Awake gathered; the rotRight toggle and blockRotPlaceholder
 * are shared by both switches.
 */
using UnityEngine;
using System.Collections;

public class Puz6_Switch : MonoBehaviour 
{
	Transform switch1;
	Transform switch2;
	private Transform player;

	private bool hitSwitch1, hitSwitch2;

	public Transform fPointRot1, fPointRot2;

	public GameObject rotColHelp1, rotColHelp2;

	GameObject[] fPointArray;

	public Transform control;
	private BlockControl controlScript;
	private BlockStatus blockStatus;
	private Puz0_rot_col rot_col_Status1, rot_col_Status2;
	private Transform blockRotPlaceholder;

	private Animator anim;

	/// <summary>
	/// Platform yaw angles captured in Start. Every turn targets an absolute angle relative to
	/// these, so repeated presses cannot add up drift.
	/// </summary>
	private float initialRot1, initialRot2;
	private float adjRot;
	/// <summary>
	/// One toggle shared by both coroutines, so a press on one switch decides which angle the next
	/// press on the other switch picks.
	/// </summary>
	private bool rotRight;

	private AudioSource[] audioS;
	private AudioSource audioEffects;
	public AudioClip aEffectButton1, aEffectButton2;

	public GameObject soundManager;

	System.Collections.Generic.List<Transform> blockfPoints = new System.Collections.Generic.List<Transform>();

	void Awake()
	{
		switch1 = GameObject.FindGameObjectWithTag("Puz0/Switch1").transform;
		switch2 = GameObject.FindGameObjectWithTag("Puz0/Switch2").transform;

		player = GameObject.FindGameObjectWithTag("Player").transform.parent;

		fPointArray = GameObject.FindGameObjectsWithTag("fPoint");
	}

	void Start()
	{
		audioS = soundManager.GetComponents<AudioSource>();
		// Effects play on the second AudioSource of the sound manager, so it needs at least two.
		audioEffects = audioS[1];

		initialRot1 = switch1.eulerAngles.y;
		initialRot2 = switch2.eulerAngles.y;

		//Block Detection
		for (int x=0; x<fPointArray.Length; x++)
		{
			if (fPointArray[x].transform.parent.tag == "Blocks/Block")
			{
				blockfPoints.Add(fPointArray[x].transform);
			}
		}

		controlScript = control.GetComponent<BlockControl>();
		rot_col_Status1 = rotColHelp1.GetComponent<Puz0_rot_col>();
		rot_col_Status2 = rotColHelp2.GetComponent<Puz0_rot_col>();
		player = GameObject.FindWithTag("Player").transform.parent;
		anim = player.GetComponent<Animator>();
	}

	void OnTriggerEnter(Collider col)
	{

		if (col.tag == "Puz0/Switch1" && hitSwitch1 == false)
		{
			iTween.MoveAdd(switch1.gameObject, iTween.Hash(
				"y", -0.25f, "time", 0.5f));
			hitSwitch1 = true;

			// The player is parented before the counter check, so they ride the platform even when
			// it does not turn, until OnTriggerExit unparents them.
			player.SetParent(switch1.parent);
			blockRotPlaceholder = null;

			// Picks the first block point within 0.1 units of the pivot point whose name differs
			// from the pivot's, and parents that point's block to the platform so it turns along.
			for (int i=0; i<blockfPoints.Count; i++)
			{
				if (Vector3.Distance(blockfPoints[i].position, fPointRot1.position) < 0.1f)
				{
					if (blockfPoints[i].name != fPointRot1.name)
					{
						blockfPoints[i].parent.SetParent(switch1.parent);
						blockRotPlaceholder = blockfPoints[i].parent;
						break;
					}
				}
			}
			// Only an exact count of 2 turns the platform; 0, 1 or 3 plays the other sound and
			// skips the turn.
			if (rot_col_Status1.counter == 2)
			{
				audioEffects.PlayOneShot(aEffectButton1, 0.6f);
				StartCoroutine ("iSwitch1");
			}
			else
			{
				audioEffects.PlayOneShot(aEffectButton2, 0.6f);
				// The platform stays still, so the block on its pivot is let go at once.
				if (blockRotPlaceholder != null)
					blockRotPlaceholder.SetParent(null);
			}
		}

		if (col.tag == "Puz0/Switch2" && hitSwitch2 == false)
		{
			iTween.MoveAdd(switch2.gameObject, iTween.Hash(
				"y", -0.25f, "time", 0.5f));
			hitSwitch2 = true;

			player.SetParent(switch2.parent);
			blockRotPlaceholder = null;

			for (int i=0; i<blockfPoints.Count; i++)
			{
				if (Vector3.Distance(blockfPoints[i].position, fPointRot2.position) < 0.1f)
				{
					if (blockfPoints[i].name != fPointRot2.name)
					{
						blockfPoints[i].parent.SetParent(switch2.parent);
						blockRotPlaceholder = blockfPoints[i].parent;
						break;
					}
				}
			}
			if (rot_col_Status2.counter == 2)
			{
				audioEffects.PlayOneShot(aEffectButton1, 0.6f);
				StartCoroutine ("iSwitch2");
			}
			else
			{
				audioEffects.PlayOneShot(aEffectButton2, 0.6f);
				// The platform stays still, so the block on its pivot is let go at once.
				if (blockRotPlaceholder != null)
					blockRotPlaceholder.SetParent(null);
			}
		}
	}

	void OnTriggerExit(Collider col)
	{
		if (col.tag == "Puz0/Switch1" && hitSwitch1 == true)
		{
			iTween.MoveAdd(switch1.gameObject, iTween.Hash(
				"y", 0.25f, "time", 0.5f));
			hitSwitch1 = false;

			player.SetParent(null);
		}

		if (col.tag == "Puz0/Switch2" && hitSwitch2 == true)
		{
			iTween.MoveAdd(switch2.gameObject, iTween.Hash(
				"y", 0.25f, "time", 0.5f));
			hitSwitch2 = false;

			player.SetParent(null);
		}
	}

	IEnumerator iSwitch1()
	{
		yield return new WaitForSeconds(0);

		anim.SetTrigger("Idle1");

		controlScript.canMove = false;
		controlScript.canDrag = false;

		if (controlScript.block2Rotate != null)
		{
			// Kinematic keeps physics from moving the dragged block while the platform turns.
			controlScript.block2Rotate.GetComponent<Rigidbody>().isKinematic = true;
		}

		// Half a second matches the 0.5 s switch press tween, so the turn starts once the switch
		// is down.
		yield return new WaitForSeconds(0.5f);

		// Alternates between two absolute angles. With initialRot1 = 180, the first press turns to
		// 90 and the next back to 180.
		if (rotRight == false)
		{
			rotRight = true;
			adjRot = 90;
		}
		else
		{
			rotRight = false;
			adjRot = 0;
		}


		iTween.RotateTo(switch1.parent.gameObject, iTween.Hash(
			"y", initialRot1 - adjRot, "time", 1, "easetype", "linear"));

		// Two seconds covers the one-second turn plus slack before the block is released, if a
		// block matched on entry.
		yield return new WaitForSeconds(2f);
		if (blockRotPlaceholder != null)
			blockRotPlaceholder.SetParent(null);
		controlScript.canMove = true;
		controlScript.canDrag = true;


	}

	IEnumerator iSwitch2()
	{
		yield return new WaitForSeconds(0);

		anim.SetTrigger("Idle1");

		controlScript.canMove = false;
		controlScript.canDrag = false;

		if (controlScript.block2Rotate != null)
		{
			controlScript.block2Rotate.GetComponent<Rigidbody>().isKinematic = true;
		}
		yield return new WaitForSeconds(0.5f);

		// Reads the same flag as iSwitch1. From false it targets initialRot2 itself, and from true
		// it targets initialRot2 + 90. For example, after one iSwitch1 run with initialRot2 = 0,
		// this turns to 90.
		if (rotRight == false)
		{
			rotRight = true;
			adjRot = 0;
		}
		else
		{
			rotRight = false;
			adjRot = -90;
		}


		iTween.RotateTo(switch2.parent.gameObject, iTween.Hash(
			"y", initialRot2 - adjRot, "time", 1, "easetype", "linear"));

		yield return new WaitForSeconds(2f);
		// Releases whichever block the latest press of either switch stored, since both switches
		// share this field.
		if (blockRotPlaceholder != null)
			blockRotPlaceholder.SetParent(null);
		controlScript.canMove = true;
		controlScript.canDrag = true;
	}
}
