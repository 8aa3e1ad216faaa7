/*
 * Makes a turtle hide in its shell. While hiding, the "limbs" child is off and HoverStabilizer and
 * any AIBehavior are disabled. Entering a HoleTrigger collider or being stunned starts hiding with
 * a hop and a "Pop" sound. Staying in the hole holds the timer at zero, and 2.5 seconds after that
 * hiding ends with another hop. A stun also plays particles and a reused "Chimes" sound that
 * StopHiding stops if it is still playing.
 */
using UnityEngine;

public class TurtleBehavior : MonoBehaviour
{
    public bool isHiding = false;
    GameObject limbs;

    AIBehavior ai;
    HoverStabilizer stabilizer;

    public ParticleSystem stunParticles;
    AudioObject _stunLoop;

    float hideTimer;
    float hideTime = 2.5f;

	void Start ()
    {
        ai = GetComponent<AIBehavior>();
        stabilizer = GetComponent<HoverStabilizer>();
        // The object needs a child named "limbs", because Find gives null otherwise and the
        // .gameObject access throws.
        limbs = transform.Find("limbs").gameObject;
    }
	
	void Update ()
    {
        // These are reapplied every frame, so they follow isHiding even when that public field is
        // set elsewhere.
        limbs.SetActive(!isHiding);
        stabilizer.enabled = !isHiding;

        if (ai != null)
        {
            ai.enabled = !isHiding;
        }

        if (isHiding)
        {
            // The timer counts up to 2.5 seconds, and the frame after that StopHiding runs.
            if (hideTimer < hideTime)
            {
                hideTimer += 1 * Time.deltaTime;
            }
            else
            {
                StopHiding();
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("HoleTrigger"))
        {
            Debug.Log("hit hole!");
            if (!isHiding)
            {
                StartHiding();
            }
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("HoleTrigger"))
        {
            // Every frame inside the hole resets the timer, so the 2.5 second count only starts
            // after leaving it.
            hideTimer = 0;
        }
    }

    public void OnStun()
    {
        if (stunParticles != null)
        {
            stunParticles.Play();
        }

        // The first stun creates the sound object, and later stuns replay the same one from the
        // start.
        if (_stunLoop == null)
        {
            _stunLoop = AudioController.Play("Chimes");
        }
        else
        {
            _stunLoop.Play(0);
        }

        StartHiding();
    }

    public void StartHiding()
    {
        isHiding = true;
        stabilizer.enabled = !isHiding;

        if (ai != null)
        {
            ai.enabled = !isHiding;
        }

        Jump();
        hideTimer = 0;
        AudioController.Play("Pop");
    }

    public void Jump()
    {
        // An upward impulse of 2 plus a random unit torque makes the turtle hop and tumble.
        GetComponent<Rigidbody>().AddForce(Vector3.up * 2f, ForceMode.Impulse);
        GetComponent<Rigidbody>().AddTorque(Random.onUnitSphere);
    }

    public void StopHiding()
    {
        isHiding = false;
        stabilizer.enabled = !isHiding;
        if (ai != null)
        {
            ai.enabled = !isHiding;
        }

        Jump();
        if (_stunLoop != null && _stunLoop.IsPlaying())
        {
            _stunLoop.Stop();
        }

        AudioController.Play("Pop", .4f, 0, 0);
    }
}
