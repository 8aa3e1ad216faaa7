/*
 * Runs two stacks of objects on a moving truck, both used last-in-first-out. objsToThrow are
 * pre-placed objects that Start freezes; after delayBeforeThrowSequence they are thrown from
 * throwPoint one every timeBetweenThrow seconds until the list is empty. objs collects
 * "bus"-tagged objects that enter the trigger, hides them at launchPoint, and fires one back out
 * whenever the parent rigidbody is moving fast enough. A shared cooldown timer gates both the
 * launching and the collecting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoadingTruck : MonoBehaviour
{
    public List<GameObject> objs;

    public List<GameObject> objsToThrow;
    public Transform throwPoint;
    public float throwForce;

    public Transform launchPoint;
    public float launchForce = 3;
    public float minMagThreshold = 4.5f;
    public float cooldownTime = 2;
    public float cooldownTimer;
    
    public Rigidbody truck;
    public CarJoints carJoints;

    public float delayBeforeThrowSequence = 3f;
    public float timeBetweenThrow = 2f;
    public int releaseWheelConstraintsOnCam = 1;

    // Start is called before the first frame update
    void Start()
    {
        // This overwrites any inspector value with the parent's Rigidbody, so the component needs
        // a parent that has one.
        truck = transform.parent.GetComponent<Rigidbody>();

        foreach(GameObject g in objsToThrow)
        {
            // Queued objects stay frozen and without collision until Throw turns both back on.
            g.GetComponent<Collider>().enabled = false;
            g.GetComponent<Rigidbody>().isKinematic = true;
        }

        StartCoroutine(ThrowSequence());
    }

    IEnumerator ThrowSequence()
    {
        yield return new WaitForSeconds(delayBeforeThrowSequence);

        Debug.Log("Throw sequence start");

        // Each Throw removes one entry, and the H debug key also removes entries, so the loop ends
        // as soon as the list is empty by either route.
        while (objsToThrow.Count > 0)
        {
            Throw();
            yield return new WaitForSeconds(timeBetweenThrow);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if(DebugControls.Key(KeyCode.H))
        {
            Throw();
        }

        // Once the camera index reaches the threshold, this condition holds on every later frame,
        // so ReleaseWheelConstraints is called every frame from then on.
        if(RM.cameraManager.GetIndex() >= releaseWheelConstraintsOnCam)
        {
            carJoints.ReleaseWheelConstraints();
        }

        //Detection
        float velocityMagitude = truck.GetComponent<Rigidbody>().velocity.sqrMagnitude;

        // The compared value is squared speed, so the default threshold of 4.5 means a speed above
        // about 2.12 units per second.
        if (cooldownTimer >= cooldownTime)
        {
            if (velocityMagitude > minMagThreshold)
            {
                Launch();
            }
        }
        else
        {
            // The timer only rises while it is below cooldownTime and then stays there until
            // Launch resets it to zero.
            cooldownTimer += 1 * Time.deltaTime;
        }
    }

    void Throw()
    {
        if (objsToThrow.Count > 0)
        {
            // The last element is taken first, so objects leave in reverse order of their list
            // position.
            GameObject g = objsToThrow[objsToThrow.Count - 1];

            g.SetActive(true);
            g.transform.position = throwPoint.position;
            g.GetComponent<Rigidbody>().isKinematic = false;

            objsToThrow.RemoveAt(objsToThrow.Count - 1);
            g.GetComponent<Collider>().enabled = true;

            g.GetComponent<Rigidbody>().AddForce(throwPoint.forward * throwForce, ForceMode.VelocityChange);
        }
    }

    void AddObject(GameObject g)
    {
        Debug.Log("Truck adding: " + g.name);

        g.GetComponent<Collider>().enabled = false;
        // The object is parked at launchPoint with zero velocity before it is hidden, so it
        // reappears there at rest.
        g.transform.position = launchPoint.position;
        g.GetComponent<Rigidbody>().velocity = Vector3.zero;

        g.SetActive(false);
        objs.Add(g);
    }

    void Launch()
    {
        if (objs.Count > 0)
        {
            // Resetting the timer blocks further launches and also stops OnTriggerEnter from
            // collecting for cooldownTime seconds (2 s by default). This keeps the launched object
            // from being re-added as it passes the trigger.
            cooldownTimer = 0;

            GameObject g = objs[objs.Count - 1];
            g.transform.position = launchPoint.position;

            g.SetActive(true);
            objs.RemoveAt(objs.Count - 1);

            g.GetComponent<Collider>().enabled = true;

            // The push is applied 0.1 s after reactivation, as a velocity change that ignores
            // mass.
            StartCoroutine(AddForce(g));
        }
    }

    IEnumerator AddForce(GameObject g)
    {
        yield return new WaitForSeconds(0.1f);

        g.GetComponent<Rigidbody>().AddForce(launchPoint.forward * launchForce, ForceMode.VelocityChange);
    }

    private void OnTriggerEnter(Collider other)
    {
        Debug.Log(other.gameObject.name + " entered truck trigger");

        if (cooldownTimer >= cooldownTime)
        {
            // The Contains check prevents the same object from being listed twice.
            if (!objs.Contains(other.gameObject))
            {
                if (other.gameObject.CompareTag("bus"))
                {
                    AddObject(other.gameObject);
                }
            }
        }
    }

    private void OnDrawGizmos()
    {
        if(launchPoint!=null)
        {
            Gizmos.DrawWireSphere(launchPoint.position, 0.1f);
            Gizmos.DrawRay(launchPoint.position, launchPoint.forward);
        }

        if (throwPoint != null)
        {
            Gizmos.DrawWireSphere(throwPoint.position, 0.1f);
            Gizmos.DrawRay(throwPoint.position, throwPoint.forward);
        }
    }
}
