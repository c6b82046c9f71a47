/*
 * Opens URL as set or, when deviceType is true, the Android or iOS link for the running platform;
 * on other platforms nothing opens.
 */
using UnityEngine;

public class OpenURL : MonoBehaviour {

	public string URL;

	public bool deviceType;
	public string iosURL;
	public string androidURL;

	public void OpentheURL() {
		if (!deviceType) {
			Application.OpenURL (URL);
		} 
		else if(Application.platform == RuntimePlatform.Android){
			Application.OpenURL (androidURL);
		}else if(Application.platform == RuntimePlatform.IPhonePlayer){
			Application.OpenURL (iosURL);
		}
	}
}
