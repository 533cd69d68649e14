/*
 * Turns dragObj1 about its own forward axis as the drag point moves around its screen position,
 * but only for drags that begin on an object tagged "UI_Zoom".
 */
using UnityEngine;

public class UI_Zoom : MonoBehaviour {
	
	float startAngle;
	float angle;
	Quaternion originalRotation;
	public Transform dragObj1;
	public Vector2 dragPosNew;
	public Vector2 dragPosX;

	public Vector2 zoomPoint;
	bool dragging;

	void OnEnable () {
		IT_Gesture.onDraggingStartE += OnDraggingStart;
		IT_Gesture.onDraggingE      += OnDragging;
		IT_Gesture.onDraggingEndE   += OnDraggingEnd;
	}
	
	void OnDisable () {
		IT_Gesture.onDraggingStartE -= OnDraggingStart;
		IT_Gesture.onDraggingE      -= OnDragging;
		IT_Gesture.onDraggingEndE   -= OnDraggingEnd;
	}

	void Start () {

	}

	void Update () {

	}

	void OnDraggingStart(DragInfo dragInfo) {
		Ray ray = Camera.main.ScreenPointToRay (dragInfo.pos);
		startAngle = 0;
		RaycastHit hitInfo;
		// Dragging is reset on every drag start, so a drag that misses the dial cannot keep
		// turning it from an earlier drag.
		dragging = Physics.Raycast(ray, out hitInfo) && hitInfo.collider.transform.tag == "UI_Zoom";
		if (dragging) {
			Debug.Log ("test");
			zoomPoint = Camera.main.WorldToScreenPoint (dragObj1.position);
			dragPosNew= dragInfo.pos - zoomPoint;
			originalRotation = dragObj1.transform.rotation;
			// Start angle of the pointer around the dial's screen centre, in degrees; for example,
			// a pointer straight above gives atan2(1,0) = 90.
			startAngle = Mathf.Atan2(dragPosNew.y, dragPosNew.x)*Mathf.Rad2Deg; 
			Debug.Log (startAngle); 
		}
	}
	
	void OnDragging(DragInfo dragInfo) {

		// Only a drag that started on the zoom object turns it.
		if (!dragging) {
			return;
		}
		dragPosNew= dragInfo.pos - zoomPoint;
		float angle = Mathf.Atan2(dragPosNew.y, dragPosNew.x)*Mathf.Rad2Deg;
		Quaternion q = Quaternion.AngleAxis (angle - startAngle, dragObj1.forward);
		q.eulerAngles = new Vector3 (0, 0, q.eulerAngles.z);
		dragObj1.rotation =  originalRotation * q;
	}

	
	void OnDraggingEnd(DragInfo dragInfo) {
		
	}

}
