/*
 * Counts hack attempts on an object, one at a time: each attempt blocks hole movement, waits 0.25
 * s, opens the hacking window and polls until its callback fires, then restores movement and
 * raises the end event. When the count reaches attemptsRequired the complete event fires, and
 * later calls only log.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Sirenix.OdinInspector;
using UnityEngine.UI;

public class Hackable : MonoBehaviour
{
    public int attemptsRequired = 3;
    private int _numAttempts;

    public UnityEvent onHackAttemptStart;
    public UnityEvent onHackAttemptEnd;
    public UnityEvent onHackComplete;

    const float HACK_ATTEMPT_DELAY = 0.25f;

    Coroutine _hackAttemptRoutine;

    [Button(ButtonSizes.Small)]
    public void OnHackAttempt()
    {
        if (_numAttempts < attemptsRequired)
        {
            // The stored coroutine handle is cleared at the routine's end, which is what allows
            // the next attempt.
            if (_hackAttemptRoutine == null)
            {
                _hackAttemptRoutine = StartCoroutine(HackAttemptRoutine());
            }
            else
            {
                Debug.LogError("Attempted hack while hack was in progress");
            }
        }
        else
        {
            Debug.Log("Attempted hack after hack was already complete");
        }
    }

    IEnumerator HackAttemptRoutine()
    {
        // Counted at the start, so with the default 3 the third finished attempt fires
        // onHackComplete.
        _numAttempts++;

        RM.holeMovement.DisableMovement(true);

        yield return new WaitForSeconds(HACK_ATTEMPT_DELAY);

        onHackAttemptStart.Invoke();

        bool _hackComplete = false;

        RM.os1HackingWindow.StartHack(() => { _hackComplete = true; });

        Debug.Log("Hack Attempt on " + name + " #" + _numAttempts + " Begin");

        while (!_hackComplete) yield return null;

        RM.holeMovement.DisableMovement(false);

        onHackAttemptEnd.Invoke();

        Debug.Log("Hack Attempt on " + name + " #" + _numAttempts + " End");

        if (_numAttempts >= attemptsRequired)
        {
            onHackComplete.Invoke();
            Debug.Log("Hack on " + name + " Complete!");
        }

        _hackAttemptRoutine = null;        
    }
}
