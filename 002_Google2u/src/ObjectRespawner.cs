/*
 * OnRespawn hides an object and makes it kinematic, then, when testActor and testPosition are set,
 * waits until the actor is within 2 units of that position. After respawnTime it shows the object
 * again at spawnPoint with zero velocity. An AIBehavior on the object is reset to Wander with no
 * chase goal.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ObjectRespawner : MonoBehaviour
{
    public float respawnTime;
    public Transform spawnPoint;
    public Transform testActor;
    public Transform testPosition;
    public bool testIfActorIsInPosition = true;

    IEnumerator Respawn(GameObject obj)
    {
        obj.GetComponent<Rigidbody>().isKinematic = true;
        obj.SetActive(false);
        if (testPosition != null && testActor != null)
        {
            // Checks once per frame; if testIfActorIsInPosition is false, the loop is skipped and
            // only the timed delay follows.
            while (testIfActorIsInPosition && Vector3.Distance(testPosition.position, testActor.position) > 2f) //2=catch radius
            {
                yield return null;
            }
        }
        yield return new WaitForSeconds(respawnTime);
        obj.SetActive(true);
        obj.GetComponent<Rigidbody>().isKinematic = false;
        obj.transform.position = spawnPoint.position;
        obj.transform.rotation = spawnPoint.rotation;
        obj.GetComponent<Rigidbody>().velocity = Vector3.zero;
        AIBehavior ai = obj.GetComponent<AIBehavior>();
        if(ai != null)
        {
            ai.currentState = State.Wander;
            ai.SetChaseGoal(null);
        }
    }

    public void OnRespawn(GameObject obj)
    {
        StartCoroutine(Respawn(obj));
    }
}
