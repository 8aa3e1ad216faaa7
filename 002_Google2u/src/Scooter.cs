/*
 * Drives a physics scooter from the gas and turnDir ints set by other code. Each physics step it
 * applies forward force shaped by accCurve and roll torque for turning, and eases the front
 * WheelCollider's steer angle. It also drives the motor and idle sound volumes from speed and
 * height. It picks a grounded mode (stabilizer on, wheel pushes) or a falling mode below y 0 or
 * near RM.holePos. Payload objects stay kinematic and without colliders until DropPayload releases
 * them, once. Update honks on a timer while the scooter is above y = -2.
 */
using UnityEngine;

[SelectionBase]
public class Scooter : MonoBehaviour
{
    public Transform frontWheel, backWheel, centerOfMass, steeringCase, wheelCase;
    public HoverStabilizer stabilizer;
    public ParticleSystem smokePuffs;
    private float smokePuffsRate;

    public AnimationCurve accCurve;

    public float speed = 5f, turningAngle = 45f, turnTorque = 30f, wheelTurnSpeed = 3f, keepDownForce = 8;
    private WheelCollider frontWheelCollider, backWheelCollider;

    private AudioObject motorSound;
    private AudioObject motorIdleSound;

    private float honkTimer;

    public Vector2 honkTimeRange;

    public bool noIdleSound;

    [HideInInspector]
    public int gas;
    [HideInInspector]
    public int turnDir;

    public GameObject[] payload;

    private bool payloadDropped;

    public HingeJoint scooterBoxHinge;

    public Animator characterAnimator;

    public bool honks = true;

    private Rigidbody _rigidbody;

    private float motorSoundMod = 1.0f;

    // Start is called before the first frame update
    void Start()
    {
        if (smokePuffs)
        {
            // The configured constant rate is cached so FixedUpdate can scale it.
            smokePuffsRate = smokePuffs.emission.rateOverTime.constant;
        }

        _rigidbody = GetComponent<Rigidbody>();
        // Rigidbody.centerOfMass is in the body's local space, so the marker's localPosition only
        // matches when the marker is a direct child.
        _rigidbody.centerOfMass = centerOfMass.localPosition;

        motorSound = AudioController.Play("Motor");
        if (!motorSound)
        {
            Debug.LogWarning("Uh no sound");
        }

        motorIdleSound = AudioController.Play("Motor Idle");
        if (!motorIdleSound)
        {
            Debug.LogWarning("Uh no sound");
        }

        frontWheelCollider = frontWheel.GetComponent<WheelCollider>();
        backWheelCollider = backWheel.GetComponent<WheelCollider>();

        if (payload != null)
        {
            foreach (var c in payload)
            {
                // The payload rides along inert until DropPayload reverses these three settings.
                c.GetComponent<Collider>().enabled = false;
                c.GetComponent<FallState>().enabled = false;
                c.GetComponent<Rigidbody>().isKinematic = true;
            }
        }

        if (scooterBoxHinge)
        {
            JointLimits jointLimit = scooterBoxHinge.limits;
            // A max limit of 0 keeps the box shut. DropPayload raises it to 75.
            jointLimit.max = 0;
            scooterBoxHinge.limits = jointLimit;
        }

        // The first honk comes after 12 s spent above y = -2.
        honkTimer = 12;
    }

    public float GetAcc()
    {
        // Maps squared speed 0 to 8 onto 0 to 1, so it saturates above about 2.83 m/s. For
        // example, speed 2 gives 4/8 = 0.5.
        return Mathf.InverseLerp(0, 8, _rigidbody.velocity.sqrMagnitude);
    }

    void Update()
    {

        if (honks && transform.GetPositionY() > -2)
        {
            if (honkTimer < 0)
            {
                Honk();
            }
            else
            {
                honkTimer -= 1 * Time.deltaTime;
            }
        }
    }

    void FixedUpdate()
    {
        Vector3 wheelRot = frontWheel.localRotation.eulerAngles;
        wheelRot.y = 0;

        float torque = turnTorque;
        // The force comes from the curve at the current speed fraction, scaled by speed. If the
        // curve gives 0.8 and speed is 5, the push is 4.
        float gasSpeed = accCurve.Evaluate(GetAcc()) * speed;

        if (smokePuffs)
        {
            // Smoke follows the curve value alone, not whether gas is pressed.
            smokePuffs.SetEmissionRate(smokePuffsRate * (gasSpeed / speed));
        }

        // The result is 1 at y ≥ 0 and 0 at y ≤ -3, so the motor fades out while the scooter
        // falls.
        motorSoundMod = Mathf.InverseLerp(-3, 0, transform.GetPositionY());

        // Sound
        if (motorSound && motorIdleSound)
        {
            float sqrVel = Mathf.InverseLerp(0, 20, _rigidbody.velocity.sqrMagnitude);

            if (!_rigidbody.isKinematic)
            {
                // The offsets keep the motor audible at rest. For example, sqrVel 0.5 gives volume
                // 0.9 and pitch 0.7.
                motorSound.volume = sqrVel + 0.4f;
                motorSound.pitch = sqrVel + 0.2f;
            }
            else
            {
                motorSound.volume = sqrVel;
            }

            if (!noIdleSound)
            {
                motorIdleSound.volume = Mathf.Lerp(motorIdleSound.volume, (1 - sqrVel) * 0.2f, Time.deltaTime);  // just want some chugga chugga cutting off when gassing
            }
            else
            {
                motorIdleSound.volume = 0;
            }

            motorSound.volume *= motorSoundMod;
            // The height fade is applied first, then the clamp keeps the offset volume within 0 to
            // 1.
            motorSound.volume = Mathf.Clamp01(motorSound.volume);
        }

        // The stability is 0.6 by default and 2 while gas is forward. It is only applied in the
        // grounded branch.
        float stabilityMod = 0.6f;

        if (gas > 0)
        {
            _rigidbody.AddForce(transform.forward * gasSpeed);

            stabilityMod = 2;
        }
        if (gas < 0)
        {
            _rigidbody.AddForce(transform.forward * -gasSpeed);
        }

        // The turn strength is the fraction of 45°. For example, turningAngle 30 gives 0.667, and
        // anything at or above 45 gives 1.
        float clampedTurnAngle = Mathf.Clamp(Mathf.Abs(turningAngle), 0, 45) / 45;
        if (turnDir < 0)
        {
            wheelRot.y = -turningAngle;

            _rigidbody.AddTorque(transform.forward * (torque * clampedTurnAngle));
        }
        if (turnDir > 0)
        {
            wheelRot.y = turningAngle;

            _rigidbody.AddTorque(transform.forward * (-torque * clampedTurnAngle));
        }


        float fallOffPlatform = 1.9f;
        float holeDist = Vector3.Distance(transform.position, RM.holePos);
        // Falling mode: the stabilizer is turned off so the scooter can tip into the hole.
        if (transform.position.y < 0 || holeDist <= fallOffPlatform)
        {
            stabilizer.enabled = false;

            if (!payloadDropped && payload.Length > 0)
            {
                // The payload drops only after its first item has sunk below y 0.7.
                if (payload[0].transform.position.y < 0.7f)
                {
                    DropPayload();
                }
            }
        }
        else
        {
            stabilizer.enabled = true;

            float pushUpForce = 60f;

            if (!frontWheelCollider.isGrounded)
            {
                if (frontWheel.position.y < 0)
                {
                    _rigidbody.AddForceAtPosition(Vector3.up * pushUpForce, frontWheel.position);
                }
            }
            // A sunken back wheel gets double lift and also releases the payload. Otherwise a
            // constant down force holds the back wheel on the ground.
            if (!backWheelCollider.isGrounded && backWheel.position.y < 0)
            {
                _rigidbody.AddForceAtPosition(Vector3.up * pushUpForce * 2, backWheel.position);
                DropPayload();
            }
            else
            {
                _rigidbody.AddForceAtPosition(Vector3.up * -keepDownForce, backWheel.position);
            }

            stabilizer.stability = stabilityMod;
        }

        // wheelRot.y stays 0 when turnDir is 0, so the steering eases back to center at 4·dt per
        // step.
        frontWheelCollider.steerAngle = Mathf.Lerp(frontWheelCollider.steerAngle, wheelRot.y, Time.deltaTime * 4f);

        wheelCase.localRotation = frontWheel.localRotation;
        steeringCase.localRotation = frontWheel.localRotation;
    }

    public void DropPayload()
    {
        // payloadDropped makes this one-shot. The null set at the end is never read by
        // FixedUpdate, which checks the flag first.
        if (!payloadDropped && payload != null)
        {
            if (scooterBoxHinge)
            {
                JointLimits jointLimit = scooterBoxHinge.limits;
                jointLimit.max = 75;
                scooterBoxHinge.limits = jointLimit;
            }

            payloadDropped = true;
            AudioController.Play("Metal Break");
            foreach (var g in payload)
            {
                g.GetComponent<Collider>().enabled = true;
                g.GetComponent<FallState>().enabled = true;
                g.GetComponent<Rigidbody>().isKinematic = false;
                // Unparenting lets the pieces fall independently of the scooter.
                g.transform.SetParent(null);
                g.GetComponent<FallState>().SetOriginalLayer(0, true);
                g.SetLayer(0, true);
                g.GetComponent<Rigidbody>().AddForce(Vector3.up * 1, ForceMode.Impulse);

            }

            // The scooter's own FallState is told to refresh its colliders once the pieces have
            // left.
            GetComponent<FallState>().UpdateColliders();

            payload = null;
        }
    }

    public void Honk()
    {
        characterAnimator.Play("Honk");

        // While the level is playing, it uses the normal honk and range. Otherwise it uses the far
        // honk with a 2.5x longer wait.
        if (RM.levelSettings.GetIsPlaying())
        {
            AudioController.Play("Honk");
            honkTimer = honkTimeRange.Random();
        }
        else
        {
            AudioController.Play("Honk Far");

            honkTimer = honkTimeRange.Random() * 2.5f;
        }
    }
}
