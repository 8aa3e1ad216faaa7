/*
 * Makes a car react to the hole position RM.holePos. Each frame Update decides whether the hole is
 * close enough to count as hitting the car; that flag drives both the lean of carModel and, when
 * holeCausesDrive is set, a sideways acceleration in FixedUpdate whose strength follows
 * driveAccelerationCurve. Optional engine sounds cross-fade between idle and motor with speed and
 * fade out while the body is kinematic. StopDrivingControl hands the car fully to physics.
 */
using UnityEngine;

public class TrafficCar : MonoBehaviour
{
    public Transform carModel;
    private Vector3 startCarRotation;
    private Vector3 carGoalRotation;

    private Rigidbody _r;

    private bool holeIsHittingCar;

    [Header("Driving")]
    public bool holeCausesDrive = false;
    public AnimationCurve driveAccelerationCurve;
    private float driveTime;
    public float carRotationEaseSpeed = 5;
    public float carLeanAmount = 3;
    private bool driveForward = true;
    private bool lastDroveForward = true;
    public float driveSpeedMod = 2;

    public bool usesSFX;
    private AudioObject _sfxIdle;
    private AudioObject _sfxMotor;
    public Vector2 motorSFXRange = new Vector2(0, 3);
    public Vector2 motorPitchRange = new Vector2(0, 6);
    public float sfxVolumeMod = 0.5f;
    private float _sfxVolumeAmount = 1f;
    
    // Start is called before the first frame update
    void Start()
    {
        startCarRotation = carModel.transform.localEulerAngles;
        _r = GetComponent<Rigidbody>();

        if (usesSFX)
        {
            _sfxIdle = AudioController.Play("Motor Idle");
            _sfxMotor = AudioController.Play("Motor");
        }
    }

    // Update is called once per frame
    void Update()
    {
        float distance = Vector3.Distance(RM.holePos, transform.position);

        // The reach is 0.75 of the diagonal of the collider's world bounds; a 2×1×4 box gives
        // about 4.58 × 0.75 ≈ 3.44.
        holeIsHittingCar = distance < GetComponent<Collider>().bounds.size.magnitude * 0.75f;

        //SFX
        if (usesSFX)
        {
            // InverseLerp clamps to 0..1; with the default range of 0 to 3, a speed of 1.5 gives
            // 0.5.
            float sfxLerp = Mathf.InverseLerp(motorSFXRange.x, motorSFXRange.y, _r.velocity.magnitude);

            if (_r.isKinematic)
            {
                // Each frame the volume moves toward its target by a fraction of 3 × deltaTime,
                // giving a smooth fade.
                _sfxVolumeAmount = Mathf.Lerp(_sfxVolumeAmount, 0f, 3f * Time.deltaTime);
            }
            else
            {
                _sfxVolumeAmount = Mathf.Lerp(_sfxVolumeAmount, 1f, 3f * Time.deltaTime);
            }

            if (_sfxIdle != null && _sfxMotor != null)
            {
                if (_sfxIdle.subItem != null && _sfxMotor.subItem != null)
                {
                    // Idle uses 1 − sfxLerp and motor uses sfxLerp, so as speed rises one sound
                    // fades out while the other fades in.
                    _sfxIdle.volume = TorvaBexEasing.EaseOutQuad(0, 1, (1 - sfxLerp)) * sfxVolumeMod * _sfxVolumeAmount;
                    _sfxMotor.volume = TorvaBexEasing.EaseOutQuad(0, 1, sfxLerp) * sfxVolumeMod * _sfxVolumeAmount;
                    // Pitch is mapped from the 0 to 6 speed range onto 0..1, so a car at rest gets
                    // pitch 0.
                    _sfxMotor.pitch = Mathf.InverseLerp(motorPitchRange.x, motorPitchRange.y, _r.velocity.magnitude);

                    // This check only runs while both sounds and their sub-items exist.
                    if (transform.position.y <= -0.4f)
                    {
                        _sfxIdle.Stop();
                        _sfxMotor.Stop();
                    }
                }
            }
        }

        UpdateRotation();
    }

    private void FixedUpdate()
    {
        if (holeCausesDrive)
        {
            UpdateDrive();
        }
    }

    public void StopDrivingControl()
    {
        holeCausesDrive = false;
        // Freeing all axes and disabling HoverStabilizer requires a HoverStabilizer on the same
        // object.
        _r.constraints = RigidbodyConstraints.None;

        gameObject.GetComponent<HoverStabilizer>().enabled = false;

        Debug.Log(name + " released driving control");
    }

    void UpdateDrive()
    {
        if (holeIsHittingCar)
        {
            // driveTime is the input to the acceleration curve and grows at 1 per second while the
            // hole touches the car.
            driveTime += 1f * Time.deltaTime;

            // A positive dot means the hole lies toward −right. Either branch then produces a
            // force along the right axis pointing away from the hole.
            float dryingDot = Vector3.Dot(transform.right, transform.position - RM.holePos);

            if (dryingDot > 0)
            {
                driveForward = false;
            }
            else
            {
                driveForward = true;
            }

            if(driveForward != lastDroveForward)
            {
                // Reversing direction restarts the curve from zero.
                driveTime = 0;
            }

            lastDroveForward = driveForward;
        }
        else
        {
            // driveTime decays five times faster than it builds, so 2 s of contact drops back to 0
            // in 0.4 s.
            driveTime -= 5f * Time.deltaTime;
            driveTime = Mathf.Max(driveTime, 0);
        }

        // The force keeps being applied after contact ends; at driveTime 0 it equals the curve's
        // value at 0 times driveSpeedMod.
        float driveForceAmount = driveAccelerationCurve.Evaluate(driveTime) * driveSpeedMod;

        if (driveForward)
        {
            driveForceAmount *= -1;
        }

        _r.AddForce(transform.right * driveForceAmount, ForceMode.Acceleration);
    }

    void UpdateRotation()
    {
        if (holeIsHittingCar)
        {
            // The world-space offset from the hole is used directly as Euler degrees: an offset of
            // (1, 0, 0.5) with lean 3 adds 3° on x and 1.5° on z.
            Vector3 carFlyDir = carModel.transform.position - RM.holePos;
            Vector3 carFlyRot = carFlyDir * carLeanAmount;

            carGoalRotation = carFlyRot + startCarRotation;
        }
        else
        {
            carGoalRotation = startCarRotation;
        }

        // The Slerp fraction is carRotationEaseSpeed × deltaTime, about 0.083 per frame at 60 fps
        // with the default of 5.
        carModel.transform.localRotation = Quaternion.Slerp(carModel.transform.localRotation, Quaternion.Euler(carGoalRotation), carRotationEaseSpeed * Time.deltaTime);
    }
}
