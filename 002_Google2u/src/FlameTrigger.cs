/*
 * Lights any Rocket whose collider enters this trigger.
 */
using UnityEngine;

public class FlameTrigger : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        Rocket rocket = other.GetComponent<Rocket>();
        if (rocket)
        {
            rocket.Light();
        }
    }
}
