using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Script to aid in handling the latch behind the main front gate.
/// Upon trigger interaction from the hole, will Play the latches opening sounds, animations, and door opening animation.
/// </summary>
public class GateLatchTrigger : MonoBehaviour
{
    public Animation latchAnimation;
    public Animation doorAnimation;
    private float latchTimer;
    public Transform latchPosition;
    public float timeUnderLatch = 0.25f;
    public float minHoleDistance = 0.3f;
    private bool wasOpened;
    public string sfxName = "Key Pickup";
    public bool goToNextCameraOnCollected;

    void Start()
    {

    }

    void Update()
    {
        // While the hole is hidden the countdown neither builds up nor resets.
        if (RM.holeScale.GetIsHidden())
        {
            return;
        }

        if (!wasOpened)
        {
            // The hole must stay within minHoleDistance for timeUnderLatch seconds without a
            // break. Leaving resets the count to 0.
            if (Vector3.Distance(latchPosition.position, RM.holePos) < minHoleDistance)
            {
                latchTimer += 1 * Time.deltaTime;

                if (latchTimer >= timeUnderLatch)
                {
                    StartCoroutine(OpenLatch());
                }
            }
            else
            {
                latchTimer = 0;
            }

        }
    }

    IEnumerator OpenLatch()
    {
        // Setting the flag before the first yield keeps Update from starting a second opening.
        wasOpened = true;

        Debug.Log("Opening Latch");

        AudioController.Play(sfxName);

        latchAnimation.Play("OpenLatch");

        yield return new WaitForSeconds(0.4f);
        // The 0.4 s wait lets the latch animation play before the gate starts to open.
        doorAnimation.Play("GateOpen");

        if (goToNextCameraOnCollected)
        {
            RM.cameraManager.NextCamera();
        }
    }

    public void CloseDoor()
    {
        doorAnimation.Play("GateClose");
    }
}
