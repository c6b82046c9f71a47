using UnityEngine;

//plays a random sound between a pitch range, a volume range, and a time range
public class PlayRandomSound : MonoBehaviour
{
    public AudioClip[] sounds;
    public Vector2 pitchRange;
    public Vector2 volumeRange;
    public Vector2 timeRange;
    public AudioSource source;

    void Start()
    {
        // The first sound is also delayed by a random time; the call then reschedules itself
        // indefinitely.
        Invoke("PlaySound", Random.Range(timeRange.x, timeRange.y));
    }
    void PlaySound()
    {
        source.pitch = Random.Range(pitchRange.x, pitchRange.y);
        source.volume = Random.Range(volumeRange.x, volumeRange.y);
        // The int Random.Range excludes its maximum, so every clip index is valid; an empty array
        // throws.
        source.PlayOneShot(sounds[Random.Range(0,sounds.Length)]);
        Invoke("PlaySound", Random.Range(timeRange.x, timeRange.y));
    }
}
