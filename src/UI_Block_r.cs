/*
 * Drives a block button's icon, made of two RageSpline shapes, from flags on a BlockControl found
 * on another object. Start flips the second shape when the control's up value is negative. The
 * touch coroutine flashes that shape's fill for half a second, and iButtonSetVis mirrors it to
 * match the block's up state and recolours both shapes for collisions.
 */
using UnityEngine;
using System.Collections;

public class UI_Block_r : MonoBehaviour {

//CONTROLS AND COLROLS
	public GameObject control;
	BlockControl controlScript;

//RAGESPLINE
	IRageSpline rageSplineBlock_r1;
	public GameObject rageBlock_r1;
	IRageSpline rageSplineBlock_r2;
	public GameObject rageBlock_r2;
	
//BLOCKCOLLIDE
	public bool blockCollidingRage;
	bool hasCollided;
	

	//COLOURS
	public Color outline1Col = new Color( 1f, 1f, 0.4f );
	public Color outline1 = new Color( 1f, 1f, 0.4f );
	public Color fillColor = new Color( 1f, 1f, 0.4f );

	public Color fillColorTouch = new Color( 1f, 1f, 0.4f );
	public Color fillColorCol = new Color( 1f, 1f, 0.4f );

	//DIRECTION
	public bool isRot;
	bool isColliding;
	float origScale;

	int multiplierUpDown;

	void Awake() {

		rageSplineBlock_r1 = rageBlock_r1.GetComponent(typeof(RageSpline)) as IRageSpline; 
		rageSplineBlock_r2 = rageBlock_r2.GetComponent(typeof(RageSpline)) as IRageSpline; 
		controlScript = control.GetComponent<BlockControl> ();
	}

	// Use this for initialization
	void Start () {
		multiplierUpDown = 1;
		GetComponent<UnityEngine.UI.Button> ().interactable = true;
		if (controlScript.blockUIupVal < 0) {
			iTween.ScaleTo(rageBlock_r2, iTween.Hash("y" , -1 * rageBlock_r2.transform.localScale.y, "time", 0f, "oncomplete", "SetOrigScale", "oncompletetarget", this.gameObject));
		}
		origScale = rageBlock_r2.transform.localScale.y;
		
	}

	/// <summary>
	/// Completion callback of the flip in Start, so origScale ends up holding the flipped scale
	/// rather than the one read before the tween ran.
	/// </summary>
	void SetOrigScale() {
		origScale = rageBlock_r2.transform.localScale.y;
	}

	public void TouchButton() {
		StartCoroutine(iButtonTouch());
	}

	/// <summary>
	/// The flash runs only when the matching collision flag is clear: blockColRot for a rotation
	/// button, blockColUpDown otherwise. The up/down variant then mirrors the shape by negating its
	/// y scale, e.g. 1 becomes -1.
	/// </summary>
	public IEnumerator iButtonTouch() {
		if (isRot == true) {
			if(controlScript.blockColRot == false) {
				rageSplineBlock_r2.SetFillColor1 (fillColorTouch);
				rageSplineBlock_r2.RefreshMesh(true, false, false);
				yield return new WaitForSeconds(0.5f);
				rageSplineBlock_r2.SetFillColor1 (fillColor);
				rageSplineBlock_r2.RefreshMesh(true, false, false);
			}
		} else {
			if(controlScript.blockColUpDown == false) {
				rageSplineBlock_r2.SetFillColor1 (fillColorTouch);
				rageSplineBlock_r2.RefreshMesh(true, false, false);
				yield return new WaitForSeconds(0.5f);
				rageSplineBlock_r2.SetFillColor1 (fillColor);
				rageSplineBlock_r2.RefreshMesh(true, false, false);
				iTween.ScaleTo(rageBlock_r2, iTween.Hash("y" , -1 * rageBlock_r2.transform.localScale.y, "time", 0f));
			}
		}
	}

	public void iButtonSetVis () {
		if (isRot == true) {
			if(controlScript.blockColRot == true) {
				isColliding = true;
			}
		} else {
			if(controlScript.blockColUpDown == true) {
				isColliding = true;
			}
			if (controlScript.blockUp == false) {
				// origScale marks the not-up orientation: a block that is not up is flipped back
				// to it, and an up block is flipped away from it.
				if (rageBlock_r2.transform.localScale.y != origScale) {
					iTween.ScaleTo(rageBlock_r2, iTween.Hash("y" , -1 * rageBlock_r2.transform.localScale.y, "time", 0f));
				}
			} else {
				if (rageBlock_r2.transform.localScale.y == origScale) {
					iTween.ScaleTo(rageBlock_r2, iTween.Hash("y" , -1 * rageBlock_r2.transform.localScale.y, "time", 0f));
				}
			}
		}
		// isColliding is cleared at the end of every call, so each call picks its colours afresh
		// from the control's flags.
		if (isColliding == true) {
			rageSplineBlock_r2.SetFillColor1 (fillColorCol);
			rageSplineBlock_r1.SetOutlineColor1 (outline1Col);
			rageSplineBlock_r1.RefreshMesh (false, false, false);
			rageSplineBlock_r2.RefreshMesh (false, false, false);
		}
		if (isColliding == false) {
			rageSplineBlock_r1.SetOutlineColor1 (outline1);
			rageSplineBlock_r2.SetFillColor1 (fillColor);
			rageSplineBlock_r1.RefreshMesh (false, false, false);
			rageSplineBlock_r2.RefreshMesh (false, false, false);
		}
		isColliding = false;
	}


}
