using System.Collections;
using UnityEngine;

/// <summary>
/// Runs the underground scene ("999ft") that comes before a delivery: it plays the current
/// delivery's messageBeforePlay block, or the block a PlayIntro special case queued after the
/// location intro. At start it applies the block's start-phase special cases (SkipIntro starts the
/// block at once, UseContextSet sets the characters); otherwise the level's location-display event
/// starts it through PlayCurrentDeliveryMessage.
/// </summary>
public class OS1UndergroundManager : MonoBehaviour
{
    private OS1DialogBlock _blockOverride;

    IEnumerator Start()
    {
        // One frame later, so the level settings, dialog system and character manager have run Start.
        yield return null;
        OS1DialogBlock block = GetCurrentBlock();
        if (block != null)
        {
            block.ApplySpecialCases(true);
        }
    }

    public void SetCurrentBlockOverride(OS1DialogBlock block)
    {
        _blockOverride = block;
    }

    OS1DialogBlock GetCurrentBlock()
    {
        if (_blockOverride != null)
        {
            return _blockOverride;
        }
        OS1Delivery delivery = DataManager.GetCurrentDeliveryData();
        return delivery != null ? delivery.messageBeforePlay : null;
    }

    /// <summary>
    /// Plays the current block; with none, goes straight on to the delivery's scene.
    /// </summary>
    public void PlayCurrentDeliveryMessage()
    {
        OS1DialogBlock block = GetCurrentBlock();
        if (block != null)
        {
            RM.os1DialogSystem.StartBlock(block);
        }
        else
        {
            Debug.Log("No message before this delivery");
            LoadDeliveryScene();
        }
    }

    /// <summary>
    /// Debug skip: runs the scene change that the current block (or its chain) would reach, or
    /// loads the delivery's scene when there is no block.
    /// </summary>
    public void TrySkipScene()
    {
        OS1DialogBlock block = GetCurrentBlock();
        if (block != null)
        {
            block.ForceSceneChangeIfAvailable();
        }
        else
        {
            LoadDeliveryScene();
        }
    }

    void LoadDeliveryScene()
    {
        RM.sceneManager.OnQueueLevel(DataManager.GetCurrentDeliveryData().scene);
        RM.sceneManager.OnPlayQueuedLevel();
    }
}
