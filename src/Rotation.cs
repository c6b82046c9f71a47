using UnityEngine;

//matches another rotation but in a more static way, used to keep the compass below the cars with an initial rotation
public class Rotation : MonoBehaviour
{
    public Transform target;
    Transform thisTransform;
    Vector3 startRotation;

    void Start()
    {
        thisTransform = transform;
        startRotation = transform.eulerAngles;
    }
    void Update()
    {
        // The euler y is between 0 and 360, so only target headings below 10 degrees are copied,
        // and the last copied value is kept otherwise.
        if (target.transform.eulerAngles.y > 360 || target.transform.eulerAngles.y < 10)
        {
            thisTransform.eulerAngles = new Vector3(startRotation.x, target.eulerAngles.y, startRotation.z);
        }
    }
}
