/*
 * Drives a scooter forward endlessly and warps it back to startX, with its starting rotation,
 * whenever it passes endX. Entering a trigger on the HoleTrigger layer flips it once with an
 * upward impulse and a roll impulse and drops its payload. After that, Update no longer drives or
 * resets it.
 */
using UnityEngine;

[RequireComponent (typeof(Scooter))]
public class ScooterTrafficAI : MonoBehaviour
{
    Scooter scooter;
    public float startX;
    public float endX;
    Vector3 startPos;
    Quaternion startRot;

    bool flipped;
    public float flipForce = 2f;

    // Use this for initialization
    void Start()
    {
        scooter = gameObject.GetComponent<Scooter>();
        // Only x comes from startX; y and z keep the placed position, so the lane is a line along
        // x.
        startPos = new Vector3(startX, transform.position.y, transform.position.z);
        startRot = transform.rotation;
    }

    // Update is called once per frame
    void Update()
    {
        if (!flipped)
        {
            // Only passing endX in the positive x direction triggers the warp.
            if (transform.GetPositionX() > endX)
            {
                transform.position = startPos;
                transform.rotation = startRot;
            }
            scooter.gas = 1;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("HoleTrigger"))
        {
            if (!flipped)
            {
                Flip();
            }
        }
    }

    void Flip()
    {
        Debug.Log("Scooter flipped!");
        GetComponent<Rigidbody>().AddForce(Vector3.up * flipForce, ForceMode.Impulse);
        // Negative torque about z rolls the scooter over; with flipForce 2, the upward impulse is
        // 2 and the roll impulse is 4.
        GetComponent<Rigidbody>().AddTorque(0f, 0f, -flipForce * 2f, ForceMode.Impulse);
        flipped = true;

        scooter.DropPayload();
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.DrawWireSphere(new Vector3(startX, transform.position.y, transform.position.z), .25f);
        Gizmos.DrawWireSphere(new Vector3(endX, transform.position.y, transform.position.z), .25f);
        Gizmos.DrawLine(new Vector3(startX, transform.position.y, transform.position.z), new Vector3(endX, transform.position.y, transform.position.z));
    }
}
