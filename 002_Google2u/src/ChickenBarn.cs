/*
 * Drives a barn puzzle. A door and a lever ease toward open or closed angles until a chicken
 * enters the trigger. Then a sequence parks the chicken, opens an egg door and launches pooled
 * eggs until the launcher drops below y -1. The door's goal comes from SetDoor and from whether
 * the level is playing, and once collectedChicken is set Update stops moving the door. The egg
 * lever call switches the spawn interval to its maximum, which the spawn loop reads as the signal
 * to mark every later egg as a detail object. It also closes the egg door after 2 s. Of the eggs
 * launched before that, one at a time is kept as the catapultable egg until OnEggBroken reports
 * it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[SelectionBase]
public class ChickenBarn : MonoBehaviour
{
    public Transform doorTriggerPoint;
    public Transform door;
    public bool doorOpenState;

    /// <summary>
    /// Goal angles are recomputed every frame in UpdateDoor; the door turns about x (open 22,
    /// closed 86) and the lever about z (open -35, closed 40).
    /// </summary>
    private float doorGoalRot = 0.0f;
    private float doorOpenRot = 22f;
    private float doorClosedRot = 86f;

    public Transform lever;
    private float leverGoalRot = 0.0f;
    private float leverOpenRot = -35f;
    private float leverClosedRot = 40f;

    public Transform eggLever;
    private float eggLeverGoalRot = 0.0f;
    
    public float doorTriggerRadius = 2f;
    public float doorOpenSpeed = 6.0f;

    public IndicatorLight bottomLight;
    public IndicatorLight topLight;

    public GameObject eggDoor;
    public ParticleSystem eggDoorParticles;

    public float eggLaunchForceMin = 2;
    public float eggLaunchForceMax = 4;
    public float timeBetweenEggMin = 0.5f;
    public float timeBetweenEggMax = 1.0f;
    private float currentTimeBetweenEgg = 0.5f;
    public int numberOfEggsToSpawn = 12;

    public float maxHoleScaleForEggs = 2.5f;

    public Collider chickenEnterTrigger;
    private bool collectedChicken = false;
    public Transform collectedChickenPos;
    
    public float tweenToPosTime = 1.0f;

    public Launcher eggLauncher;
    public GameObjectPool eggPool;
    private GameObject _catapultableEgg;
    
    void Start()
    {
        topLight.SetTargetColor(0);
        bottomLight.SetTargetColor(1);
        // The egg door starts turned 90 degrees about y; the collect sequence tweens it to 0 to
        // open it, and CloseEggDoor adds the 90 back.
        eggDoor.transform.Rotate(0, 90, 0);
        
    }

    void Update()
    {
        if (!collectedChicken)
        {
            UpdateDoor();
        }
    }

    public void SetDoor(bool open)
    {
        doorOpenState = open;
    }

    private void UpdateDoor()
    {
        // While the level is not playing, the open branch runs but the door goal becomes 22 - 22 =
        // 0, while the lever still goes to its open angle of -35.
        if (doorOpenState || !RM.levelSettings.GetIsPlaying())
        {
            doorGoalRot = doorOpenRot;
            leverGoalRot = leverOpenRot;
            
            if (!RM.levelSettings.GetIsPlaying())
            {
                doorGoalRot -= doorOpenRot;
            }
        }
        else
        {
            leverGoalRot = leverClosedRot;
            doorGoalRot = doorClosedRot;
        }
        
        // Only x of the current Euler angles is replaced, so y and z keep their present values.
        Vector3 doorRot = door.localRotation.eulerAngles;
        doorRot.x = doorGoalRot;

        // This reads the raw quaternion x component, not an angle. For a rotation only about x, x
        // = sin(angle/2), so the squeak plays on every frame the door is between roughly 35 and 38
        // degrees.
        if (door.localRotation.x < 0.325)
        {
            if (door.localRotation.x > 0.3f)
            {
                AudioController.Play("Squeek");
                Debug.Log("Door Squeek");
            }
        }

        // Slerp with t = speed * deltaTime covers a fraction of the remaining angle each frame,
        // about 6 * 0.016 ≈ 0.1 at 60 fps, so motion eases out. The lever uses twice that rate.
        door.localRotation = Quaternion.Slerp(door.localRotation, Quaternion.Euler(doorRot), doorOpenSpeed * Time.deltaTime);

        Vector3 leverRot = lever.localRotation.eulerAngles;
        leverRot.z = leverGoalRot;
        lever.localRotation = Quaternion.Slerp(lever.localRotation, Quaternion.Euler(leverRot), (doorOpenSpeed * 2) * Time.deltaTime);
    }

    private void OnTriggerEnter(Collider c)
    {
        if (!collectedChicken)
        {
            if (c.CompareTag("chicken"))
            {
                // Set before the coroutine starts, so later trigger entries are ignored and Update
                // stops driving the door.
                collectedChicken = true;
                door.GetComponent<Collider>().enabled = false;
                Debug.Log("Got Chicken in trigger!");
                StartCoroutine(PlayChickenCollect(c.gameObject));
            }
        }
    }

    IEnumerator CloseEggDoor()
    {
        eggDoorParticles.Stop();
        yield return new WaitForSeconds(2.0f);
            
        AudioController.Play("Tremor");
        
        iTween.RotateAdd(eggDoor, iTween.Hash("y", 90f, "islocal" , true, "time", 0.4f, "easetype", iTween.EaseType.easeOutBounce));
        RM.cameraManager.ShakeSequenceEnd(0.6f);
    }

    public void OnEggLeverTrigger()
    {
        // The egg lever tweens to the same closed angle as the main lever, 40 degrees about z.
        iTween.RotateTo(eggLever.gameObject,
            iTween.Hash("time", 0.3f, "islocal", true,
                "z", leverClosedRot, "easetype", iTween.EaseType.easeOutBack));
        AudioController.Play("Tick");
                
        RM.cameraManager.ShakeSequenceStart(4f, 0.1f, 0.4f);

        // Besides slowing the spawn loop, this exact value is the flag the loop compares with
        // Mathf.Approximately.
        currentTimeBetweenEgg = timeBetweenEggMax;
                
        bottomLight.SetTargetColor(0);
        topLight.SetTargetColor(1);
                
        StartCoroutine(CloseEggDoor());
    }

    public void OnEggBroken(GameObject g)
    {
        // Only the tracked egg frees the slot; any other broken egg is ignored.
        if (g == _catapultableEgg)
        {
            _catapultableEgg = null;
            Debug.Log("Eggs released");
        }
    }

    public IEnumerator PlayChickenCollect(GameObject c)
    {
        // AI off and kinematic on, so physics does not counter the iTween move to the parking
        // spot.
        c.GetComponent<AIBehavior>().enabled = false;
        c.GetComponent<Rigidbody>().isKinematic = true;
        iTween.MoveTo(c, iTween.Hash("position", collectedChickenPos.position, "time", tweenToPosTime,
            "easetype", iTween.EaseType.easeOutQuad));
        // The camera switches one frame after the tween starts.
        yield return new WaitForEndOfFrame();
        RM.cameraManager.NextCamera();
        
        yield return new WaitForSeconds(tweenToPosTime);
        c.SetActive(false);
                
        yield return new WaitForSeconds(2.0f);
        eggDoorParticles.Play();
        iTween.RotateTo(eggDoor, iTween.Hash("y", 0f, "islocal" , true, "time", 0.6f, "easetype", iTween.EaseType.easeOutQuad));

        currentTimeBetweenEgg = timeBetweenEggMin;
        int numEggsLaunched = 0;
        
        // Loops until the launcher itself is at y -1 or lower.
        while (eggLauncher.transform.GetPositionY() > -1)
        {
            // While the hole scale is at or above the limit, launching pauses and is checked again
            // every frame.
            if (RM.holeScale.GetScale() < maxHoleScaleForEggs)
            {
                GameObject newEgg = eggPool.GetUsableObject();
                // With the pool exhausted no egg goes out this round, but the interval wait still
                // happens.
                if (newEgg != null)
                {
                    newEgg.SetActive(true);

                    // Because the test is >, eggs launched while the count is 0 through
                    // numberOfEggsToSpawn still dispense. With the default 12 that is 13 eggs, and
                    // from the 14th on they don't.
                    if (numEggsLaunched > numberOfEggsToSpawn)
                    {
                        newEgg.GetComponent<Crate>().SetDispenseContents(false);
                    }

                    // After the egg lever sets the maximum interval, every egg becomes a detail
                    // object.
                    if (Mathf.Approximately(currentTimeBetweenEgg, timeBetweenEggMax))
                    {
                        newEgg.GetComponent<FallState>().detailObject = true;
                    }
                    else
                    {
                        // Before that, a non-detail egg is only launched when no catapultable egg
                        // is tracked, so at most one exists at a time.
                        if (_catapultableEgg != null)
                        {
                            newEgg.GetComponent<FallState>().detailObject = true;
                        }
                        else
                        {
                            newEgg.GetComponent<FallState>().detailObject = false;
                            _catapultableEgg = newEgg;
                        }
                    }

                    // The current colors snap to 0 on each launch while the targets set elsewhere
                    // stay.
                    bottomLight.SetCurrentColor(0);
                    topLight.SetCurrentColor(0);
                    
                    numEggsLaunched++;
                    // Launch speed is picked at random between the min and max forces.
                    eggLauncher.Launch(newEgg, eggLaunchForceMin, eggLaunchForceMax);
                    RM.cameraManager.Shake();
                }
                
                yield return new WaitForSeconds(currentTimeBetweenEgg);
            }
            else
            {
                yield return null;
            }
        }
        Debug.Log("Done");
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.grey;
        
        if (doorTriggerPoint != null)
        {
            Gizmos.DrawWireSphere(doorTriggerPoint.position, doorTriggerRadius);
        }
    }
}
