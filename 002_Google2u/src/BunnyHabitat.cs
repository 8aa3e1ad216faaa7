/*
 * Watches a hinge's angle each frame. The first time it exceeds floorHingeJointMaxRotBeforeBreak,
 * the code frees the hinge from its limits and spring, plays a break sound and pushes its body
 * downward once.
 */
using UnityEngine;

public class BunnyHabitat : MonoBehaviour
{
    public HingeJoint floorHingeJoint;
    private bool _hingeBroken;

    public float floorHingeJointMaxRotBeforeBreak = 45f;

    public float foorHingeBreakDownForce = 3f;
    
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (!_hingeBroken && floorHingeJoint.angle > floorHingeJointMaxRotBeforeBreak)
        {
            Debug.Log("OVER!! " + floorHingeJoint.angle);
            // Latched so the break happens only once.
            _hingeBroken = true;

            floorHingeJoint.useLimits = false;
            floorHingeJoint.useSpring = false;
            AudioController.Play("Metal Break");
            
            floorHingeJoint.GetComponent<Rigidbody>().AddForce(Vector3.down * foorHingeBreakDownForce, ForceMode.Impulse);
        }
    }
}
