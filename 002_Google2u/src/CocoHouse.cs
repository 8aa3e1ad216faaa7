/*
 * Opens a hinged door when an object carrying a FallState collides with the house, then shoots the
 * hidden launch items out one at a time. Start hides every item. OpenDoor widens the hinge's lower
 * limit, kicks the door along the launch point's up axis and starts LaunchItems. LaunchItems
 * reactivates each item at the launch point with a random rotation and pushes it along that same
 * axis. SetHanging only stores isHanging.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CocoHouse : MonoBehaviour
{
    private bool isDoorOpen;
    public Rigidbody door;
    public HingeJoint hinge;
    public bool isHanging = true;
    public Transform launchPoint;
    public float launchForce;
    public Transform[] launchItems;

    private float hingeMax = -120f;
    private float openDoorForce = 5f;
    private float timeBeforeLaunch = 0.2f;
    private float timeBetweenLaunch = 0.15f;

    // Start is called before the first frame update
    void Start()
    {
        for (int i = 0; i < launchItems.Length; i++)
        {
            launchItems[i].gameObject.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void SetHanging(bool state) {
        isHanging = state;
    }

    void OnCollisionEnter(Collision c)
    {
        FallState fs = c.gameObject.GetComponent<FallState>();

        if (fs) {
            Debug.Log("got hit by object");
            // The isDoorOpen check keeps repeat collisions from reopening the door and relaunching
            // the items.
            if (!isDoorOpen) {
                OpenDoor();
            }
        }
    }

    public void OpenDoor() {
        isDoorOpen = true;
        AudioController.Play("Metal Break");
        // JointLimits is a struct, so it is copied, changed and assigned back; editing
        // hinge.limits.min in place would not reach the joint.
        JointLimits limit = hinge.limits;
        limit.min = hingeMax;
        hinge.limits = limit;

        door.AddForce(launchPoint.up * openDoorForce, ForceMode.VelocityChange);
        StartCoroutine(LaunchItems());
    }

    IEnumerator LaunchItems() {
        // There is 0.2 s before the first launch and 0.15 s between launches, so with three items
        // the last one leaves about 0.5 s after OpenDoor.
        yield return new WaitForSeconds(timeBeforeLaunch);
        for (int i = 0; i < launchItems.Length; i++)
        {
            launchItems[i].gameObject.SetActive(true);
            launchItems[i].position = launchPoint.position;
            launchItems[i].rotation = Random.rotation;
            
            launchItems[i].GetComponent<Rigidbody>().AddForce(launchPoint.up * launchForce, ForceMode.VelocityChange);
            yield return new WaitForSeconds(timeBetweenLaunch);
        }
        Debug.Log("Done launching");
    }

    private void OnDrawGizmos()
    {
        if (launchPoint) {
            Gizmos.color = Color.red;
            Gizmos.DrawWireSphere(launchPoint.position, 0.1f);
            Gizmos.DrawRay(launchPoint.position, launchPoint.up * launchForce);
        }
    }
}
