using UnityEngine;

public class CloudGrabber : MonoBehaviour
{
    public Transform depositBox;
    public Transform cloudGrabber;

    /// <summary>
    /// Turns false once the grabber itself is caught and never turns back, so grabbing stops for
    /// good.
    /// </summary>
    bool grabActive = true;

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnTriggerEnter(Collider other)
    {
        FallState fs = other.GetComponent<FallState>();
        
        if (fs != null)
        {
            // Only objects moving upward are taken, so items falling back through the zone are
            // ignored.
            if (other.GetComponent<Rigidbody>().velocity.y > 0 && grabActive)
            {
                //if this fall state is the cloud grabber, the next cloud we catch will be from the bottom cloud grabber, turn off trigger
                if (fs.transform == cloudGrabber)
                {
                    print("Caught cloud grabber, turning off");
                    grabActive = false;
                }
                else
                {
                    TeleportIntoDepositBox(other.transform);
                }
            }
        }
    }

    void TeleportIntoDepositBox (Transform t)
    {
        print("Cloud grabbed object");
        Vector3 randomPos = depositBox.position;
        // Random offset within plus or minus the box's local scale; with x scale 2, x shifts by up
        // to 2 either way.
        randomPos.x -= Random.Range(depositBox.localScale.x , -depositBox.localScale.x);
        randomPos.z -= Random.Range(depositBox.localScale.z, -depositBox.localScale.z);
        t.position = randomPos;
        // Velocity is cleared so the object does not carry its upward speed into the box.
        t.GetComponent<Rigidbody>().velocity = Vector3.zero;
        t.Rotate(new Vector3(0,0,90));
    }
}
