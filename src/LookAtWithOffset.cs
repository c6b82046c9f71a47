using UnityEngine;

// Keeps the menu camera looking at the target point plus offset while it moves; PlayGame disables it
// for the fly-in.
public class LookAtWithOffset : MonoBehaviour {

	public Transform target;
	public Vector3 offset;

	void LateUpdate () {
		transform.LookAt (target.position + offset);
	}
}
