/*
 * Sways a grass material by easing its _WaveAndDistance vector each frame toward a target that
 * NewPos flips, every movetime seconds, between zero and (maxMove, maxMove, maxZ).
 */
using UnityEngine;

public class GrassAnimation : MonoBehaviour {

	public float maxMove, maxZ, moveSpeed, movetime;
	Vector4 wantedPos; 

	public Material grassMat;

	void Start () {
		InvokeRepeating ("NewPos", 0, movetime);
	}
	

	void Update () {
		grassMat.SetVector("_WaveAndDistance", Vector4.Lerp(grassMat.GetVector("_WaveAndDistance"), wantedPos, Time.deltaTime*moveSpeed));
	}


	void NewPos () {
		if (wantedPos.x != 0) {
			wantedPos = new Vector4(0, 0, 0, 1); 
		} else {
			wantedPos = new Vector4(maxMove, maxMove, maxZ, 1); 
		}
	}
}
