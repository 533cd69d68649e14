/*
 * Turns swipe gestures into pushes on sliding blocks: each swipe raycasts from the main camera
 * through its start point, and a hit on a collider tagged as a sliding block makes that block's
 * rigidbody non-kinematic and adds a force along a local axis picked by the swipe angle.
 */
using UnityEngine;

public class BlockSlide : MonoBehaviour {

    public float thrust = 2f;

	void Start () {
	}

    void OnEnable()
    {
        // Subscribed only while enabled, so a disabled component gets no swipes.
        IT_Gesture.onSwipeE += OnSwipe;
    }
    void OnDisable()
    {
        IT_Gesture.onSwipeE -= OnSwipe;
    }

    void OnSwipe(SwipeInfo sw)
    {
        Ray ray = Camera.main.ScreenPointToRay(sw.startPoint);
        RaycastHit hitInfo;
        Rigidbody r = null;

        if (Physics.Raycast(ray, out hitInfo, Mathf.Infinity))
        {
            if (hitInfo.collider != null && hitInfo.collider.transform.tag == "Puz0/BlockSlide")
            {
                r = hitInfo.collider.attachedRigidbody;

                // The ranges are open, so angles of exactly 0, 90, 180 or 270 push nothing; 200
                // pushes along -right.
                if (sw.angle > 180 && sw.angle < 270)
                {
                    r.isKinematic = false;
                    r.AddForce(-r.transform.right * thrust);
                    Debug.Log("swipe down");
                }
                if (sw.angle > 270 && sw.angle < 360)
                {
                    r.isKinematic = false;
                    r.AddForce(-r.transform.forward * thrust);
                    Debug.Log("swipe right");
                }
                if (sw.angle < 90 && sw.angle > 0)
                {
                    r.isKinematic = false;
                    r.AddForce(r.transform.right * thrust);
                    Debug.Log("swipe up");
                }
                if (sw.angle > 90 && sw.angle < 180)
                {
                    r.isKinematic = false;
                    r.AddForce(r.transform.forward * thrust);
                    Debug.Log("swipe left");
                }
            }
        }
    }
}
