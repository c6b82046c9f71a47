/*
 * Deactivates its own game object once a left mouse click is released.
 */
using UnityEngine;

public class ClickDisable : MonoBehaviour {

	int clicks = 0;

	void Update () {
		if (Input.GetMouseButtonUp(0)) {
			clicks++;
		}
		if (clicks > 0) {
			gameObject.SetActive (false);
		}
	}
}
