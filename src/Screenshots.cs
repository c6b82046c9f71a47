/*
 * Pressing K saves a numbered screenshot, enlarged by supersize, under filePath; the counter is
 * kept in player prefs, so numbering continues across sessions.
 */
using UnityEngine;

public class Screenshots : MonoBehaviour {

	public int supersize;
	public string filePath;
	[HideInInspector] public Vector2 screenResolution;

	void LateUpdate()
	{
		if(Input.GetKeyDown("k"))
		{
			int shotNumber = PlayerPrefs.GetInt("ScreenShot");
			ScreenCapture.CaptureScreenshot(filePath+"\\Screenshot"+shotNumber+".png", supersize);
			PlayerPrefs.SetInt("ScreenShot", shotNumber+1);
		}
	}

	void OnDrawGizmos()
	{
		screenResolution[0] = Screen.width;
		screenResolution[1] = Screen.height;
	}
}
