/*
 * Drives the player truck. Update turns keyboard, axis or mobile input into smoothed throttle
 * (axis1) and steering (axis2), handles damage smoke and fire, and sets steering visuals and light
 * emission; FixedUpdate turns axis1 and braking into torques on the body and wheels. braking is
 * cleared at the start of each Update and only set again by brake(), so it lasts while brake input
 * continues. reverse is 1 or -1 and is flipped by setGear. Mobile input arrives through
 * SetThrottle and SetSteering.
 */
using UnityEngine;

public class TruckControls : MonoBehaviour
{
    /// <summary>
    /// Max wheel angular velocity in forward gear; setGear uses 30% of it in reverse.
    /// </summary>
    public float Speed;

    public float motorForce;

    public float brakeForce;

    public float maxSteeringAngle;

    /// <summary>
    /// Body torque about local x, scaled by axis1 while accelerating and applied negated while
    /// braking.
    /// </summary>
    public float throttleFlip;

    public float camber;

    /// <summary>
    /// Downward force per unit of body speed on each grounded wheel while the previous physics step
    /// had at least three grounded wheels.
    /// </summary>
    public float antiFlipForce;

    [HideInInspector]
    public float axis1;

    [HideInInspector]
    public float axis2;

    private bool PC;

    public Rigidbody[] wheels;

    public CollisionParticles[] wheelsCollision;

    public ConfigurableJoint[] steeringHubs;

    public Transform steeringRod;

    public Transform frontAxle;

    public float steeringRodMove;

    public float suspensionLength;

    /// <summary>
    /// Throttle lerp rate and the upper bound of analogSpeed.
    /// </summary>
    public float baseAnalogSpeed;

    public Rigidbody mainRigidbody;

    public float lowerCenterOfMass;

    public Transform gearPosition;

    [HideInInspector]
    public int reverse = 1;

    [HideInInspector]
    public Transform steeringWheel;

    public ImpactMeshDeform damageScript;

    public float damageSmokeThreshold;

    public float fireThreshold;

    public ParticleSystem damageSmoke;

    public GameObject fire;

    [HideInInspector]
    public bool braking;

    public MotorSounds motorSounds;

    /// <summary>
    /// Steering lerp rate, lowered as the truck speeds up.
    /// </summary>
    private float analogSpeed;

    /// <summary>
    /// Latest mobile throttle; below -1 it means brake.
    /// </summary>
    private float throttleValue;

    private float steeringValue;

    private bool addAntiFlipforce;

    public Material mainMat;

    public Texture brakeEmis;
    public Texture reverseEmis;
    public Texture bothEmis;
    public Texture lightsOnEmis;
    public Texture lightsOnBrake;
    public Texture lightsOnReverse;
    public Texture lightsOnBoth;

    public GameObject headLights;

    public EditControls controlSettings;

    void Start()
    {
        if (controlSettings)
        {
            controlSettings.SetSettings();
        }
        foreach (Rigidbody rigid in wheels)
        {
            rigid.maxAngularVelocity = Speed;
        }
        // Android and iPhone read SetThrottle/SetSteering; every other platform reads keys and
        // axes.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            PC = false;
        }
        else {
            PC = true;
        }
        // In scene 0 the body cannot move in x or z.
        if (Application.loadedLevel == 0)
        {
            mainRigidbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ;
        }
        if (PlayerPrefs.GetInt("NightMode") == 1)
            headLights.SetActive(true);
    }

    void Update()
    {
        braking = false;
        // Smoke starts above the threshold and stops below it; at exactly the threshold neither
        // branch changes it.
        if (damageScript.amountOfDamage > damageSmokeThreshold && !damageSmoke.isPlaying)
        {
            damageSmoke.Play();
        }
        else if (damageSmoke.isPlaying && damageScript.amountOfDamage < damageSmokeThreshold)
        {
            damageSmoke.Stop();
            damageSmoke.Clear();
        }
        //fire code
        if (damageScript.amountOfDamage > fireThreshold)
        {
            if (!fire.activeSelf)
            {
                fire.SetActive(true);
                fire.GetComponent<ParticleSystem>().Play();
                motorSounds.sounds.enabled = false;
            }
            axis1 = 0;
        }
        else if (damageScript.amountOfDamage < fireThreshold && fire.activeSelf)
        {
            fire.SetActive(false);
            motorSounds.sounds.enabled = true;
            motorSounds.sounds.Play();
        }
        //end fire code
        analogSpeed = baseAnalogSpeed - baseAnalogSpeed * (mainRigidbody.velocity.magnitude / 40);
        analogSpeed = Mathf.Clamp(analogSpeed, 1, baseAnalogSpeed);
        if (Input.GetKeyDown("space"))
        {
            // Holding space runs the game at 30% speed.
            Time.timeScale = 0.3f;
        }
        else if (Input.GetKeyUp("space"))
        {
            Time.timeScale = 1.0f;
        }
        if (PC)
        {
            // A positive analog Throttle sets axis1 directly; the key branch below then lerps it
            // again this frame.
            if (Input.GetAxis("Throttle") > 0)
            {
                axis1 = Input.GetAxis("Throttle") * reverse;
            }
            // Steering axis values within 0.2 of zero count as centered.
            if (Mathf.Abs(Input.GetAxis("Steering")) > 0.2f)
            {
                axis2 = Input.GetAxis("Steering");
            }
            else
                axis2 = 0;
            if (Input.GetKey("up") || Input.GetKey("w"))
            {
                throttle(reverse);
            }
            else if (Input.GetKey("down") || Input.GetKey("s") || Input.GetAxis("Throttle") < -0.05f)
            {
                brake();
            }
            else {
                throttle(0);
            }
            if (Input.GetKey("left") || Input.GetKey("a"))
            {
                steering(-1);
            }
            else if (Input.GetKey("right") || Input.GetKey("d"))
            {
                steering(1);
            }
            else
            {
                steering(0);
            }
            if (Input.GetKeyDown("r") || Input.GetButtonDown("Gear"))
            {
                setGear();
            }
        }
        else
        {
            // Values from -1 upward are scaled by reverse and used as throttle.
            if (throttleValue < -1)
            {
                brake();
            }
            else {
                throttle(throttleValue * reverse);
            }
            steering(steeringValue);
        }
        // A burning truck gets no throttle: the fire code's zero holds over the input above.
        if (damageScript.amountOfDamage > fireThreshold)
        {
            axis1 = 0;
        }
        // visual part
        foreach (ConfigurableJoint hub in steeringHubs)
        {
            // Hubs turn the wheels up to maxSteeringAngle, sign flipped relative to axis2.
            hub.targetRotation = Quaternion.Euler(new Vector3(maxSteeringAngle * -axis2, 0, 0));
        }
        if (steeringWheel)
            steeringWheel.localEulerAngles = new Vector3(0, 270 * axis2, 0);
        if (PlayerPrefs.GetInt("NightMode") != 1)
        {
            // Without night mode emission shows only while braking or reversing, picking the
            // brake, both or reverse texture.
            if (braking || reverse == -1)
            {
                mainMat.EnableKeyword("_EMISSION");
                if (braking && reverse != -1)
                    mainMat.SetTexture("_EmissionMap", brakeEmis);
                else if (braking && reverse == -1)
                    mainMat.SetTexture("_EmissionMap", bothEmis);
                else if (!braking && reverse == -1)
                    mainMat.SetTexture("_EmissionMap", reverseEmis);
            }
            else
            {
                mainMat.DisableKeyword("_EMISSION");
            }
        }
        else {
            // In night mode emission is always on, using the headlight variants of the same four
            // cases.
            mainMat.EnableKeyword("_EMISSION");
            if (braking && reverse != -1)
                mainMat.SetTexture("_EmissionMap", lightsOnBrake);
            else if (braking && reverse == -1)
                mainMat.SetTexture("_EmissionMap", lightsOnBoth);
            else if (!braking && reverse == -1)
                mainMat.SetTexture("_EmissionMap", lightsOnReverse);
            else
                mainMat.SetTexture("_EmissionMap", lightsOnEmis);
        }
    }

    void OnDestroy()
    {
        // Leaves mainMat without emission once the truck is destroyed.
        mainMat.DisableKeyword("_EMISSION");
    }

    private void throttle(float speed)
    {
        // Aiming at 1.1 times the target lets axis1 reach the full value in finite time; at rate 5
        // and 60 fps each frame closes about 8% of the gap.
        axis1 = Mathf.Lerp(axis1, 1.1f * speed, Time.deltaTime * baseAnalogSpeed);
    }

    private void steering(float speed)
    {
        // Steering responds more slowly as analogSpeed drops with speed.
        axis2 = Mathf.Lerp(axis2, 1.1f * speed, Time.deltaTime * analogSpeed);
    }
    public void SetThrottle(float throttle)
    {
        throttleValue = throttle;
    }
    public void SetSteering(float steering)
    {
        steeringValue = steering;
    }

    void FixedUpdate()
    {
        //physics part
        if (axis1 > 0)
        {
            // Accelerating pitches the body in proportion to axis1; braking applies the fixed
            // opposite torque.
            mainRigidbody.AddRelativeTorque(Vector3.right * (throttleFlip * axis1));
        }
        else if (braking)
        {
            mainRigidbody.AddRelativeTorque(Vector3.right * (-throttleFlip));
            foreach (Rigidbody rigid in wheels)
            {
                // Only wheels carrying a ConfigurableJoint get brake torque.
                if (rigid.gameObject.GetComponent<ConfigurableJoint>())
                {
                    // Spin is read about the body's local x axis and torque proportional to it is
                    // added.
                    Vector3 localAngVel = mainRigidbody.transform.InverseTransformDirection(rigid.angularVelocity);
                    float angVel = localAngVel.x;

                    float wheelBrakeForce = brakeForce;
                    // Below 5 either way the factor is five times larger: brakeForce 2 and spin 3
                    // give 2 * 5 * 3 = 30.
                    if (angVel < 5 && angVel > -5)
                    {
                        wheelBrakeForce = brakeForce * 5;
                    }

                    // A body whose x scale is not 1 gets a tenth of the brake torque.
                    if (mainRigidbody.transform.localScale.x != 1)
                    {
                        wheelBrakeForce = wheelBrakeForce * 0.1f;
                    }
                    rigid.AddRelativeTorque(Vector3.right * ((wheelBrakeForce) * angVel));
                }
            }
        }
        // False only when axis1 is 0 and braking; in that case the motor torque would be 0 anyway.
        if (axis1 != 0 || braking != true)
        {
            float reverseSpeed = 1;
            if (reverse == -1)
            {
                // Reverse drives at 90% of motorForce.
                reverseSpeed = 0.9f;
            }
            for (int i = 0; i < wheels.Length; i++)
            {
                wheels[i].AddRelativeTorque(Vector3.right * (motorForce * axis1 * reverseSpeed));
            }
        }

        int groundedWheels = 0;
        for (int i = 0; i < wheels.Length; i++)
        {
            // Wheels without a matching wheelsCollision entry count as airborne.
            if (i < wheelsCollision.Length && wheelsCollision[i].grounded)
            {
                // The flag comes from the previous step's count, so downforce starts one physics
                // step after three wheels touch.
                if (addAntiFlipforce)
                {
                    wheels[i].AddForce(Vector3.down * antiFlipForce * mainRigidbody.velocity.magnitude);
                }
                groundedWheels++;
            }
        }
        if (groundedWheels >= 3)
        {
            addAntiFlipforce = true;
        }
        else
        {
            addAntiFlipforce = false;
        }
    }

    private void brake()
    {
        axis1 = 0;
        braking = true;
    }

    /// <summary>
    /// Zeroes throttle, adds one spin-proportional torque to each jointed wheel, then disables this
    /// component so Update and FixedUpdate stop running.
    /// </summary>
    public void lockWheels()
    {
        axis1 = 0;
        foreach (Rigidbody rigid in wheels)
        {
            if (rigid.gameObject.GetComponent<ConfigurableJoint>())
            {
                Vector3 localAngVel = mainRigidbody.transform.InverseTransformDirection(rigid.angularVelocity);
                float angVel = localAngVel.x;
                rigid.AddRelativeTorque(Vector3.right * ((brakeForce) * angVel));
            }
        }
        enabled = false;
    }
    public void updateCenterOfMass()
    {
        // Shifts the center of mass backward along local z; each call adds another
        // lowerCenterOfMass.
        mainRigidbody.centerOfMass = mainRigidbody.centerOfMass - Vector3.forward * lowerCenterOfMass;
    }

    public void setGear()
    {
        // Gear lever moves to +40 or -40 locally; reverse caps wheel spin, e.g. Speed 50 gives 15.
        reverse *= -1;
        if (reverse == 1)
        {
            gearPosition.localPosition = Vector3.up * 40;
        }
        if (reverse == -1)
        {
            gearPosition.localPosition = Vector3.up * -40;
        }
        if (reverse == -1)
        {
            for (int i = 0; i < wheels.Length; i++)
            {
                wheels[i].maxAngularVelocity = Speed * 0.3f;
            }
        }
        else
        {
            for (int i = 0; i < wheels.Length; i++)
            {
                wheels[i].maxAngularVelocity = Speed;
            }
        }
    }
}
