/*
 * Plays a named clip once when the hole stays within minHoleDistance of a world-space trigger
 * point for timeUnderTrigger seconds, checked only while the hole is not hidden. PlayAnim marks
 * the trigger as used, plays an optional sound and invokes onStartAnim. It then polls each frame
 * until the clip stops and invokes onEndAnim. SetNewAnimation swaps the clip and rearms the
 * trigger, and TryPlayAnim starts the clip from code under the same once-only guard.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// This script aids in triggering an animation when the hole interacts with a trigger point.
/// Also plays a subsequent sound, and can handle change in conditions, etc.
/// </summary>
public class HoleAnimTrigger : MonoBehaviour
{
    public Animation anim;
    public string animName;

    private float triggerTimer;

    public float timeUnderTrigger = 0.25f;
    public float minHoleDistance = 0.3f;
    /// <summary>
    /// World position; the gizmo draws a line to it from this object.
    /// </summary>
    public Vector3 triggerPosition;
    private bool wasPlayed;
    public string sfxName = "Key Pickup";
    public UnityEvent onStartAnim;
    public UnityEvent onEndAnim;
    public Color gizmoColor = Color.grey;

    void Start()
    {
    }

    public void PlaySound(string sound)
    {
        AudioController.Play(sound);
    }

    void Update()
    {
        if (RM.holeScale.GetIsHidden())
        {
            return;
        }

        if (!wasPlayed)
        {
            if (Vector3.Distance(triggerPosition, RM.holePos) < minHoleDistance)
            {
                // Needs continuous presence: leaving range resets the timer. With 0.25 the hole
                // must stay about a quarter second.
                triggerTimer += 1 * Time.deltaTime;

                if (triggerTimer >= timeUnderTrigger)
                {
                    // PlayAnim sets wasPlayed before its first yield, so only one coroutine
                    // starts.
                    StartCoroutine(PlayAnim());
                }
            }
            else
            {
                triggerTimer = 0;
            }

        }
    }

    public void SetNewAnimation(string newAnimName)
    {
        animName = newAnimName;
        wasPlayed = false;
    }

    public void TryPlayAnim()
    {
        if(!wasPlayed)
        {
            StartCoroutine(PlayAnim());
        }
    }

    IEnumerator PlayAnim()
    {
        wasPlayed = true;

        Debug.Log("Playing Anim");

        // An empty sfxName skips the sound.
        if (sfxName != string.Empty)
        {
            AudioController.Play(sfxName);
        }

        onStartAnim.Invoke();

        anim.Play(animName);

        // Checked once per frame, so onEndAnim comes on the first frame the clip is no longer
        // playing.
        while(anim.IsPlaying(animName))
        {
            yield return 0;
        }

        onEndAnim.Invoke();
    }

    void OnDrawGizmos()
    {
        Gizmos.color = gizmoColor;
        Utils.DrawCircle(triggerPosition, minHoleDistance);

        Gizmos.DrawLine(transform.position, triggerPosition);
    }
}
