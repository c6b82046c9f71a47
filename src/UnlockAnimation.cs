/*
 * Unlock starts the lock position, top rotation, chain and lock scale tweens together with the
 * sound effect.
 */
using UnityEngine;

public class UnlockAnimation : MonoBehaviour {
    public TweenPosition lockPos;

    public TweenRotation lockTop;

    public TweenScale chainScale;

    public TweenScale lockScale;

    public AudioSource soundfx;
    public void Unlock()
    {
        lockPos.Play();
        lockTop.Play();
        chainScale.Play();
        lockScale.Play();
        soundfx.Play();
    }
}
