/*
 * Moves an object up and down, starting downward. Entering any trigger not tagged Tire or
 * Checkpoint reverses it after a stopDelay pause. Rising past its start height makes it pause and
 * then head back down.
 */
using UnityEngine;

public class Elevator : MonoBehaviour {

	float startPos;
	public Transform thisTransform;
	public float moveSpeed;
	float actualMoveSpeed;
	int direction = -1;
	public float stopDelay;
	bool paused;

	void Start () {
		startPos = thisTransform.position.y;
		actualMoveSpeed = moveSpeed;
	}

	void Update () {

		thisTransform.Translate (Vector3.up * actualMoveSpeed * direction * Time.deltaTime, Space.World);

		// The paused flag stops another trigger or height check from flipping the direction again
		// during a stop.
		if (!paused) {
			if (thisTransform.position.y > startPos && direction == 1) {
				paused = true;
				direction *= -1;
				actualMoveSpeed = 0;
				Invoke ("SetSpeed", stopDelay);
			}
		}
	}

	void OnTriggerEnter(Collider other) {

		if (!paused && other.tag != "Tire" && other.tag != "Checkpoint") {
			paused = true;
			direction *= -1;
			actualMoveSpeed = 0;
			Invoke ("SetSpeed", stopDelay);
		}

	}

	void SetSpeed() {
		paused = false;
		actualMoveSpeed = moveSpeed;
	}
}
