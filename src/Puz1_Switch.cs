/*
 * Switch whose behaviour depends on its own tag. Switch1 clicks, sinks 0.25 units and fires
 * hitSwitch1 when the player enters, then rises again on exit. Switch2 hides UIgroup.
 */
using UnityEngine;
using UnityEngine.Events;

public class Puz1_Switch : MonoBehaviour {	

	public UnityEvent hitSwitch1;

	AudioSource[] audioS; 
	private AudioSource audioEffects;
	public AudioClip aEffectButton;

	public GameObject soundManager;

	public GameObject UIgroup;

	// Use this for initialization
	void Start () {

		audioS = soundManager.GetComponents<AudioSource>();
		// Index 1 of soundManager's AudioSources is the effects source, so soundManager needs at
		// least two.
		audioEffects = audioS[1];
	
	}

	void OnTriggerEnter(Collider col)
	{
		if (transform.tag == "Puz0/Switch1")
		{
			if (col.transform.tag == "Player")
			{
				audioEffects.PlayOneShot(aEffectButton,0.6f);

				iTween.MoveAdd(gameObject, iTween.Hash("y", -0.25f, "time", 0.5f));
				hitSwitch1.Invoke();
			}
		}

		if (transform.tag == "Puz0/Switch2")
		{
			if (col.transform.tag == "Player")
			{
				UIgroup.SetActive(false);
	
			}
		}

	
	}

	void OnTriggerExit(Collider col)
	{
		if (transform.tag == "Puz0/Switch1")
		{
			if (col.transform.tag == "Player")
			{
				iTween.MoveAdd(gameObject, iTween.Hash("y", 0.25f, "time", 0.5f));
			}
		}
	}
}
