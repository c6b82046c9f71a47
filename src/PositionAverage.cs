using UnityEngine;

//places a gameObject at the difference between two transforms and matches the rotation of another
public class PositionAverage : MonoBehaviour
{
    public Transform rotTarget;
    public Transform posTarget1;
    public Transform posTarget2;

    Transform thisTransform;

    void Start()
    {
        thisTransform = transform;
    }
    
    void FixedUpdate()
    {
        // This is the vector difference, not the midpoint, so it gives the world position of
        // target1 minus target2.
        thisTransform.position = new Vector3(posTarget1.position.x - posTarget2.position.x, posTarget1.position.y - posTarget2.position.y, posTarget1.position.z - posTarget2.position.z);
        thisTransform.rotation = rotTarget.rotation;
    }
}
