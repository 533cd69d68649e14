/*
 * Lets a drag on the "UI_Zoom" dial turn the selected block about its vertical axis, then snaps
 * the block to the nearest quarter turn. A drag starts only when a block is selected, it is not
 * connected and no snap is running. Each update measures the pointer's angle around the dial's
 * screen position and applies the change since the start to both the dial and the block's
 * rigidbody. Drag end tweens the block and sends RotationFinished to rotateControl, which in this
 * class clears rotating.
 */
using UnityEngine;

public class UI_Dial_World : MonoBehaviour {

	float startAngle;
	float blockStartAngle;
	float angle;
	Quaternion originalRotation;
	Quaternion originalBlockRotation;
	public Transform dragObj1;
	public Vector2 dragPosNew;
	public Vector2 dragPosX;

	public Vector2 zoomPoint;
	public Transform blockParent;

	bool dragging;
	public bool rotating;

	public GameObject blockManager;
	public BlockControl rotateBlock;
	public GameObject rotateControl;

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

	void Start(){
		rotateBlock = blockManager.GetComponent<BlockControl>();
	}



	void OnDraggingStart(DragInfo dragInfo) {

		if (rotateBlock.block2Rotate != null){
			BlockStatus blockStatus = rotateBlock.block2Rotate.GetComponent<BlockStatus >();
			if (!blockStatus.isConnected && !rotating) {
				Ray ray = Camera.main.ScreenPointToRay (dragInfo.pos);
				startAngle = 0;
				RaycastHit hitInfo;
				if (Physics.Raycast(ray, out hitInfo) && hitInfo.collider.transform.tag == "UI_Zoom") {
					zoomPoint = Camera.main.WorldToScreenPoint (dragObj1.position);
					dragPosNew= dragInfo.pos - zoomPoint;
					originalRotation = dragObj1.rotation;
					originalBlockRotation = rotateBlock.block2Rotate.GetComponent<Rigidbody>().rotation;
					startAngle = Mathf.Atan2(dragPosNew.y, dragPosNew.x)*Mathf.Rad2Deg; 
					blockStartAngle = rotateBlock.block2Rotate.rotation.y;
					dragging = true;
				}
			}
		}	
	}
	
	void OnDragging(DragInfo dragInfo) {
		
		if (dragging){
			dragPosNew= dragInfo.pos - zoomPoint;
			float angle = Mathf.Atan2(dragPosNew.y, dragPosNew.x)*Mathf.Rad2Deg;
			Quaternion dragQ = Quaternion.AngleAxis (angle - startAngle, Vector3.forward);
			// The dial and the block get the same angle with opposite signs on y, so they turn in
			// opposite directions about y.
			dragQ.eulerAngles = new Vector3(0, -dragQ.eulerAngles.z, 0);
			Quaternion blockDragQ = Quaternion.AngleAxis (angle - startAngle, Vector3.forward);
			blockDragQ.eulerAngles = new Vector3(0, blockDragQ.eulerAngles.z, 0);
			dragObj1.rotation = originalRotation * dragQ;
			rotateBlock.block2Rotate.GetComponent<Rigidbody>().rotation = originalBlockRotation * blockDragQ; 
		}
	}

	
	void OnDraggingEnd(DragInfo dragInfo) {

		if (dragging){
			float objAngle = rotateBlock.block2Rotate.eulerAngles.y;
			// For example, at 130 degrees, 130/90 rounds to 1, so the block settles at 90; at 140
			// it rounds to 2, giving 180.
			float blockRotTo = Mathf.Round(objAngle/90)*90;
			rotating = true;
			iTween.RotateTo(rotateBlock.block2Rotate.gameObject, iTween.Hash("y", blockRotTo, "time", 1.5, "easetype", "spring", "oncompletetarget", rotateControl, "oncomplete", "RotationFinished"));
			dragging = false;
		}
	}

	void RotationFinished() {
		rotating = false;
	}

}
