using UnityEngine;

//shrinks the truck into a radio controlled version
public class RCCar : MonoBehaviour
{
    //these are the transforms of the truck that get scaled down
    public Transform mainChassis;
    public Transform frontAxle;
    public Transform rearAxle;
    public Transform wheel1;
    public Transform wheel2;
    public Transform wheel3;
    public Transform wheel4;
    //these are the new scales in which the model will be set to
    public Vector3 smallScale;
    public Vector3 axleScale;
    public Vector3 wheelScale;
    public Vector3 lWheelScale;
    //wheel width
    public float wheelWidth;

    public TruckControls controller;
    bool started;

    public GetTruckParts parts;

    private void OnEnable()
    {
        // The shrink happens once per enable cycle; started is cleared again in OnDisable.
        if(!started)
        {
            Invoke("LateStart", 0.01f);
        }
        started = true;
    }

    //invoke the transformation later due to the fact that changing the scale on the enable function will break the gameObjects
    private void LateStart()
    {
        // The chassis is deactivated around the rescale and reactivated once every part is
        // resized.
        mainChassis.gameObject.SetActive(false);

        mainChassis.localScale = smallScale;
        frontAxle.localScale = axleScale;
        rearAxle.localScale = axleScale;
        wheel1.localScale = wheelScale;
        wheel2.localScale = wheelScale;
        wheel3.localScale = lWheelScale;
        wheel4.localScale = lWheelScale;

        wheel1.localPosition += Vector3.right * wheelWidth;
        wheel2.localPosition += Vector3.right * wheelWidth;
        wheel3.localPosition += Vector3.right * wheelWidth;
        wheel4.localPosition += Vector3.right * wheelWidth;

        //scale the center of mass and halve the mass
        controller.mainRigidbody.centerOfMass = Vector3.Scale(controller.mainRigidbody.centerOfMass, smallScale);
        // Mass is halved here and doubled in OnDisable, and the centre of mass scaled back there,
        // so the calls must stay paired.
        controller.mainRigidbody.mass = controller.mainRigidbody.mass / 2;

        mainChassis.gameObject.SetActive(true);
    }

    private void OnDisable()
    {
        // With body 14 the truck is left shrunk and the mass is not restored.
        if (!started || parts.chooseBody == 14)
        {
            return;
        }
        //set back to normal scales
        mainChassis.localScale = Vector3.one;
        frontAxle.localScale = Vector3.one;
        rearAxle.localScale = Vector3.one;
        wheel1.localScale = Vector3.one;
        wheel2.localScale = Vector3.one;
        // The rear wheels are restored with a mirrored scale; the wheel offsets added in LateStart
        // are not undone.
        wheel3.localScale = new Vector3(-1, -1, 1);
        wheel4.localScale = new Vector3(-1, -1, 1);

        controller.mainRigidbody.mass = controller.mainRigidbody.mass * 2;
        controller.mainRigidbody.centerOfMass = Vector3.Scale(controller.mainRigidbody.centerOfMass, new Vector3(1 / smallScale.x, 1 / smallScale.y, 1 / smallScale.z));

        mainChassis.gameObject.SetActive(true);
        started = false;
    }
}
