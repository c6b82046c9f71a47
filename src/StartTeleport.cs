/*
 * Places this object at a set position and Euler rotation at scene start.
 */
using UnityEngine;

public class StartTeleport : MonoBehaviour {

	public Vector3 position;
	public Vector3 rotation;

	void Start ()
	{
		this.transform.position = position;
		this.transform.rotation = Quaternion.Euler(rotation);
	}

	void Update ()
	{

	}
}
