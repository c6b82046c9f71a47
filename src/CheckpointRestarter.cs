using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

//----------------------- This code controls the player rewinds

public class CheckpointRestarter : MonoBehaviour {

	void Start(){
		// GetInt returns 0 for a missing key, so the 15 starting rewinds are granted only once per
		// install.
		if (PlayerPrefs.GetInt ("FirstRewind") == 0) {
			PlayerPrefs.SetInt ("FirstRewind", 1);
			PlayerPrefs.SetInt ("Rewinds", 15);
		}
		amountOfRewinds.text = "x"+PlayerPrefs.GetInt ("Rewinds");
		//fill the rewind information arrays
		checkPos = new Vector3[saveAmount];
		checkRot = new Vector3[saveAmount];
		camPos = new Vector3[saveAmount];
		//slots not yet recorded hold the starting place, not the origin
		for (int i = 0; i < saveAmount; i++) {
			checkPos[i] = vehicle.position;
			checkRot[i] = vehicle.rotation.eulerAngles;
			camPos[i] = mainCam.position;
		}
	}



	public int saveAmount;
	public float saveTimeStep;
	public float rewindSpeed;
	private Vector3[] checkPos;
	private Vector3[] checkRot;
	private Vector3[] camPos;
	/// <summary>
	/// currentSave is the slot written last, currentLoad is the slot shown while rewinding, and
	/// currentSlider is the last whole slider value used to measure moves.
	/// </summary>
	private int currentSave;
	private int currentLoad;
	private int currentSlider;
    //----
	public Transform mainCam;
	public Rigidbody vehicle;
	public float movingThreshold;
	public TruckControls truckScript;
	public ImpactMeshDeform deformScript;
	public GetTruckParts partsScript;
	//rewind availability
	public bool saveState;
	public bool available;
	public bool hitCone;
	private int hitCones;
	//UI and scripts -----
	public GameObject rewindControls;
	public GameObject mainControls;
	public GameObject gameStuff;
	public Slider positionSlider;
	public LevelPlay play;
	public CameraFollowCollision cam;
	public Image rewindButton;
	public Image rewindIcon;
	public Image rewindIcon2;

	public Text amountOfRewinds;
	private bool started;
	///-----
	void Update () {
		//don't rewind if player is on fire
		if (deformScript.amountOfDamage > truckScript.fireThreshold) {
			available = false;
			// Returning early every frame keeps recording off while burning; clearing started lets
			// the update restart recording and the cooldown once damage falls back under the
			// threshold.
			CancelInvoke ("SetRespawn");
			started = false;
			rewindButton.gameObject.SetActive (false);
			return;
		}

		//Trial rewinds
		if (play!=null){
			StandardUpdate ();
		}
		//endless mode rewinds
		else {
			EndlessUpdate ();
		}
		if (purchasing) {
            amountOfRewinds.text = "x"+PlayerPrefs.GetInt ("Rewinds");
		}
	}
	//reset values OnEnable
	void OnEnable(){
		available = false;
		CancelInvoke ("SetRespawn");
		CancelInvoke ("MakeAvailable");
		started = false;
	}
	//The rewind update for endless mode which always runs (only requires a player rigidbody)
	void EndlessUpdate(){
		//start recording player position if it isn't doing so
		if (!started) {
			CancelInvoke ("SetRespawn");
			CancelInvoke ("MakeAvailable");
			started = true;
			// Invoke and InvokeRepeating follow scaled time, so recording and cooldowns pause
			// while timeScale is 0 in the rewind menu or shop.
			InvokeRepeating ("SetRespawn", saveTimeStep, saveTimeStep);
			// The cooldown is the span of the whole buffer, e.g. 10 slots at 0.5 s gives 5 s, so
			// rewind stays greyed until the buffer could have filled once.
			Invoke ("MakeAvailable", saveAmount * saveTimeStep);
			rewindButton.color = Color.grey;
			rewindIcon.color = Color.grey;
			rewindIcon2.color = Color.grey;
			rewindButton.gameObject.SetActive (true);
		}
	}
    //the rewind update for regular trials which activates/deactivates the start and stop timers
	void StandardUpdate(){
		//start recording player position (invoke)
		if (play.runTimer && !started) {
			CancelInvoke ("SetRespawn");
			CancelInvoke ("MakeAvailable");
			started = true;
			InvokeRepeating ("SetRespawn", saveTimeStep, saveTimeStep);
			Invoke ("MakeAvailable", saveAmount * saveTimeStep);
			rewindButton.color = Color.grey;
			rewindIcon.color = Color.grey;
			rewindIcon2.color = Color.grey;
			rewindButton.gameObject.SetActive (true);
		}
		//if trial is stopped, deactivate rewind button and disable rewind
		if (!play.runTimer && rewindButton.gameObject.activeSelf && mainControls.activeSelf) {
			rewindButton.gameObject.SetActive (false);
			available = false;
		}
		//enable rewind button and start cooldown
		else if (play.runTimer && !rewindButton.gameObject.activeSelf) {
			CancelInvoke ("MakeAvailable");
			rewindButton.gameObject.SetActive (true);
			Invoke ("MakeAvailable", saveAmount * saveTimeStep);
			rewindButton.color = Color.grey;
			rewindIcon.color = Color.grey;
			rewindIcon2.color = Color.grey;
		}
		//if penalties increase, mark a recent cone hit
		if (hitCones != play.penalties) {
			hitCone = true;
			hitCones = play.penalties;
			CancelInvoke ("RemoveConeHit");
			// A rewind within one buffer span of the hit refunds the penalty in StopRewind.
			Invoke ("RemoveConeHit", saveAmount * saveTimeStep);
		}
	}
    //reset hit cone
	void RemoveConeHit(){
		hitCone = false;
	}
    //make rewind available
	void MakeAvailable(){
		available = true;
		rewindButton.color = Color.white;
		rewindIcon.color = Color.white;
		rewindIcon2.color = Color.white;
	}
    
    //Set new recorded position/roation/camera position
	void SetRespawn(){
		//if the saved state is false (in rewind) it shouldn't change
		if (!saveState) {
			return;
		}
		//don't save a new state if the player isn't moving
		if (vehicle.velocity.magnitude < movingThreshold) {
			return;
		}
		//iterate saving instance and wrap
		currentSave++;
		if (currentSave == saveAmount) {
			currentSave = 0;
		}
		//save new information to each array
		checkPos[currentSave] = vehicle.position;
		checkRot [currentSave] = vehicle.rotation.eulerAngles;
		camPos [currentSave] = mainCam.position;
	}
    //-------------------Store menu scripts ---------------
	public MainMenuHandler transitioner;
	public Image rewindPurchase;
	bool purchasing;
	private Rigidbody[] movingObjects;
	public void CloseShop(){
		print ("closing");
		amountOfRewinds.text = "x"+PlayerPrefs.GetInt ("Rewinds");
		Time.timeScale = 1;
		transitioner.CloseMenu (rewindPurchase);
		purchasing = false;
		// After a purchase the rewind reopens at once, but StartRewind still requires available.
		if (PlayerPrefs.GetInt ("Rewinds") > 0) {
			StartRewind ();
		}
	}
    //--------
    //open the rewind controls, activate objects, get the closest recorded position
	public void StartRewind(){
		//rewinding isn't available
		if (!available) {
			return;
		}
		//ran out of rewinds, open shop
		if (PlayerPrefs.GetInt ("Rewinds") <= 0) {
			transitioner.OpenMenu (rewindPurchase);
			Time.timeScale = 0;
			purchasing = true;
			return;
		}
			

		mainControls.SetActive (false);
		rewindControls.SetActive (true);
		gameStuff.SetActive (false);
		// The slider's top value saveAmount-1 stands for the newest slot; moving it down walks
		// back through older ones.
		currentLoad = currentSave;
		positionSlider.value = saveAmount-1;
		currentSlider = Mathf.RoundToInt (positionSlider.value);
		saveState = false;
		Time.timeScale = 0;
		if (play != null) {
			play.runTimer = false;
		}
		Respawn (currentSave);
	}
    //close the rewinding controls
	public void CloseRewind(){
		// Closing without confirming returns to the newest slot and costs no rewind.
		Respawn (currentSave);
		mainControls.SetActive (true);
		rewindControls.SetActive (false);
		gameStuff.SetActive (true);
		saveState = true;
		vehicle.isKinematic = false;
		if (play != null) {
			play.runTimer = true;
		}
		canRespawnDisplay.SetActive (false);
		//start trailer connection coroutine
		if (GameObject.Find ("Trailer(Clone)")) {
			StartCoroutine(GameObject.Find ("Trailer(Clone)").GetComponent<TrailerConnector> ().ConnectTrailer ());
		}
		//reset position
		positionSlider.value = saveAmount-1;
		Time.timeScale = 1;
	}
    //stop rewind and set values
	public void StopRewind(){
		//decrease amount of rewinds if the vehicle can be placed here and refresh game values
		if (canRespawn) {
			// A rewind is charged only when the spot is clear; otherwise the menu stays open for
			// another choice.
			PlayerPrefs.SetInt("Rewinds",PlayerPrefs.GetInt ("Rewinds")-1);
		}
		amountOfRewinds.text = "x"+PlayerPrefs.GetInt ("Rewinds");
		vehicle.GetComponent<Rigidbody> ().velocity = Vector3.zero;
		vehicle.GetComponent<Rigidbody> ().angularVelocity = Vector3.zero;
		truckScript.axis1 = 0;
		//stop every moving part of the vehicle
		 Rigidbody[] movingObjects = vehicle.GetComponentsInChildren<Rigidbody> ();
		 foreach (Rigidbody part in movingObjects) {
		 	part.velocity = Vector3.zero;
		 	part.angularVelocity = Vector3.zero;
		 }
		// Kinematic holds the truck still while the menu stays open; it is cleared again on a
		// valid placement.
		vehicle.isKinematic = true;
		//reset reverse
		if (truckScript.reverse == -1) {
			truckScript.setGear ();
		}
		//keep the rewind menu open if the vehicle can't be placed here
		if (!canRespawn) {
			return;
		}
		mainControls.SetActive (true);
		rewindControls.SetActive (false);
		gameStuff.SetActive (true);
		saveState = true;
		vehicle.isKinematic = false;
		if (play != null) {
			play.runTimer = true;
		}
		available = false;
		rewindButton.color = Color.grey;
		rewindIcon.color = Color.grey;
		rewindIcon2.color = Color.grey;
		Invoke ("MakeAvailable", saveAmount * saveTimeStep);
		positionSlider.value = saveAmount-1;
		//remove the penalty of a recent cone hit
		if (hitCone) {
			play.penalties--;
			hitCones = play.penalties;
			play.CheckPenalties ();
		}
		//reconnect trailer coroutine
		if (GameObject.Find ("Trailer(Clone)")) {
			StartCoroutine(GameObject.Find ("Trailer(Clone)").GetComponent<TrailerConnector> ().ConnectTrailer ());
		}
		Time.timeScale = 1;
		cam.setPos ();
	}
    //Change position of the truck and camera (truck rewind timeline) by an int
	public void ChangePosition(){
		//don't change position if the state is saved
		if (saveState) {
			return;
		}
		//get the difference of saved position from the slider value
		int changeAmount = (currentSlider - Mathf.RoundToInt(positionSlider.value));
		// C# % keeps the sign, so adding saveAmount and taking % again wraps negatives, e.g. -1
		// with 10 slots becomes 9.
		currentLoad -= changeAmount;
		//set limits to save values
		currentLoad = (currentLoad % saveAmount + saveAmount) % saveAmount;
		//move to the selected recorded position
		Respawn (currentLoad);
		// The next slider move is measured from this value.
		currentSlider = Mathf.RoundToInt(positionSlider.value);
	}
    //respawn position checking
	public LayerMask overlapMask;
	private bool canRespawn;
	public GameObject canRespawnDisplay;
	public Transform[] wheels;
	public Vector3[] wheelCheckPosititions;

	void Respawn(int position){
		//set default values for respawn check
		canRespawn = true;
		canRespawnDisplay.SetActive (false);
		//place slightly above the recorded position
		vehicle.transform.position = checkPos[position] + new Vector3(0,0.5f,0);
		vehicle.transform.eulerAngles = checkRot [position];
		mainCam.position = camPos [position];
		mainCam.LookAt (cam.target);
		//set local variables centered around the truck model
		GameObject Truck = partsScript.Bodies[partsScript.upgrades[partsScript.selectTruck].vehicleType];
		Quaternion Rotation = Truck.transform.rotation;
		Bounds Box = Truck.GetComponent<MeshFilter>().mesh.bounds;
		Vector3 Center = Truck.GetComponent<Renderer>().bounds.center;
		canRespawnDisplay.transform.localPosition = Box.center;
		canRespawnDisplay.transform.localScale = Box.size * 1.1f;
		// The box combines the renderer's world center with local mesh extents and the truck's
		// rotation.
		Collider[] otherColliders = Physics.OverlapBox (Center, Box.extents, Rotation, overlapMask);
		//do a scan to check if objects are overlapping a replacement vehicle
		foreach(Collider c in otherColliders){
			canRespawn = false;
			canRespawnDisplay.SetActive (true);
		}
		foreach (Transform t in wheels) {
			float zOffset = t.GetComponent<MeshFilter> ().mesh.bounds.extents.z;
			//scan from wheel centers towards each check direction
			foreach (Vector3 v in wheelCheckPosititions) {
				// Each check direction is scaled by the wheel mesh's half-depth and turned from
				// truck space into world space.
				Vector3 adjustedDirection = v * zOffset;
				adjustedDirection = Truck.transform.TransformDirection (adjustedDirection);
				adjustedDirection = t.position + adjustedDirection;
				if (Physics.Linecast (t.position, adjustedDirection, overlapMask)) {
					canRespawn = false;
					canRespawnDisplay.SetActive (true);
				}
			}
			//scan from the center of the vehicle to each wheel
			if (Physics.Linecast (Center, t.position, overlapMask)) {
				canRespawn = false;
				canRespawnDisplay.SetActive (true);
			}
		}
	}
}
