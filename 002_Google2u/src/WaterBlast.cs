/*
 * Pushes and wets objects inside this trigger for a limited time after SetBlast(true, time).
 * Outside that window, it turns ingredients lying near ground level into bad soup ingredients when
 * broth is present. blastTime counts down each frame.
 */
using UnityEngine;

public class WaterBlast : MonoBehaviour
{
    float currentBlastForce = 0;
    float blastTime;

    float blastForce = 15f;

    float explosionRadius = 5f;

    private void Start()
    {
        currentBlastForce = blastForce;
        // Starts with zero force; a later SetBlast(true) restores blastForce.
        SetBlast(false, 0);
    }

    private void Update()
    {
        if(blastTime > 0)
            blastTime -= 1 * Time.deltaTime;
    }

    private void OnDrawGizmos()
    {
        Gizmos.DrawSphere(transform.position + new Vector3(0, GetComponent<Collider>().bounds.extents.y, 0), 0.2f);
    }

    private void OnTriggerEnter(Collider other)
    {
    }

    private void OnTriggerStay(Collider other)
    {
        if(blastTime > 0)
        {
            var rb = other.GetComponent<Rigidbody>();
            if(rb != null && currentBlastForce > 0)
            {
                Vector3 boomPos = transform.position;
                // Puts the explosion centre level with the object, so the push is mostly
                // horizontal, with a -0.5 upward modifier.
                boomPos.y = other.transform.position.y;

                rb.AddExplosionForce(currentBlastForce, boomPos, explosionRadius, -0.5f);
            }

            var wet = other.GetComponent<WetBehavior>();
            if(wet != null)
            {
                wet.AddWet();
            }
            else if(other.GetComponent<FallState>() != null && !other.GetComponent<FallState>().cantGetWet)
            {
                other.gameObject.AddComponent<WetBehavior>();
            }

            var growingPlant = other.GetComponent<GrowingPlant>();
            if(growingPlant != null)
            {
                growingPlant.AddWet();
            }
        }
        else
        {
            // Outside a blast, ingredients below y 0.05 are marked with AnimalDie. With broth
            // present, each such frame adds a bad ingredient and plays "Pop".
            if(other.transform.position.y < 0.05f && other.CompareTag("ingredient"))
            {
                var animalDie = other.GetComponent<AnimalDie>();
                if(!animalDie)
                    animalDie = other.gameObject.AddComponent<AnimalDie>();
                Debug.Log("GOtg ingredient!");
                if(RM.soup.hasBroth)
                {
                    RM.soup.AddIngredient(SoupTrigger.SoupTriggerType.bad);
                    AudioController.Play("Pop");
                }
            }
        }

    }

    public bool IsBlasting()
    {
        if(blastTime > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Turning off zeroes the force but leaves blastTime running, so wetting can continue until it
    /// expires.
    /// </summary>
    public void SetBlast(bool state, float time)
    {
        if(state)
        {
            currentBlastForce = blastForce;
            blastTime = time;
        }
        else
        {
            currentBlastForce = 0;
        }
    }
}
