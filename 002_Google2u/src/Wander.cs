/*
 * Walks a creature in random flat directions while it is grounded and not on the dead layer. After
 * a random start delay of up to 1 second, it picks a new direction every Globals.turnFrequency
 * seconds, turns to face it over 0.5 s, and tries to hop every 0.5 s. mod divides both the walking
 * speed and the jump force, so a mod of 2 halves them.
 */
using UnityEngine;

public class Wander : MonoBehaviour
{
    public bool wander = true;
    public bool waitToWander = true;
    public float mod = 1;

    Vector3 wanderPoint = new Vector3(0, 0, 0);

    void Start()
    {
        // The random offset keeps many wanderers from turning and jumping on the same frames.
        Invoke("StartRepeating", Random.Range(0f, 1f));
    }

    void StartRepeating()
    {
        InvokeRepeating("NewDirection", 0, Globals.turnFrequency);
        InvokeRepeating("CheckForJump", 0.5f, 0.5f);
    }

    void Update()
    {
        if (wander && gameObject.layer != Globals.deadLayer && IsGrounded())
        {
            // Moves the transform directly rather than through physics. With wanderSpeed 1.2, mod
            // 1 and 60 fps, each step is 0.02 units; MoveTowards caps the step, so the direction's
            // length matters only when it is shorter than one step.
            transform.position = Vector3.MoveTowards(transform.position, transform.position + wanderPoint, Globals.wanderSpeed / mod * Time.deltaTime);
        }
    }

    public void NewDirection()
    {
        if (wander && IsGrounded())
        {
            // The direction is not normalized, so its length ranges from 0 to about 1.41.
            wanderPoint = new Vector3(Random.Range(-1f, 1f), 0, Random.Range(-1f, 1f));
            iTween.LookTo(gameObject, iTween.Hash("time", 0.5f, "looktarget", transform.position + wanderPoint, "easetype", iTween.EaseType.easeOutQuad));
            waitToWander = false;
        }
    }

    void CheckForJump()
    {
        if (wander)
        {
            Jump();
        }
    }

    void Jump()
    {
        if (IsGrounded())
        {
            // With jumpHeight 110 and mod 1, the upward force is about 73.3.
            GetComponent<Rigidbody>().AddForce(new Vector3(0, Globals.jumpHeight / 1.5f / mod, 0));
        }
    }

    bool IsGrounded()
    {
        // Grounded means a downward ray from the centre hits something within half the collider's
        // height plus 0.1.
        return Physics.Raycast(transform.position, -Vector3.up, GetComponent<Collider>().bounds.extents.y + 0.1f);
    }
}
