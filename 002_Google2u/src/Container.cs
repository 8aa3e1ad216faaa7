/*
 * Stores objects put inside and ejects them later. Add parks each object away from the scene,
 * sleeps its body and flags the winning object. Each frame, Update does two things. If the winning
 * object is inside and the container is above y = 0, it starts a flight toward the object named
 * "Moon". If the container has once been below y = 0 and is now falling above ground within 1 unit
 * of a surface, it throws out every stored item on staggered timers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class Container : MonoBehaviour
{
    private ArrayList contents = new ArrayList();
    public Transform[] startingContents;
    public Transform winOnLaunchWithThisInside;
    private bool containsWinningObject;

    public float ejectDelay = 0.05f;
    
    private bool travellingToTheMoon;
    
    void Start()
    {
       // Starting contents go through Add, so they are parked and flagged the same way as items
       // added later.
       foreach (Transform startingContent in startingContents)
        {
            Add(startingContent); 
        } 
    }

    // Update is called once per frame
    void Update()
    {
        if (containsWinningObject)
        {
            if (transform.position.y > 0)
            {
                Debug.Log("KICK OFF WIN");
                FlyToTheMoon();
                // Clearing the flag stops FlyToTheMoon from being started again on the next frame.
                containsWinningObject = false;
            }
        }

        if (travellingToTheMoon)
        {
            transform.LookAt(GameObject.Find("Moon").transform);

            // Each frame the container moves 0.04 units toward the moon and shrinks by 0.001 per
            // axis, so after 100 frames its scale has dropped by 0.1.
            transform.Translate(transform.forward * 0.04f, Space.World);

            transform.localScale -= new Vector3(0.001f, 0.001f, 0.001f);
        }
        
        if (hasBeenUnderground) {
            if (transform.GetComponent<Rigidbody>().velocity.y < 0)
            {
                // Falling, above ground, colliding and within 1 unit of a surface. When that
                // holds, a Dump is started for every item and the contents are emptied.
                if (transform.position.y > 0 && GetComponent<Rigidbody>().detectCollisions && IsGrounded())
                {
                    // Delays grow by ejectDelay for each non-null item: with the default 0.05,
                    // three items leave at 0, 0.05 and 0.1 s. Null entries take no slot.
                    float wait = 0f;
                    foreach (Transform p in contents)
                    {
                        if (p != null)
                        {
                            StartCoroutine(Dump(p, wait));
                            wait += ejectDelay;
                        }
                    }
                    // The list is cleared at once, so a later frame that meets the same conditions
                    // finds nothing to dump.
                    contents.Clear();
                }
            }
        }

        if (transform.position.y < 0)
        {
            hasBeenUnderground = true;
        }
        
    }
    
    private void FlyToTheMoon()
    {
        transform.GetComponent<Rigidbody>().useGravity = false;

        transform.LookAt(GameObject.Find("Moon").transform);

        // FlyToTheMoon2 runs one second later through Invoke by name. It enables the "Space
        // Camera", zeroes the velocity and turns on the per-frame travel.
        Invoke("FlyToTheMoon2", 1f);
        
    }

    private void FlyToTheMoon2()
    {
        GameObject.Find("Space Camera").GetComponent<Camera>().GetComponent<Camera>().enabled = true;

        transform.GetComponent<Rigidbody>().velocity = new Vector3(0f, 0f, 0f);
        
        travellingToTheMoon = true;
    }

    private bool hasBeenUnderground = false;

    IEnumerator Dump(Transform p, float delay)
    {
        yield return new WaitForSeconds(delay);
        Debug.Log("Container is popping out: " + p.name);

        ParticleSystem particles = p.GetComponent<ParticleSystem>();
        if (particles != null)
        {
            particles.Play();
        }
        
        
        // Each item reappears 1.5 units along the container's up axis before being pushed up and
        // spun.
        p.position = this.transform.position + (this.transform.up * 1.5f);
        p.GetComponent<Rigidbody>().AddForce(Vector3.up * 300f);
        p.GetComponent<Rigidbody>().AddTorque(100f, 10f, 0f);
        p = null;
    }
    
    bool IsGrounded()
    {
        return Physics.Raycast(transform.position, -Vector3.up, 1f);
    }
    
    public void Add(Transform p)
    {
        contents.Add(p);
        
        if (p.Find("Particle Flies"))
        {
            p.Find("Particle Flies").GetComponent<ParticleSystem>().GetComponent<ParticleSystem>().Play();
        }
        
        // The item is moved to (-40, 20, 0) with its body asleep until Dump places it back at the
        // container.
        p.position = new Vector3(-40, 20, 0);
        
        p.GetComponent<Rigidbody>().Sleep();

        if (p == winOnLaunchWithThisInside)
        {
            containsWinningObject = true;
        }

    }
}
