/*
 * Carries one falling object on a tire swing for releaseTime seconds and then flings it. The first
 * non-kinematic FallState body other than the tire becomes the rider. Swing pins it to the tire
 * with a FixedJoint, frees the rope end to swing, then releases both with the same impulse. rider
 * is never cleared, so later entries are ignored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TireSwingTrigger : MonoBehaviour
{
    public Transform ropeEnd;
    public Transform tire;
    float releaseTimer;
    Transform rider;
    public float releaseTime = 2f;

    void Start()
    {
        releaseTimer = releaseTime;
    }

    void FixedUpdate()
    {

    }

    private void OnTriggerEnter(Collider other)
    {
        // if we don't have a rider already, and we've found a rigidbody that isn't kinematic (on ground), start coroutine
        if (rider == null)
        {
            if (other.GetComponent<FallState>())
            {
                if (other != tire.GetComponent<Collider>())
                {
                    if (!other.GetComponent<Rigidbody>().isKinematic)
                    {
                        rider = other.transform;
                        StartCoroutine(Swing());
                    }
                }
            }
        }
    }

    IEnumerator Swing()
    {
        // Turning off the rider's collider while it is attached keeps it from hitting the tire.
        rider.GetComponent<Collider>().enabled = false;
        ropeEnd.GetComponent<Rigidbody>().isKinematic = false;
        releaseTimer = 0f;
        rider.position = tire.position;
        rider.rotation = tire.rotation;
        FixedJoint joint = tire.gameObject.AddComponent<FixedJoint>();
        joint.connectedBody = rider.GetComponent<Rigidbody>();
        while (releaseTimer < releaseTime)
        {
            releaseTimer += 1 * Time.deltaTime;
            yield return 0;
        }

        Destroy(joint);
        rider.GetComponent<Collider>().enabled = true;
        // Also destroys the rope end's FixedJoint before the rider and the tire each get the same
        // (-3, 1, 0) impulse.
        Destroy(ropeEnd.GetComponent<FixedJoint>());
        rider.GetComponent<Rigidbody>().AddForce(new Vector3(-3, 1, 0), ForceMode.Impulse);
        tire.GetComponent<Rigidbody>().AddForce(new Vector3(-3, 1, 0), ForceMode.Impulse);
        yield return 0;
    }
}
