using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Puz1_Guide_Tut : MonoBehaviour {

	public Image textBG;
	public Text textComp;
	public float startDelay;
	private bool shownGuideDesciption;

	public GameObject otherUI;
	private Puz1_UI otherUIScript;

	public GameObject rotateDiagram;
		
	private string msg = "Replace";
	public float typeDelay = 0.2f;

	// Use this for initialization
	void Start () {
		otherUIScript = otherUI.GetComponent<Puz1_UI>();
	}

	/// <summary>
	/// Shows once per scene; the flag is set on the first entry, so no second run can start.
	/// </summary>
	void OnTriggerEnter(Collider col)
	{
		if (!shownGuideDesciption)
		{
			if (col.tag == "Player")
			{	
				shownGuideDesciption = true;
				StartCoroutine("iDescription");
			}
		}
	}

	public IEnumerator iDescription()
	{
		yield return new WaitForSeconds(0.5f);

		// Stops Puz1_UI's tutorial dialogue and types a blank message to clear its text before the
		// guide message.
		if (otherUIScript.talking == true)
		{
			otherUIScript.StopCoroutine("Tutorial");
			otherUIScript.StopCoroutine("TypeIn");
			otherUIScript.talking = false;

			msg = " ";
			StartCoroutine("TypeIn");

			yield return new WaitForSeconds(1f);
			rotateDiagram.SetActive(false);
		}		



		textBG.gameObject.SetActive(true);
		//Set Text
		msg = "You found a guide! \nUse these guide positions \nto help connect your path. ";
		
		textBG.CrossFadeAlpha(1.0f , 1.5f , true);
		textComp.CrossFadeAlpha(1.0f, 1.5f, false);
		
		StartCoroutine("TypeIn");
		
		yield return new WaitForSeconds(5f);
	
		textBG.CrossFadeAlpha(0.0f , 1.5f , true);
		textComp.CrossFadeAlpha(0.0f, 1.5f, false);
	}

	public IEnumerator TypeIn()
	{
		yield return new WaitForSeconds(startDelay);
		
		// One more letter each step, up to the whole message.
		for (int i = 0; i <= msg.Length; i++)
		{
			textComp.text = msg.Substring(0, i);
			yield return new WaitForSeconds(typeDelay);
		}  
	}
}
