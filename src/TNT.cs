/*
 * The first collision faster than hitThreshold enlarges the collider, fires the particles and
 * sound, hides the mesh and destroys the object 1.5 seconds later; hit keeps any later collision
 * from triggering it again.
 */
using UnityEngine;

public class TNT : MonoBehaviour {

	public BoxCollider boxCollider;
	public Vector3 expandedSize;
	public float moveSpeed;
	public int emitAmount;
	private Vector3 wantedPos;
	public ParticleSystem[] particles; 
	public MeshRenderer meshRender;
	public AudioSource audioS;
	private bool hit;
	public float hitThreshold;

	void OnCollisionEnter(Collision collider)
	{
		if(!hit)
		{
			if(collider.relativeVelocity.magnitude > hitThreshold)
			{
				boxCollider.size = expandedSize;

				wantedPos = collider.contacts[0].point;

				hit = true;	

				for(var i = 0; i < particles.Length; i++)
				{
					particles[i].Emit(emitAmount);
				}

				audioS.Play();

				meshRender.enabled = false;

				Invoke("Delete", 1.5f);
			}
		}
	}

	void Update ()
	{
		if(hit)
		{
			// Eases toward the contact point: a deltaTime of 0.02 with a moveSpeed of 5 covers 10%
			// of the remaining gap per frame.
			transform.position = Vector3.Lerp(transform.position, wantedPos, Time.deltaTime*moveSpeed);
		}
	}

	void Delete ()
	{
		Destroy(gameObject);
	}
}
