/*
 * Tracks level progress through ordered sets of bunnies and a separate running count of collected
 * bunnies. Each frame Update checks only the current set, and moves to the next once every bunny
 * in it is at or below y -4 or at or above y 900. Checking stops when the index reaches the array
 * length. Because the index then points past the finished set, GetCurrentBunnySet and
 * GetCurrentBunnySetIndex report the last completed set, or null and -1 before any is done. The
 * collected count only changes through outside calls, and it is compared against a threshold.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class CheckForNumberOfBunnies : MonoBehaviour
{
    public GameObject[] kidBunnies;
    
    public BunnySet[] bunnySets;
    
    private int _currentBunnySet = 0;
    
    public enum LevelBehavior
    {
        Normal, HQ
    }

    public LevelBehavior behavior = LevelBehavior.Normal;

    public UnityEvent onCompleteEvent;

    [HideInInspector]
    public int numBunniesCollected = 0;
    public int numBunniesToStartSequence = 2;
    
    private bool waitForCutscene = false;

    void Start()
    {
        numBunniesCollected = 0;
        StartCoroutine(HideBunnies());
    }
    
    public void SetWaitForCutscene(bool set)
    {
        waitForCutscene = set;
    }

    public bool GetWaitForCutscene()
    {
        return waitForCutscene;
    }

    void Update ()
    {
        bool isDead = true;
        // Once the index reaches the array length, every set is done and nothing more is checked.
        if (_currentBunnySet >= bunnySets.Length) return;

        for (int i = 0; i < bunnySets[_currentBunnySet].bunnies.Length; i++)
        {
            // A single bunny inside the band between -4 and 900 keeps the set active. An empty set
            // leaves isDead true, so it is passed in the same frame.
            if (!(bunnySets[_currentBunnySet].bunnies[i].transform.GetPositionY() <= -4) &&
                !(bunnySets[_currentBunnySet].bunnies[i].transform.GetPositionY() >= 900))
            {
                isDead = false;
            }
        }
        
        if (isDead)
        {
            Debug.Log("collected bunnies");
            _currentBunnySet++;
        }
    }

    public BunnySet GetCurrentBunnySet()
    {
        // For example, after the first set completes the index is 1, so this returns bunnySets[0];
        // at index 0 it returns null.
        if (_currentBunnySet - 1 < bunnySets.Length && _currentBunnySet - 1 >= 0)
        {
            return bunnySets[_currentBunnySet-1];
        }

        return null;
    }

    public bool GetMustCollectMoreBunnies()
    {
        // False once all sets are done, because the index stops at Length.
        return _currentBunnySet < bunnySets.Length;
    }

    public int GetCurrentBunnySetIndex()
    {
        return _currentBunnySet - 1;
    }

    IEnumerator HideBunnies()
    {
        // Waits to the end of the first frame before deactivating, so the kid bunnies are active
        // during that frame.
        yield return new WaitForEndOfFrame();
        foreach (var bunny in kidBunnies)
        {
            bunny.SetActive(false);
        }
    }

    public void OnCompleteEvent()
    {
        onCompleteEvent.Invoke();
    }

    public void OnCollectBunny()
    {
        Debug.Log("Collected bunny");
        // The count has no bounds, so more removals than collections drive it below zero.
        numBunniesCollected++;
    }
    public void OnRemoveBunny()
    {
        Debug.Log("Removed bunny");
        numBunniesCollected--;
    }

    public int GetBunniesCollected()
    {
        return numBunniesCollected;
    }

    public bool GetHasEnoughBunniesToStartSequence()
    {
        return numBunniesCollected >= numBunniesToStartSequence;
    }
}

/// <summary>
/// One group of bunnies that must all leave the play band before the next group is checked.
/// </summary>
[System.Serializable]
public class BunnySet
{
    public GameObject[] bunnies;
    public int kidBunnyYield = 2;
}
