/*
 * Stretches the pole along its local z to the first surface on the mask layers within 100 units
 * behind it, rechecking every 0.2 seconds while LevelEditor is enabled.
 */
using UnityEngine;

public class ExtendingPole : MonoBehaviour
{
    public LayerMask mask;
    public Vector2 scale = new Vector2(8, 8);
    public float lengthScale = 1;

    void Start()
    {
        Invoke("AdjustLength", 0.2f);

        if (GameObject.Find("Level Handler").GetComponent<LevelEditor>().enabled)
        {
            InvokeRepeating("AdjustLength", 0.2f, 0.2f);
        }
        else
        {
            Invoke("AdjustLength", 0.2f);
        }
    }
    void AdjustLength()
    {
        RaycastHit hit;

        Vector3 hitRay = transform.TransformDirection(Vector3.back);

        if (Physics.Raycast(transform.position, hitRay, out hit, 100, mask))
        {
            // A hit 5 units away with lengthScale 1 gives a z scale of 5; no hit leaves the scale
            // as it was.
            transform.localScale = new Vector3(scale.x, scale.y, hit.distance*lengthScale);
        }
    }
}
