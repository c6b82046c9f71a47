using UnityEngine;

/// <summary>
/// Emits one dust particle each time the grounded truck has moved emissionDistance since the last
/// emission, so dust density follows distance travelled rather than frame rate.
/// </summary>
public class CollisionParticles : MonoBehaviour {

	public ParticleSystem particles;			//The dust particles
	public float emissionDistance;				//How far the truck must move between emissions
	public float speedThreshold;				//At what spinning speed, should it emit
	public float brakeThreshold;				//At what spinning speed, should it emit while braking
	public TruckControls controls;				//The controls script
	Vector3 position;							//The last position where the truck emitted

	public bool grounded;							//Is the truck on the ground

	void Start () {
		position = transform.position;			//Set starting position
	}

	void Update () {
		if (grounded) {							//Are you grounded

			float dist = Vector3.Distance(transform.position, position);		//Test the distance to the last position

			// Both branches need the distance test; spin alone passes at speedThreshold, or at the
			// usually lower brakeThreshold while braking.
			if (dist > emissionDistance && GetComponent<Rigidbody>().angularVelocity.magnitude > speedThreshold ||
				dist > emissionDistance && controls.braking && GetComponent<Rigidbody>().angularVelocity.magnitude > brakeThreshold) {						//Are you grounded and moving fast enough or braking hard enough	
				particles.enableEmission = true;//Enable the dust
				emit();							//Emit one particle
				position = transform.position;	//Save the new position
			}
		}

		//This is always checked, Turn off the dust if low speed or not grounded
		if (!grounded || GetComponent<Rigidbody>().angularVelocity.magnitude < speedThreshold && !controls.braking ||
			GetComponent<Rigidbody>().angularVelocity.magnitude < brakeThreshold) {				
			particles.enableEmission = false;
		}
	}

	void OnCollisionStay (Collision collider) {
		// Matching by name means any collider whose object name contains "Ground" counts as
		// ground.
		if (collider.gameObject.name.Contains("Ground"))        //Check to see if the tires are touching an object named ground
			
			grounded = true;
        
        // While touching anything the spin cap follows controls.Speed; once contact ends it falls
        // back to 65.
        GetComponent<Rigidbody> ().maxAngularVelocity = controls.Speed;
	}

	/// <summary>
	/// Any collision ending clears grounded, even if another ground contact is still touching.
	/// </summary>
	void OnCollisionExit (Collision collider) {					//Set to not ground if off a collission
		grounded = false;
        GetComponent<Rigidbody> ().maxAngularVelocity = 65;     
	}

	void emit () {
		particles.Emit(1);										//Emit a single particle
	}
}
