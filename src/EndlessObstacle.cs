/*
 * Randomizes a placed object once when it starts: its scale, an added rotation, a height and a
 * sideways offset, each drawn from the inspector ranges, plus an optional mirror.
 */
using UnityEngine;

public class EndlessObstacle : MonoBehaviour
{
    public Transform thisTransform;
    public bool linkScale;
    public Vector3 minRotation, maxRotation,
    minScale, maxScale;

    public float minHeight, maxHeight;

    public float trackWidth;

    public bool canMirror;
    public Vector3 mirrorAxis;

    void Start()
    {
        gameObject.SetActive(false);

        if (linkScale == false)
        {
            thisTransform.localScale = VectorRange(minScale, maxScale);
        }

        else
        {
            // Linked scale is uniform and uses only the x bounds.
            thisTransform.localScale = Vector3.one*Random.Range(minScale.x, maxScale.x);
        }
        thisTransform.eulerAngles += VectorRange(minRotation, maxRotation);
        thisTransform.position += Vector3.up * Random.Range(minHeight, maxHeight);

        // The offset runs along world right, not the object's own axis.
        thisTransform.position += Vector3.right * Random.Range(-trackWidth, trackWidth);

        if(canMirror == true)
        {
            // The integer range excludes 3, so mirroring happens one time in three; a mirrorAxis
            // such as (-1,1,1) flips x.
            int randomChoice = Random.Range(0, 3);

            if(randomChoice == 2)
            {
                thisTransform.localScale = Vector3.Scale(thisTransform.localScale, mirrorAxis);
            }
        }

        gameObject.SetActive(true);
    }

    Vector3 VectorRange(Vector3 input1, Vector3 input2)
    {
        Vector3 returnVector = new Vector3(Random.Range(input1.x, input2.x), Random.Range(input1.y, input2.y),
            Random.Range(input1.z, input2.z));

        return returnVector;
    }
}
