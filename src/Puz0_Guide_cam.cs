/*
 * Ten seconds after start, eases the main camera's orthographic size from camOrthoStart to
 * camOrthoEnd over eight seconds, with iTween calling SetCameraOrtho on this object each update.
 */
using UnityEngine;

public class Puz0_Guide_cam : MonoBehaviour {

    public Transform mainCamera;
    public float camOrthoStart;
    public float camOrthoEnd;

    // Use this for initialization
    void Start () {
        iTween.ValueTo(mainCamera.gameObject, iTween.Hash( 
            "delay", 10f,
            "from", camOrthoStart,
            "to", camOrthoEnd,
            "time", 8f, 
            "easetype", "easeInOutQuad",
            "onupdate", "SetCameraOrtho",
            "onupdatetarget", gameObject   
        ));
    }

    //instead of rotation, just change the ortho size
    void SetCameraOrtho (float orthoSize){
        Camera.main.orthographicSize = orthoSize;
    }

}
