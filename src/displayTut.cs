/*
 * Shows each tutorial object only the first time its condition holds, setting a PlayerPrefs flag
 * so later loads skip it.
 */
using UnityEngine;

public class displayTut : MonoBehaviour {

    public GameObject firstTut;
	public GameObject firstTut2;
    // Use this for initialization
    void Start () {

        if (PlayerPrefs.GetInt("Tutorial") == 0) {
            firstTut.SetActive(true);
            PlayerPrefs.SetInt("Tutorial", 1);
        }
	// The second tutorial also requires GameMode 1.
	if (PlayerPrefs.GetInt ("GameMode") == 1 && PlayerPrefs.GetInt ("Tutorial2") == 0) {
			firstTut2.SetActive (true);
			PlayerPrefs.SetInt ("Tutorial2", 1);
		}
    }
}
