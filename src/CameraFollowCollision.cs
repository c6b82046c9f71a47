using UnityEngine;

/// <summary>
/// The race camera: follows the target from behind, moved in front of anything between them, and
/// shakes on impacts.
/// </summary>
public class CameraFollowCollision : MonoBehaviour {

	public Transform target;
	public float distance;
	public float height;
	public float damping;
	// What the camera is kept out of; the truck's own layers must not be in it.
	public LayerMask mask;

	// Shake offset per unit of impact strength, and how fast the shake dies away per second.
	public float shakeAmount;
	public float shakeDecay;
	float shake;
	Vector3 shakeOffset;

	void LateUpdate () {
		// Starts from where the camera is, so while the game is paused (a rewind) it stays where it
		// is put.
		Vector3 position = Vector3.Lerp(transform.position - shakeOffset, WantedPosition(), damping * Time.deltaTime);
		shake = Mathf.MoveTowards(shake, 0, shakeDecay * Time.deltaTime);
		shakeOffset = new Vector3(Random.Range(-shake, shake), Random.Range(-shake, shake), Random.Range(-shake, shake));
		Place(position);
	}

	Vector3 WantedPosition () {
		return target.position - Quaternion.Euler(0, target.eulerAngles.y, 0) * Vector3.forward * distance + Vector3.up * height;
	}

	void Place (Vector3 position) {
		RaycastHit hit;
		if (Physics.Linecast(target.position, position, out hit, mask)) {
			position = hit.point;
		}
		transform.position = position + shakeOffset;
		transform.LookAt(target);
	}

	/// <summary>
	/// Puts the camera in place at once, as after a rewind.
	/// </summary>
	public void setPos () {
		Place(WantedPosition());
	}

	public void ShakeCam (float strength) {
		shake += strength * shakeAmount;
	}
}
