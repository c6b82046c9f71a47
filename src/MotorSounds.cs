using UnityEngine;

public class MotorSounds : MonoBehaviour {

	public AudioSource sounds;
	// One clip per engine level, as GetTruckParts.engineSpeeds.
	public AudioClip[] engineSounds;
	public GetTruckParts parts;

	// Public: EditVehicle calls it again after an engine install. Reads the trucks GetTruckParts
	// loaded in its own Start, so that runs first.
	public void Start () {
		sounds.clip = engineSounds [parts.upgrades [parts.selectTruck].engine];
		sounds.Play ();
	}
}
