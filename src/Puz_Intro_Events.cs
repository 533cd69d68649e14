/*
 * Plays the title intro and the exit to the menu. Start acts only when forPublish is set: it fades
 * in music, hides the logo, snaps blocks and camera to their start points and runs iSequence. That
 * sequence glides the camera, fades the black overlay, assembles the blocks one by one, hides the
 * ocean and fades in a clickable logo. EnterGame reverses this, lifts the camera and loads the
 * _Puz_Menu scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class Puz_Intro_Events : MonoBehaviour
	{
		public Transform player;
		public Transform mainCamera;
		private Animator anim;
		public Text Logo;
		public Text LogoUnderline;
		public Text Developer;
		public Text Puz_level_no;
		public GameObject MenuBut;
		public Image fadeBG;
		public Button logoBut;
		private AudioSource[] audioS;
		private AudioSource audioBG;
		private AudioSource audioEffects;
		public AudioClip aBackgroundMusic1;
		public AudioClip aEffect;
		public GameObject ocean;
		public Transform[] cameraPoints = new Transform[2];
		public Transform[] blocks = new Transform[6];
		public List<Transform> blockPoints = new List<Transform> ();
		public List<Transform> blockPointsStart = new List<Transform> ();
		public bool forPublish = true;

		void Start ()
		{
	
			// The first AudioSource on this object plays music and the second plays effects, so at
			// least two are needed.
			audioS = gameObject.GetComponents<AudioSource>();
			audioBG = audioS[0];
			audioEffects = audioS[1];


			audioBG.clip = aBackgroundMusic1;

			if (forPublish) {
		
				fadeBG.gameObject.SetActive (true);
				logoBut.interactable = false;
			
				audioBG.clip = aBackgroundMusic1;
			
				audioBG.Play ();
				StartCoroutine (AudioFade.FadeIn (audioBG, 3f));
			
				Logo.canvasRenderer.SetAlpha (0.0f);
				LogoUnderline.canvasRenderer.SetAlpha (0.0f);

				anim = player.GetComponent<Animator> ();

				// blockPointsStart needs at least as many entries as blocks.
				for (int i = 0; i < blocks.Length; i++) {
					iTween.MoveTo (blocks [i].gameObject, iTween.Hash ("position", blockPointsStart [i], "time", 0));

				}
			
				iTween.MoveTo (mainCamera.gameObject, iTween.Hash ("position", cameraPoints [0], "time", 0));
				StartCoroutine (iSequence (0));
			}
		}

		IEnumerator iSequence (float waitTime)
		{
			yield return new WaitForSeconds (waitTime);
			iTween.MoveTo (mainCamera.gameObject, iTween.Hash ("position", cameraPoints [1], "time", 14, "easetype", "easeInOutQuad"));
			anim.SetTrigger ("Idle1");
			yield return new WaitForSeconds (3);


			fadeBG.CrossFadeAlpha (0.0f, 2.0f, false);

			// With the 3 s wait above, blocks start assembling 13 s in, near the end of the 14 s
			// camera move.
			yield return new WaitForSeconds (10);

			for (int i = 0; i < blocks.Length; i++) {
				iTween.MoveTo (blocks [i].gameObject, iTween.Hash ("position", blockPoints [i], "time", 4d));
				yield return new WaitForSeconds (0.15f);
			}

			yield return new WaitForSeconds (1);

			ocean.SetActive (false);

			yield return new WaitForSeconds (1);

			logoBut.interactable = true;
			Logo.CrossFadeAlpha (1.0f, 9.0f, false);
			LogoUnderline.CrossFadeAlpha (1.0f, 9.0f, false);


		}

		public void EnterGame ()
		{
			StartCoroutine (iSequenceToMenu (0));
			StartCoroutine (AudioFade.FadeOut (audioBG, 10f));
		}

		IEnumerator iSequenceToMenu (float waitTime)
		{
			yield return new WaitForSeconds (waitTime);


			audioEffects.PlayOneShot (aEffect, 0.6f);

			// Blocks return in reverse order, each starting 0.1 s after the previous one.
			for (int i = blocks.Length - 1; i > -1; i--) {
				iTween.MoveTo (blocks [i].gameObject, iTween.Hash ("position", blockPointsStart [i], "time", 4d));
				yield return new WaitForSeconds (0.1f);
			}
		
			yield return new WaitForSeconds (1);
		
			Logo.CrossFadeAlpha (0, 2, false);
			LogoUnderline.CrossFadeAlpha (0, 2, false);

			// Hides everything under the first block's parent.
			blocks [0].parent.gameObject.SetActive (false);

			yield return new WaitForSeconds (2);

			iTween.MoveAdd (mainCamera.gameObject, iTween.Hash ("y", 125, "time", 9, "easetype", "easeInOutQuad"));

			// The scene loads 6 s into the 9 s rise, about 9.6 s after EnterGame with six blocks,
			// before the 10 s music fade ends.
			yield return new WaitForSeconds (6);
			SceneManager.LoadScene("_Puz_Menu");
		}

	}
