using UnityEngine;

//rotates the gameobject with a speed between a range and a direction
public class Rotate : MonoBehaviour
{
    public float rotateSpeedMin;
    public float rotateSpeedMax;

    public Vector3 rotateDirection;
    Vector3 rotateSpeed;

    void Start()
    {
        float randSpeed = Random.Range(rotateSpeedMin, rotateSpeedMax);
        rotateSpeed = rotateDirection * randSpeed;
    }


    void FixedUpdate()
    {
        // The rotation happens per physics step, not per second, so the speed depends on the fixed
        // timestep.
        transform.Rotate(rotateSpeed);
    }
}
