/*
 * Unlocks the winter and night weathers by earned gears, as ModeSelect does for modes, and SetMode
 * records the chosen weather in prefs.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectWeather : MonoBehaviour {

	public int winterUnlock;
	public int nightUnlock;

	public Text winterText;
	public Text nightText;

	public GameObject winterCover;
	public GameObject nightCover;

	void Start(){
		int gears = PlayerPrefs.GetInt("EarnedGears");
		winterText.text = gears + "/" + winterUnlock;
		nightText.text = gears + "/" + nightUnlock;
		if(gears >= winterUnlock){
			winterCover.SetActive(false);
		}
		if(gears >= nightUnlock){
			nightCover.SetActive(false);
		}
	}
	/// <summary>
	/// Mode 1 is snow, 2 is night and any other value is clear. Both flags are cleared first so
	/// only one can be set, and CurrentLevel is loaded from that weather's own progress key.
	/// </summary>
	public void SetMode(int mode){
		PlayerPrefs.SetInt("NightMode",0);
		PlayerPrefs.SetInt("SnowMode",0);
		if(mode == 1){//snow
			PlayerPrefs.SetInt("CurrentLevel",PlayerPrefs.GetInt("CurrentSnow"));
			PlayerPrefs.SetInt("SnowMode",1);
		}else if(mode == 2){//Night
			PlayerPrefs.SetInt("CurrentLevel",PlayerPrefs.GetInt("CurrentNight"));
			PlayerPrefs.SetInt("NightMode",1);
		}else{//Clear
			PlayerPrefs.SetInt("CurrentLevel",PlayerPrefs.GetInt("CurrentClear"));
		}
	}
}
