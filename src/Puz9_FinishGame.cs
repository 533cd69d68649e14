/*
 * Plays the level's ending when the player enters this trigger. It reports the level's relic
 * achievement, then runs one long coroutine that pans and zooms the camera, swaps the music,
 * animates the relics and end text, saves progress and finally loads the intro scene. Start
 * prepares the achievement ID tables, the audio and the hidden UI that the coroutine relies on.
 * The camera zoom is driven by iTween calling SetCameraOrtho on this object at each update.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Puz9_FinishGame : MonoBehaviour
{
    Transform switch1;
    public Transform mainCamera;
    public Transform cameraPoint;
    bool hitSwitchKey;
    public bool levelFinished;
    public Transform control;
    BlockControl controlScript;

    public Image fadeInBG;
    public Image endTextBG;
    public Text endText;
    Animator anim;
    public ParticleSystem Aura;
    public Transform[] Relics;

    public float camOrthoStart;
    public float camOrthoEnd;

    public int levelNo;
    public bool publish_Android = true;
    public bool publish_iOS = false;

    /// <summary>
    /// Both tables are indexed by levelNo - 1, so levelNo must be between 1 and 9.
    /// </summary>
    private string[] android_IDs = new string[9];
    private string[] iOS_IDs = new string[9];

    public GameObject logoFinal;

    AudioSource[] audioS;
    AudioSource audioBG;
    AudioSource audioEffects;
    public AudioClip aBackgroundMusic1;
    public AudioClip aBackgroundMusic2;
    public AudioClip aSoundWin;

    Transform player;

    void Start()
    {
        android_IDs[0] = "ANDROID_ACHIEVEMENT_ID_1";
        android_IDs[1] = "ANDROID_ACHIEVEMENT_ID_2";
        android_IDs[2] = "ANDROID_ACHIEVEMENT_ID_3";
        android_IDs[3] = "ANDROID_ACHIEVEMENT_ID_4";
        android_IDs[4] = "ANDROID_ACHIEVEMENT_ID_5";
        android_IDs[5] = "ANDROID_ACHIEVEMENT_ID_6";
        android_IDs[6] = "ANDROID_ACHIEVEMENT_ID_7";
        android_IDs[7] = "ANDROID_ACHIEVEMENT_ID_8";
        android_IDs[8] = "ANDROID_ACHIEVEMENT_ID_9";

        iOS_IDs[0] = "Relic1";
        iOS_IDs[1] = "Relic2";
        iOS_IDs[2] = "Relic3";
        iOS_IDs[3] = "Relic4";
        iOS_IDs[4] = "Relic5";
        iOS_IDs[5] = "Relic6";
        iOS_IDs[6] = "Relic7";
        iOS_IDs[7] = "Relic8";
        iOS_IDs[8] = "Relic9";
 
        logoFinal.SetActive(false);

        //iPad Mini
        if (Camera.main.aspect < 1.5f)
        {
            // On screens with an aspect below 1.5, the view is widened by 2. camOrthoStart is
            // raised as well so the later zoom starts from the enlarged size; for example, 10
            // becomes 12.
            Camera.main.orthographicSize = camOrthoStart + 2;
            camOrthoStart += 2;
        }

        // This object needs two AudioSources: the first plays music and the second plays effects.
        audioS = GetComponents<AudioSource>();
        audioBG = audioS[0];
        audioEffects = audioS[1];

        audioBG.clip = aBackgroundMusic1;
        StartCoroutine(AudioFade.FadeIn(audioBG, 4f));

        endTextBG.gameObject.SetActive(true);
        // Hides the end text and its background instantly so the later CrossFadeAlpha calls fade
        // them in from zero.
        endTextBG.CrossFadeAlpha(0, 0, true);
        endText.CrossFadeAlpha(0, 0, true);

        controlScript = control.gameObject.GetComponent<BlockControl>();

        player = GameObject.FindWithTag("Player").transform.parent;
        anim = player.GetComponent<Animator>();
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.tag == "Player" && !levelFinished)
        {
            // Only the first entry starts the ending and reports.
            levelFinished = true;
            StartCoroutine(iSwitch1(0f));

            if(publish_Android == true)
            {
                // Reports 100 percent progress, which completes the achievement; the callback only
                // logs the outcome.
                Social.ReportProgress(android_IDs[levelNo - 1], 100, (bool result) =>
                {
                    if (result)
                    {
                        Debug.Log("Reported achievement");
                    }
                    else
                    {
                        Debug.Log("Failed to report achievement");
                    }
                });

            }

            if (publish_iOS == true)
            {
                Social.ReportProgress(iOS_IDs[levelNo - 1], 100, (bool result) =>
                {
                    if (result)
                    {
                        Debug.Log("Reported achievement");
                    }
                    else
                    {
                        Debug.Log("Failed to report achievement");
                    }
                });
            }

        }
    }

    IEnumerator iSwitch1(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        // Disables BlockControl so the player cannot act during the ending.
        controlScript.enabled = false;
        StartCoroutine(AudioFade.FadeOut(audioBG, 1f));
        yield return new WaitForSeconds(1.25f);
        iTween.MoveTo(mainCamera.gameObject, iTween.Hash("position", cameraPoint, "time", 10, "easetype", "easeInOutQuad"));
        // onupdatetarget points iTween at this object, where SetCameraOrtho lives. Each step then
        // sets the main camera's size between camOrthoStart and camOrthoEnd over the same 10 s as
        // the pan.
        iTween.ValueTo(mainCamera.gameObject, iTween.Hash("from", camOrthoStart, "to", camOrthoEnd, "time", 10, "easetype", "easeInOutQuad", "onupdate",  "SetCameraOrtho", "onupdatetarget", gameObject));

        audioBG.Stop();
        audioBG.clip = aBackgroundMusic2;
        StartCoroutine(AudioFade.FadeIn(audioBG, 3f));
        yield return new WaitForSeconds(7);
        audioEffects.PlayOneShot(aSoundWin, 1f);

        //Middle
        Vector3 relicPos = transform.position;
        // The middle relic rises to 8 units above this object while growing to scale 2.
        relicPos.y += 8f;
        // Relics[8] is the middle relic, and the loops below stop one short of the last entry, so
        // Relics holds nine items with the middle one last.
        iTween.MoveTo(Relics[8].gameObject, iTween.Hash("position", relicPos, "time", 10, "easetype", "easeInOutQuad"));
        iTween.RotateAdd(Relics[8].gameObject, iTween.Hash("y", 360, "time", 5, "looptype", "loop", "easetype", "linear"));
        iTween.ScaleTo(Relics[8].gameObject, iTween.Hash("scale", new Vector3(2, 2, 2), "time", 10, "easetype", "easeInOutQuad"));
        yield return new WaitForSeconds(6);

        anim.SetTrigger("LookUp");

        // The other relics sink 30 units and spin, each starting 0.5 s after the previous one.
        for (int i = 0; i < Relics.Length - 1; i++)
        {
            iTween.MoveAdd(Relics[i].gameObject, iTween.Hash("y", -30, "time", 10, "easetype", "easeInOutQuad"));
            iTween.RotateAdd(Relics[i].gameObject, iTween.Hash("y", 360, "time", 5, "looptype", "loop", "easetype", "linear"));
            yield return new WaitForSeconds(0.5f);
        }

        endTextBG.CrossFadeAlpha(0.75f, 2, true);
        yield return new WaitForSeconds(2);
        endText.text = "Relic " + levelNo + " of 9 found";

        // Progress advances only when the newest unlocked level is finished: with LevelComplete at
        // 3, finishing level 3 stores 4, while replaying level 2 leaves it unchanged.
        if (levelNo == PlayerPrefs.GetInt("LevelComplete"))
        {
            PlayerPrefs.SetInt("LevelComplete", levelNo + 1);
        }

        endText.CrossFadeAlpha(1, 3, true);

        yield return new WaitForSeconds(10);
        endText.text = "Well done! With all the relics collected the evil power\non the island can be destroyed.\nThank you PUZ.";

        yield return new WaitForSeconds(4);

        // In reverse order, the outer relics fly to the middle relic's current position and shrink
        // to 0.5.
        for (int i = Relics.Length - 2; i > -1; i--)
        {
            iTween.MoveTo(Relics[i].gameObject, iTween.Hash("position", Relics[8].position, "time", 7, "easetype", "easeInOutQuad"));
            iTween.ScaleTo(Relics[i].gameObject, iTween.Hash("scale", new Vector3(0.5f, 0.5f, 0.5f), "time", 7, "easetype", "easeInOutQuad"));
            yield return new WaitForSeconds(0.5f);
        }

        yield return new WaitForSeconds(2);
        iTween.ScaleTo(Relics[8].gameObject, iTween.Hash("scale", new Vector3(0.5f, 0.5f, 0.5f), "time", 7, "easetype", "easeInOutQuad"));

        yield return new WaitForSeconds(4);
        Aura.Play();

        yield return new WaitForSeconds(1);

        // All relics, including the middle one, are hidden once the aura has started.
        for (int i = 0; i < Relics.Length; i++)
        {
            Relics[i].gameObject.SetActive(false);
        }

        yield return new WaitForSeconds(0.5f);
        logoFinal.SetActive(true);
        // The logo grows over 15 s while spinning; 2 s later, it and the camera rise together by
        // 20 and 25 units.
        iTween.ScaleTo(logoFinal, iTween.Hash("scale", new Vector3(2, 2, 2), "time", 15, "easetype", "easeInOutQuad"));
        iTween.RotateAdd(logoFinal, iTween.Hash("y", -360, "time", 5, "looptype", "loop", "easetype", "linear"));

        yield return new WaitForSeconds(2);
        iTween.MoveAdd(logoFinal, iTween.Hash("y", 20, "time", 8, "easetype", "easeInOutQuad"));
        iTween.MoveAdd(mainCamera.gameObject, iTween.Hash("y", 25, "time", 8, "easetype", "easeInOutQuad"));

        yield return new WaitForSeconds(15);
        // Fades the cover image to opaque and fades out the music, then loads the intro scene once
        // the 3 s fade has finished.
        fadeInBG.CrossFadeAlpha(1, 3, false);

        StartCoroutine(AudioFade.FadeOut(audioBG, 4f));
        yield return new WaitForSeconds(3);
        SceneManager.LoadScene("_Puz_Intro");
    }

    /// <summary>
    /// Called back by the ValueTo in iSwitch1 with each interpolated size.
    /// </summary>
    void SetCameraOrtho(float orthoSize)  {
        Camera.main.orthographicSize = orthoSize;
    }
}
