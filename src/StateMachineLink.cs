/*
 * Fetches the BlockControl component from the linked transform once, at start.
 */
using UnityEngine;

public class StateMachineLink : MonoBehaviour {
	public Transform blockControlObj;
	public BlockControl control;

	// Use this for initialization
	void Start () {
		control = blockControlObj.GetComponent<BlockControl>();
		}
		}
