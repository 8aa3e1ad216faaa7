/*
 * Drives the hole's horizontal size. ChangeScale turns an action into a new target scale, and
 * Update eases this transform's x and z from lastTargetScale to that target with an elastic
 * overshoot over scaleTime seconds. Shrinks nest through shrinkLevel: the first shrink remembers
 * the pre-shrink target, and the last unshrink restores it. Opening, hiding and showing also
 * toggle the shared top trigger through RM, and hiding tweens the child holeMesh to zero with
 * iTween. While hidden, ChangeScale returns early and Update stops animating.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;

public class HoleScale : MonoBehaviour
{
    public enum ScaleAction { up, down, zero, shrink, unshrink, open, reopen }; //open is for the first time opening the hole
    /// <summary>
    /// While true, ChangeScale uses the slower 0.75 s ease and takes 0.5 off the target.
    /// StartScaleUp and Reopen clear it only after their ChangeScale call, so an opening from the
    /// tiny state still gets the reduced, slow target.
    /// </summary>
    [NonSerialized]
    public bool startTiny = true;
    float scaleTimer = 1f;
    public float startScale;
    float scaleTime, targetScale, originalScale, lastTargetScale;
    public float lastScaleBeforeShrinking;
    float slowScaleTime = 0.75f;
    bool hidden;
    int scaleFlag = 1; // 1 for increase, 0 for zero, -1 for decrease
    int shrinkLevel = 0;
    private const float HOLE_MIN_SCALE = 0.15f;
    private const float HOLE_STUN_SCALE = 1.25f;
    private const float HOLE_STUN_TIME = 2.25f;
    public Transform holeMesh;
    float currentScale;

    Coroutine _stunRoutine;

    void Start()
    {
        if (RM.holeScale == null)
            RM.holeScale = this;
        originalScale = transform.localScale.x;
        targetScale = 0;
        // Only x and z are animated, so y stays 1 and the hole starts with zero width until it is
        // opened.
        transform.localScale = new Vector3(0, 1, 0);
    }

    public bool GetIsHidden()
    {
        return hidden;
    }

    public void StartScaleUp()
    {
        ChangeScale(HoleScale.ScaleAction.open);
        AudioController.Play("Hole Stretch");
        startTiny = false;
        if (RM.holeTriggerTop != null)
        {
            RM.holeTriggerTop.hidden = false;
        }
        hidden = false;
        RM.gameUI.SetRaccoonUI(true);
        RM.os1RumbleManager.Rumble_OpenHole();
    }

    public void Reopen()
    {
        ChangeScale(HoleScale.ScaleAction.reopen);
        AudioController.Play("Hole Stretch");
        startTiny = false;
        if (RM.holeTriggerTop != null)
        {
            RM.holeTriggerTop.hidden = false;
        }
        hidden = false;
        RM.os1RumbleManager.Rumble_OpenHole();
    }

    public void Reset()
    {
        Debug.Log("Resetting Hole Scale");
        Start();
        startTiny = true;
        if (RM.holeTriggerTop != null)
        {
            RM.holeTriggerTop.hidden = true;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Runs only while the ease is unfinished, and ChangeScale restarts it by zeroing
        // scaleTimer. Example: with lastTargetScale 1, targetScale 2 and an eased value of 1.1,
        // the scale is 1 + (2 − 1) × 1.1 = 2.1, an overshoot before it settles at 2.
        if (!hidden && scaleTimer < scaleTime)
        {
            currentScale = ElasticEaseOut(scaleTimer, 0, 1, scaleTime);
            currentScale = (targetScale - lastTargetScale) * currentScale + lastTargetScale;

            Vector3 tScale = transform.localScale;
            tScale.x = currentScale;
            tScale.z = currentScale;
            transform.localScale = tScale;
            scaleTimer += 1f * Time.deltaTime;
        }
    }

    public void ChangeScale(ScaleAction action, float modifier = 1f)
    {
        if (hidden)
            return;
        float targetShrinkScale = 0f;
        switch (action)
        {
            case ScaleAction.open:
                scaleFlag = 1;
                targetScale = startScale;
                lastTargetScale = 0f;
                break;
            case ScaleAction.up:
                scaleFlag = 1;
                lastTargetScale = targetScale;
                break;
            case ScaleAction.down:
                scaleFlag = -1;
                lastTargetScale = targetScale;
                break;
            case ScaleAction.zero:
                scaleFlag = 0;
                targetScale = 0f;
                lastTargetScale = targetScale;
                break;
            case ScaleAction.shrink:
                scaleFlag = 0;
                //Go shrink
                targetShrinkScale = modifier / 2f;
                // Only the outermost shrink records the pre-shrink target, and nested shrinks keep
                // that value so the final unshrink returns to it. A modifier of 1 gives a shrunk
                // target of 0.5.
                if (shrinkLevel <= 0)
                {
                    lastTargetScale = targetScale;
                    lastScaleBeforeShrinking = targetScale;
                }
                targetScale = targetShrinkScale;
                shrinkLevel++;
                break;
            case ScaleAction.unshrink:
                //Unshrink
                shrinkLevel--;
                targetShrinkScale = modifier / 2f;
                scaleFlag = 0;
                // Back at level zero the remembered size returns; otherwise the target becomes
                // this call's modifier / 2.
                if (shrinkLevel <= 0)
                {
                    targetScale = lastScaleBeforeShrinking;
                }
                else
                {
                    targetScale = targetShrinkScale;
                }
                break;
            case ScaleAction.reopen:
                scaleFlag = 0;
                targetScale = startScale;
                lastTargetScale = 0f;
                break;
            default:
                Debug.LogWarning("No scale command");
                break;
        }
        scaleTimer = 0f;
        // Step changes and the minimum clamp apply only when no shrink is active. Example: zero
        // sets 0, scaleFlag 0 adds nothing, and the clamp raises the result to 0.15. Open adds
        // holeScaleFactor × modifier on top of startScale.
        if (shrinkLevel <= 0)
        {
            targetScale += scaleFlag * (Globals.holeScaleFactor * modifier);
            if (targetScale < 0)
                Debug.LogWarning("Hole scale going less than 0");
            targetScale = Mathf.Max(HOLE_MIN_SCALE, targetScale);
        }
        if (startTiny)
        {
            scaleTime = slowScaleTime;
            targetScale -= 0.5f;
        }
        else
            scaleTime = Globals.holeScaleTime;
    }

    public int GetShrinkLevel()
    {
        return shrinkLevel;
    }

    public void SnapToStart()
    {
        // Overwriting targetScale first makes the up action ease from originalScale to
        // originalScale plus one holeScaleFactor step.
        targetScale = originalScale;
        ChangeScale(ScaleAction.up);
        print("SNAP TO START");
    }

    public void Hide()
    {
        if (RM.holeTriggerTop != null)
        {
            RM.holeTriggerTop.SetHidden(true);
        }

        // A running stun still owes its paired unshrink, and stopping the coroutine skips it. The
        // unshrink is therefore issued here, before hidden blocks further scale changes.
        if (_stunRoutine != null)
        {
            StopCoroutine(_stunRoutine);
            ChangeScale(ScaleAction.unshrink, HOLE_STUN_SCALE);
        }
        hidden = true;
        lastTargetScale = targetScale;
        // Update stops while hidden, so the visible collapse comes from this tween on holeMesh.
        // Show tweens it back to 1.
        iTween.ScaleTo(holeMesh.gameObject, iTween.Hash("name", "holescale", "easetype", iTween.EaseType.easeOutElastic, "x", 0, "z", 0, "time", Globals.holeScaleTime, "islocal", true));
    }

    public void Show()
    {
        if (RM.holeTriggerTop != null)
            RM.holeTriggerTop.SetHidden(false);
        hidden = false;
        iTween.ScaleTo(holeMesh.gameObject, iTween.Hash("name", "holescale", "easetype", iTween.EaseType.easeOutElastic, "x", 1f, "z", 1f, "time", Globals.holeScaleTime, "islocal", true));
    }
	public float GetScale()
	{
        return targetScale;
	}

    public float GetTransformScale()
    {
        return targetScale * 0.8f;
    }

    public void StunHole()
	{
	}

    public bool GetStunned()
	{
        return _stunRoutine != null;
    }

    IEnumerator StunRoutine()
	{
		float timer = 0f;
		// HOLE_STUN_SCALE 1.25 makes the stunned target 0.625. UpdateStunMovement is called each
		// frame for HOLE_STUN_TIME seconds, and then the unshrink restores the size.
		ChangeScale(HoleScale.ScaleAction.shrink, HOLE_STUN_SCALE);
		while( timer <= HOLE_STUN_TIME )
		{
			RM.holeMovement.UpdateStunMovement();
			timer += 1f * Time.deltaTime;
			yield return 0f;
		}
		ChangeScale(HoleScale.ScaleAction.unshrink, HOLE_STUN_SCALE);
		_stunRoutine = null;
	}

    public static float ElasticEaseOut(float t, float b, float c, float d)
    {
        // t is normalised to 0..1 by d, p is the oscillation period and s is a quarter of it. At t
        // = 0 the sine term is sin(−π/2) = −1, so the result is −c + c + b = b; at t = d the
        // function returns b + c exactly.
        if ((t /= d) == 1) return b + c; float p = d * .3f; float s = p / 4;
        return (c * Mathf.Pow(2, -10 * t) * Mathf.Sin((t * d - s) * (2 * Mathf.PI) / p) + c + b);
    }
}
