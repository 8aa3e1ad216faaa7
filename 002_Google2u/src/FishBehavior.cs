/*
 * Makes a fish flop when it lies still. Time accumulates while the rigidbody's speed stays under
 * 0.05 and resets as soon as it moves. When the time passes a random threshold between 0 and
 * maxFlapTime, Flap applies an upward velocity change and random torque, and a new threshold is
 * drawn.
 */
using UnityEngine;

public class FishBehavior : MonoBehaviour
{
    public float maxFlapForce;
    public float maxFlapTime;
    float flapTimer;
    float flapTime;

    // Use this for initialization
    void Start()
    {
        flapTime = UnityEngine.Random.Range(0, maxFlapTime);
    }

    // Update is called once per frame
    void Update()
    {
        CheckFlap();
    }

    void CheckFlap()
    {
        if(GetComponent<Rigidbody>().velocity.magnitude < 0.05f)
        {
            flapTimer += 1 * Time.deltaTime;
        }
        else
        {
            flapTimer = 0;
        }

        if(flapTimer > flapTime)
        {
            Flap();
            flapTimer = 0;
            flapTime = UnityEngine.Random.Range(0, maxFlapTime);
        }
    }

    void Flap()
    {
        // VelocityChange adds maxFlapForce directly to upward speed, regardless of mass.
        GetComponent<Rigidbody>().AddForce(0, maxFlapForce, 0, ForceMode.VelocityChange);
        // Each torque axis is drawn independently from -2 to +2 times maxFlapForce.
        GetComponent<Rigidbody>().AddTorque(UnityEngine.Random.Range(-maxFlapForce * 2, maxFlapForce * 2), UnityEngine.Random.Range(-maxFlapForce * 2, maxFlapForce * 2), UnityEngine.Random.Range(-maxFlapForce * 2, maxFlapForce * 2));
    }


}
