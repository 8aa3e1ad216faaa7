/*
 * Locks a kinematic car to a lane Spline by parameter, keeping its starting height. While idling,
 * the car jitters slightly along and above its spline point. StartDrive runs a coroutine that
 * ramps speed up and advances the parameter to 1, following the data asset's speed curve. At the
 * end the body becomes dynamic and is pushed off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TrafficCarSimple : MonoBehaviour
{
    public Spline laneSpline;
    public float currentSplinePos;

    private Rigidbody _r;

    public TrafficCarData _data;

    private bool _isIdling = true;
    private bool _isDriving = false;
    private Vector3 startPosition;

    private const float IDLE_DIST = 0.0066f;
    private const float IDLE_OMEGA = 30;
    private float hash;
    private float idleSpeed;
    private Vector2 idleSpeedRange = new Vector2(0.05f, 2);

    public float rotationOffset = 90;

    void Start()
    {
        idleSpeed = Extensions.Random(idleSpeedRange);

        // The hash gives each car its own phase for the idle sine motion.
        hash = gameObject.GetHashCode() * 0.01f;
        _r = GetComponent<Rigidbody>();
        _r.isKinematic = true;
        startPosition = transform.position;

        SetupOnSpline();
    }

    public void SetupOnSpline()
    {
        startPosition = transform.position;
        // The result is a parameter within 0..1, and SplineUpdate then snaps the car onto it.
        currentSplinePos = laneSpline.GetClosestPointParam(transform.position, 8, 0.0f, 1.0f, 0.001f);
        SplineUpdate();
    }

    void SplineUpdate()
    {
        Vector3 splinePosition = laneSpline.GetPositionOnSpline(currentSplinePos);
        // Height comes from the start position, not from the spline.
        splinePosition.y = startPosition.y;
        transform.position = splinePosition;

        Vector3 orientationOnSpline = laneSpline.GetOrientationOnSpline(currentSplinePos).eulerAngles;
        // Only yaw is kept, offset by rotationOffset (90° by default).
        orientationOnSpline.y += rotationOffset;
        orientationOnSpline.x = 0;
        orientationOnSpline.z = 0;
        transform.rotation = Quaternion.Euler(orientationOnSpline);
    }

    void Update()
    {
        if (DebugControls.Key(KeyCode.F))
        {
            StartDrive();
        }

        if (_isIdling)
        {
            UpdateIdle();
        }
    }

    void UpdateIdle()
    {
        // The sine value is scaled to a tiny parameter offset around currentSplinePos, so the idle
        // point stays very close to the car's own spot.
        Vector3 splinePosition = laneSpline.GetPositionOnSpline(Utils.GetSineValue(idleSpeed, false, 1, hash) * 0.00025f + currentSplinePos);
        splinePosition.y = startPosition.y;
        transform.position = Utils.GetSineOffsetPosition(splinePosition, Vector3.up, IDLE_DIST, IDLE_OMEGA, 1.0f, hash);
    }

    public void StartDrive()
    {
        // After a drive ends the flag is false again, so a later call reruns the routine; with the
        // parameter already at 1, it only repeats the push-off.
        if (!_isDriving)
        {
            StartCoroutine(DriveToTheEndAndDie());
        }
    }

    public bool GetIsDriving()
    {
        return _isDriving;
    }

    private IEnumerator DriveToTheEndAndDie()
    {
        // Clearing the idle flag stops UpdateIdle from overwriting the driven position.
        _isIdling = false;
        _isDriving = true;

        float accMod = 0f;
        float startSplinePos = currentSplinePos;

        while (currentSplinePos < 1f)
        {
            // The ramp-up rate equals the starting parameter, at least 0.1, so a car at 0.5 reaches
            // full speed in about 2 s and a car at the lane's start in about 10 s.
            accMod += Time.deltaTime * Mathf.Max(startSplinePos, 0.1f);
            accMod = Mathf.Clamp01(accMod);

            // Each frame adds curve(pos) × baseSpeed × dt × accMod; with a curve value of 1,
            // baseSpeed 0.05 and full ramp, that is 0.05 per second, or a whole lane in 20 s.
            currentSplinePos += _data.splineSpeedCurve.Evaluate(currentSplinePos) * _data.baseSpeed * Time.deltaTime * accMod;

            SplineUpdate();
            yield return 0;
        }

        // The FallState field is zeroed before the body turns dynamic.
        GetComponent<FallState>().freezeUntilCamera = 0;

        _r.isKinematic = false;
        // The push is a velocity change along −right, so it ignores mass.
        _r.AddForce(transform.right * -_data.pushOffEndOfSplineForce, ForceMode.VelocityChange);

        // The flag is cleared last, so the manager counts the car as driving until the push has
        // been applied.
        _isDriving = false;
    }
}
