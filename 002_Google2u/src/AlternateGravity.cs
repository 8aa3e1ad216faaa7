/*
 * Replaces the Rigidbody's built-in gravity with a custom acceleration, applied every physics step
 * as a mass-scaled force.
 */
using UnityEngine;
using Sirenix.OdinInspector;

[RequireComponent(typeof(Rigidbody))]
public class AlternateGravity : MonoBehaviour
{
    public Vector3 newGravity = Vector3.zero;

    void Awake()
    {
        GetComponent<Rigidbody>().useGravity = false;
    }

    void FixedUpdate()
    {
        GetComponent<Rigidbody>().AddForce(newGravity * GetComponent<Rigidbody>().mass);
    }
}
