/*
 * Adds an eased rotation of rotation around x, once, when a trigger is entered; calling rotate
 * directly also marks it used.
 */
using UnityEngine;

public class TriggerRotate : MonoBehaviour
{
    public float speed;

    public float rotation;

    public float delay;

    private bool used;

    void OnTriggerEnter()
    {
        if (!used)
        {
            rotate();
        }
    }

    public void rotate()
    {
        iTween.RotateAdd(gameObject, iTween.Hash("delay", delay, "x", rotation, "easeType", "easeOutSine", "time", speed));
        used = true;
    }
}
