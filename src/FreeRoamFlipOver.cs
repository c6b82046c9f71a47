/*
 * Lets the player roll an overturned vehicle back over. Update raycasts from baseTransform:
 * something within 5 units above or 2 units to either side enables flipping and shows flipPlane,
 * while ground within 2 units below overrides both. While flipping is enabled and the left mouse
 * button is held, FixedUpdate torques the frame around the camera's right axis, scaled by the
 * flipInput that FlipInput and EndInput set.
 */
using UnityEngine;

public class FreeRoamFlipOver : MonoBehaviour
{
    public Transform baseTransform, camTransform;

    public Rigidbody frame;

    public float flipStrength;

    public LayerMask mask;

    bool canFlip;

    void Start()
    {

    }
    void Update()
    {
        Debug.DrawRay(baseTransform.position, baseTransform.TransformDirection(Vector3.up));

        if (Physics.Raycast(baseTransform.position, baseTransform.TransformDirection(Vector3.up), 5f, mask))
        {
            canFlip = true;
            flipPlane.SetActive(true);
        }
        else if (Physics.Raycast(baseTransform.position, baseTransform.TransformDirection(Vector3.right), 2f, mask))
        {
            canFlip = true;
            flipPlane.SetActive(true);
        }
        else if (Physics.Raycast(baseTransform.position, baseTransform.TransformDirection(Vector3.left), 2f, mask))
        {
            canFlip = true;
            flipPlane.SetActive(true);
        }
        else
        {
            canFlip = false;
            flipPlane.SetActive(false);
        }

        // Checked last so that a vehicle with ground below it can never flip.
        if (Physics.Raycast(baseTransform.position, baseTransform.TransformDirection(Vector3.down), 2f, mask))
        {
            canFlip = false;
            flipPlane.SetActive(false);
        }

    }
    float flipInput;
    void FixedUpdate()
    {
        if (canFlip && Input.GetMouseButton(0))
        {
            frame.AddTorque(camTransform.TransformDirection(Vector3.right) * flipStrength * flipInput);
        }
    }
    public void FlipInput()
    {
        // Only how far the mouse moves counts, not its direction, and the value is scaled down by
        // screen height.
        flipInput = Mathf.Abs(Input.GetAxis("Mouse Y") / Screen.height);
    }
    public void EndInput()
    {
        flipInput = 0f;
    }
    public GameObject flipPlane;
}
