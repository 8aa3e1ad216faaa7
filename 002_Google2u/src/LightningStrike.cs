/*
 * Draws a line from this object to the nearest other object tagged conductor within reach, and
 * spreads itself: a strike adds a LightningStrike to the target, or refills the timer of one the
 * target already has. While its one-second timer lasts, an instance searches again every frame.
 * When the timer runs out, the instance removes itself, or refills and continues if oneTime is
 * false. A conductor whose own bolt already targets this object is skipped.
 */
using UnityEngine;

public class LightningStrike : MonoBehaviour
{
    Transform source;
    LineRenderer line;
    Transform target;

    public bool oneTime = true;
    float lifetime = 1f;
    float currentTime = 1f;
    /// <summary>
    /// Compared against a squared distance, so the reach is 2 units, not 4.
    /// </summary>
    float maxDist = 4f;

    void Awake()
    {
        currentTime = lifetime;

        if(gameObject.GetComponent<LineRenderer>() != null)
        {
            line = gameObject.GetComponent<LineRenderer>();
        }

        else
        {
            line = gameObject.AddComponent<LineRenderer>();
        }

        line.positionCount = 2;
        line.enabled = false;
    
        source = transform;
        // Searches once at spawn. Because AddComponent runs Awake immediately, a newly added bolt
        // strikes at once and can chain onward within the same frame.
        CheckForObject();
    }
    
    public Transform GetTarget()
    {
        return target;
    }

    // Update is called once per frame
    void Update()
    {
        if(currentTime > 0f)
        {
            CheckForObject();

            if(target != null)
            {
                DrawLine();    
            }

            // Counts down in seconds, so with lifetime 1 the bolt stays active for about one
            // second.
            currentTime -= 1f * Time.deltaTime;
        }

        else
        {
            if(oneTime)
            {
                // Destroys only this component; the LineRenderer stays, but hidden.
                line.enabled = false;
                Destroy(this);
            }

            else
            {
                RefillEnergy();
            }
        }
    }

    void CheckForObject()
    {
        Transform currentTarget = null;
        // The list can hold this object's own tag, in which case it is skipped below.
        GameObject[] conducts = GameObject.FindGameObjectsWithTag("conductor");
        GameObject _closestConductor = null;
        float minDistSqr = Mathf.Infinity;
        Vector3 currentPos = source.position;

        foreach (var item in conducts)
        {
            var bolt = item.GetComponent<LightningStrike>();

            // Skips this object itself and any conductor whose bolt already targets this object.
            if(item != gameObject && (bolt == null || bolt.target != transform))
            {
                Vector3 conductPos = item.transform.position - currentPos;
                float distSqr = conductPos.sqrMagnitude;

                if (distSqr < minDistSqr)
                {
                    _closestConductor = item;
                    minDistSqr = distSqr;
                }                
            }
        }

        if (_closestConductor != null)
        {
            currentTarget = _closestConductor.transform;
        }

        // Example: a conductor 1.5 units away gives 2.25, below 4, and is struck; one 2.5 units
        // away gives 6.25, so target keeps its previous value.
        if(currentTarget != null && minDistSqr < maxDist)
        {
            target = currentTarget;
            Strike();
        }

        
    }

    public void RefillEnergy()
    {
        // Called when another bolt strikes this object. It resets the countdown so this link stays
        // lit.
        currentTime = lifetime;
    }

    void Strike()
    {
        Debug.Log("Strike!!");
        line.enabled = true;
        DrawLine();

    
            // A target without a bolt gets one, and that bolt's Awake searches and strikes on its
            // own.
            LightningStrike bolt = target.gameObject.GetComponent<LightningStrike>();

            if (bolt == null)
            {
                target.gameObject.AddComponent<LightningStrike>();
            }

            else
            {                
                bolt.RefillEnergy();
                Debug.Log("Filling other!");
            }
    }

    void DrawLine()
    {   
        line.SetPosition(0, source.position);
        line.SetPosition(1, target.position);
    }
}
