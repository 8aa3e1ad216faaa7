/*
 * When a falling object whose tag is in the AI's liked tags enters this trigger, the object is
 * spun and flung backward, the parent body is pushed forward, and a launch sound plays. likesTags
 * is read once in Start, so an AIController must be on the same object.
 */
using UnityEngine;

public class Push : MonoBehaviour
{
    public float launchSpeed = 230.0f;
    public AudioClip soundLaunch;
    string[] likesTags;

    // Use this for initialization
    void Start()
    {
        likesTags = GetComponent<AIController>().GetLikesTags();
    }

    void OnTriggerEnter(Collider other)
    {
        FallState fall = other.GetComponent<FallState>();
        if (fall && !fall.detailObject)
        {
            for (int i = 0; i < likesTags.Length; i++)
            {
                if (other.CompareTag(likesTags[i]))
                {
                    other.GetComponent<Rigidbody>().AddTorque
                    (
                        Random.Range(0.0f, 1000.0f),
                        Random.Range(0.0f, 1000.0f),
                        Random.Range(0.0f, 1000.0f)
                    );
                    // Random.Range(-1, 1) is the integer overload, so the sideways term is either
                    // -1 or 0 times half the launch speed.
                    other.GetComponent<Rigidbody>().AddForce(transform.forward * launchSpeed * -1.0f + Random.Range(-1, 1) * transform.right * launchSpeed / 2f);
                    transform.parent.GetComponent<Rigidbody>().AddForce(transform.forward * launchSpeed / 1.5f);
                    AudioSource.PlayClipAtPoint(soundLaunch, new Vector3(0.0f, 0.0f, 0.0f));
                }
            }

        }

    }
}
