/*
 * Pushes the tagged player's Rigidbody toward this object on each physics step while a layer-8
 * collider is inside its trigger, and looks that Rigidbody up once the player exists.
 */
using System.Collections;
using UnityEngine;

public class KeepInBounds : MonoBehaviour {
	
	public Rigidbody mainRigid;
	public float force;
	private bool outOfBounds;
	
	private Vector3 dir;
	
	private void Start() {
		StartCoroutine(SceneLoaded());
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.layer != 8) return;
		
		// The direction is fixed on entry, points from the Rigidbody to this object, and is scaled
		// to unit length so that force alone sets the push.
		dir = transform.position - mainRigid.position;
		dir /= dir.magnitude;
		outOfBounds = true;
	}

	private void OnTriggerStay(Collider other)
	{
		if (other.gameObject.layer != 8) return;

		outOfBounds = true;
	}

	private void OnTriggerExit(Collider other)
	{
		if (other.gameObject.layer != 8) return;

		outOfBounds = false;
	}

	private void FixedUpdate()
	{
		if (outOfBounds)
			mainRigid.AddForce(dir * force);
	}

	private IEnumerator SceneLoaded() {
		while (!GameObject.FindWithTag("Player")) //Execute every frame waiting for the information to be properly "loaded" in order to execute the function
		{ 
			yield return new WaitForEndOfFrame();
		}

		mainRigid = GameObject.FindWithTag("Player").GetComponent<Rigidbody>();
	}
}
