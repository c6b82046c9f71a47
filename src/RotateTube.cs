using UnityEngine;

//spins a rigidbody with a torque until it reaches a maximum angular speed
public class RotateTube : MonoBehaviour
{
    public Rigidbody rigid;
    public Vector3 forceDirection;
    public float force;
    public float maxSpeed;
    void FixedUpdate()
    {
        // magnitude is never negative, so Abs has no effect; torque stops once the speed reaches
        // maxSpeed.
        if (Mathf.Abs(rigid.angularVelocity.magnitude)<maxSpeed)
        {
            rigid.AddRelativeTorque(forceDirection*force);
        }
    }
}
