/*
 * Fits the extra axle of a six-wheeled truck to the selected truck's upgrade levels read from
 * partsScript. GetParts moves the running gear and axle joint, sets suspension travel and limit,
 * resets both tires, then swaps shock, spring, tire, collider and rim meshes indexed by
 * suspension, tire and rim level. changeRims repeats only the rim swap.
 */
using UnityEngine;

public class Get6x6Parts : MonoBehaviour {
	public GetTruckParts partsScript;
	public Transform runningGear;
	public ConfigurableJoint axleJoint;
	public MeshFilter[] shockTops;
	public MeshFilter[] shockBottoms;
	public SkinnedMeshRenderer[] Springs;
	public GameObject rightTire;
	public GameObject leftTire;
	public MeshFilter[] rims;
	public float axlePosition;
	private ConfigurableJoint[] tirejoints = new ConfigurableJoint[4];

	/// <summary>
	/// A struct copy: only its limit is set before it is assigned to the joint.
	/// </summary>
	private SoftJointLimit axleLimits;

	private void Start() {
	}

	public void GetParts() {
		int truckIndex = partsScript.selectTruck;
		int suspensionLevel = partsScript.upgrades[truckIndex].suspension;
		int tireLevel = partsScript.upgrades[truckIndex].tires;
		int rimLevel = partsScript.upgrades[truckIndex].rims;
		runningGear.gameObject.SetActive(false);
		// Height is the truck's rear axle position plus this axle's offset, e.g. 2 + 1.5 gives 3.5
		// along local up.
		runningGear.localPosition = Vector3.up * (partsScript.truckStats.rearAxlePosition + axlePosition);
		axleJoint.targetPosition = Vector3.forward * partsScript.suspensionLengths[suspensionLevel];
		axleLimits.limit = partsScript.axleLimit;
		axleJoint.linearLimit = axleLimits;
		axleJoint.transform.localPosition = Vector3.zero;
		rightTire.transform.localPosition = partsScript.fWheelStartPos;
		// The left tire mirrors the right across local x, so (1.2, 0, 0.3) becomes (-1.2, 0, 0.3).
		leftTire.transform.localPosition = new Vector3(0f - partsScript.fWheelStartPos.x, partsScript.fWheelStartPos.y, partsScript.fWheelStartPos.z);
		rightTire.transform.localEulerAngles = Vector3.zero;
		leftTire.transform.localEulerAngles = Vector3.zero;
		runningGear.gameObject.SetActive(true);
		foreach (MeshFilter meshFilter in shockTops) {
			meshFilter.mesh = partsScript.shockTopMeshes[suspensionLevel];
		}
		foreach (MeshFilter bottomFilter in shockBottoms) {
			bottomFilter.mesh = partsScript.shockBottomMeshes[suspensionLevel];
		}
		foreach (SkinnedMeshRenderer skinnedMeshRenderer in Springs) {
			skinnedMeshRenderer.sharedMesh = partsScript.springMeshes[suspensionLevel];
		}
		rightTire.GetComponent<MeshFilter>().mesh = partsScript.tireMeshes[tireLevel];
		rightTire.GetComponent<MeshCollider>().sharedMesh = partsScript.tireColliders[tireLevel];
		// The left tire has its own visual mesh but shares the right tire's collider mesh.
		leftTire.GetComponent<MeshFilter>().mesh = partsScript.leftTireMeshes[tireLevel];
		leftTire.GetComponent<MeshCollider>().sharedMesh = partsScript.tireColliders[tireLevel];
		foreach (MeshFilter rimFilter in rims) {
			rimFilter.mesh = partsScript.rimMeshes[rimLevel];
		}
	}

	public void changeRims() {
		int selectTruck = partsScript.selectTruck;
		int rimLevel = partsScript.upgrades[selectTruck].rims;
		foreach (MeshFilter meshFilter in rims) {
			meshFilter.mesh = partsScript.rimMeshes[rimLevel];
		}
	}
}
