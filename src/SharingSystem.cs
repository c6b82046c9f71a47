/*
 * Opens the Android share chooser with either a score message or a square screenshot plus text.
 * Share sends plain text alone. ShareImageWithText first sets the shared text field, then starts a
 * coroutine that captures and saves the image at frame end and calls SendShareImage, which reads
 * that field and the saved path.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class SharingSystem : MonoBehaviour {

	private byte[] imageBytes;
	private string txtToShare;
	private string imagePath;
	private bool saveImage;
	
	private string iosURL = "http://www.truckgame.example/";
	private string androidURL = "http://www.truckgame.example/";
	
	
	/// <summary>
	/// time and levelName are inserted into the message as given, and the level name is dropped
	/// when scene index 3 is loaded.
	/// </summary>
	public void Share(string time, string levelName)
	{
		string txtToShare = ("I beat the level " +  levelName + " in " + time + "! Can you beat me in Truck Trials 2.5? #TruckTrials2_5 ");
		if(Application.loadedLevel == 3)
		{
			txtToShare = ("I made it " + time + " on the Endless Trails! Can you beat me in Truck Trials 2.5? #TruckTrials2_5 ");
		}
		print(txtToShare);
		AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
		AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
		// Each intent setter returns the intent, hence the typed call.
		intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
		intentObject.Call<AndroidJavaObject> ("setType", "text/plain");
		intentObject.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), txtToShare + androidURL);
		
		//  run the activity
		AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
		
		// The chooser lets the user pick the receiving app, and it is started from Unity's current
		// activity.
		AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject> ("createChooser", intentObject, "Share Via");
		
		currentActivity.Call ("startActivity", chooser);

	}
	

	
	public void ShareImageWithText()
	{
		txtToShare = "Check out my custom truck in Truck Trials 2.5! ";
		print(txtToShare);

		StartCoroutine(renderImage());

	}

	
	IEnumerator renderImage()
	{
		//  Format The Image
		imagePath = Application.persistentDataPath + "/ShareImage.png";

		// The capture waits for the end of the frame so that the rendered image is complete.
		yield return new WaitForEndOfFrame();

			int size = 1;
			Texture2D tex = new Texture2D(Screen.height*size, Screen.height*size);
			Destroy(tex);
			tex = ScreenCapture.CaptureScreenshotAsTexture(size);
			
			// Crops a centered square as tall as the screen: at 1920 by 1080, diff is 420 and
			// columns 420 to 1499 are kept.
			int diff = (Screen.width - Screen.height)/2*size;
			Color[] pix = tex.GetPixels(diff, 0, Screen.height*size, Screen.height*size);
			Destroy(tex);

			// Alpha is forced to 1 so the PNG is fully opaque.
			for(int i=0; i<pix.Length; ++i)
			{
				pix[i] = new Color(pix[i].r, pix[i].g, pix[i].b, 1.0f);
			}
			
			tex = new Texture2D(Screen.height*size, Screen.height*size);
			tex.SetPixels(pix);
			
			imageBytes = tex.EncodeToPNG();
			Destroy(tex);
			
			imagePath = Application.persistentDataPath + "/ShareImage.png";
			// Each share overwrites the same file.
			File.WriteAllBytes(imagePath, imageBytes);

			//  Lets SHARE to android.
			
			SendShareImage();

	}
	

	
	void SendShareImage()
	{
		   //  Call the Java stuff
		
		   AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		  AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
		   AndroidJavaObject context = currentActivity.Call<AndroidJavaObject>("getApplicationContext");
			string packageName = context.Call<string>("getPackageName");
		     // getUriForFile needs a FileProvider declared under this authority in the app
		     // manifest.
		     string authority = packageName + ".provider";
		
		
		   //  Prepare Intent
		    AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
		   	AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
		   	intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
		// The wildcard type lets any app that accepts a shared item appear in the chooser.
		intentObject.Call<AndroidJavaObject> ("setType", "*/*");
		intentObject.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), txtToShare + androidURL);
		
			//  File URI Image To Share.
			AndroidJavaObject registeredFile = new AndroidJavaObject("java.io.File", imagePath);
			
			
		
			AndroidJavaClass fileProviderClass = new AndroidJavaClass("android.support.v4.content.FileProvider");
		// The file is passed as a content URI through the provider instead of as a raw path.
		AndroidJavaObject imageUri = fileProviderClass.CallStatic<AndroidJavaObject>("getUriForFile", context, authority, registeredFile);
			intentObject.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), imageUri);
		
		
		AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject> ("createChooser", intentObject, "Share Via");
		
		 currentActivity.Call ("startActivity", chooser);	
	}
	
}
