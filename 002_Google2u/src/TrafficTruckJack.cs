/*
 * Drops a truck once its jack sinks. Update watches the jack's height, and when it falls more than
 * 0.3 below its start, OnJackFall sets a one-shot flag, plays a dump sound and fires the Fall
 * animation trigger. An animation event later calls OnFallAnimationEvent, which launches
 * numToLaunch copies of the junk object, passes a callback that launches the hero donut, and plays
 * an impact rumble.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TrafficTruckJack : MonoBehaviour
{
    public Animator truckAnimator;
    public Transform truckAnimHolder;
    public Transform jack;
    private float jackStartHeight;

    [Header("Junk to launch")]
    public Launcher contentsLauncher;
    public GameObject objectToLaunch;
    public int numToLaunch;
    public Vector2 timeBetweenLaunch;
    public Vector2 launchForce;
    public GameObject heroDonut;

    // Start is called before the first frame update
    void Start()
    {
        jackStartHeight = jack.transform.GetPositionY();
    }

    // Update is called once per frame
    void Update()
    {
        if(!_jackHasFallen)
        {
            // With a starting height of 1.0, the fall fires once the jack is below 0.7.
            if (jack.transform.GetPositionY() < jackStartHeight - 0.3f)
            {
                OnJackFall();
            }
        }
    }

    public void OnJackFall()
    {
        // The flag only stops Update from firing again; calling OnJackFall directly still reruns
        // the routine.
        _jackHasFallen = true;
        StartCoroutine(JackFallRoutine());
    }

    public void OnFallAnimationEvent()
    {
        // The two launchForce components are passed on as separate arguments, and the same pair is
        // reused for the hero donut in the callback.
        contentsLauncher.LaunchSequenceWithDuplicates(objectToLaunch, numToLaunch, timeBetweenLaunch, launchForce.x, launchForce.y, delegate {
            LaunchHeroDonut();
        });

        RM.os1RumbleManager.Rumble_Impact();
    }

    void LaunchHeroDonut()
    {
        contentsLauncher.Launch(heroDonut, launchForce.x, launchForce.y);
    }

    IEnumerator JackFallRoutine()
    {
        Debug.Log("Jack Fall");

        AudioController.Play("sfx_donut_truck_dump");

        truckAnimator.SetTrigger("Fall");
        // The routine waits one frame and then ends; the launching itself waits for the animation
        // event.
        yield return 0;
    }

    private bool _jackHasFallen = false;
}
