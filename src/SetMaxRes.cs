/*
 * Stores the screen size at scene start in player prefs.
 */
using UnityEngine;

public class SetMaxRes : MonoBehaviour {

	void Start ()
	{
		PlayerPrefs.SetInt("BestResX", Screen.width);
		PlayerPrefs.SetInt("BestResY", Screen.height);
	}
}
