/*
 * Builds the visible, drivable truck from a saved list of per-truck upgrade records. Start caches
 * the wheel and hub rest positions, then loadTrucks reads the list from PlayerPrefs and calls
 * GetParts. GetParts picks the selected record and applies its body, paint, suspension, tire, rim,
 * bead, body-part and diff choices, then pushes speed and force into the drive script. Each record
 * field is used as an index into this component's mesh and number arrays, so every array must
 * cover the indices the records hold. changeRims and changeBodyParts rely on the truckStats and
 * alternate-mesh data that GetParts sets, and saveTrucks writes the list back under the key
 * loadTrucks reads.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class GetTruckParts : MonoBehaviour {
	public Transform frame;
	public int selectTruck;	
	public ImpactMeshDeform damageScript;
	public GameObject[] Bodies;
	public Transform rearRunningGear, frontRunningGear;
	public ConfigurableJoint frontAxleJoint, rearAxleJoint;	
	public float axleLimit;
	public float[] suspensionLengths;
	public MeshFilter[] shockTops, shockBottoms;
	public SkinnedMeshRenderer[] Springs;
	public Mesh[] shockTopMeshes, shockBottomMeshes, springMeshes;
	public GameObject[] rightTires, leftTires, tirePhysicsFixers;
	public Mesh[] tireMeshes, leftTireMeshes, tireColliders;
	public MeshFilter[] rims;
	public Mesh[] rimMeshes;
	public TruckControls truckScript;
	public int[] engineSpeeds;
	public int[] engineForces;	
	[HideInInspector] public float finalMotorForce;
	[HideInInspector] public float finalMotorSpeed;	
	[HideInInspector] public float baseForce;
	[HideInInspector] public float baseSpeed;
	[HideInInspector] public float upgradeForce;
	[HideInInspector] public float upgradeSpeed;	
	public float tireSizePowerMultiplyer;
	[HideInInspector] public bool dealer;
	[HideInInspector] public Vector3 fWheelStartPos, rWheelStartPos, hubPos;	
	SoftJointLimit axleLimits;
	/// <summary>
	/// One record per owned truck, indexed by selectTruck; loadTrucks replaces the whole list with
	/// the saved copy.
	/// </summary>
	public List<TruckUpgrades> upgrades = new List<TruckUpgrades>();
	public TruckStats truckStats;
	public Material mainMaterial, rimMaterial, paintChipMaterial;
	public Transform hub, rHub;
	public GameObject[] monsterRims;
	public Transform rLink, lLink;
	public TruckControls controlScript;
	public Get6x6Parts[] sixParts;
	public MeshFilter[] beeds;
	public Mesh[] beedTypes;
	public Material[] beedMaterials;
	public Material mainMat;
	public int chooseBody;
	/// <summary>
	/// GetParts fills only slots 0 and 1, one per axle, so the other slots stay null.
	/// </summary>
	ConfigurableJoint[] tirejoints = new ConfigurableJoint[4];
	public bool usePlayerPrefs;


	void Awake () {
		// Set in Awake, which runs before Start calls loadTrucks, so this Mono runtime setting is
		// already in place when the binary formatter first deserializes.
		System.Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
	}

	void Start() {					
		mainMat.DisableKeyword("_EMISSION");
		// Rest positions are captured once, before any GetParts call; each GetParts call moves the
		// wheels and hubs back to them.
		rWheelStartPos = rightTires[0].transform.localPosition;
		fWheelStartPos = rightTires[1].transform.localPosition;
		hubPos = hub.localPosition;			
		loadTrucks();		
	}

	public void GetParts() {
		// With no records, the frame is hidden and nothing else is touched, so selectTruck and
		// every part keep their previous values.
		if (upgrades.Count == 0) {
			frame.gameObject.SetActive (false);
			return;
		} else {
			if (frame.gameObject.activeSelf == false) {
				frame.gameObject.SetActive(true);		
			}
		}
		// The frame and its rigidbody are zeroed so the rebuilt truck starts at rest at the
		// parent's origin instead of keeping the last truck's motion.
		frame.localPosition = Vector3.zero;
		frame.localRotation = Quaternion.Euler (Vector3.zero);
		frame.GetComponent<Rigidbody>().velocity = Vector3.zero;
		frame.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
		// In dealer mode the caller sets selectTruck. Otherwise it is the saved selection, which
		// loadTrucks clamps to the last index of the list.
		if (dealer == false) {
			selectTruck = PlayerPrefs.GetInt ("SelectedVehicle");
		}

		
		chooseBody = upgrades [selectTruck].vehicleType;
		int getSuspension = upgrades [selectTruck].suspension;
		int getTire = upgrades [selectTruck].tires;		
		int getRim = upgrades[selectTruck].rims;
		int getEngine = upgrades[selectTruck].engine;
		int getKit = upgrades [selectTruck].bodyKit;
		int getBeed = upgrades [selectTruck].beeds;


		
		// truckStats comes from the chosen body. changeRims and changeBodyParts reuse it later, so
		// they need GetParts to have run first.
		truckStats = Bodies[chooseBody].GetComponent<TruckStats> ();	
		// bodyKit 1 selects the offroad mesh; any other value, including 0, selects the main mesh.
		if (getKit == 1) {
			Bodies[chooseBody].GetComponent<MeshFilter>().mesh = truckStats.offroadMesh;
		} else {
			Bodies[chooseBody].GetComponent<MeshFilter>().mesh = truckStats.mainMesh;
		}

		SetPaintColors ();
		
		//Get Mini Parts
		rearRunningGear.gameObject.SetActive (false);
		frontRunningGear.gameObject.SetActive (false);
		rearRunningGear.localPosition = Vector3.up * truckStats.rearAxlePosition;
		rearRunningGear.localRotation = Quaternion.Euler (Vector3.zero);
		
		// All bodies are switched off first, so exactly the chosen one is left active even when
		// the body type changed.
		foreach (var body in Bodies) {
			body.SetActive (false);
		}		
		Bodies[chooseBody].SetActive (true);
		float limitScale = 1f;
		// Body 14 gets a quarter of the travel: with a suspension length of 0.4 and axleLimit 0.5,
		// the target becomes 0.1 and the limit 0.125.
		if (chooseBody == 14) {
			limitScale = 0.25f;
		}
		
		frontAxleJoint.targetPosition = Vector3.up * suspensionLengths[getSuspension] * limitScale;	
		rearAxleJoint.targetPosition = Vector3.forward * suspensionLengths[getSuspension] * limitScale;	
		// SoftJointLimit is a struct, so each joint receives its own copy of the same limit.
		axleLimits.limit = axleLimit * limitScale;
		frontAxleJoint.linearLimit = axleLimits;
		rearAxleJoint.linearLimit = axleLimits;
			
		rearAxleJoint.transform.localPosition = Vector3.zero;
		frontAxleJoint.transform.localPosition = Vector3.zero;
			
		frontAxleJoint.transform.localEulerAngles = Vector3.right * 90;
				
		rightTires [0].transform.localPosition = fWheelStartPos;
		// Left tires mirror the right ones by negating x; the right side turns by -camber about y
		// and the left by +camber.
		leftTires [0].transform.localPosition = new Vector3(-fWheelStartPos.x, fWheelStartPos.y, fWheelStartPos.z);
		rightTires [0].transform.localEulerAngles = Vector3.up * -controlScript.camber;
		leftTires [0].transform.localEulerAngles = Vector3.up * controlScript.camber;
		rightTires [1].transform.localPosition = fWheelStartPos;
		leftTires [1].transform.localPosition = new Vector3(-fWheelStartPos.x, fWheelStartPos.y, fWheelStartPos.z);
		rightTires [1].transform.localEulerAngles = Vector3.up * -controlScript.camber;
		leftTires [1].transform.localEulerAngles = Vector3.up * controlScript.camber;
		
		tirePhysicsFixers [0].transform.localPosition = fWheelStartPos;
		tirePhysicsFixers [1].transform.localPosition = new Vector3(-fWheelStartPos.x, fWheelStartPos.y, fWheelStartPos.z);
		hub.localPosition = hubPos;
		// rHub gets hubPos with x negated: a hubPos.x of 0.8 puts rHub at x -0.8.
		rHub.localPosition = hubPos - Vector3.right * hubPos.x *2f;

		rearRunningGear.gameObject.SetActive (true);
		frontRunningGear.gameObject.SetActive (true);
		//Get Suspension
		
		
		foreach (var top in shockTops) {
			// The suspension upgrade indexes the shock-top, shock-bottom and spring mesh arrays
			// together, so all three need an entry at every level in use.
			top.mesh = shockTopMeshes[getSuspension];
		}
		foreach (var bottom in shockBottoms) {
			bottom.mesh = shockBottomMeshes[getSuspension];
		}
		foreach (var spring in Springs) {
			spring.sharedMesh = springMeshes[getSuspension];
		}
		
		//Get Tires
		
		foreach (var tire in rightTires) {
			// Right and left tires use separate visual meshes but share one collider mesh per tire
			// level.
			tire.GetComponent<MeshFilter>().mesh = tireMeshes[getTire];	
			tire.GetComponent<MeshCollider>().sharedMesh = tireColliders[getTire];	
		}
		foreach (var tire in leftTires) {
			tire.GetComponent<MeshFilter>().mesh = leftTireMeshes[getTire];	
			tire.GetComponent<MeshCollider>().sharedMesh = tireColliders[getTire];	
		}
		
		//Get Rims
		foreach (var rim in rims) {
			rim.mesh = rimMeshes[getRim];
		}

		foreach (var beed in beeds) {
			// Bead value 0 hides every bead. Value n shows bead mesh and material n-1, so 2 picks
			// beedTypes[1] and beedMaterials[1].
			if (getBeed != 0) {
				beed.gameObject.SetActive (true);
				beed.sharedMesh = beedTypes[getBeed-1];
				beed.GetComponent<MeshRenderer>().material = beedMaterials[getBeed-1];
			} else {
				beed.gameObject.SetActive (false);					
			}
		}

		// Only tire index 9 shows the monsterRims objects; every other tire index hides them.
		if (getTire == 9) {
			//monster rims
			foreach (GameObject rim in monsterRims) {
				rim.SetActive (true);
			}
		} else {
			foreach (GameObject rim in monsterRims) {
				rim.SetActive (false);
			}
		}
		
		// Records without a saved choice get int[10] of zeros, so each slot shows alternate mesh
		// 0. The array must have at least as many entries as truckStats.alternateMeshes.
		if (upgrades [selectTruck].alternateMeshes == null) {
			upgrades [selectTruck].alternateMeshes = new int[10];
		}
		// Slot i drives mesh filter i+1, so filter 0 is never changed here. A null entry for the
		// chosen ID hides that part instead of assigning a mesh.
		for (int i = 0; i < truckStats.alternateMeshes.Length; i++) {
			int meshID = upgrades [selectTruck].alternateMeshes [i];
			if (truckStats.alternateMeshes [i].meshes [meshID] == null) {
				truckStats.meshFilters.meshes [i + 1].gameObject.SetActive (false);
			} else {
				truckStats.meshFilters.meshes [i + 1].gameObject.SetActive (true);
				truckStats.meshFilters.meshes [i + 1].deformMesh.sharedMesh = truckStats.alternateMeshes [i].meshes [meshID];
			}
		}




		
		// The link height follows the rear axle one-for-one: a rearAxlePosition of 3.3 gives y
		// 1.98, and 3.5 gives 2.18.
		rLink.localPosition = new Vector3 (rLink.localPosition.x, 1.98f + (truckStats.rearAxlePosition-3.3f), rLink.localPosition.z);
		lLink.localPosition = new Vector3 (lLink.localPosition.x, 1.98f + (truckStats.rearAxlePosition-3.3f), lLink.localPosition.z);
		
		// The base and upgrade values add up to the final ones. With enginePower 100,
		// engineForces[0] 50, engineForces[2] 90, a multiplier of 5 and tire 3, the base force is
		// 150, the upgrade is 55 and the final force is 205.
		baseSpeed = truckStats.engineSpeed + engineSpeeds [0];
		baseForce = truckStats.enginePower + engineForces[0];

		upgradeSpeed = engineSpeeds [getEngine] - engineSpeeds [0];
		upgradeForce = engineForces [getEngine] + tireSizePowerMultiplyer * getTire - engineForces [0];

		finalMotorSpeed = truckStats.engineSpeed + engineSpeeds [getEngine]; 
		finalMotorForce = truckStats.enginePower + engineForces [getEngine] + tireSizePowerMultiplyer * getTire;		

		truckScript.Speed = finalMotorSpeed;
		truckScript.motorForce = finalMotorForce;
		truckScript.updateCenterOfMass ();

		// The last call's diff joints go, so each call leaves only the joints of the truck it shows.
		foreach (ConfigurableJoint joint in tirejoints) {
			if (joint) {
				Destroy (joint);
			}
		}
		// Locked diffs join each axle's right tire to its left tire, locking only the joint's
		// angular X motion. Body 11 never gets these joints.
		if (chooseBody != 11 && upgrades [selectTruck].lockedDiffs == 1) {

			ConfigurableJoint diffJoint1 = rightTires [0].AddComponent (typeof(ConfigurableJoint)) as ConfigurableJoint;
			diffJoint1.connectedBody = leftTires [0].GetComponent<Rigidbody> ();
			diffJoint1.angularXMotion = ConfigurableJointMotion.Locked;		
			ConfigurableJoint diffJoint2 = rightTires [1].AddComponent (typeof(ConfigurableJoint)) as ConfigurableJoint;
			diffJoint2.connectedBody = leftTires [1].GetComponent<Rigidbody> ();
			diffJoint2.angularXMotion = ConfigurableJointMotion.Locked;	
			tirejoints [0] = diffJoint1;
			tirejoints [1] = diffJoint2;

		}		

		// The steering wheel is looked up by name on every call; without an object named
		// SteeringWheel, reading .transform throws.
		controlScript.steeringWheel = GameObject.Find ("SteeringWheel").transform;

		// Only the active 6x6 helpers rebuild their parts; inactive ones are skipped.
		foreach (Get6x6Parts part in sixParts) {
			if (part.gameObject.activeSelf) {
				part.GetParts ();
			}
		}
	}
	
	public void loadTrucks(){	
		//Check Vehicle List
		string thisTrucks = PlayerPrefs.GetString ("Trucks");
		if (string.IsNullOrEmpty (thisTrucks) == false) {		
			var bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
			bf.Binder = new SavedTypesBinder ();
			// Bad base64 makes Convert.FromBase64String throw, and a type the binder rejects
			// throws from Deserialize. Either exception leaves loadTrucks, and Start with it.
			var ms = new System.IO.MemoryStream(System.Convert.FromBase64String(thisTrucks));
			upgrades = (List<TruckUpgrades>)bf.Deserialize(ms);						
			if (upgrades.Count == 0) {
				frame.gameObject.SetActive (false);
			}else {
				// A saved selection past the end of the list is set to the last record, so
				// GetParts can index the list.
				if (PlayerPrefs.GetInt ("SelectedVehicle") > upgrades.Count - 1) {
					PlayerPrefs.SetInt ("SelectedVehicle", upgrades.Count - 1);
				}
				
					GetParts ();
			}
		} else {
			frame.gameObject.SetActive (false);
		}
		
	}

	public void SetPaintColors () {
		//Get Colors
		TruckUpgrades.myColor color = upgrades [selectTruck].vehicleColor;
		mainMaterial.color = new Color (color.r, color.g, color.b, 1);
		paintChipMaterial.color = new Color (color.r, color.g, color.b, 1);
		
		// Finish type 0 is glossy, 1 is matte and 2 is glossy with metallic 0.4. Any other value
		// leaves the material's previous gloss and metallic settings.
		if (color.t == 0) {
			mainMaterial.SetFloat ("_Glossiness", 0.95f);
			mainMaterial.SetFloat ("_Metallic", 0f);
		}
		if (color.t == 1) {
			mainMaterial.SetFloat ("_Glossiness", 0.01f);
			mainMaterial.SetFloat ("_Metallic", 0f);
		}
		if (color.t == 2) {
			mainMaterial.SetFloat ("_Glossiness", 0.998f);
			mainMaterial.SetFloat ("_Metallic", 0.4f);
		}
		
		color = upgrades [selectTruck].rimColor;
		rimMaterial.color = new Color (color.r, color.g, color.b, 1);
	}
	
	/// <summary>
	/// Stores the list as base64 under Trucks, the key loadTrucks decodes.
	/// </summary>
	public void saveTrucks() {
		var bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
		var ms = new System.IO.MemoryStream();
		bf.Serialize(ms, upgrades);
		PlayerPrefs.SetString ("Trucks", System.Convert.ToBase64String(ms.GetBuffer()));	
	}
	
	public void changeRims () {
		int getRim = upgrades[selectTruck].rims;
		foreach (var rim in rims) {
			rim.mesh = rimMeshes[getRim];
		}


		int getEngine = upgrades[selectTruck].engine;
		int getTire = upgrades[selectTruck].tires;
		// Only the base/upgrade split is recomputed here. finalMotorSpeed, finalMotorForce and
		// truckScript keep the values GetParts set.
		baseSpeed = truckStats.engineSpeed + engineSpeeds [0];
		baseForce = truckStats.enginePower + engineForces[0];
		
		upgradeSpeed = engineSpeeds [getEngine] - engineSpeeds [0];
		upgradeForce = engineForces [getEngine] + tireSizePowerMultiplyer * getTire - engineForces [0];

		foreach (Get6x6Parts part in sixParts) {
			if (part.gameObject.activeSelf) {
				part.changeRims ();
			}
		}
	}
	/// <summary>
	/// Applies the same bead rule as GetParts on its own, for when only the bead choice changed.
	/// </summary>
	public void ChangeBeeds () {
		int getBeed = upgrades [selectTruck].beeds;
		foreach (var beed in beeds) {
			if (getBeed != 0) {
				beed.gameObject.SetActive (true);
				beed.sharedMesh = beedTypes[getBeed-1];
				beed.GetComponent<MeshRenderer>().material = beedMaterials[getBeed-1];
			} else {
				beed.gameObject.SetActive (false);					
			}
		}
	}
	/// <summary>
	/// Repeats GetParts' alternate-mesh pass. It needs the record's alternateMeshes array, which
	/// GetParts allocates when it is null.
	/// </summary>
	public void changeBodyParts () {
		for (int i = 0; i < truckStats.alternateMeshes.Length; i++) {
			int meshID = upgrades [selectTruck].alternateMeshes [i];
			if (truckStats.alternateMeshes [i].meshes [meshID] == null) {
				truckStats.meshFilters.meshes [i + 1].gameObject.SetActive (false);
			} else {
				truckStats.meshFilters.meshes [i + 1].gameObject.SetActive (true);
				truckStats.meshFilters.meshes [i + 1].deformMesh.sharedMesh = truckStats.alternateMeshes [i].meshes [meshID];
			}
		}

	}

	// The saved string can be edited on the device, so it may only build the saved trucks' own types
	// (matched by name without assembly versions, as the formatter's own lookup reads them).
	class SavedTypesBinder : System.Runtime.Serialization.SerializationBinder {
		/// <summary>
		/// These are the only types Deserialize may build: the list, its records and the record's
		/// nested types.
		/// </summary>
		static readonly System.Type[] savedTypes = { typeof(List<TruckUpgrades>), typeof(TruckUpgrades), typeof(TruckUpgrades.myColor),
			typeof(TruckUpgrades.installedPart), typeof(List<TruckUpgrades.installedPart>) };

		/// <summary>
		/// assemblyName is not consulted; only the type name decides. A name that is not listed
		/// throws, which aborts Deserialize.
		/// </summary>
		public override System.Type BindToType (string assemblyName, string typeName) {
			foreach (System.Type type in savedTypes) {
				if (Unversioned (type.FullName) == Unversioned (typeName)) {
					return type;
				}
			}
			throw new System.Runtime.Serialization.SerializationException ("Not a saved truck type: " + typeName);
		}

		/// <summary>
		/// Removes each ", Version=", ", Culture=" or ", PublicKeyToken=" segment up to the next
		/// comma or "]", so versions nested inside generic-argument brackets are stripped too.
		/// </summary>
		static string Unversioned (string name) {
			return System.Text.RegularExpressions.Regex.Replace (name, @", (Version|Culture|PublicKeyToken)=[^,\]]*", "");
		}
	}
}
