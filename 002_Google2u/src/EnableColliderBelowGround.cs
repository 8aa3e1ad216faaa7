/*
 * Switches the collider on once the object falls below y = 0, and never switches it back off.
 */
using UnityEngine;

public class EnableColliderBelowGround : MonoBehaviour {
    void Update()
    {
        if (transform.position.y < 0)
        {
            GetComponent<Collider>().enabled = true;
        }
    }
}
