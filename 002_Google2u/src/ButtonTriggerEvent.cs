/*
 * Forwards touch, hold and release to UnityEvents, with an optional delay, a lock that blocks all
 * three, and switches that let touch or release fire only once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class ButtonTriggerEvent : Button
{
	public float delay = 0;

	public bool triggerOnceTouch = false;	bool _triggeredTouch = false;
	public bool triggerOnceRelease = false;	bool _triggeredRelease = false;

	public UnityEvent onTouch = new UnityEvent();
	public UnityEvent onHold = new UnityEvent();
	public UnityEvent onRelease = new UnityEvent();

	bool _lock = false;

	public void SetLock(bool newLockState)
	{
		_lock = newLockState;
	}

	public override void Do()
	{
		if (_lock) return;
		if (!triggerOnceTouch || !_triggeredTouch)
		{
			StartCoroutine(DelayEventRoutine(onTouch, delay));
			// Marked as fired when scheduled, not when invoked, so a second touch during the delay
			// is already ignored.
			_triggeredTouch = true;
		}
	}
	public override bool Hold()
	{
		if (_lock) return false;
		onHold.Invoke();
		return true;
	}
	public override void Up()
	{
		if (_lock) return;
		if (!triggerOnceRelease || !_triggeredRelease)
		{
			StartCoroutine(DelayEventRoutine(onRelease, delay));
			_triggeredRelease = true;
		}
	}

	IEnumerator DelayEventRoutine(UnityEvent e, float d)
	{
		// With no delay the event fires synchronously inside the StartCoroutine call.
		if (d > 0)
		{
			yield return new WaitForSeconds(d);
			e.Invoke();
		}
		else
		{
			e.Invoke();
			yield return 0;
		}
	}


}
