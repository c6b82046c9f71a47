/*
 * Each frame, logs the y angle's distance from wantedRot and applies a constant upward torque.
 */
using UnityEngine;

public class TorqueRotation : MonoBehaviour {

	public float wantedRot;
	public Rigidbody target;
	public float force;

	void Start ()
	{
	
	}

	void Update ()
	{
		float currentRot = target.rotation.eulerAngles.y;
		float diff = currentRot - wantedRot;
		print(diff);
		target.AddTorque(Vector3.up*force);
	}
}
