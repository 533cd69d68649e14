/*
 * After a random delay of 2 to 14 s, moves the object 5 to 15 units down over 5 to 9 s and back up
 * again, forever.
 */
using UnityEngine;

public class Puz3_block_anim : MonoBehaviour {

	// Use this for initialization
	void Start () {
		iTween.MoveAdd(gameObject, iTween.Hash( "delay", Random.Range(2,15), "y", Random.Range(-5f,-15f), "time", Random.Range(5,10), "easetype", "linear", "looptype", "pingpong"));
	}
}
