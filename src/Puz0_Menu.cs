/*
 * Runs the in-level pause menu. OpenMenu fades the menu group in or out with iTween and clears
 * canAccess; FinishMenuOpen, the fade's completion callback, then pauses time and audio after
 * opening or hides the group after closing, flips menuOpen and restores access. Replay and
 * main-menu requests, honoured only while canAccess is set, log an analytics event, fade the cover
 * image and music, and load a scene three seconds later; Snapshot hides the menu briefly around a
 * screenshot save.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Analytics;
using System.Collections.Generic;


public class Puz0_Menu : MonoBehaviour
{
    /// <summary>
    /// Set true only when an opening fade completes and false when a closing one does, so it flips
    /// in FinishMenuOpen, not at the press.
    /// </summary>
    bool menuOpen;
    public CanvasGroup menuGroup;
    public Image largeBG;

    public int levelNo;

	AudioSource[] audioS;
    AudioSource audioBG;
    AudioSource audioEffects;

    public AudioClip menuClick1, menuClick2, menuClick3;

    public Transform finishGameControl;
    AudioSource[] allAudioS;
    Puz0_TreasureFinish finishScript;
    Puz9_FinishGame finishScriptFinal;

    private float levelTimePlayed;

    /// <summary>
    /// Cleared at each menu press and set again by FinishMenuOpen; ReplayLevel and ToMainMenu also
    /// wait on it.
    /// </summary>
    bool canAccess = true;
    public bool lastLevelActivated;

    void Start()
    {
        // Gathered once at start, so sources created later are neither paused nor resumed by the
        // menu.
        allAudioS = FindObjectsOfType<AudioSource>();
        if(!lastLevelActivated)
            finishScript = finishGameControl.GetComponent<Puz0_TreasureFinish>();
        else
            finishScriptFinal = finishGameControl.GetComponent<Puz9_FinishGame>();

        menuGroup.gameObject.SetActive(true);

        // Expects at least two sources on finishGameControl: index 0 is background music, index 1
        // effects.
        audioS = finishGameControl.GetComponents<AudioSource>();
        audioBG = audioS[0];
        audioEffects = audioS[1];

        // Activated so the image can be made transparent, then the menu group is zeroed and hidden
        // until opened.
        largeBG.gameObject.SetActive(true);
        largeBG.CrossFadeAlpha(0, 0, true);
        menuGroup.alpha = 0;
        menuGroup.gameObject.SetActive(false);
    }

    public void OpenMenu()
    {
        if (canAccess)
        {
            audioEffects.PlayOneShot(menuClick1, 0.6f);

            if (!lastLevelActivated)
            {
                // This pause depends only on the finish flag, so it happens on opening and closing
                // presses alike.
                if (finishScript.levelFinished)
                    audioBG.Pause();
            }
            else
            {
                if (finishScriptFinal.levelFinished)
                    audioBG.Pause();
            }


            canAccess = false;

            if (menuOpen==false)
            {
                menuGroup.gameObject.SetActive(true);

                iTween.ValueTo (menuGroup.gameObject, iTween.Hash 
                (
                    "from", 0f, 
                    "to", 1f, 
                    "time", 1f, 
                    "easetype", "easeInOutQuad", 
                    "onupdate", "SetGroupAlpha", 
                    "onupdatetarget", gameObject, 
                    "oncompletetarget", gameObject, 
                    "oncomplete", "FinishMenuOpen"
                ));							
            }
            else
            {
                // Closing resumes time and audio at the press, before its fade, whereas opening
                // pauses them only once the fade has finished.
                Time.timeScale = 1;
                
                for(int i=0;i<allAudioS.Length;i++){
                    allAudioS[i].UnPause();
                }
                
                iTween.ValueTo (menuGroup.gameObject, iTween.Hash 
                (
                    "from", 1f, 
                    "to", 0f, 
                    "time", 1f, 
                    "easetype", "easeInOutQuad", 
                    "onupdate", "SetGroupAlpha", 
                    "onupdatetarget", gameObject,
                    "oncompletetarget", gameObject, 
                    "oncomplete", "FinishMenuOpen"
                ));
            }

            
        }
              
    }

    void SetGroupAlpha (float alphaVal){
        menuGroup.alpha = alphaVal;
    }

    void FinishMenuOpen()
    {
        if (menuOpen==false)
        {
            Time.timeScale = 0;

            for(int i=0;i<allAudioS.Length;i++){
                if(allAudioS[i].isPlaying)
                {
                    // Background music keeps playing under the open menu; every other playing
                    // source is paused.
                    if(allAudioS[i]!=audioBG)
                        allAudioS[i].Pause();
                }
            }

            menuOpen = true;
        }
        else
        {
            menuGroup.gameObject.SetActive(false);
            menuOpen = false;
        }
        
        canAccess = true;
    }

    public void ReplayLevel()
    {
        if (canAccess)
            StartCoroutine ("IReplayLevel");
    }

    public IEnumerator IReplayLevel()
    {
        audioEffects.PlayOneShot (menuClick2, 0.6f);

        // The cover fades to opaque over 3 s, ignoring time scale, matching the 3 s wait before
        // the load.
        largeBG.CrossFadeAlpha (1, 3, true);


        // Needed because the menu may have stopped time, and WaitForSeconds below counts scaled
        // time.
        Time.timeScale = 1;
        // Minutes since the level loaded; 90 seconds reports 1.5.
        levelTimePlayed = Time.timeSinceLevelLoad / 60;

        Analytics.CustomEvent("levelReplay", new Dictionary<string, object>
                {
                    { "level_no", levelNo },
                    { "level_time_played", levelTimePlayed },
                });

        StartCoroutine(AudioFade.FadeOut (audioBG, 2));

        yield return new WaitForSeconds(3f);
        // The scene name comes from the level number: levelNo 3 loads Puz3.
        SceneManager.LoadScene("Puz" + levelNo);
    }

    public void ToMainMenu()
    {
        if(canAccess)
        {
            levelTimePlayed = Time.timeSinceLevelLoad / 60;

            Analytics.CustomEvent("levelToMenu", new Dictionary<string, object>
                {
                    { "level_no", levelNo },
                    { "level_time_played", levelTimePlayed },
                });

            StartCoroutine("IToMainMenu");
        }
    }

    public IEnumerator IToMainMenu()
    {
        audioEffects.PlayOneShot (menuClick2, 0.6f);

        largeBG.CrossFadeAlpha (1, 3, true);
        Time.timeScale = 1;

        StartCoroutine(AudioFade.FadeOut (audioBG, 2));
        yield return new WaitForSeconds(3f);
        SceneManager.LoadScene("_Puz_Menu");
    }

    public void Snapshot()
    {
        StartCoroutine ("ISnapshot");
    }

    public IEnumerator ISnapshot()
    {
        yield return new WaitForSeconds(0f);
        
        Time.timeScale = 1;
        
        // The menu is hidden for 0.1 s around the save call, then shown again.
        menuGroup.alpha = 0;
        
        audioEffects.PlayOneShot (menuClick3, 0.6f);

        ScreenshotManager.SaveScreenshot("Puz", "Puz_Screenshots", "jpg");
        
        yield return new WaitForSeconds(0.1f);
       
        menuGroup.alpha = 1;
        
        levelTimePlayed = Time.timeSinceLevelLoad / 60;

        Analytics.CustomEvent("levelSnapshot", new Dictionary<string, object>
                {
                    { "level_no", levelNo },
                    { "level_time_played", levelTimePlayed },
                });
        
        Time.timeScale = 0;
    }
}
