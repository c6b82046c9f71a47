using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Analytics : MonoBehaviour {

	public static Analytics instance;
	// Use this for initialization

	void Awake()
	{
		// If several instances exist, the one whose Awake runs last becomes the instance.
		instance = this;
	}


	void Start () {

		
	}
	
	public void UpdateValue(string type) {
		StartCoroutine (SendValue (type));
	}

	public IEnumerator SendValue(string type)
	{
		// Any platform other than Android, including the editor, is reported as IOS.
		string device = "IOS";
		if (Application.platform == RuntimePlatform.Android) {
			device = "Android";
		}else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			device = "IOS";
		}

		WWWForm form = new WWWForm(); //here you create a new form connection
		form.AddField( "Type", type );
		form.AddField( "Device", device );


		string url = "http://belvono.example/TruckTrials2_5/Analytics.php";
		var upload = new WWW(url, form);        //here we create a var called 'upload' and we sent the form to the url.
		// Waits for the request to finish; a non-empty error means the upload failed.
		yield return upload;
		if(!string.IsNullOrEmpty(upload.error))
		{
			print( "Error: " + upload.error );
		}
		else
		{
			print(type + " success");
		}
	}

}
