/*
 * Shows BlockControl's noListPaths count in a Text, starting at "0" and refreshing only when
 * updateText is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class Puz_QC : MonoBehaviour {

	public Text noListPaths;

	public Transform control;
	private BlockControl controlScript;

	// Use this for initialization
	void Start () 
	{
		noListPaths.text = "0";
		controlScript = control.GetComponent<BlockControl>();
	}
	
	public void updateText () 
	{
		noListPaths.text = controlScript.noListPaths.ToString();
	}
}
