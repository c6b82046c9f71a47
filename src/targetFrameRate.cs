/*
 * Applies frameRateTarget as the app's frame rate target on load.
 */
using UnityEngine;

public class targetFrameRate : MonoBehaviour {

	public int frameRateTarget;
	
	void Awake () 
	{
		Application.targetFrameRate = frameRateTarget;
	}
}
