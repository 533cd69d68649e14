/*
 * Drives five floor switches. Switches 1 and 2 turn their platforms 90 degrees when their rotation
 * helper counts exactly 2, carrying the player and one matched block. Switches 3 and 4 flip the
 * turn direction of platform 1 or 2, swap that switch's material and shift its helper. Switch 5
 * sends a tribesman walking only when fPointEnBlock1 sits on fPointEn1. OnTriggerEnter dispatches
 * by tag, coroutines lock player control during each animation, and OnTriggerExit raises switches
 * 1 to 4.
 */
using UnityEngine;
using System.Collections;

public class Puz7_Switch : MonoBehaviour 
{
	Transform switch1;
	Transform switch2;
	Transform switch3;
	Transform switch4;
	Transform switch5;

	private Transform player;
	private Transform mainCamera;
	private Transform blockRotPlaceholder;
	public Transform fPointRot1, fPointRot2;
	public Transform control;

	public Transform fPointEn1, fPointEnBlock1;
	public Transform Tribesman_holder;
	public Transform Tribesman;

	private Animator anim_tribesman;

	public Transform fPointEnPath1, fPointEnPath2;

	private bool hitSwitch1, hitSwitch2, hitSwitch3, hitSwitch4, hitSwitch5;

	public GameObject rotColHelp1, rotColHelp2;

	GameObject[] fPointArray;

	private BlockControl controlScript;
	private BlockStatus blockStatus;
	private Puz7_rot_col rot_col_Status1, rot_col_Status2;

	private Animator anim;

	private float initialRot1, initialRot2;
	private float adjRot1, adjRot2;
	/// <summary>
	/// Direction multipliers, either 1 or -1. Switches 3 and 4 toggle them, and they apply to the
	/// next turn of platform 1 or 2.
	/// </summary>
	private float adjRot1Switch = 1, adjRot2Switch = 1;
	private bool rotRight;
	private bool rotRight2;
	private bool switchOrderBroken;
	private int switchhOrderCounter = 1;

	private AudioSource[] audioS;
	private AudioSource audioEffects;
	public AudioClip aEffectButton1, aEffectButton2, aEffectButton3, aEffectNoEntry;

	public GameObject soundManager;

	public Material SwitchState1, SwitchState2;

	System.Collections.Generic.List<Transform> blockfPoints = new System.Collections.Generic.List<Transform>();

	void Awake()
	{
		switch1 = GameObject.FindGameObjectWithTag("Puz0/Switch1").transform;
		switch2 = GameObject.FindGameObjectWithTag("Puz0/Switch2").transform;
		switch3 = GameObject.FindGameObjectWithTag("Puz0/Switch3").transform;
		switch4 = GameObject.FindGameObjectWithTag("Puz0/Switch4").transform;
		switch5 = GameObject.FindGameObjectWithTag("Puz0/Switch4").transform;

		player = GameObject.FindGameObjectWithTag("Player").transform.parent;

		fPointArray = GameObject.FindGameObjectsWithTag("fPoint");
	}

	void Start()
	{
		audioS = soundManager.GetComponents<AudioSource>();
		anim_tribesman = Tribesman.GetComponent<Animator>();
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
		rot_col_Status1 = rotColHelp1.GetComponent<Puz7_rot_col>();
		rot_col_Status2 = rotColHelp2.GetComponent<Puz7_rot_col>();
		mainCamera = Camera.main.transform;
		anim = player.GetComponent<Animator>();

		anim_tribesman.SetTrigger("Enemy_idle");

		// The path points are hidden one second after Start and shown again only when switch 5
		// succeeds.
		StartCoroutine ("iHidePathPoint");
	}

	IEnumerator iHidePathPoint()
	{
		yield return new WaitForSeconds (1);
		fPointEnPath1.gameObject.SetActive (false);
		fPointEnPath2.gameObject.SetActive (false);
	}

	void OnTriggerEnter(Collider col)
	{
		if (col.tag == "Puz0/Switch1" && hitSwitch1 == false )
		{
			iTween.MoveAdd(switch1.gameObject, iTween.Hash(
				"y", -0.25f, "time", 0.5f));
			hitSwitch1 = true;
			blockRotPlaceholder = null;

			// Parents to platform 1 the first block whose point lies within 0.1 units of
			// fPointRot1 under another name; blockRotPlaceholder is shared with switch 2.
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
			// The player is parented later, inside iSwitch1, so a press that does not turn the
			// platform never attaches them.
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
			hitSwitch1 = true;

		}

		if (col.tag == "Puz0/Switch2" && hitSwitch2 == false)
		{
			iTween.MoveAdd(switch2.gameObject, iTween.Hash(
				"y", -0.25f, "time", 0.5f));
			hitSwitch2 = true;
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
			hitSwitch2 = true;

		}

		if (col.tag == "Puz0/Switch3" && hitSwitch3 == false)
		{
			iTween.MoveAdd(switch3.gameObject, iTween.Hash(
				"y", -0.25f, "time", 0.5f));
			audioEffects.PlayOneShot(aEffectButton1, 0.6f);

			// Each press flips the multiplier. Going from 1 to -1, switch1 shows SwitchState2 and
			// its helper jumps 5 units along x at once; the next press undoes all three.
			if (adjRot1Switch != -1)
			{
				switch1.gameObject.GetComponent<Renderer>().sharedMaterial = SwitchState2;

				iTween.MoveAdd(rotColHelp1.gameObject, iTween.Hash(
					"x", 5f, "time", 0f));

				adjRot1Switch = -1;

			}
			else
			{
				adjRot1Switch = 1;

				iTween.MoveAdd(rotColHelp1.gameObject, iTween.Hash(
					"x", -5f, "time", 0f));

				switch1.gameObject.GetComponent<Renderer>().sharedMaterial = SwitchState1;

			}
			hitSwitch3 = true;
		}

		if (col.tag == "Puz0/Switch4" && hitSwitch4 == false)
		{
			iTween.MoveAdd(switch4.gameObject, iTween.Hash(
				"y", -0.25f, "time", 0.5f));
			audioEffects.PlayOneShot(aEffectButton1, 0.6f);

			if (adjRot2Switch != -1)
			{
				switch2.gameObject.GetComponent<Renderer>().sharedMaterial = SwitchState2;

				// Platform 2's helper jumps 7.5 units along z: negative when switching to -1, and
				// back on the next press.
				iTween.MoveAdd(rotColHelp2.gameObject, iTween.Hash(
					"z", -7.5f, "time", 0f));

				adjRot2Switch = -1;

			}
			else
			{
				adjRot2Switch = 1;


				iTween.MoveAdd(rotColHelp2.gameObject, iTween.Hash(
					"z", 7.5f, "time", 0f));

				switch2.gameObject.GetComponent<Renderer>().sharedMaterial = SwitchState1;
			}
			hitSwitch4 = true;
		}

		if (col.tag == "Puz0/Switch5" && hitSwitch5 == false)
		{
			// Succeeds only when the block point lies within 0.1 units of fPointEn1. Otherwise the
			// tribesman plays a refusal, and the switch can be tried again.
			if (Vector3.Distance(fPointEnBlock1.position, fPointEn1.position) < 0.1f)
			{
				audioEffects.PlayOneShot(aEffectButton3, 0.6f);
				anim_tribesman.ResetTrigger("Enemy_idle");
				anim_tribesman.SetTrigger("Enemy_walk");

				fPointEnPath1.gameObject.SetActive (true);
				fPointEnPath2.gameObject.SetActive (true);

				anim.SetTrigger("Idle1");

				controlScript.canMove = false;
				controlScript.canDrag = false;

				if (controlScript.block2Rotate != null)
				{
					controlScript.block2Rotate.GetComponent<Rigidbody>().isKinematic = true;
				}

				// Control returns after 4 s while the walk takes 5 s, so the player can act during
				// its last second.
				StartCoroutine (iStopControl (4));

				// Turns the holder around instantly before the 5 s linear move to z = 18.5. When
				// the move ends, iTween calls TribesmanWalk on this object.
				iTween.RotateAdd(Tribesman_holder.gameObject, iTween.Hash(
					"y", 180f, "time", 0f, "easetype", "linear"));

				iTween.MoveTo(Tribesman_holder.gameObject, iTween.Hash(
					"z", 18.5f, "time", 5f, "easetype", "linear",
					"oncomplete", "TribesmanWalk", "oncompletetarget", this.gameObject));
					

				// Set only on success and never cleared in OnTriggerExit, so the walk happens at
				// most once.
				hitSwitch5 = true;
				
			}
			else
			{
				anim_tribesman.SetTrigger("Enemy_no");
				audioEffects.PlayOneShot(aEffectNoEntry, 1f);
			}

		}
	}

	/// <summary>
	/// Tween callback: returns the tribesman to idle and adds a second half turn, so it ends facing
	/// its starting direction.
	/// </summary>
	void TribesmanWalk()
	{
		anim_tribesman.SetTrigger("Enemy_idle");

		iTween.RotateAdd(Tribesman_holder.gameObject, iTween.Hash(
			"y", 180f, "time", 0f, "easetype", "linear"));
	}

	void OnTriggerExit(Collider col)
	{
		if (col.tag == "Puz0/Switch1" && hitSwitch1 == true)
		{
			// Unparents on every exit, including exits where no turn ran.
			player.SetParent(null);
			iTween.MoveAdd(switch1.gameObject, iTween.Hash(
				"y", 0.25f, "time", 0.5f));
			hitSwitch1 = false;
		}

		if (col.tag == "Puz0/Switch2" && hitSwitch2 == true)
		{
			player.SetParent(null);
			iTween.MoveAdd(switch2.gameObject, iTween.Hash(
				"y", 0.25f, "time", 0.5f));
			hitSwitch2 = false;
		}

		if (col.tag == "Puz0/Switch3" && hitSwitch3 == true)
		{
			iTween.MoveAdd(switch3.gameObject, iTween.Hash(
				"y", 0.25f, "time", 0.5f));
			hitSwitch3 = false;
		}

		if (col.tag == "Puz0/Switch4" && hitSwitch4 == true)
		{
			iTween.MoveAdd(switch4.gameObject, iTween.Hash(
				"y", 0.25f, "time", 0.5f));
			hitSwitch4 = false;
		}
	}

	IEnumerator iStopControl(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);

		controlScript.canMove = true;
		controlScript.canDrag = true;
	}

	IEnumerator iSwitch1()
	{
		yield return new WaitForSeconds(0);

		anim.SetTrigger("Idle1");

		controlScript.canMove = false;
		controlScript.canDrag = false;


		if (controlScript.block2Rotate != null)
		{
			controlScript.block2Rotate.GetComponent<Rigidbody>().isKinematic = true;
		}

		// Waits one second, twice the 0.5 s press tween, before attaching the player to the
		// platform.
		yield return new WaitForSeconds(1);

		player.SetParent(switch1.parent);

		// The multiplier scales only the 90 case. With initialRot1 = 0 and adjRot1Switch = -1, the
		// first press targets 90 instead of -90, and the second targets 0 either way.
		if (rotRight == false)
		{
			rotRight = true;
			adjRot1 = 90 * adjRot1Switch;
		}
		else
		{
			rotRight = false;
			adjRot1 = 0 * adjRot1Switch;
		}


		iTween.RotateTo(switch1.parent.gameObject, iTween.Hash(
			"y", initialRot1 - adjRot1, "time", 1f, "easetype", "linear"));

		// Covers the 1 s turn plus slack, so about 3 s pass from press to block release.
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
		yield return new WaitForSeconds(1);

		player.SetParent(switch2.parent);

		// With adjRot2Switch = 1 the first press targets initialRot2 + 90, and with -1 it targets
		// initialRot2 - 90; the second press returns to initialRot2.
		if (rotRight2 == false)
		{
			rotRight2 = true;
			adjRot2 = -90 * adjRot2Switch;
		}
		else
		{
			rotRight2 = false;
			adjRot2 = 0 * adjRot2Switch;
		}


		iTween.RotateTo(switch2.parent.gameObject, iTween.Hash(
			"y", initialRot2 - adjRot2, "time", 1f, "easetype", "linear"));

		yield return new WaitForSeconds(2f);
		// Releases the block stored by the latest press of switch 1 or 2.
		if (blockRotPlaceholder != null)
			blockRotPlaceholder.SetParent(null);
		controlScript.canMove = true;
		controlScript.canDrag = true;
	}
}
