using UnityEngine;

//keeps a gameObject at an offset position of an another transform
public class Position : MonoBehaviour
{
    public Transform target;
    public Vector3 offset;

    Transform thisTransform;

    void Start()
    {
        thisTransform = transform;
    }

    void Update()
    {
        // Only position follows; rotation and scale are left alone.
        thisTransform.position = new Vector3(target.position.x + offset.x, target.position.y + offset.y, target.position.z + offset.z);
    }
}
