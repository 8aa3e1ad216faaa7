/*
 * Destroys its own GameObject after a delay in seconds chosen by the caller. It uses a coroutine,
 * so SelfDestruct returns at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

public class CleanupAfterSpawn : MonoBehaviour
{
    // Clean-up after spawn

    public void SelfDestruct(float delay)
    {
        StartCoroutine(StartSelfDestructSequence(delay));
    }

    IEnumerator StartSelfDestructSequence(float delay)
    {
        yield return new WaitForSeconds(delay);
        Destroy(this.gameObject);
    }
}
