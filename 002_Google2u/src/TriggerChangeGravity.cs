/*
 * When a collider with both a Rigidbody and a FallState enters, this adds an AlternateGravity set
 * to gravity. Bodies that already have one are skipped.
 */
using UnityEngine;

public class TriggerChangeGravity : MonoBehaviour
{
    public Vector3 gravity;

    void OnTriggerEnter(Collider c)
    {
        if (c.GetComponent<Rigidbody>() != null && c.GetComponent<FallState>() != null && c.GetComponent<AlternateGravity>() == null)
        {
            AlternateGravity al = c.gameObject.AddComponent<AlternateGravity>();
            al.newGravity = gravity;
        }
    }
}
