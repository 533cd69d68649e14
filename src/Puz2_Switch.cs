/*
 * Plays a one-time ending when a collider tagged Puz0/Switch1 enters this trigger. The switch
 * sinks and player input is switched off. The camera then glides and zooms in, the chest opens,
 * and the relic spins, grows and rises. Last, the screen fades. Relic is hidden at Start and is
 * only shown partway through iSwitch1.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Puz2_Switch : MonoBehaviour {
	
	private Transform switch1;
	
	public Transform mainCamera;
	public Transform cameraPoint;
	private bool hitSwitchKey;
	private bool hitSwitch1;
	
	public Transform control;
	private BlockControl controlScript;
	
	public Image fadeInBG;
	private Animator anim;
	
	public Transform ChestLid;
	public ParticleSystem ChestAura;
	public Transform Relic;	
		
	void Awake () {
		
		
	}
	// Use this for initialization
	void Start () {
		Relic.gameObject.SetActive(false);
		controlScript = control.GetComponent<BlockControl>();
		
		// Start needs an object with this tag in the scene, because .transform is read straight
		// away.
		switch1 = GameObject.FindWithTag("Puz0/Switch1").transform;	
	}
	
	void OnTriggerEnter (Collider col) {
		
		if (col.tag == "Puz0/Switch1" && !hitSwitch1)
		{			
			// Sinks the switch by 0.25 units; it is never raised again here, and only the first
			// entry starts the sequence.
			iTween.MoveAdd(switch1.gameObject, iTween.Hash( "y", -0.25f, "time", 0.5f));			
			hitSwitch1 = true;
			
			StartCoroutine("iSwitch1",0);
			
		}
	
	}
	
	void OnTriggerExit (Collider col) {
		
		if (transform.tag == "Puz0/Switch1")
		{					
		}		
	}
	
	IEnumerator iSwitch1(float waitTime)
	{
		
		yield return new WaitForSeconds(waitTime);
		
		
		// This switches off the whole BlockControl component, not just its flags, and nothing here
		// switches it back on.
		controlScript.enabled = false;
		
		//----------------Camera--------------
		yield return new WaitForSeconds(1);
		iTween.MoveTo(mainCamera.gameObject, iTween.Hash( "position", cameraPoint, "time", 10f, "easetype", "easeInOutQuad"));
		// The orthographic size goes from 17 to 7.5 with the same 10 s duration and easing as the
		// move, so the zoom and the glide end together.
		iTween.ValueTo(mainCamera.gameObject, iTween.Hash("from", 17f, "to", 7.5f , "time", 10f, "easetype", "easeInOutQuad" , "onupdate", "SetCameraOrtho", "onupdatetarget", this.gameObject));
		
			
		// Waits for both 10 s camera tweens to finish before the relic appears.
		yield return new WaitForSeconds(10);
		Relic.gameObject.SetActive(true);
		ChestAura.Play();
		yield return new WaitForSeconds(0.5f);
		iTween.RotateAdd(ChestLid.gameObject, iTween.Hash( "z", -80, "time", 2f, "easetype", "spring"));	
		// The spin loops forever, while the scale to 2 and the 4-unit rise both run alongside it
		// over 10 s.
		iTween.RotateAdd(Relic.gameObject, iTween.Hash( "y", 360f, "time", 5f, "looptype", "loop", "easetype", "linear"));
		iTween.ScaleTo(Relic.gameObject, iTween.Hash("scale", new Vector3(2,2,2), "time", 10f, "easetype", "easeInOutQuad"));
		iTween.MoveAdd(Relic.gameObject, iTween.Hash("y", 4f, "time", 10f, "easetype", "easeInOutQuad"));
		
		// The 20 s wait leaves the relic spinning for about 10 s after it stops rising, and only
		// then does the fade begin.
		yield return new WaitForSeconds(20);
		fadeInBG.CrossFadeAlpha(1f,3f,false);
	}	
	
	/// <summary>
	/// iTween's onupdate calls this with each tweened value. It writes to Camera.main, so
	/// mainCamera must be the main camera for the zoom to match the move.
	/// </summary>
	void SetCameraOrtho(float orthoSize) {
		Camera.main.orthographicSize = orthoSize;
	}
}
