/*
 * Each frame, aims this object at the target plus offset, then filters the resulting angles.
 */
using UnityEngine;

public class ShockLookAt : MonoBehaviour {
	
	public Transform target;									//  Rotate to
	public Vector3 offset;
	public Vector3 rotReverse;
	private Transform thisTransform;
	public Vector3 selectiveLook;
	
	void Start () 
	{
		thisTransform = this.transform;	
	}
	
	
	void Update () 
	{
		thisTransform.LookAt(new Vector3(target.position.x + offset.x, target.position.y + offset.y, target.position.z + offset.z));
		// Each angle is multiplied by selectiveLook, where 0 drops it and 1 keeps it, and
		// rotReverse is then added: (1,0,0) with (0,90,0) keeps the pitch and fixes the yaw at 90.
		thisTransform.eulerAngles = new Vector3(thisTransform.eulerAngles.x * selectiveLook.x + rotReverse.x, thisTransform.eulerAngles.y * selectiveLook.y + rotReverse.y, thisTransform.eulerAngles.z * selectiveLook.z + rotReverse.z);
	}
}
