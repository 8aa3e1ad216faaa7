/*
 * Turns a water-driven wheel into progress that fills a window, pops objects out of a chimney and
 * finally opens a door. Water blasts set inWater, which decays over time. FixedUpdate counts wheel
 * rotation only while inWater is above 0, and turns the running total into completion. Update
 * reads completion to scale the window water, spawn chimney objects at even steps and start
 * OnComplete when it reaches 1. OnComplete releases the wheel, opens the door, launches the door
 * objects and lets the window water drain.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class WaterWheel : MonoBehaviour
{
    public GameObject wheel;
    private float currentRotation;
    private float lastRot;
    /// <summary>
    /// Progress from 0 to 1, derived from currentRotation over maxRotation; it drives the window
    /// water height and the chimney spawns.
    /// </summary>
    private float completion;
    private bool complete;
    public float maxRotation = 100;
    public Transform windowWaterHolder;
    public Transform chimneyLaunchPoint;
    public Transform doorLaunchPoint;
    public List<GameObject> chimneyObjects;
    public List<GameObject> doorObjects;
    /// <summary>
    /// Index of the next chimney threshold. Slot 0 only arms the counter, so object k is spawned at
    /// threshold k + 1.
    /// </summary>
    private int currentChimneyObj;
    public float wheelRotTorque = 5f;
    public float launchForce = 5;
    public GameObject door;
    public ParticleSystem doorParticles;
    private bool dump;
    /// <summary>
    /// Weighting for rotation accumulation, set to 1 on blast contact and reduced by deltaTime each
    /// frame. Rotation counts fully right after a hit and stops counting about one second later.
    /// </summary>
    private float inWater;

    void Start()
    {
        lastRot = wheel.transform.rotation.y;
        // Parenting the wheel to this object keeps it under this transform until OnComplete
        // removes its hinge.
        wheel.transform.parent = transform;

        foreach(GameObject c in chimneyObjects)
        {
            c.SetActive(false);
        }
        foreach (GameObject d in doorObjects)
        {
            d.SetActive(false);
        }
    }

    void Update()
    {
        if(!complete)
        {
            // StartCoroutine runs OnComplete up to its first yield immediately, so complete is set
            // in this call and completion cannot trigger it again.
            if (completion >= 1)
            {
                StartCoroutine(OnComplete());
            }

            // The thresholds split the bar into count + 1 equal steps. With 3 objects they fall at
            // 0, 0.25, 0.5 and 0.75: the first step only moves past slot 0, and objects 0, 1 and 2
            // pop at 0.25, 0.5 and 0.75. Completion is clamped to 1, so the threshold after the
            // last object is never passed.
            if (completion > ((float)currentChimneyObj / (chimneyObjects.Count + 1)))
            {
                if (currentChimneyObj > 0)
                {
                    SpawnChimneyObject(chimneyObjects[currentChimneyObj - 1]);
                }
                currentChimneyObj++;
            }
        } else {
            if (dump)
            {
                // After the dump starts, completion eases toward 0 at a rate of 2 per second,
                // draining the window water.
                completion = Mathf.Lerp(completion, 0, Time.deltaTime * 2);
            }
        }

        Vector3 localscale = windowWaterHolder.localScale;
        localscale.y = completion;
        windowWaterHolder.localScale = localscale;

        if (DebugControls.Key(KeyCode.D))
        {
            StartCoroutine(OnComplete());
        }

        if (inWater > 0)
        {
            inWater -= Time.deltaTime;
        }
    }

    public void OnWheelGetHitByWaterBlast()
    {
        wheel.GetComponent<Rigidbody>().AddRelativeTorque(Vector3.right * wheelRotTorque, ForceMode.Acceleration);
    }

    void FixedUpdate()
    {
        if (!complete)
        {
            // Adds the frame's change in the y component of the wheel's rotation quaternion,
            // weighted by inWater, so rotation only counts while water is hitting. InverseLerp
            // turns the total into completion clamped to 0..1; with maxRotation 100, a total of 25
            // gives 0.25.
            currentRotation += Mathf.Abs(lastRot - wheel.transform.rotation.y) * inWater;
            lastRot = wheel.transform.rotation.y;
            completion = Mathf.InverseLerp(0, maxRotation, currentRotation);
            if (wheel.GetComponent<Rigidbody>().angularVelocity.sqrMagnitude > 0.5f)
            {
                // While the wheel spins fast, a tick plays on every physics step in which the
                // rounded rotation total is even.
                if (Mathf.Round(currentRotation) % 2 == 0)
                {
                    AudioController.Play("Tick");
                }
            }
        }
    }

    public void SpawnChimneyObject(GameObject obj)
    {
        AudioController.Play("Pop");

        obj.SetActive(true);
        obj.transform.position = chimneyLaunchPoint.position;
        // Each spawned object is moved to its launch point and given a random spin plus impulses.
        // Chimney objects go up and to the left at half strength, and door objects go out along
        // the door point's forward axis.
        obj.GetComponent<Rigidbody>().AddTorque(Random.rotation.eulerAngles);
        obj.GetComponent<Rigidbody>().AddForce(Vector3.up * launchForce, ForceMode.Impulse);
        obj.GetComponent<Rigidbody>().AddForce(Vector3.left * launchForce / 2, ForceMode.Impulse);
    }

    public void SpawnDoorObject(GameObject obj)
    {
        AudioController.Play("Pop");

        obj.SetActive(true);
        obj.transform.position = doorLaunchPoint.position;
        obj.GetComponent<Rigidbody>().AddTorque(Random.rotation.eulerAngles);
        obj.GetComponent<Rigidbody>().AddForce(doorLaunchPoint.transform.forward * launchForce, ForceMode.Impulse);
    }

    IEnumerator OnComplete()
    {
        complete = true;

        AudioController.Play("Music Box");
        RM.cameraManager.NextCamera();

        // After a two-second pause the dump begins. The hinge is removed so the wheel falls free
        // and is knocked back along negative z, the door swings open, and the door objects launch
        // one every 0.3 seconds.
        yield return new WaitForSeconds(2);
        dump = true;
        Debug.Log("Complete!");

        AudioController.Play("Thunder");

        Destroy(wheel.GetComponent<HingeJoint>());
        wheel.GetComponent<Rigidbody>().AddForce(-Vector3.forward * 10, ForceMode.Impulse);
        iTween.RotateTo(door, iTween.Hash("y", 50, "time", 1f, "easetype", iTween.EaseType.easeOutElastic));
        doorParticles.Play();
        AudioController.Play("Water Blast");

        foreach (GameObject d in doorObjects)
        {
            SpawnDoorObject(d);
            yield return new WaitForSeconds(0.3f);
        }
    }

    private void OnTriggerStay(Collider c)
    {
        if (c.GetComponent<WaterBlast>())
        {
            // Any overlapping WaterBlast resets inWater to a full 1, whether or not it is
            // currently blasting.
            inWater = 1;
            Debug.Log("Hitting Water!");
        }
    }

    void OnDrawGizmos()
    {
        if(chimneyLaunchPoint)
        {
            Gizmos.color = Color.green;
            Gizmos.DrawWireSphere(chimneyLaunchPoint.position, 0.25f);
        }
    }
}
