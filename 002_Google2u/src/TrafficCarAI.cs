/*
 * Pushes a car sideways along −right with plain forces. It can pull forward whenever a short ray
 * finds nothing in front, and it drives away from the hole while inside a HoleTrigger once the
 * unlock transform has risen above y = 0.
 */
using UnityEngine;

public class TrafficCarAI : MonoBehaviour
{
    public Vector3 targetPosition;
    public bool checkToPullForward;
    public Transform unlockIfThisIsCollected;
    public float driveForce = 5;
    public float rayCheckDist = 2;

    void Start()
    {
        
    }

    void Update()
    {
        UpdateDriving();
    }

    void UpdateDriving()
    {
        if (checkToPullForward)
        {
            Debug.DrawRay(transform.position, -transform.right * rayCheckDist);

            // Force is added on every frame in which the ray along −right hits nothing within
            // rayCheckDist.
            if (!Physics.Raycast(transform.position, -transform.right, rayCheckDist))
            {
                Drive(driveForce);
            }
        }
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("HoleTrigger"))
        {
            if (unlockIfThisIsCollected.position.y > 0)
            {
                // When the hole has a lower x, the force points along −right; otherwise it is
                // reversed.
                if (RM.holePos.x < transform.position.x)
                {
                    Drive(driveForce);
                }
                else
                {
                    Drive(-driveForce);
                }
            }
        }
    }

    void Drive(float force)
    {
        GetComponent<Rigidbody>().AddForce(-transform.right * force);
    }
}
