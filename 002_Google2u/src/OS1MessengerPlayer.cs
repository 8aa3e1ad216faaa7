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

        // The callback only records that the block finished; onBlockComplete is raised once below.
        bool blockFinished = false;
        RM.os1DialogSystem.StartBlock(block, () => blockFinished = true);

        // Wait until the block has finished, or another block has taken over and ended, and the box
        // is no longer showing.
        while ((!blockFinished && RM.os1DialogSystem.GetIsDialogSystemRunning()) || RM.os1DialogSystem.GetCurrentDialogBox().GetIsShowing())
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
