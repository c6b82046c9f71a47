/*
 * Each physics step casts world-left and world-right rays from the truck; when both hit, it pushes
 * the truck toward the farther wall if that wall is more than centerLength away, drawing it toward
 * the middle of the rut.
 */
using UnityEngine;

public class KeepInRut : MonoBehaviour
{
    public Rigidbody truck;

    public LayerMask mask;

    public float centerForce;
    public float centerLength;

    void FixedUpdate()
    {
        RaycastHit hit;
        RaycastHit hit2;

        if(Physics.Raycast(truck.position, Vector3.left, out hit, Mathf.Infinity, mask) && Physics.Raycast(truck.position, Vector3.right, out hit2, Mathf.Infinity, mask))
        {
            float toLeft = Vector3.Distance(truck.position, hit.point);
            float toRight = Vector3.Distance(truck.position, hit2.point);

            // Left 3, right 1 and centerLength 2 push the truck left; equal distances push neither
            // way.
            if (toLeft > centerLength && toLeft > toRight)
            {
                truck.AddForce(Vector3.left * centerForce);
            }
            if(toRight > centerLength && toRight > toLeft)
            {
                truck.AddForce(Vector3.right * centerForce);
            }
        }


    }
}
