/*
 * When a body with a FallState that is not a detail object enters, the trigger pushes it up with
 * launchSpeed, plays the spirit's throw animation, queues a crossfade back to idle, and plays the
 * Launch sound.
 */
using UnityEngine;

public class KachinaLaunchObjects : MonoBehaviour
{
    public GameObject throwSpirit;

    public float launchSpeed = 600f;

    void OnTriggerEnter(Collider other)
    {
        FallState fs = other.GetComponent<FallState>();

        if(fs && !fs.detailObject)
        {
            Debug.Log("Kachina is trying to throw object");
            // This uses the default Force mode, so the push is scaled by the physics step and the
            // body's mass.
            other.GetComponent<Rigidbody>().AddForce(0, launchSpeed, 0);
            throwSpirit.GetComponent<Animation>().Play("throw");
            throwSpirit.GetComponent<Animation>().CrossFadeQueued("idle", 2, QueueMode.CompleteOthers);
            AudioController.Play("Launch");
        }
    }
}
