/*
 * Fires the enter, stay and exit UnityEvents when anything touches this trigger, or when a Force
 * method is called. Each event waits invokeDelay seconds first. Every call starts its own
 * coroutine, and delayed calls are counted so that the shared flag stays set until the last one
 * ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class TriggerEvent : MonoBehaviour
{
    public float invokeDelay;

    public UnityEvent _onTriggerEnter;

    public UnityEvent _onTriggerStay;

    public UnityEvent _onTriggerExit;

    /// <summary>
    /// One flag is shared by all pending delays; it is cleared only when the last pending delayed call finishes.
    /// </summary>
    bool _delayingInvoke;

    /// <summary>
    /// Number of delayed invokes still counting down.
    /// </summary>
    int _pendingInvokes;

    /// <summary>
    /// These trigger messages take no collider, so they fire for any contact with no tag or layer
    /// filter.
    /// </summary>
    private void OnTriggerEnter()
    {
        if (_onTriggerEnter != null)
        {
            StartCoroutine(DelayInvoke(_onTriggerEnter, invokeDelay));
        }
    }

    private void OnTriggerExit()
    {
        if (_onTriggerExit != null)
        {
            StartCoroutine(DelayInvoke(_onTriggerExit, invokeDelay));
        }
    }

    /// <summary>
    /// With a delay set, a new coroutine starts every physics step while something stays inside, so
    /// many delayed stay invokes can be pending at once.
    /// </summary>
    private void OnTriggerStay()
    {
        if (_onTriggerStay != null)
        {
            StartCoroutine(DelayInvoke(_onTriggerStay, invokeDelay));
        }
    }

    /// <summary>
    /// These let code or other UnityEvents fire the same delayed events without a physical contact.
    /// </summary>
    public void ForceTriggerEnter()
    {
        OnTriggerEnter();
    }
    public void ForceTriggerExit()
    {
        OnTriggerExit();
    }
    public void ForceTriggerStay()
    {
        OnTriggerStay();
    }

    IEnumerator DelayInvoke(UnityEvent e, float delay)
    {
        // A delay of zero or less invokes at once and leaves the counter and flag untouched.
        if (delay <= 0)
        {
            e.Invoke();
            yield break;
        }

        _pendingInvokes++;
        _delayingInvoke = true;
        float timer = delay;
        // Counts down by frame time; a delay of 0.5 at 60 fps takes about 30 frames.
        while (timer > 0)
        {
            if (!_delayingInvoke)
            {
                yield break;
            }

            timer -= 1f * Time.deltaTime;
            yield return 0;
        }

        if (_delayingInvoke)
        {
            e.Invoke();
        }

        // Clamped at zero, so the flag clears once no delayed invoke is left.
        _pendingInvokes--;
        if (_pendingInvokes <= 0)
        {
            _pendingInvokes = 0;
            _delayingInvoke = false;
        }
    }
}
