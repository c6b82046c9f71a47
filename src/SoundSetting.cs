using UnityEngine;

public class SoundSetting : MonoBehaviour {

	public AudioSource music;
	
	void Start ()
	{
		//  Don't stop music when sounds are off
		if(music != null)
		{
			// Keeps music playing while AudioListener.pause silences effects.
			music.ignoreListenerPause = true;
		}

		//  Sound effects
		if(PlayerPrefs.GetInt("Sounds") == 1)
		{
			AudioListener.pause = true;
		}
		
		//  Music
		if(music != null && PlayerPrefs.GetInt("Music") == 1)
		{
			music.mute =  true;
		}
	}
	

	void Update ()
	{
		
	}
}
