/*
 * Runs the tutorial's speech panel. Tutorial is one coroutine that picks a stage from three flags:
 * the intro story while listenOneComplete is false, a short reminder between stages, and the
 * up/down lesson once MoveUIelements has set listenTwoComplete. talking marks a stage in progress
 * and keeps a second one from starting. TypeIn types each msg letter by letter, and the
 * UnityEvents pass control to scene sequences after stages.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Events;

public class Puz1_UI : MonoBehaviour {
	public bool skipTalking;
	public string msg = "Replace";
	public Text textComp;
	public float startDelay;
	public float typeDelay = 0.2f;
	private int typeInRun;

	public GameObject control;
	private BlockControl controlScript;

	public Transform player;
	public Transform playerPoint;

	private float alphaValue;
	private Color tempColorStart;
	private Color tempColorFinish;
	public Image textBG;
	public Transform textBGlink;
	public Transform textBGLinkBorder;

	public Transform rotateDiagram;
	public Transform upDownDiagram;

	private bool listenOneComplete = false;
	private bool listenTwoComplete = false;

	public bool talking = false;
	private bool allComplete = false;

	private Animator anim;

	public UnityEvent loadTutorial1;
	public UnityEvent loadTutorial2;
	public UnityEvent loadTutorial2Camera;
	public UnityEvent loadFinalCamera;

	private bool alreadySequenced2 = false;

	AudioSource[] audioS; 
	private AudioSource audioEffects;
	public AudioClip aEffectButton;

	public GameObject soundManager;

	// Use this for initialization
	void Start () {

		audioS = soundManager.GetComponents<AudioSource>();
		audioEffects = audioS[1];

		controlScript = control.GetComponent<BlockControl>();
		anim = player.GetComponent<Animator>();

		textBG.gameObject.SetActive(true);
		// The panel is active but made transparent at once, so every later fade starts from zero.
		textBG.CrossFadeAlpha(0.0f , 0 , true);

		tempColorStart = hexColor(38.0f, 38.0f, 38.0f, 228.0f);
		tempColorFinish = hexColor(46.0f, 137.0f, 191.0f, 255.0f);

		rotateDiagram.gameObject.SetActive(false);
		textBGLinkBorder.gameObject.SetActive(false);
		textBGlink.gameObject.SetActive(false);

		StartCoroutine("TutorialSetup");
	}

	public void StartTextStory()
	{
		audioEffects.PlayOneShot(aEffectButton,0.6f);
		StartCoroutine("Tutorial");
	}

	public void MoveUIelements()
	{
		StartCoroutine("MoveUIelementsIE");
	}

	public IEnumerator MoveUIelementsIE()
	{
		// Runs only once. It cuts off and fades any talking stage, hides the link button while the
		// camera moves, and after 8 s brings the button back pulsing with the second stage
		// unlocked.
		if (alreadySequenced2 == false)
		{
			if (talking == true)
			{
				// Stopping by name works because Tutorial is always started with its string name.
				StopCoroutine("Tutorial");	
				talking = false;
				InitiateRageFillFadeOut(2.0f);
			}

			textBGlink.gameObject.SetActive(false);
			textBGLinkBorder.gameObject.SetActive(false);

			loadTutorial2Camera.Invoke();

			yield return new WaitForSeconds(8.0f);
			iTween.Resume(textBGLinkBorder.gameObject);		

			textBGlink.gameObject.SetActive(true);
			textBGLinkBorder.gameObject.SetActive(true);

			listenTwoComplete = true;	

			alreadySequenced2 = true;
		}
	}

	public void FinishUIelementsIE()
	{
		// Stops a talking stage and hides the link button at once, with no wait and no run-once
		// flag.
		if (talking == true)
		{
			StopCoroutine("Tutorial");	
			talking = false;
			InitiateRageFillFadeOut(2.0f);
		}

		textBGlink.gameObject.SetActive(false);
		textBGLinkBorder.gameObject.SetActive(false);
	}

	public IEnumerator TutorialSetup()
	{
		// The link button and its border appear 17 s into the scene; the border then scales to
		// 1.25 and back until it is paused.
		yield return new WaitForSeconds(17.0f);

		textBGLinkBorder.gameObject.SetActive(true);
		textBGlink.gameObject.SetActive(true);

		iTween.ScaleTo(textBGLinkBorder.gameObject, iTween.Hash("scale", new Vector3(1.25f, 1.25f, 1.25f), "speed", 1.0f, "looptype", "pingpong", "easetype", "easeOutQuad"));
	}

	public IEnumerator Tutorial()
	{

		// A zero-second wait still suspends the coroutine, so the stage choice is made on a later
		// frame.
		yield return new WaitForSeconds(0f);

		// Reminder stage: after the intro but before the up/down stage, each press replays the two
		// control hints for 5 s each.
		if (listenOneComplete == true && listenTwoComplete == false && talking == false)
		{
			talking = true;

			InitiateRageFillFadeIn();

			rotateDiagram.gameObject.SetActive(true);

			msg = "\nTouch\nto rotate blocks";
			StartCoroutine("TypeIn");
			yield return new WaitForSeconds(5.0f);
			rotateDiagram.gameObject.SetActive(false);

			msg = "\nTouch and hold\nto release blocks";
			StartCoroutine("TypeIn");
			yield return new WaitForSeconds(5.0f);

			InitiateRageFillFadeOut(2.0f);

			yield return new WaitForSeconds(0.5f);
			talking = false;
		}

		// A press during a talking stage only makes the border pulse for 1 s, then pauses it
		// again.
		if (talking == true)
		{
			iTween.Resume(textBGLinkBorder.gameObject);	

			yield return new WaitForSeconds(1f);

			iTween.Pause(textBGLinkBorder.gameObject);
		}



		if (listenOneComplete == false && talking == false)
		{
			talking = true;

			yield return new WaitForSeconds(1f);

			iTween.Pause(textBGLinkBorder.gameObject);

			textBG.gameObject.SetActive(true);

			InitiateRageFillFadeIn();

			// With skipTalking set, the intro goes straight to the fade-out and is still marked as
			// heard.
			if (skipTalking == false)
			{
				yield return new WaitForSeconds(3.0f);
				msg = "Hi, my name is Puz.\nI'm an explorer! ";
				StartCoroutine("TypeIn");
				yield return new WaitForSeconds(4.0f);

				msg = "This island has been\ncursed and is now home\nto some evil creatures ";
				StartCoroutine("TypeIn");
				yield return new WaitForSeconds(6.0f);

				msg = "They have stolen the\nislands great power,\nthe 9 GREAT RELICS ";
				StartCoroutine("TypeIn");
				yield return new WaitForSeconds(6.0f);

				msg = "Help me find them all.\nOnly with all the power\nfrom the relics can\nwe destroy this evil ";
				StartCoroutine("TypeIn");
				yield return new WaitForSeconds(6.0f);

				msg = "Use blocks to create\na path to the relics.\nDrag the blocks and\nconnect them together ";
				StartCoroutine("TypeIn");
				yield return new WaitForSeconds(6.0f);

				msg = "Look out for guides\nthat will help you\non your journey ";
				StartCoroutine("TypeIn");
				yield return new WaitForSeconds(6.0f);

				msg = "\nTouch\nto rotate blocks ";
				StartCoroutine("TypeIn");

				rotateDiagram.gameObject.SetActive(true);
				yield return new WaitForSeconds(6.0f);
				rotateDiagram.gameObject.SetActive(false);

				msg = "Touch and hold\nto release last\nconnected block ";
				StartCoroutine("TypeIn");
				yield return new WaitForSeconds(6.0f);
			}
				
			InitiateRageFillFadeOut(2.0f);

			talking = false;
			loadTutorial1.Invoke();

			// From now on the intro branch is never taken again; later presses reach the reminder
			// or up/down stage.
			listenOneComplete = true;		

			yield return new WaitForSeconds(0.5f);
		}

		// Final stage: shows the up/down hint for 4 s. loadTutorial2 fires only on the first run,
		// and later presses just repeat the hint.
		if (listenOneComplete == true && listenTwoComplete == true && talking == false)
		{

			yield return new WaitForSeconds(0);

			iTween.Pause(textBGLinkBorder.gameObject);


			talking = true;
			textComp.text = string.Empty;
			InitiateRageFillFadeIn();

			yield return new WaitForSeconds(1f);

			msg = "\nUse\nto move block UP or DOWN ";
			StartCoroutine("TypeIn");

			upDownDiagram.gameObject.SetActive(true);		

			yield return new WaitForSeconds(4.0f);
			InitiateRageFillFadeOut(0.5f);

			talking = false;

			yield return new WaitForSeconds(0.25f);
			upDownDiagram.gameObject.SetActive(false);

			if (allComplete == false)
			{
				loadTutorial2.Invoke();
			}
			allComplete = true;
		}
	}

	private void FinishPlayerMove()
	{

	}

	public IEnumerator TypeIn()
	{
		// Each run captures the incremented counter, so a newer TypeIn ends the older loop and two
		// messages never type over each other.
		int run = ++typeInRun;
		yield return new WaitForSeconds(startDelay);
		
		// One more letter each step, up to the whole message, until a newer run takes the text.
		for (int i = 0; i <= msg.Length && run == typeInRun; i++)
		{
			textComp.text = msg.Substring(0, i);
			yield return new WaitForSeconds(typeDelay);
		}  
	}

	public static Vector4 hexColor(float r, float g, float b, float a)
	{
		// Scales 0–255 channels to 0–1, so 38 becomes about 0.149; the Vector4 converts implicitly
		// to Color.
		return new Vector4(r/255, g/255, b/255, a/255);
	}

	void InitiateRageFillFadeOut(float fadeTime)
	{
		textBG.CrossFadeAlpha(0.0f , fadeTime , true);
		textComp.CrossFadeAlpha(0.0f , fadeTime , false);
		// Fading out also hides the rotate diagram, so anything that ends talking removes it too.
		rotateDiagram.gameObject.SetActive(false);
	}

	private void InitiateRageFillFadeIn()
	{
		textBG.CrossFadeAlpha(1.0f , 2.0f , true);
		textComp.CrossFadeAlpha(1.0f , 2.0f , false);
	}
}
