using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class CoinCode : MonoBehaviour {
	string[] codes;
	int[] types;
	//UI
	public Text titleText;
	public InputField inputBoxText;
	public GameObject codeButton;
	// Script for in-app purchase rewards
	public InApps inApps;
	//Toggle the UI menu for the coin code
	public void Toggle(){
		// Codes can only be entered once a username is stored.
		if (PlayerPrefs.GetString ("UserName") == string.Empty) {
			return;
		}
		// Whether the code button is visible doubles as the open or closed state of the code menu.
		if (!codeButton.activeSelf) {
			StartGetCodes ();
		} else {
			DisableGetCodes ();
		}
	}
	//final coin code phase, disable the UI
	void DisableGetCodes(){
		inputBoxText.text = PlayerPrefs.GetString ("UserName");
		codeButton.SetActive (false);
		titleText.text = "Create Username";
	}
	//enable coin UI, get codes if necesary
	void StartGetCodes(){
		inputBoxText.text = string.Empty;
		codeButton.SetActive (true);
		titleText.text = "Enter Code";
		// Codes are downloaded only once; a failed download leaves codes null, so the next open
		// tries again.
		if (codes == null) {
			StartCoroutine (GetCodes ());
		}
	}
	//connect to server and download avalable codes and values of each
	public IEnumerator GetCodes() {
		WWWForm form = new WWWForm(); //here you create a new form connection
		string url = "http://games.example/TruckTrials2_5/Codes.php";//you are connecting on this link
		WWW upload = new WWW(url, form);
		yield return upload;
		if (upload.error != null || upload.text == " ")
		{
			print("No Codes: " + upload.error);
		}
		else
		{
			//get all codes and splitting each line for the value
			codes = upload.text.Split(',');
			types = new int[codes.Length];
			for (int i = 0; i < codes.Length; i++) {
				string [] splitted = codes [i].Split (':');
				codes [i] = splitted [0];
				types [i] = int.Parse (splitted [1]);
			}
		}
	}
	//after a code is succsessful give the reward
	void success(int toUse){
		// Used codes are stored as UsedCode0, UsedCode1 and so on, with CodesUsed as the count.
		PlayerPrefs.SetString ("UsedCode" + PlayerPrefs.GetInt ("CodesUsed"), codes [toUse]);
		PlayerPrefs.SetInt ("CodesUsed", PlayerPrefs.GetInt ("CodesUsed") + 1);
		inApps.AwardPurchase (types [toUse]);
		DisableGetCodes ();
	}
	//check to see if the typed in value is a code
	public void CheckCode(){
		//special dev code unlocks dev mode
		if (inputBoxText.text == "D3vM0d31E") {
			PlayerPrefs.SetInt ("DevMode", 1);
		}
        //go through every code and compare
		for (int i = 0; i < codes.Length; i++) {
			if (inputBoxText.text == codes [i]) {
				bool used = false;
				//Go through every used code to see if it has already been used
				for (int i2 = 0; i2 < PlayerPrefs.GetInt ("CodesUsed"); i2++) {
					if (PlayerPrefs.GetString ("UsedCode" + i2) == codes [i]) {
						used = true;
						print ("Code already used");
					}
				}
				//code isn't used so reward (break on success so if there are two identical codes they don't both reward the player)
				if (!used) {
					success (i);
					break;
				}
			}
		}
	}

}
