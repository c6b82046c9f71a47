/*
 * Keeps the sound and music settings in prefs, where 1 means off: Sounds pauses the AudioListener
 * and Music mutes the music source. Each setting also moves a cover marker onto its check or X
 * position.
 */
using UnityEngine;

public class Settings : MonoBehaviour {

	public Transform musicCheck;
	public Transform musicX;
	public Transform musicCover;

	public Transform soundCheck;
	public Transform soundX;
	public Transform soundCover;

	public GameObject restorePurchases;

	public AudioSource music;
	void Start () {
		// Rewrites the pref so any value other than 1 is stored as 0.
		if(PlayerPrefs.GetInt("Sounds") == 1){
			PlayerPrefs.SetInt("Sounds",1);
			AudioListener.pause = true;
			soundCover.localPosition = soundCheck.localPosition;
		}else{
			PlayerPrefs.SetInt("Sounds",0);
			AudioListener.pause = false;
			soundCover.localPosition = soundX.localPosition;
		}
		if(PlayerPrefs.GetInt("Music") == 1){
			PlayerPrefs.SetInt("Music",1);
			music.mute = true;
			musicCover.localPosition = musicCheck.localPosition;
		}else{
			PlayerPrefs.SetInt("Music",0);
			music.mute = false;
			music.Play();
			musicCover.localPosition = musicX.localPosition;
		}
		// Restore purchases is hidden on Android.
		if(Application.platform == RuntimePlatform.Android){
			restorePurchases.SetActive(false);
		}
		// The panel hides itself once the settings are applied at startup.
		gameObject.SetActive(false);
	}
	/// <summary>
	/// Flips the stored value between 0 and 1; any value other than 0 counts as off, so sound turns
	/// back on.
	/// </summary>
	public void SoundSetting(){
		if(PlayerPrefs.GetInt("Sounds") == 0){
			PlayerPrefs.SetInt("Sounds",1);
			AudioListener.pause = true;
			soundCover.localPosition = soundCheck.localPosition;
		}else{
			PlayerPrefs.SetInt("Sounds",0);
			AudioListener.pause = false;
			soundCover.localPosition = soundX.localPosition;
		}
	}
	public void MusicSetting(){
		if(PlayerPrefs.GetInt("Music") == 0){
			PlayerPrefs.SetInt("Music",1);
			music.mute = true;
			musicCover.localPosition = musicCheck.localPosition;
		}else{
			PlayerPrefs.SetInt("Music",0);
			music.mute = false;
			// Unmuting restarts the track with Play.
			music.Play();
			musicCover.localPosition = musicX.localPosition;
		}
	}
}
