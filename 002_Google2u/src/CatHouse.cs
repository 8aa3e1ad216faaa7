/*
 * Hides the glass pane the first time a "dog"-tagged object enters the trigger fast enough. After
 * that, every later entry is ignored.
 */
using UnityEngine;

public class CatHouse : MonoBehaviour
{
    private bool glassIsBroken;
    public Transform glassPane;
    public float glassBreakVelocityThreshold = 1f;

    void OnTriggerEnter(Collider other)
    {
        if (glassIsBroken)
        {
            return;
        }

        if (other.gameObject.CompareTag("dog"))
        {
            // The threshold is compared with squared speed, so a threshold of 4 needs a speed
            // above 2.
            if (other.GetComponent<Rigidbody>().velocity.sqrMagnitude > glassBreakVelocityThreshold)
            {
                BreakGlass();
            }
        }
    }

    private void BreakGlass()
    {
        glassPane.gameObject.SetActive(false);
        glassIsBroken = true;
    }
}
