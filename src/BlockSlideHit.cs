/*
 * Makes this object's rigidbody kinematic, freezing it, when it collides with an object tagged as
 * a sliding block.
 */
using UnityEngine;
using System.Collections;

public class BlockSlideHit : MonoBehaviour {

	void OnCollisionEnter (Collision collision)
	{
		if (collision.transform.tag == "Puz0/BlockSlide"){
            Debug.Log("test");
			transform.GetComponent<Rigidbody>().isKinematic = true;
		}
	}

	IEnumerator iWait () {
		yield return new WaitForSeconds(1f);
		transform.GetComponent<Rigidbody>().isKinematic = true;
		}
}
