/*
 * Moves a cat toward the nearest object tagged likesTag, but only while that object is within
 * maxDist of the cat's starting point, and swings a shoulder joint as a wind-up that ends in a
 * slap. Update and Slap share slapTimer: it fills while a target is in range, sets the shoulder
 * angle through pawCurve, and Slap resets it to zero.
 */
using UnityEngine;

public class PicnicCat : MonoBehaviour
{
    private Vector3 startPos;
    private Vector3 targetPos;
    private Vector3 pawOffset;
    public Transform paw;
    public Transform shoulderJoint;
    public string likesTag;
    public float shoulderMin;
    public float shoulderMax;

    public float maxDist = 2.5f;
    public float lerpSpeed = 3f;

    private float slapT;
    private float slapTimer;
    private float slapTimerMax = 1f;
    public AnimationCurve pawCurve;
    public ParticleSystem slapParticles;

    void Start()
    {
        startPos = transform.position;
        // Offset from paw to body; adding it to an ant's position places the paw, not the body,
        // over the ant.
        pawOffset = transform.position - paw.position;
    }

    void Update()
    {
        Transform closestAnt = Utils.FindClosestTransformWithTag(transform, likesTag, false);
        // Range is measured from startPos, not the current position, so following a target never
        // extends the reach.
        if (closestAnt != null && Vector3.Distance(closestAnt.position, startPos) < maxDist)
        {
            targetPos = closestAnt.position + pawOffset;
            slapTimer += 1f * Time.deltaTime;

            if (slapTimer >= slapTimerMax)
            {
                Slap(closestAnt);
            }
        }
        else
        {
            targetPos = startPos;
            // The wind-up drains at twice the rate it fills.
            slapTimer -= 2f * Time.deltaTime;
        }

        // The lerp factor is lerpSpeed times the frame time, so lerpSpeed 3 at 60 fps covers 5% of
        // the remaining gap each frame and the approach eases out.
        transform.position = Vector3.Lerp(transform.position, targetPos, lerpSpeed * Time.deltaTime);

        slapTimer = Mathf.Clamp(slapTimer, 0f, slapTimerMax);
        slapT = slapTimer / slapTimerMax;
        // whack
        Vector3 euler = shoulderJoint.eulerAngles;
        euler.z = Mathf.Lerp(shoulderMin, shoulderMax, pawCurve.Evaluate(slapT));
        shoulderJoint.rotation = Quaternion.Euler(euler);
    }

    public void Slap(Transform target)
    {
        slapTimer = 0f;
        AudioController.Play("Pop");
        target.GetComponent<AntBehavior>().OnSlap();
        slapParticles.Play();
    }
}
