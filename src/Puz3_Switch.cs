/*
 * Turns a platform when the player steps on the switch. Awake finds the switch, the player's
 * parent transform and every fPoint, and Start keeps only the fPoints whose parent is tagged
 * Blocks/Block. On entry the switch sinks, and the player plus any block sitting on fPointRot are
 * parented to the switch's parent so they turn with it. The platform only turns when the helper's
 * counter is exactly 2. On exit the switch rises and the player is unparented.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Puz3_Switch : MonoBehaviour {
	private Transform player;
	private Transform mainCamera;
	public Transform cameraPoint;
	private Transform switch1;
	private bool hitSwitch1;
	
	public Transform fPointRot;
	public GameObject rotColHelp;
	private GameObject[] fPointArray;
	private List<Transform> blockfPoints = new List<Transform>();
	public Transform control;
	private BlockControl controlScript;
	private BlockStatus blockStatus;
	private Puz0_rot_col rot_col_Status;
	private Transform blockRotPlaceholder;
	private Animator anim;
	private float initialRot;
	private float adjRot;
	private bool rotRight;
	
	private AudioSource[] audioS;
	private AudioSource audioEffects;
	public AudioClip aEffectButton1;
	public AudioClip aEffectButton2;
	public GameObject soundManager;


	void Awake () {
		switch1 = GameObject.FindGameObjectWithTag("Puz0/Switch1").transform;
		// The parent of the Player-tagged object is what gets parented to the platform and
		// animated.
		player = GameObject.FindGameObjectWithTag("Player").transform.parent;

		fPointArray = GameObject.FindGameObjectsWithTag("fPoint");
	}
	
	void Start () {
		audioS = soundManager.GetComponents<AudioSource>();
		// soundManager must carry at least two AudioSources; the second one plays the effects.
		audioEffects = audioS[1];

		// The starting yaw is stored once, so each turn aims at an absolute angle and turns never
		// add up.
		initialRot = switch1.parent.eulerAngles.y;

		//Blocks FaPoints
		for(int a=0; a<fPointArray.Length; a++)
		{
			if(fPointArray[a].transform.parent.tag == "Blocks/Block")
			{
				blockfPoints.Add(fPointArray[a].transform);
			}
		}
		
		anim = player.GetComponent<Animator>();
		controlScript = control.GetComponent<BlockControl>();
		rot_col_Status = rotColHelp.GetComponent<Puz0_rot_col>();

		mainCamera = Camera.main.transform;
	}
	
	void OnTriggerEnter (Collider col) {
		
		if (col.tag == "Puz0/Switch1" && !hitSwitch1)
		{			
			iTween.MoveAdd(switch1.gameObject, iTween.Hash( "y", -0.25f, "time", 0.5f));			
			hitSwitch1 = true;
			player.parent = switch1.parent;
			blockRotPlaceholder = null;
			
			for(int a=0; a<blockfPoints.Count; a++)
			{
				// A block counts as sitting on the pivot when one of its fPoints is within 0.1
				// units of fPointRot and has a different name. Only the first match is used.
				if(Vector3.Distance(blockfPoints[a].position, fPointRot.position) < 0.1f && blockfPoints[a].name != fPointRot.name)
				{
					// The fPoint's parent is the block, and the block becomes a child of the
					// platform.
					blockfPoints[a].parent.parent = switch1.parent;
					blockRotPlaceholder = blockfPoints[a].parent;
					break;
				}
			}
			
			// counter comes from the Puz0_rot_col on rotColHelp. Any value other than 2 plays the
			// second sound and leaves the platform still.
			if(rot_col_Status.counter == 2)
			{
				audioEffects.PlayOneShot(aEffectButton1,0.6f);
				StartCoroutine("iSwitch1");
			}
			else
			{
				audioEffects.PlayOneShot(aEffectButton2, 0.6f);
				// The platform stays still, so the block on its pivot is let go at once.
				if(blockRotPlaceholder != null)
					blockRotPlaceholder.parent = null;
			}
			
		}
	
	}
	
	void OnTriggerExit (Collider col) {
		
		if (col.tag == "Puz0/Switch1" && hitSwitch1)
		{				
			iTween.MoveAdd(switch1.gameObject, iTween.Hash( "y", 0.25f, "time", 0.5f));
			hitSwitch1 = false;	
			player.parent = null;				
		}		
	}
	
	IEnumerator iSwitch1()
	{
		yield return new WaitForSeconds(0);
		anim.SetTrigger("Idle1");
		controlScript.canMove = false;
		controlScript.canDrag = false;
		
		if(controlScript.block2Rotate != null)
		{
			// The block is made kinematic so physics does not push it while the platform turns.
			// Nothing here sets it back.
			controlScript.block2Rotate.GetComponent<Rigidbody>().isKinematic = true;
		}
		
		// These steps toggle the target yaw. The first successful press aims at initialRot+90, the
		// next at initialRot, the next at initialRot+90 again, and so on.
		if(!rotRight)
		{
			rotRight=true;
			adjRot = 90;
		}
		else
		{
			rotRight=false;
			adjRot = 0;
		}
		
		yield return new WaitForSeconds(0.5f);
		iTween.RotateTo(switch1.parent.gameObject, iTween.Hash( "y", initialRot+adjRot, "time", 1f, "easetype", "linear"));
		// The 2 s wait outlasts the 1 s turn, so the block is released only after the platform has
		// stopped.
		yield return new WaitForSeconds(2);
		// Lets go of the block found on fPointRot, if there was one.
		if(blockRotPlaceholder != null)
			blockRotPlaceholder.parent = null;
		controlScript.canMove = true;
		controlScript.canDrag = true;
	}
}
