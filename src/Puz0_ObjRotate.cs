/*
 * Spins this object about y forever at a constant 360 × directionMultiplier degrees per five
 * seconds; a negative value reverses it.
 */
using UnityEngine;

public class Puz0_ObjRotate : MonoBehaviour {

    Transform objCentre;

    public float directionMultiplier = 1;

	void Start () {
        objCentre = transform; 
        iTween.RotateAdd(objCentre.gameObject, iTween.Hash
        ( 
        	"y", 360 * directionMultiplier, "time", 5f,
        	 "looptype", "loop", "easetype","linear"
        ));
	}
}
