using UnityEngine;

public class BlobShadow : MonoBehaviour {
	public Transform target;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// X stays at 90 so the shadow lies flat, and only the target's Z rotation is copied.
		transform.eulerAngles = new Vector3 (90, 0, target.eulerAngles.z);
	}
}
