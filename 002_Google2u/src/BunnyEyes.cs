/*
 * Shows or hides the renderers of all direct children based on how close the "TriggerTop" object
 * is and on whether a "bunny"-tagged collider is inside this trigger. A check every half second
 * hides the children when nearer than chaseDist minus 5. Otherwise it shows them, but only while
 * look is true. Leaving the trigger clears look and hides them at once.
 */
using UnityEngine;

public class BunnyEyes : MonoBehaviour
{
    public string[] likesTags;

    Transform triggerTop;

    public bool look = true;

    void Start ()
    {
        InvokeRepeating("CheckLook", 0, .5f);
        triggerTop = GameObject.Find("TriggerTop").transform;
    }

    void CheckLook ()
    {
        if (triggerTop != null)
        {
            float d = Vector3.Distance(transform.position, triggerTop.transform.position);

            // With chaseDist 20, the children are hidden inside 15 units.
            if (d < Globals.chaseDist - 5)
            {
                foreach (Transform t in transform)
                {
                    t.GetComponent<Renderer>().enabled = false;
                }
            }
            else if (look)
            {
                foreach (Transform t in transform)
                {
                    t.GetComponent<Renderer>().enabled = true;
                }
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("bunny"))
        {
            look = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("bunny"))
        {
            look = false;
            foreach (Transform t in transform)
            {
                t.GetComponent<Renderer>().enabled = false;
            }
        }
    }
}
