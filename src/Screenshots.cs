using UnityEngine;

public class Screenshots : MonoBehaviour {

	public int supersize;
	public string filePath;
	[HideInInspector] public Vector2 screenResolution;

	void LateUpdate()
	{
		if(Input.GetKeyDown("k"))
		{
			// The counter lives in PlayerPrefs, so file numbers keep rising across sessions; it
			// reads 0 when unset.
			int c = PlayerPrefs.GetInt("ScreenShot");
			ScreenCapture.CaptureScreenshot(filePath+"\\Screenshot"+c+".png", supersize);
			PlayerPrefs.SetInt("ScreenShot", c+1);
		}
	}

	void OnDrawGizmos()
	{
		screenResolution[0] = Screen.width;
		screenResolution[1] = Screen.height;
	}
}
