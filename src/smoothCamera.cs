using UnityEngine;

/// <summary>
/// Follows the target from behind with damped yaw and height; a drag over cameraPlane turns the
/// target and changes the height.
/// </summary>
public class smoothCamera : MonoBehaviour {

	//  Target
	public Transform target;
	// How far behind the target we want the camera to be.
	public float distance ;
	// How high we want the camera to be above the target.
	public float height ;
	// How much we want to dampen the height part of the camera's position.
	float heightDamping ;
	// How much we want to dampen the rotation part of the camera's rotation.
	float rotationDamping ;
	
	// The angle in degrees we want the camera to be at, relative to the target's
	// rotation.
	float wantedRotationAngle ;
	// The height we want the camera to be above the target.
	float wantedHeight ;
	
	// The rotation we are currently at.
	Quaternion currentRotation;
	// The rotation in degrees the camera is currently at.  
	float currentRotationAngle;
	// The height the camera is currently at.
	float currentHeight;

	//  Drag for camera to rotate using touchscreen
	private Vector2 mouseCurrent;
	private Vector2 mouseStart;
	
	//  Editor Mode
	public bool editorMode;
	public int fingersTouching;
	
	//  Camera and parts
	public Camera UICam;
	public GameObject cameraPlane;

	//  Distance for certain maps
	private float setDistance;
	private bool inTrigger;
	
	
	void Awake ()
	{
		//  Defaults
		heightDamping = 2.0f;
		rotationDamping = 2.0f;

		// Keeps the inspector distance as the value restored after leaving a trigger.
		setDistance = distance;
	}
	


	void Update () 
	{
		//  Set the distance back
		if(inTrigger == false && distance < setDistance)
		{
			// Restores 0.01 per frame, so recovery depends on frame rate. Recovering 2 units at 60
			// fps takes about 3.3 seconds.
			distance += 0.01f;
		}
		
		//  How many fingers are on the device. Also works with the left control key as a supporter for editor.
		fingersTouching = Input.touchCount;
		if(Input.GetKey(KeyCode.LeftControl))
		{
			// Left Control stands in for a second finger when there is no touch input.
			fingersTouching = 2;
		}
			
		//  Camera rotation
		if(Input.GetMouseButtonDown(0))
		{
			mouseStart = Input.mousePosition;
		}
		
		// In editor mode, orbiting needs two fingers (or Left Control); otherwise any held press
		// orbits.
		if(Input.GetMouseButton(0))
		{
			//  Check the editor mode
			if(editorMode == true)
			{
				//  Check it's a 2-finger movement
				if(fingersTouching > 1)
				{
					//  Check it's over the cameraPlane
					Ray ray = UICam.ScreenPointToRay(Input.mousePosition);	//  Cast ray under mouse
					RaycastHit hit;											//  Create a RayCastHit to store whatever has been hit
					if(Physics.Raycast(ray, out hit, 100))
					{
						if(hit.collider.gameObject == cameraPlane)
						{
							mouseCurrent = Input.mousePosition;
							// The offset is measured from the press start, not the last frame, so
							// holding still keeps rotating. A 200 px drag turns 2 degrees every
							// frame.
							Vector2 finalMove = new Vector2(mouseCurrent.x - mouseStart.x, mouseCurrent.y - mouseStart.y);
							float xMove = finalMove.x * 0.01f;
							// The clamp only takes effect beyond 4500 px of drag.
							xMove = Mathf.Clamp(xMove, -45.0f, 45.0f);
							target.Rotate(0.0f, xMove, 0.0f);
							
							//  Height
							float set = height;
							set = set + (finalMove.y * -0.001f);
							// Height stays within -1 to 6; dragging up 1000 px lowers it by 1.
							set = Mathf.Clamp(set, -1, 6.0f);
							height = set;
						}
						
						//  Set the rotation to zero often
						target.rotation = Quaternion.Euler(new Vector3(0,target.eulerAngles.y));
					}
				}
			}
			else
			{
				//  Check it's over the cameraPlane
				Ray ray = UICam.ScreenPointToRay (Input.mousePosition);	//  Cast ray under mouse
				RaycastHit hit;											//  Create a RayCastHit to store whatever has been hit
				if(Physics.Raycast(ray, out hit, 100))
				{
					if(hit.collider.gameObject == cameraPlane)
					{
						mouseCurrent = Input.mousePosition;
						Vector2 finalMove = new Vector2(mouseCurrent.x - mouseStart.x, mouseCurrent.y - mouseStart.y);
						float xMove = finalMove.x * 0.01f;
						xMove = Mathf.Clamp(xMove, -45.0f, 45.0f);
						target.Rotate(0.0f, xMove, 0.0f);
						
						//  Height
						float set = height;
						set = set + (finalMove.y * -0.001f);
						set = Mathf.Clamp(set, -1, 6.0f);
						height = set;
					}
						
					//  Set the rotation to zero often
					target.rotation = Quaternion.Euler(new Vector3(0,target.eulerAngles.y));
				}
			}
		}
	}
	
	/// <summary>
	/// Runs after Update's orbit changes, so the camera uses this frame's target rotation.
	/// </summary>
	void LateUpdate () 
	{
		//  Calculate the current rotation angles
		wantedRotationAngle = target.eulerAngles.y;
		wantedHeight = target.position.y + height;
		
		currentRotationAngle = transform.eulerAngles.y;
		currentHeight = transform.position.y;
		
		// Damp the rotation around the y-axis
		currentRotationAngle = Mathf.LerpAngle (currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);	
		// Damp the height
		currentHeight = Mathf.Lerp (currentHeight, wantedHeight, heightDamping * Time.deltaTime);
		
		// Convert the angle into a rotation
		currentRotation = Quaternion.Euler (0, currentRotationAngle, 0);
		
		// Set the position of the camera on the x-z plane to:
		// distance meters behind the target
		transform.position = target.position;
		// Steps back along the damped yaw, so the camera lags behind target turns.
		transform.position -= currentRotation * Vector3.forward * distance;
		
		// Set the height of the camera
		transform.position = new Vector3(transform.position.x,currentHeight,transform.position.z);
		
		// Always look at the target
		transform.LookAt (target);
		
	}
	
	/// <summary>
	/// Each physics step inside a trigger pulls the camera in by 0.1 while distance is positive.
	/// </summary>
	void OnTriggerStay(Collider other)
	{
		inTrigger = true;
		if(distance > 0)
		{
			distance -= 0.1f;
		}
	}
	
	
	
	
	
	
	/// <summary>
	/// Clearing the flag lets Update restore the distance gradually.
	/// </summary>
	void OnTriggerExit (Collider other)
	{
		inTrigger = false;
	}

}
