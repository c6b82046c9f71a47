/*
 * Plays a random clip at a random pitch when a collision starts with anything not tagged
 * ignoreTag.
 */
using UnityEngine;

public class CollisionSounds : MonoBehaviour {

	public AudioClip[] sounds;
	public Vector2 pitchRange;
	public AudioSource source;
    public float volumeMultiplier;
    public string ignoreTag;

	void Start () {

	}

	void PlaySound(float impactStrength) {
		source.pitch = Random.Range (pitchRange.x, pitchRange.y);
		// Harder hits are louder: an impact speed of 4 times a multiplier of 0.25 gives volume 1.
		source.volume = impactStrength * volumeMultiplier;
		source.PlayOneShot(sounds[Random.Range(0, sounds.Length)]);
	}

	void OnCollisionEnter (Collision collider) {
		if(collider.gameObject.tag != ignoreTag) {
			PlaySound(collider.relativeVelocity.magnitude);
		}
	}
}
