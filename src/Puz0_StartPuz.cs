/*
 * Plays an intro logo sequence, only when forPublish is set. Awake shows the start group and makes
 * the logo-hiding image opaque; Start makes the background opaque, hides the text, instantly
 * offsets the logo group and its six pieces, and runs iSequence, which uncovers the logo, slides
 * everything back, fades the text in and out, then covers and hides the logo and fades the
 * background away.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Puz0_StartPuz : MonoBehaviour {

    public Image fadeInBG;
    public GameObject logoGroup;
    public Text textIntro;
    public Image logoGroupHide;

    public bool forPublish;

    /// <summary>
    /// Start and iSequence index 0 to 5, so six pieces are needed.
    /// </summary>
    public Transform[] logo = new Transform[6];
    public string msg = "Replace";
    public GameObject startGroup;


    void Awake()
    {
        if (forPublish)
        {
            startGroup.SetActive(true);
            logoGroup.gameObject.SetActive(false);
            logoGroupHide.CrossFadeAlpha(1, 0f, true);
        }
    }

	void Start ()
    {
        if (forPublish)
        {
            fadeInBG.CrossFadeAlpha(1.0f, 0, false);

            textIntro.text = msg;
            textIntro.CrossFadeAlpha(0.0f, 0.0f, true);



            // These offsets are instant (time 0); iSequence applies equal opposite moves,
            // returning each piece to its starting position.
            iTween.MoveAdd(logoGroup.gameObject, iTween.Hash("z", 10, "time", 0));

            iTween.MoveAdd(logo[0].gameObject, iTween.Hash("y", -10, "time", 0));
            iTween.MoveAdd(logo[1].gameObject, iTween.Hash("x", 10, "time", 0));
            iTween.MoveAdd(logo[2].gameObject, iTween.Hash("x", 10, "time", 0));
            iTween.MoveAdd(logo[3].gameObject, iTween.Hash("y", 10, "time", 0));
            iTween.MoveAdd(logo[4].gameObject, iTween.Hash("x", -10, "time", 0));
            iTween.MoveAdd(logo[5].gameObject, iTween.Hash("y", 10, "time", 0));

            logoGroup.gameObject.SetActive(true);



            StartCoroutine(iSequence(0f));
        }
    }

    IEnumerator iSequence(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);

        logoGroupHide.CrossFadeAlpha(0, 0f, true);

        iTween.MoveAdd(logoGroup.gameObject, iTween.Hash("z", -10, "time", 3));

        // Timeline: the group moves at 0 s, the pieces at 1 s, the text fades in from 2 s and out
        // with the logo covered from 5 s, and at 6.5 s the logo hides and the background fades.
        yield return new WaitForSeconds(1);

        iTween.MoveAdd(logo[0].gameObject, iTween.Hash("y", 10, "time", 3));
        iTween.MoveAdd(logo[1].gameObject, iTween.Hash("x", -10, "time", 3));
        iTween.MoveAdd(logo[2].gameObject, iTween.Hash("x", -10, "time", 3));
        iTween.MoveAdd(logo[3].gameObject, iTween.Hash("y", -10, "time", 3));
        iTween.MoveAdd(logo[4].gameObject, iTween.Hash("x", 10, "time", 3));
        iTween.MoveAdd(logo[5].gameObject, iTween.Hash("y", -10, "time", 3));

        yield return new WaitForSeconds(1);
        
        textIntro.CrossFadeAlpha(1.0f, 4.0f, false);

        yield return new WaitForSeconds(3);

        textIntro.CrossFadeAlpha(0.0f, 1.5f, false);

        logoGroupHide.CrossFadeAlpha(1, 1.5f, true);

        yield return new WaitForSeconds(1.5f);

        logoGroup.gameObject.SetActive(false);

        fadeInBG.CrossFadeAlpha(0.0f, 3.0f, false);
    }

   
}
