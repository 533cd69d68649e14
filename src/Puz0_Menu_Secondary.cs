/*
 * Drives the secondary menu: five seconds after start its canvas group fades in over two seconds,
 * the achievements button asks the Social API to show achievements after a one-second delay, and
 * the about button toggles a panel with a one-second iTween fade. aboutLoading blocks toggles
 * while a fade runs, and FinishMenuOpen, called when the fade completes, flips aboutDevOpen.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SocialPlatforms;

public class Puz0_Menu_Secondary : MonoBehaviour
{
    public CanvasGroup menuSecGroup;
    public CanvasGroup aboutDevGroup;
    AudioSource audioS;
    public AudioClip menuClick1;
    bool aboutDevOpen;
    bool aboutLoading;

    void Start()
    {
        // Each group is activated, set transparent, then deactivated, so later fade-ins start
        // hidden at zero alpha.
        menuSecGroup.gameObject.SetActive(true);
        aboutDevGroup.gameObject.SetActive(true);

        menuSecGroup.alpha = 0;
        aboutDevGroup.alpha = 0;
        menuSecGroup.gameObject.SetActive(false);
        aboutDevGroup.gameObject.SetActive(false);

        audioS = gameObject.GetComponent<AudioSource>();

        StartCoroutine("ILoadMenuSec");
    }

    public void OpenAchievements()
    {
        // The click plays even when the toggle is ignored because a fade is still running.
        audioS.PlayOneShot(menuClick1, 1);

		StartCoroutine ("IOpenAchievements");
	}

	public IEnumerator IOpenAchievements()
	{
		// WaitForSeconds counts scaled time, so this delay stretches if time is slowed.
		yield return new WaitForSeconds(1);
        Social.ShowAchievementsUI();
	}

    public void OpenAboutDev()
    {
        audioS.PlayOneShot(menuClick1, 1);

        if (!aboutDevOpen)
        {
            if (!aboutLoading)
            {
                aboutLoading = true;
                // Activated first so the fade-in is visible.
                aboutDevGroup.gameObject.SetActive(true);
                iTween.ValueTo(aboutDevGroup.gameObject, iTween.Hash(
                    "from", 0f,
                    "to", 1f,
                    "time", 1f,
                    "easetype", "easeInOutQuad",
                    "onupdate", "SetDevSecGroupAlpha",
                    "onupdatetarget", gameObject,
                    "oncompletetarget", gameObject,
                    "oncomplete", "FinishMenuOpen"
                ));
            }
        }
        else
        {
            if (!aboutLoading)
            {
                aboutLoading = true;
                iTween.ValueTo(aboutDevGroup.gameObject, iTween.Hash(
                    "from", 1f,
                    "to", 0f,
                    "time", 1f,
                    "easetype", "easeInOutQuad",
                    "onupdate", "SetDevSecGroupAlpha",
                    "onupdatetarget", gameObject,
                    "oncompletetarget", gameObject,
                    "oncomplete", "FinishMenuOpen"
                ));
            }
        }
    }

    void FinishMenuOpen()
    {
        if (!aboutDevOpen)
        {
            aboutDevOpen = true;
        }
        else
        {
            // Deactivated only after the closing fade has finished, so the panel fades out before
            // disappearing.
            aboutDevGroup.gameObject.SetActive(false);
            aboutDevOpen = false;
        }

        aboutLoading = false;
    }

    public IEnumerator ILoadMenuSec()
    {
        // No completion callback here; this fade does not touch aboutLoading or aboutDevOpen.
        yield return new WaitForSeconds(5);
        menuSecGroup.gameObject.SetActive(true);

        iTween.ValueTo(menuSecGroup.gameObject, iTween.Hash(
            "from", 0f,
            "to", 1f,
            "time", 2f,
            "easetype", "easeInOutQuad",
            "onupdate", "SetMenuSecGroupAlpha",
            "onupdatetarget", gameObject
        ));
    }

    void SetMenuSecGroupAlpha(float alphaVal)
    {
        menuSecGroup.alpha = alphaVal;
    }

    void SetDevSecGroupAlpha(float alphaVal)
    {
        aboutDevGroup.alpha = alphaVal;
    }
}
