using UnityEngine;

public class TankControls : MonoBehaviour {

	public ConfigurableJoint rHub;
	public ConfigurableJoint lHub;

	public Rigidbody[] leftTires;
	public Rigidbody[] rightTires;

	public float steeringForce;

	public TruckControls mainController;

	public GameObject steeringRod;

	public Transform barFL;
	public Transform barFR;
	public Transform barRL;
	public Transform barRR;
	public Transform flPos;
	public Transform frPos;
	public Transform rlPos;
	public Transform rrPos;

	public ImpactMeshDeform damage;

	public float damageStrength; 

	public ConfigurableJoint frontAxle;
	public ConfigurableJoint rearAxle;

	public float raiseMiddle;

	public PhysicMaterial wheelMat;

	bool raised;

	/// <summary>
	/// Setup is delayed 0.1 s after every enable; a disable before then cancels it. FixedUpdate
	/// already applies steering torque during that delay.
	/// </summary>
	void OnEnable ()
	{
		Invoke ("SetUp", 0.1f);
	}
	
	void SetUp ()
	{
		// Locked hubs stop wheel steering; OnDisable restores Limited motion.
		rHub.angularXMotion = ConfigurableJointMotion.Locked;
		lHub.angularXMotion = ConfigurableJointMotion.Locked;

		if(Application.loadedLevel != 1)
		{
			steeringRod.SetActive(false);
		}

		barFL.position = flPos.position;
		barFR.position = frPos.position;
		barRL.position = rlPos.position;
		barRR.position = rrPos.position;

		damage.strength = damageStrength;
		// raiseMiddle is added on every enable and taken off again in OnDisable. The front axle
		// moves on up, the rear on forward.
		frontAxle.targetPosition += Vector3.up*raiseMiddle;
		rearAxle.targetPosition += Vector3.forward*raiseMiddle;
		raised = true;

		foreach(Rigidbody r in leftTires)
		{
			r.GetComponent<MeshCollider>().sharedMaterial = wheelMat;		
		}

		foreach(Rigidbody r in rightTires)
		{
			r.GetComponent<MeshCollider>().sharedMaterial = wheelMat;		
		}

	}

	void OnDisable ()
	{
		CancelInvoke ("SetUp");
		rHub.angularXMotion = ConfigurableJointMotion.Limited;
		lHub.angularXMotion = ConfigurableJointMotion.Limited;
		if (raised) {
			frontAxle.targetPosition -= Vector3.up*raiseMiddle;
			rearAxle.targetPosition -= Vector3.forward*raiseMiddle;
			raised = false;
		}
	}

	void FixedUpdate ()
	{
		// Opposite torques on the two sides turn the truck in place, and the sign of steering
		// picks the direction.
		float steering = mainController.axis2;

		foreach(Rigidbody r in leftTires)
		{
			r.AddRelativeTorque(Vector3.right*-steeringForce*steering);		
		}

		foreach(Rigidbody r in rightTires)
		{
			r.AddRelativeTorque(Vector3.right*steeringForce*steering);		
		}
	}


}
