/*
 * Adds torque each physics step that turns the body's up axis back toward world up.
 */
using UnityEngine;

public class HoverStabilizer : MonoBehaviour 
{
    public float stability = 0.5f;
    public float speed = 5;

    void Start() { }

    void FixedUpdate() 
    {
        // Rotates the up axis along the angular velocity by its magnitude times stability over
        // speed, predicting where it is heading; crossing that with world up gives the torque
        // axis, scaled by speed squared.
        Vector3 angularVelocityXZ = Quaternion.AngleAxis(GetComponent<Rigidbody>().angularVelocity.magnitude * Mathf.Rad2Deg * stability / speed, GetComponent<Rigidbody>().angularVelocity) * transform.up;

        Vector3 torqueVector = Vector3.Cross(angularVelocityXZ, Vector3.up);
        GetComponent<Rigidbody>().AddTorque(torqueVector*speed*speed);
    }
}
