/*
 * Loads the intro scene as soon as this object starts.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LandingScene : MonoBehaviour {

	void Start () {
        SceneManager.LoadScene("_Puz_Intro");
	}
}
