/*
 * Makes a creature leap at things it likes. Each frame, it does nothing while BuryObject is
 * carrying something or while canJump is false. Otherwise it first tries a canned jump toward
 * cannedJumpDestination, and failing that looks for the nearest liked object within maxLungeDist
 * above y = 0 and lunges at it after jumpDelay. Both paths switch HoverStabilizer off for half of
 * cooldownMax and end with CooldownJump, which BuryObject also starts after a drop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class JumpForObject : MonoBehaviour {
    public float jumpSpeed;
    public float lungeSpeed;
    public float spinForce;
    public float maxLungeDist;
    public float cooldownMax;
    public float jumpDelay;
    public string[] likesTags;
    private HoverStabilizer stabilizer;
    private Transform target;
    private bool isGrounded;
    private bool canJump = true;
    private BuryObject buryScript;
    public Transform cannedJumpDestination;
    public Transform cannedTarget;

    // Use this for initialization
    void Start () {
        stabilizer = GetComponent<HoverStabilizer>();
        buryScript = GetComponent<BuryObject>();
    }
	
	// Update is called once per frame
	void Update () {
        isGrounded = Behaviors.IsGrounded(transform);

        if (buryScript != null && buryScript.IsHoldingObject())
            return;
        
        if (canJump)
        {
            if (TestForCannedJump() && isGrounded)
            {
                PlayCannedJump();
                return;
            }


            // On a miss, target is reset to null, so the loop ends with the first qualifying
            // target or with null.
            for (int i = 0; i<likesTags.GetLength(0); i++)
            {
                target = Behaviors.FindClosestTarget(transform, likesTags[i]);
                if (target != null && Vector3.Distance(transform.position, target.position) < maxLungeDist)
                {
                    if(target.position.y > 0)
                        break;
                }
                target = null;

            }
        

           

            if (target != null && isGrounded)
            {
                // canJump is cleared before the delayed coroutine starts, so Update cannot start a
                // second JumpForObj during jumpDelay.
                canJump = false;
                StartCoroutine(JumpForObj());
            }
        }

    }

    bool TestForCannedJump()
    {
        if (cannedTarget != null)
        {

            Vector3 veca = cannedJumpDestination.position - cannedTarget.position;
            Vector3 vecb = cannedTarget.position - transform.position;
            veca = veca.normalized;
            vecb = vecb.normalized;
            // Dot of two unit vectors is the cosine of their angle. The jump happens when the
            // creature-to-target direction lies within about 69.5° of the target-to-destination
            // direction. Example: creature (0,0,0), target (0,0,5), destination (0,0,10) gives dot
            // 1, so it jumps.
            float denom = Vector3.Dot(veca, vecb);
            float forBSide = 0.35f;
            bool jump = denom > forBSide;

            if (jump)
            {

                Debug.DrawLine(transform.position, cannedJumpDestination.position, Color.grey);
            }

            return jump;
        }

        return false;
    }

    void OnGUI()
    {
      
    }

    void PlayCannedJump()
    {
        Debug.Log("Playing Canned Jump");
        AudioController.Play("Dog Bark");
        stabilizer.enabled = false;
        transform.LookAt(cannedJumpDestination);
        GetComponent<Rigidbody>().velocity = Vector3.zero;
        GetComponent<Rigidbody>().AddForce(Utils.CalculateForceToPosition(transform.position, cannedJumpDestination.position, 1.0f), ForceMode.VelocityChange);

        canJump = false;
        // Cooldown and stabilizer re-enable run in parallel, so the stabilizer returns halfway
        // through the cooldown.
        StartCoroutine(CooldownJump());
        StartCoroutine(ReenableStabilizer());

    }

    private IEnumerator ReenableStabilizer()
    {
        yield return new WaitForSeconds(cooldownMax / 2f);
        stabilizer.enabled = true;
    }

    IEnumerator JumpForObj()
    {
        yield return new WaitForSeconds(jumpDelay);
        AudioController.Play("Dog Bark");
        stabilizer.enabled = false;
        transform.LookAt(target);
        // Velocity is zeroed first, so the upward jump and spin impulses below are applied every
        // time.
        GetComponent<Rigidbody>().velocity = Vector3.zero;
        if (GetComponent<Rigidbody>().velocity.y < 1f)
        {
            GetComponent<Rigidbody>().AddForce(transform.up * jumpSpeed, ForceMode.Impulse);
            GetComponent<Rigidbody>().AddTorque(transform.right * spinForce, ForceMode.Impulse);
        }
        GetComponent<Rigidbody>().AddForce(transform.forward * lungeSpeed, ForceMode.Impulse);
        canJump = false;


        yield return new WaitForSeconds(cooldownMax / 2f);
        stabilizer.enabled = true;

        // Jumping is blocked for about jumpDelay + 1.5 × cooldownMax in total; with jumpDelay 0.5
        // and cooldownMax 2, that is 3.5 s.
        StartCoroutine(CooldownJump());
    }

    /// <summary>
    /// Public so BuryObject can block jumping after a drop; if two run at once, the first to finish
    /// turns jumping back on.
    /// </summary>
    public IEnumerator CooldownJump()
    {
        canJump = false;
        yield return new WaitForSeconds(cooldownMax);
        canJump = true;
    }
}
