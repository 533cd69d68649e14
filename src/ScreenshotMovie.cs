using System.IO;
using UnityEngine;

public class ScreenshotMovie : MonoBehaviour
{


	//File name base
	public string folder = "ScreenshotFolder";
	//Frame rate
	public int frameRate = 30;

	void Start ()
	{
		//How many frames per second
		Time.captureFramerate = frameRate;
		//Make the folder
		System.IO.Directory.CreateDirectory (folder);
	}

	void Update ()
	{
		//File name
		string name = string.Format ("{0}/{1:D04} shot.png", folder, Time.frameCount);
		//Capture the screenshot to the filename 
		Application.CaptureScreenshot (name);
	}

}
