using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Plays a message block once the camera has stopped moving, then raises onBlockComplete.
/// </summary>
public class OS1MessengerPlayer : MonoBehaviour
{
    public UnityEvent onBlockComplete;

    Coroutine playMessageRoutine;

    public void PlayBlock(OS1DialogBlock block)
    {
        if(playMessageRoutine != null)
        {
            StopCoroutine(playMessageRoutine);
        }

        playMessageRoutine = StartCoroutine(PlayMessageRoutine(block));
    }

    IEnumerator PlayMessageRoutine(OS1DialogBlock block)
    {
        while (RM.cameraManager.GetMoving())
        {
            yield return null;
        }

        // The callback can fire both here and after the box hides, so onBlockComplete may be
        // raised twice.
        RM.os1DialogSystem.StartBlock(block, () => OnMessageComplete());

        // Polled on the frame of StartBlock itself; if the box is not showing yet, the loop ends
        // at once.
        while (RM.os1DialogSystem.GetCurrentDialogBox().GetIsShowing())
        {
            yield return null;
        }

        OnMessageComplete();
    }

    public void OnMessageComplete()
    {
        onBlockComplete.Invoke();
    }
}
