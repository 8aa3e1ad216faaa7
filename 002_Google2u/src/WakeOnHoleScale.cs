/*
 * Keeps the body kinematic from Start until the hole's x scale reaches maxScale, then wakes it
 * once. Waking turns off every collider in the hierarchy, including the object's own, then turns
 * its own collider back on and hands the body to physics.
 */
using UnityEngine;

public class WakeOnHoleScale : MonoBehaviour
{
    public float maxScale;

    bool isAwake;
    void Start()
    {
        GetComponent<Rigidbody>().isKinematic = true;
    }

    void Update()
    {
        if (RM.hole.localScale.x >= maxScale && !isAwake)
        {
            print("Waking up on hole scale: " + transform.name);
            Wake();
        }
    }

    void Wake ()
    {
        Collider[] childColliders = GetComponentsInChildren<Collider>();
        foreach(Collider c in childColliders)
        {
            c.enabled = false;
        }

        // Re-enabled after the loop, the root collider is left as the object's only active
        // collider.
        GetComponent<Collider>().enabled = true;
        GetComponent<Rigidbody>().isKinematic = false;
        isAwake = true;
    }
}
