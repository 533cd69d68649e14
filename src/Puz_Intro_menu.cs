/*
 * Runs the level-select menu: swipes move the camera between fixed points, a multi-tap on a relic
 * selects it, spins it and shows its part number, and LoadLevel opens the scene named "Puz" plus
 * that relic's number. In publish mode, the PlayerPrefs key LevelComplete locks every relic whose
 * relic_no is above it: locked relics get mat1, dimmed text and a refusal sound. Start seeds the
 * keys on first run and starts ISequence, which picks the camera point by progress, raises the
 * blocks and may show the rating box.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using PaperPlaneTools;

    public class Puz_Intro_menu : MonoBehaviour
    {
		private Transform relicCentre;
		private float rotCounter;
		private string puzLevel;
        private int puzCounter = 1;

        public Transform cameraMain;
        public Transform[] cameraPoints = new Transform[4];
        public int cameraIndex = 1;
        public Transform[] blocks = new Transform[9];
        public Transform[] relics = new Transform[9];
        public Text textLevelName;
        public bool publish;
		private int relicNo;
		private Transform relicCurrent;
		private bool clickedIn;
        public Image fadeBG;


		private AudioSource[] audioS;
		private AudioSource audioBG;
		private AudioSource audioEffects;
		public AudioClip aBackgroundMusic1;
		public AudioClip aEffect1,
						aEffect2;
		public Transform rageGroup;
		private bool firstLoad;
        public Material mat1,
                        mat2;

        /// <summary>
        /// Static, so it keeps its value across scene loads in one run: the first menu visit skips
        /// the fade and later visits fade in over 3 s.
        /// </summary>
        public static int FirstLoadStat;


        #region IT_Gesture Event Functions

        /// <summary>
        /// Handlers are removed again in OnDisable, so a disabled menu stops reacting to gestures.
        /// </summary>
        void OnEnable()
        {
           
			IT_Gesture.onSwipeEndE += OnSwipe;
			IT_Gesture.onMultiTapE += OnMultiTap;
        }

        void OnDisable()
        {
			
			IT_Gesture.onSwipeEndE -= OnSwipe;
			IT_Gesture.onMultiTapE -= OnMultiTap;
        }

        #endregion

        void Awake()
        {
            fadeBG.gameObject.SetActive(false);
            cameraMain.position = cameraPoints[0].position;
            textLevelName.CrossFadeAlpha(0.0f, 0.0f, false);
        }


		void Start ()
		{


			cameraMain.position = cameraPoints [0].position;

			audioS = gameObject.GetComponents<AudioSource>();
			audioBG = audioS[0];
			audioEffects = audioS[1];


			audioBG.clip = aBackgroundMusic1;
			StartCoroutine (AudioFade.FadeIn (audioBG, 2f));


			// A fresh install starts with LevelComplete = 1, so only relic 1 is unlocked in
			// publish mode.
			if (!PlayerPrefs.HasKey("FirstLoad"))
			{
				PlayerPrefs.SetInt("FirstLoad", 1);
				PlayerPrefs.SetInt("LevelComplete", 1);
			}

            //if first load - no fade
            //else - fade

            if (FirstLoadStat != 0)
            {
                fadeBG.gameObject.SetActive(true);
                fadeBG.CrossFadeAlpha(0.0f, 3.0f, false);
            }
            else
            {
                FirstLoadStat = 1;
                fadeBG.gameObject.SetActive(true);
                fadeBG.CrossFadeAlpha(0.0f, 0.0f, false);
            }


			if (publish) {
			
				for (int i = 0; i < relics.Length; i++) {

					// With LevelComplete = 3, relics 1 to 3 get mat2 and relics from 4 up get
					// mat1.
					if (relics [i].GetComponent<Puz_menu_relic> ().relic_no > PlayerPrefs.GetInt ("LevelComplete")) {
						relics [i].GetComponent<Renderer> ().material = mat1;
					} else {
						relics [i].GetComponent<Renderer> ().material = mat2;
					}
				}


			}



			for (int i = 0; i < blocks.Length; i++) {
				// Blocks drop 100 units at once; ISequence raises them back by the same amount.
				iTween.MoveAdd (blocks [i].gameObject, iTween.Hash ("y", -100f, "time", 0));
			}
				



			StartCoroutine("ISequence");
		}

        /// <summary>
        /// Angles outside 0 to 180 step forward and angles inside step back, while exactly 0 or 180
        /// does nothing. The index stays within 1 to cameraPoints.Length - 1, so with four points a
        /// forward swipe at 3 reaches 4, fails the bound and returns to 3.
        /// </summary>
        void OnSwipe(SwipeInfo sw) {
            if (sw.angle < 0 || sw.angle > 180) {
                if (sw.duration > 0.04f) {
                    cameraIndex++;
                    if (cameraIndex < cameraPoints.Length) {
                        iTween.MoveTo(cameraMain.gameObject, iTween.Hash("position", cameraPoints[cameraIndex], "time", 5, "easetype", "easeInOutQuad"));
                    } else {
                        cameraIndex--;
                    }

                }
            }

            if (sw.angle > 0 && sw.angle < 180) {
                if (sw.duration > 0.04f) {
                    cameraIndex--;
                    if (cameraIndex > 0) {
                        iTween.MoveTo(cameraMain.gameObject, iTween.Hash("position", cameraPoints[cameraIndex], "time", 5, "easetype", "easeInOutQuad"));
                    } else {
                        cameraIndex++;
                    }
                    
                }
            }
        }

        void OnMultiTap(Tap tap)
        {
            Ray ray = Camera.main.ScreenPointToRay(tap.pos);
            RaycastHit hit;

			if (Physics.Raycast(ray, out hit, Mathf.Infinity))
			{
				
				if (hit.collider.transform.tag == "Puz0/Relic")
				{
					// The previous relic stops spinning and settles on the nearest multiple of 90:
					// yaw 130 gives round(1.44) = 1, so it turns to 90 over 2 s.
					if (clickedIn)
					{
						iTween.Stop(relicCurrent.gameObject);
						rotCounter = Mathf.Round(relicCurrent.eulerAngles.y / 90f) * 90;
						iTween.RotateTo(relicCurrent.gameObject, iTween.Hash("y", rotCounter, "time", 2f, "easetype", "linear"));
					}

				
					relicCurrent = hit.collider.transform;
					relicNo = relicCurrent.GetComponent<Puz_menu_relic> ().relic_no;

		
					StartCoroutine ("IRelicStart");
					StartCoroutine ("TextControl");

					clickedIn = true;
				
				}
			}    
        }

        public void LoadLevel()
        {
            StartCoroutine("ILoadLevel");
        }

		/// <summary>
		/// relicNo is 0 until a relic is tapped, giving the name "Puz0". The 5 s wait lets the 4 s
		/// fade to black finish before the load.
		/// </summary>
		public IEnumerator ILoadLevel(){
			
			yield return new WaitForSeconds (0);

				if (publish) {
					if (relicNo <= PlayerPrefs.GetInt ("LevelComplete")) {
						audioEffects.PlayOneShot (aEffect1, 0.6f);
				
						puzLevel = "Puz" + relicNo;
				
					
					fadeBG.CrossFadeAlpha (1.0f, 4.0f, false);

						StartCoroutine (AudioFade.FadeOut (audioBG, 2f));
						yield return new WaitForSeconds (5);
				

						SceneManager.LoadScene (puzLevel);

						} else {
						audioEffects.PlayOneShot (aEffect2, 1f);
					}
			} else {

					puzLevel = "Puz" + relicNo;
					fadeBG.CrossFadeAlpha (1.0f, 4.0f, false);

					yield return new WaitForSeconds (1);
					StartCoroutine (AudioFade.FadeOut (audioBG, 2f));
					yield return new WaitForSeconds (5);
					
					SceneManager.LoadScene (puzLevel);
				}

			
		}

		public IEnumerator ISequence(){ 
			yield return new WaitForSeconds (0);

			if (publish) {
				// The ranges can overlap; when several branches match, each runs in turn and
				// cameraIndex ends at the last match.
				if (PlayerPrefs.GetInt ("LevelComplete") < 4) {
					cameraIndex = 1;
					iTween.MoveTo (cameraMain.gameObject, iTween.Hash ("position", cameraPoints [1], "time", 10, "easetype", "easeInOutQuad"));
				}

				if (PlayerPrefs.GetInt ("LevelComplete")	> 3 && PlayerPrefs.GetInt ("FirstLoad") < 7) {
					cameraIndex = 2;
					iTween.MoveTo (cameraMain.gameObject, iTween.Hash ("position", cameraPoints [2], "time", 13, "easetype", "easeInOutQuad"));
				}	

				if (PlayerPrefs.GetInt ("LevelComplete")	> 6 && PlayerPrefs.GetInt ("FirstLoad") < 10) {
					cameraIndex = 3;
					iTween.MoveTo (cameraMain.gameObject, iTween.Hash ("position", cameraPoints [3], "time", 16, "easetype", "easeInOutQuad"));
				}	

			} else {
				iTween.MoveTo (cameraMain.gameObject, iTween.Hash ("position", cameraPoints [1], "time", 9, "easetype", "easeInOutQuad"));
			}
						
		
			
			for (int i = 0; i < blocks.Length; i++) {
				iTween.MoveAdd (blocks [i].gameObject, iTween.Hash ("y", 100f, "time", 3.5f, "easetype", "easeInOutQuad"));
				// With nine blocks at 0.75 s steps, the last block starts rising 6 s in.
				yield return new WaitForSeconds (0.75f);
			}
			
			yield return new WaitForSeconds (4f);

			//rate 
			if (PlayerPrefs.GetInt ("LevelComplete") > 5) {
				RateBox.Instance.Show ();
			}
			
		}

		public IEnumerator TextControl(){
			yield return new WaitForSeconds (0);


			textLevelName.CrossFadeAlpha (0.0f, 0.25f, false);
			yield return new WaitForSeconds (0.75f);

			textLevelName.text = "PART " + relicNo;

            if (publish) {
                // Locked parts show at 15% alpha, unlocked ones at full alpha.
                if (relicNo > PlayerPrefs.GetInt("LevelComplete")) {
                    textLevelName.CrossFadeAlpha(0.15f, 1.5f, false);
                } else {
                    textLevelName.CrossFadeAlpha(1, 1.5f, false);
                }
            } else {
                textLevelName.CrossFadeAlpha(1, 1.5f, false);
            }
							

			rageGroup.gameObject.SetActive (true);

		
		}

		public IEnumerator IRelicStart(){
			yield return new WaitForSeconds (0);

			// Spins the relic a full turn every 5 s and keeps looping until OnMultiTap stops it.
			iTween.RotateAdd ( relicCurrent.gameObject,  iTween.Hash("y",360f, "time",5f, "looptype","loop", "easetype","linear"));
		}

    }
