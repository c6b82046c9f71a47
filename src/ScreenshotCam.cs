/*
 * Orbits the camera around target while the left mouse button is held. A horizontal drag spins it
 * about target's vertical axis, and a vertical drag changes its height within 0 to 6. Each frame
 * it looks at target shifted along world x by rotationLookOffset, scaled by the camera's offset
 * from target.
 */
using UnityEngine;

public class ScreenshotCam : MonoBehaviour {

	public Transform target;
	public float distance;
	public float height;
	public float rotateSpeed;
	public float heightSpeed;
	public float rotationLookOffset;


	Vector2 mouseCurrent;
	Vector2 mouseStart;

	public bool canRotate = true;
	void Start(){
		height = transform.localPosition.y;
	}
	void OnEnable(){
		// Moves target horizontally under the object named "Blob Shadow Projector", keeping
		// target's height.
		Vector3 shadowPos = GameObject.Find("Blob Shadow Projector").transform.position;
		target.position = new Vector3(shadowPos.x,target.position.y,shadowPos.z);
	}
	void Update () {
		if (Input.GetMouseButtonDown (0)) {
			mouseStart = Input.mousePosition;
		}
		if (Input.GetMouseButton (0) && canRotate) {
			mouseCurrent = Input.mousePosition;
			Vector2 mouseDifference = new Vector2(mouseCurrent.x - mouseStart.x,mouseCurrent.y - mouseStart.y);
			float newRotateY = mouseDifference.x * rotateSpeed;
			transform.RotateAround(target.position,Vector3.up,newRotateY);

			float heightDisplacement = height;
			heightDisplacement += mouseDifference.y * heightSpeed; 
			heightDisplacement = Mathf.Clamp(heightDisplacement,0,6);
			height = heightDisplacement;
			Vector3 newPos = transform.localPosition;
			transform.localPosition = new Vector3(newPos.x,heightDisplacement,newPos.z);
		}
		float x = transform.position.x - target.position.x;
		float y = transform.position.z - target.position.z;
		// Example: an x offset of 4 and a z offset of -5 give xy = -20/40 = -0.5, moving the look
		// point by -0.5 times rotationLookOffset; a z offset above 0 flips the sign.
		float xy = (x*y)/40;

		if(y > 0){
			xy = -xy;
		}
		transform.LookAt(target.position+Vector3.right*rotationLookOffset*xy);
		// Resetting the start point each frame makes mouseDifference the movement of one frame,
		// not the whole drag.
		mouseStart = Input.mousePosition;
	}
}
