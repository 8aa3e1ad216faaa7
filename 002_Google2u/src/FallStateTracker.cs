/*
 * Keeps a list of FallState components and prunes it, so that GetCount reports how many still
 * qualify. Each Update removes at most one entry: a destroyed one, or, if the constructor flags
 * ask for it, one that is inactive or below y = -1.
 */
using UnityEngine;
using System.Collections.Generic;

public class FallStateTracker
{
    public List<FallState> fallStates;
    public bool mustBeAboveGround;
    public bool mustBeActive;

    public FallStateTracker(bool fallStateMustBeActive, bool fallStateMustBeAboveGround)
    {
        mustBeActive = fallStateMustBeActive;
        mustBeAboveGround = fallStateMustBeAboveGround;

        fallStates = new List<FallState>();
    }

    public void Update()
    {
        for (int i = 0; i < fallStates.Count; i++)
        {
            if (fallStates[i] == null)
            {
                fallStates.RemoveAt(i);
                // The break after RemoveAt ends the loop, so three stale entries take three Update
                // calls to clear.
                break;
            }
            if (mustBeActive)
            {
                if (!fallStates[i].gameObject.activeInHierarchy)
                {
                    fallStates.RemoveAt(i);
                    break;
                }
            }
            if (mustBeAboveGround)
            {
                if (fallStates[i].transform.GetPositionY() < -1f)
                {
                    fallStates.RemoveAt(i);
                    break;
                }
            }
        }
    }

    public int GetCount()
    {
        return fallStates.Count;
    }

    public void Add(GameObject gobj)
    {
        FallState fallState = gobj.GetComponent<FallState>();
        fallStates.Add(fallState);
    }
    
    public void Add(FallState falls)
    {
        fallStates.Add(falls);
    }
}
