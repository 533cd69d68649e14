/*
 * Toggles the main menu in and out through animator triggers. While the animator's base layer is
 * in its "Pressed" state, Update rebuilds the five RageSpline meshes every frame and reports
 * menuAnimating.
 */
using UnityEngine;

public class UI_MainM : MonoBehaviour {

	//GAME MENU
	IRageSpline rageSplineMT;
	IRageSpline rageSplineML;
	IRageSpline rageSplineMR;
	IRageSpline rageSplineMB;
	IRageSpline rageSplineMBG;

	public bool menuOn;
	public bool menuAnimating;
	public Animator mainMenuAnim;

	public GameObject rageMT;
	public GameObject rageML;
	public GameObject rageMR;
	public GameObject rageMB;
	public GameObject rageMBG;

	void Awake() {
		rageSplineMT = rageMT.GetComponent (typeof(RageSpline)) as IRageSpline;
		rageSplineML = rageML.GetComponent (typeof(RageSpline)) as IRageSpline;
		rageSplineMR = rageMR.GetComponent (typeof(RageSpline)) as IRageSpline;
		rageSplineMB = rageMB.GetComponent (typeof(RageSpline)) as IRageSpline;
		rageSplineMBG = rageMBG.GetComponent (typeof(RageSpline)) as IRageSpline;
		}

	/// <summary>
	/// Each call alternates: the first fires AnimIn, the next fires AnimOut, and menuOn flips every
	/// time.
	/// </summary>
	public void BeginMainM () {
		Debug.Log ("got here");
		if (!menuOn) {	
			mainMenuAnim.SetTrigger("AnimIn");
			menuAnimating = true;
			menuOn = true;
		} else {
			mainMenuAnim.SetTrigger("AnimOut");
			menuAnimating = true;
			menuOn = false;
		}
	}

	void Update () {
		// Update overwrites menuAnimating every frame, so the true set in BeginMainM lasts only
		// until the next frame unless the animator is in Pressed.
		if (mainMenuAnim.GetCurrentAnimatorStateInfo (0).IsName ("Pressed")) {
			rageSplineMT.RefreshMesh (true, true, false);
			rageSplineML.RefreshMesh (true, true, false);
			rageSplineMR.RefreshMesh (true, true , false);
			rageSplineMB.RefreshMesh (true, true, false);
			rageSplineMBG.RefreshMesh (true, true, false);
			menuAnimating = true;
		} else {
			menuAnimating = false;
		}
	}

}
