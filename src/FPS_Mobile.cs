/*
 * Requests a 60 frames-per-second target as soon as this starts.
 */
using UnityEngine;

public class FPS_Mobile : MonoBehaviour {

    void Start () {
        Application.targetFrameRate = 60;
    }
}
