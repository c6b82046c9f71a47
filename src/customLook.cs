/*
 * Sets local rotation to chooseLook times the angle, in degrees, between the two world position
 * vectors measured from the origin.
 */
using UnityEngine;

public class customLook : MonoBehaviour {

	public Transform target;
	public Vector3 chooseLook;

	void Start () {
	
	}
	

	void Update () {

		float angle = Vector3.Angle(transform.position, target.position);

		transform.localEulerAngles = new Vector3 (chooseLook.x * angle, chooseLook.y * angle, chooseLook.z * angle);
	
	}
}
