/*
 * Hides the mouse on Awake and shows it once every trap has dropped to a y position of -0.1 or
 * below. Update runs the check every frame until it first passes; after that trapsGone stops
 * further checks.
 */
using System.Collections.Generic;
using UnityEngine;

public class MouseHole : MonoBehaviour
{
    public GameObject mouse;
    public List<GameObject> traps;

    bool trapsGone = false;

    private void Awake()
    {
        mouse.SetActive(false);
    }

    private void Update()
    {
        if (!trapsGone && TestTraps())
            OnTrapsGone();
    }

    bool TestTraps()
    {
        foreach (GameObject trap in traps)
        {
            // Any trap still above -0.1 fails the test; with an empty traps list the test passes
            // on the first frame.
            if (trap.transform.position.y > -0.1f)
                return false;
        }

        trapsGone = true;
        return true;
    }

    void OnTrapsGone()
    {
        print("Traps gone");
        mouse.SetActive(true);
    }

    private void OnDrawGizmosSelected()
    {
        Color c = Color.white;
        c.a = .5f;
        Gizmos.color = c;
        foreach (GameObject trap in traps)
        {
            Gizmos.DrawLine(transform.position, trap.transform.position);
        }
        Gizmos.DrawWireCube(transform.position, Vector3.one);
        
    }
}
