/*
 * The switch only works when the blocks are lined up. It succeeds only if the first two
 * fPointRotArray transforms sit at the same position. Otherwise the tribesman plays a refusal, the
 * no-entry sound plays, and the switch can be tried again. On success, input is locked, the
 * tribesman walks aside, and the four path points that Start hid are shown again. iTween calls
 * TribesmanWalk when the walk ends, and that hands control back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Puz4_Switch : MonoBehaviour {
	
	private Transform Switch1;
	private Transform player;
	private Transform mainCamera;
	public Transform cameraPoint;
	private bool hitSwitch1;
	
	public GameObject RotPathPoint1;
	public GameObject RotPathPoint2;
	public GameObject RotPathPoint3;
	public GameObject RotPathPoint4;
	private List<Transform> blockfPoints = new List<Transform>();
	
	public Transform[] fPointRotArray;
	public Transform control;
	private BlockControl controlScript;
	private BlockStatus blockStatus;
	private Animator anim;
	private Animator anim_tribesman;
	
	public GameObject Tribesman;
	public GameObject Tribesman_holder;
	
	private bool correctBlocks;
	
	private AudioSource[] audioS;
	private AudioSource audioEffects;
	public AudioClip aEffectNoEntry;
	public AudioClip aEffectButton;
	public GameObject soundManager;
		
	// Use this for initialization
	void Awake () {
		Switch1 = GameObject.FindGameObjectWithTag("Puz0/Switch1").transform;
		// The parent of the Player-tagged object carries the Animator used here.
		player = GameObject.FindGameObjectWithTag("Player").transform.parent;		
	}
	
	void Start () {
		audioS = soundManager.GetComponents<AudioSource>();
		audioEffects = audioS[1];
		
		anim_tribesman = Tribesman.GetComponent<Animator>();
		controlScript = control.GetComponent<BlockControl>();
		
		mainCamera = Camera.main.transform;		

			
		
		// The path points are hidden after a 1 s delay, so they are active for the first second of
		// the scene.
		StartCoroutine("iHidePathPoint");
		
		anim = player.GetComponent<Animator>();
		anim_tribesman.SetTrigger("Enemy_idle");
		
	}
	
	IEnumerator iHidePathPoint()
	{
		yield return new WaitForSeconds(1);
		//Rot's FaPoint paths
		
		RotPathPoint1.SetActive(false);
		RotPathPoint2.SetActive(false);
		RotPathPoint3.SetActive(false);
		RotPathPoint4.SetActive(false);
	}
	
	void OnTriggerEnter (Collider col) {
		
		if (col.tag == "Puz0/Switch1" && !hitSwitch1)
		{	
			// Unity's Vector3 == allows only a tiny difference, so the two points must almost
			// exactly coincide.
			if(fPointRotArray[0].position == fPointRotArray[1].position)
			{
				// hitSwitch1 is never cleared, so the success sequence can only happen once.
				hitSwitch1 = true;
				
				StartCoroutine("iSwitch1");		
			}	
				
			else
			{
				anim_tribesman.SetTrigger("Enemy_no");
				audioEffects.PlayOneShot(aEffectNoEntry,1.0f);
			}
		}
	}
	
	
	IEnumerator iSwitch1()
	{
		yield return new WaitForSeconds(0);
		audioEffects.PlayOneShot(aEffectButton,0.6f);
		yield return new WaitForSeconds(0.5f);
		controlScript.canMove = false;
		controlScript.canDrag = false;
		if(controlScript.block2Rotate != null)
		{
			controlScript.block2Rotate.GetComponent<Rigidbody>().isKinematic = true;
		}
		
		anim.SetTrigger("Idle1");
		
		// Enemy_idle is cleared first so that an idle trigger still pending does not override the
		// walk.
		anim_tribesman.ResetTrigger("Enemy_idle");		
		anim_tribesman.SetTrigger("Enemy_walk");
		
		// A time of 0 turns the holder 90° at once, and then it moves 8.5 units along x over 4 s.
		iTween.RotateAdd(Tribesman_holder, iTween.Hash( "y", 90f, "time", 0f, "easetype", "linear"));
		iTween.MoveAdd(Tribesman_holder, iTween.Hash("x", -8.5f, "time", 4f, "easetype", "linear","oncomplete","TribesmanWalk", "oncompletetarget", this.gameObject));
		
		// The path points reappear 2 s into the 4 s walk. Input stays locked until TribesmanWalk
		// runs.
		yield return new WaitForSeconds(2);
		//Rot's FaPoint paths
		
		RotPathPoint1.SetActive(true);
		RotPathPoint2.SetActive(true);
		RotPathPoint3.SetActive(true);
		RotPathPoint4.SetActive(true);
		
	}	
	
	/// <summary>
	/// iTween calls this by name through oncomplete on this object, once the 4 s move has finished.
	/// </summary>
	void TribesmanWalk()
	{
		controlScript.canMove = true;
		controlScript.canDrag = true;
		anim_tribesman.SetTrigger("Enemy_idle");	
		}
}
