/*
 * Holds shared speed and push-off tuning values for spline-driven traffic cars.
 */
using UnityEngine;

[CreateAssetMenu]
public class TrafficCarData : ScriptableObject
{
    public AnimationCurve splineSpeedCurve;
    public float baseSpeed = 0.05f;
    public float pushOffEndOfSplineForce;
}
