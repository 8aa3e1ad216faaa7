/*
 * Fires a one-time reaction once the object has moved more than triggerDist from its start
 * position. It sets the Animator trigger and invokes onHoleUnder. If a Rotate is assigned, it also
 * plays a sound and eases the wheel's spin speed to zero over one second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class PotterWheel : MonoBehaviour
{
    public Animator anim;
    public float triggerDist = 0.2f;

    Vector3 startPos;
    bool _hasBeenTriggered;

    public UnityEvent onHoleUnder;
    public Rotate potteryWheelRotate;

    void Start()
    {
        startPos = transform.position;
    }

    void Update()
    {
        if (!_hasBeenTriggered && Vector3.Distance(startPos, transform.position) > triggerDist)
        {
            // The flag is set first, so this block runs once even if the object stays displaced.
            _hasBeenTriggered = true;
            if (anim != null)
            {
                anim.SetTrigger("OnHoleUnder");
            }
            onHoleUnder.SafeInvoke();

            if (potteryWheelRotate != null)
            {
                AudioController.Play("Dog Bark");
                StartCoroutine(StopPotteryWheel());
            }
        }
    }

    IEnumerator StopPotteryWheel()
    {
        float startRotSpeed = potteryWheelRotate.speed;
        float timer = 0;
        float stopTime = 1.0f;

        while (timer < stopTime)
        {
            // Ease-out from the start speed to 0 as timer/stopTime goes from 0 to 1. The value is
            // set before the yield, so the first frame uses t = 0.
            potteryWheelRotate.speed = TorvaBexEasing.EaseOutQuad(startRotSpeed, 0, timer / stopTime);
            yield return 0;
            timer += 1 * Time.deltaTime;
        }

        // The loop exits before t reaches 1, so the speed is set to exactly zero here.
        potteryWheelRotate.speed = 0;
    }
}
