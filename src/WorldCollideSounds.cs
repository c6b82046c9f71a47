/*
 * Plays a clip at a given point by moving this source there, scaling volume by volumeSensitivity
 * and picking a random pitch within pitchRange.
 */
using UnityEngine;

public class WorldCollideSounds : MonoBehaviour
{
    public AudioSource source;

    public Vector2 pitchRange;

    public float volumeSensitivity;

    public void playSound(AudioClip sound, Vector3 position, float volume)
    {
        transform.position = position;
        source.volume = volume * volumeSensitivity;
        source.pitch = Random.Range(pitchRange.x, pitchRange.y);
        source.PlayOneShot(sound);
    }
}
