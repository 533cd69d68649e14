/*
 * Runs the end of a puzzle level: when the player enters this trigger it logs analytics, reports
 * the level's achievement and plays a timed finishing sequence that ends in the menu scene. Start
 * sets the camera size, audio, the hidden relic and the transparent end banner, then logs a start
 * event. OnTriggerEnter sets levelFinished and starts iSwitchFinish. That coroutine chains camera
 * tweens, music swaps, the chest and relic animation, the banner text and saved progress.
 * SetCameraOrtho is reached only by name from the zoom tween.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;
using UnityEngine.SocialPlatforms.GameCenter;

public class Puz0_TreasureFinish : MonoBehaviour {

	private Transform switch1;
	public Transform mainCamera;
	public Transform cameraPoint;

	private bool hitSwitchKey = false;

	public bool levelFinished = false;

	public Transform control;
	private BlockControl controlScript;

	public Image fadeInBG;
	public Image endTextBG;
	public Text endText;

	private Animator anim;

	public Transform ChestLid;
	public ParticleSystem ChestAura;

	public Transform Relic;

	public float camOrthoStart;
	public float camOrthoEnd;
	/// <summary>
	/// 1-based level number used to pick the achievement ID at index levelNo - 1, so it must be 1
	/// to 9 whenever either publish flag is set.
	/// </summary>
	public int levelNo;

	AudioSource[] audioS; 
	private AudioSource audioBG;
	private AudioSource audioEffects;
	
	public AudioClip aBackgroundMusic1;
	public AudioClip aBackgroundMusic2;
	public AudioClip aSoundWin;

	private GameObject player;

	private float levelTimePlayed;

	public bool publish_Android = true;
	public bool publish_iOS = false;

	private string[] android_IDs = new string[9];
	private string[] iOS_IDs = new string[9];

	// Use this for initialization
	void Start () {

		if (publish_iOS)
		{
			GameCenterPlatform.ShowDefaultAchievementCompletionBanner(true);
		}

		android_IDs[0] = "ACHIEVEMENT_ID_1";
		android_IDs[1] = "ACHIEVEMENT_ID_2";
		android_IDs[2] = "ACHIEVEMENT_ID_3";
		android_IDs[3] = "ACHIEVEMENT_ID_4";
		android_IDs[4] = "ACHIEVEMENT_ID_5";
		android_IDs[5] = "ACHIEVEMENT_ID_6";
		android_IDs[6] = "ACHIEVEMENT_ID_7";
		android_IDs[7] = "ACHIEVEMENT_ID_8";
		android_IDs[8] = "ACHIEVEMENT_ID_9";

		iOS_IDs[0] = "Relic1";
		iOS_IDs[1] = "Relic2";
		iOS_IDs[2] = "Relic3";
		iOS_IDs[3] = "Relic4";
		iOS_IDs[4] = "Relic5";
		iOS_IDs[5] = "Relic6";
		iOS_IDs[6] = "Relic7";
		iOS_IDs[7] = "Relic8";
		iOS_IDs[8] = "Relic9";

		// Narrower screens, such as 4:3 with aspect 1.33, get 2 more units of orthographic size.
		// camOrthoStart is raised as well, so the finishing zoom starts from the enlarged size
		// (for example 10 becomes 12) rather than jumping back.
		if (Camera.main.aspect < 1.5f)
		{
			Camera.main.orthographicSize = camOrthoStart + 2.0f;
			camOrthoStart = camOrthoStart + 2.0f;
		}
		
		// The Player-tagged object is a child; its parent holds the Animator that later receives
		// the LookUp trigger.
		player = GameObject.FindGameObjectWithTag("Player").transform.parent.gameObject;

		// Needs at least two AudioSources on this object: index 0 plays music and index 1 plays
		// one-shot effects.
		audioS = GetComponents<AudioSource>();
		audioBG = audioS[0];
		audioEffects = audioS[1];

		audioBG.clip = aBackgroundMusic1;

		//Fade In BG Music
		StartCoroutine(AudioFade.FadeIn(audioBG, 4.0f));

		anim = player.GetComponent<Animator>();

		Relic.gameObject.SetActive(false);	

		// The banner is activated, then it and the text are made transparent instantly, so the
		// later CrossFadeAlpha calls fade in from zero.
		endTextBG.gameObject.SetActive(true);
		endTextBG.CrossFadeAlpha(0 , 0 , true);
		endText.CrossFadeAlpha(0, 0, true);

		controlScript = control.GetComponent<BlockControl>();

		string eventName = "levelStart";
		Dictionary<string,object> eventData = new Dictionary<string,object>();
		eventData.Add("level_no", levelNo);
		// levelTimePlayed is still unset here, so the start event reports 0.
		eventData.Add("level_time_played", levelTimePlayed);
        Analytics.CustomEvent(eventName, eventData);
	}

	void OnTriggerEnter(Collider col)
	{
		if(col.tag == "Player" && !levelFinished)
		{
			levelFinished = true;
			// Only the first entry starts the sequence and reports.
			StartCoroutine(iSwitchFinish(0.0f));

			// Minutes since the scene loaded; for example, 90 s gives 1.5.
			levelTimePlayed = Time.timeSinceLevelLoad / 60.0f;

			string eventName = "levelComplete";
			Dictionary<string,object> eventData = new Dictionary<string,object>();
			eventData.Add("level_no", levelNo);
			eventData.Add("level_time_played", levelTimePlayed);
	        Analytics.CustomEvent(eventName, eventData);


	        if (publish_Android)
	        {
		        Social.ReportProgress(android_IDs[levelNo - 1], 100.0f, result => {
		            if (result) {
		                Debug.Log("Reported achievement");
		            }
		            else {
		                Debug.Log("Failed to report achievement");
		            }
		        });
	    	}

	    	if (publish_iOS)
	        {
		        Social.ReportProgress(iOS_IDs[levelNo - 1], 100.0f, result => {
		            if (result) {
		                Debug.Log("Reported achievement");
		            }
		            else {
		                Debug.Log("Failed to report achievement");
		            }
		        });
	    	}
	    }
	}

	/// <summary>
	/// After the wait, input stops and music fades over 1 s. At 1.25 s the camera glides and zooms
	/// for 10 s, at 11.25 s the relic appears, and the menu loads at about 36.75 s.
	/// </summary>
	IEnumerator iSwitchFinish(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		// Disabling the BlockControl component stops its Update callbacks for the rest of the
		// sequence.
		controlScript.enabled = false;

		//Fade Out BG Music
		StartCoroutine(AudioFade.FadeOut(audioBG, 1.0f));
		yield return new WaitForSeconds(1.25f);

		iTween.MoveTo(mainCamera.gameObject, iTween.Hash("position", cameraPoint, "time", 10.0f, "easetype", "easeInOutQuad"));
		// This tween only produces values; each frame iTween calls SetCameraOrtho on this object
		// by name to apply them to Camera.main.
		iTween.ValueTo(mainCamera.gameObject, iTween.Hash("from", camOrthoStart, "to", camOrthoEnd, "time", 10.0f, "easetype", "easeInOutQuad", "onupdate", "SetCameraOrtho", "onupdatetarget", this.gameObject));

		////Fade In New Level BG Music
		audioBG.Stop();
		audioBG.clip = aBackgroundMusic2;
		StartCoroutine(AudioFade.FadeIn(audioBG, 3.0f));


		yield return new WaitForSeconds(10f);
		audioEffects.PlayOneShot(aSoundWin,1f);

		Relic.gameObject.SetActive(true);		

		ChestAura.Play();

		yield return new WaitForSeconds(0.5f);
		// The lid swings 80 degrees about z with a spring ease. Meanwhile the relic spins one turn
		// every 5 s without end and, over 10 s, grows to scale 3.5 and rises 7.5 units.
		iTween.RotateAdd(ChestLid.gameObject, iTween.Hash("z", -80, "time", 2.0f, "easetype", "spring"));
		iTween.RotateAdd(Relic.gameObject, iTween.Hash("y", 360f, "time", 5.0f, "looptype", "loop", "easetype", "linear"));

		iTween.ScaleTo(Relic.gameObject, iTween.Hash("scale", new Vector3 (3.5f, 3.5f, 3.5f), "time", 10.0f, "easetype", "easeInOutQuad"));
		iTween.MoveAdd(Relic.gameObject, iTween.Hash("y", 7.5f, "time", 10.0f, "easetype", "easeInOutQuad"));

		yield return new WaitForSeconds(2.0f);

		anim.SetTrigger("LookUp");

		endTextBG.CrossFadeAlpha(0.75f , 2.0f , true);

		yield return new WaitForSeconds(2.0f);
		endText.text = "Relic " + levelNo + " of 9 found";

		// Advances saved progress only when this level is the stored one. For example, stored 3 on
		// level 3 becomes 4, while replaying level 2 leaves it at 4.
		if (levelNo == PlayerPrefs.GetInt("LevelComplete"))
		{
			PlayerPrefs.SetInt("LevelComplete", levelNo + 1);
		}

		endText.CrossFadeAlpha(1.0f, 3.0f, true);

		yield return new WaitForSeconds(14f);

		// Fades the full-screen cover to opaque over 3 s, then waits 7 s so the 4 s music fade
		// completes before the menu loads.
		fadeInBG.CrossFadeAlpha(1.0f , 3.0f , false);

		//Fade Out BG Music
		StartCoroutine(AudioFade.FadeOut(audioBG, 4.0f));
		yield return new WaitForSeconds(7f);

		SceneManager.LoadScene("_Puz_Menu");
	}

	void SetCameraOrtho(float orthoSize)
	{
		Camera.main.orthographicSize = orthoSize;
	}
}
