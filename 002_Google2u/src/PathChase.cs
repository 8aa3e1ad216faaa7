/*
 * Uses a NavMeshAgent only to plan paths toward the nearest object with a liked tag; turning off
 * updatePosition and updateRotation leaves the transform alone. A chase is only considered while
 * the object is off the dead layer, grounded, at or above y 0 and not rising. Otherwise the agent
 * is disabled and the search timer is reset.
 */
using UnityEngine;
using UnityEngine.AI;

[RequireComponent(typeof(NavMeshAgent))]
public class PathChase : MonoBehaviour {

    public string[] likesTags;
    NavMeshAgent navAgent;
	float chaseTimer;
	float chaseTimerMax = 0.5f;

	// Use this for initialization
	void Start () {
        navAgent = GetComponent<NavMeshAgent>();
        navAgent.updatePosition = false;
        navAgent.updateRotation = false;
	}

	// Update is called once per frame
	void Update () {
		if(gameObject.layer != Globals.deadLayer &&IsGrounded() && transform.position.y >= 0f && GetComponent<Rigidbody>().velocity.y <= 0f) {
			// Time is taken off twice per frame while the timer is positive, so the 0.5 s wait
			// runs out after about 0.25 s.
			chaseTimer -= Time.deltaTime;
			if(chaseTimer > 0f) {
				chaseTimer -= Time.deltaTime;
			}
			else {
                // The timer is reset only when the conditions fail, so once it runs out the search
                // repeats every frame.
                LookForObjectToChase();
			}
		}
		else {
			chaseTimer = chaseTimerMax;
            StopChase();
        }
	}

    void LookForObjectToChase()
    {
        // Every tag is checked, and each one in range calls StartChase, so the last tag in range
        // sets the destination; the range is twice Globals.chaseDist.
        for(int i = 0; i < likesTags.GetLength(0); i++)
        {
            Transform chaseObj = FindClosestTarget(likesTags[i]);
            if (chaseObj != null && Vector3.Distance(transform.position, chaseObj.position) < Globals.chaseDist * 2) {
                StartChase(chaseObj);
            }
        }
    }

    public void StartChase(Transform objectToChase)
    {
        navAgent.enabled = true;
        navAgent.SetDestination(objectToChase.position);
    }

    public void StopChase()
    {
        navAgent.enabled = false;
    }

    bool IsGrounded()
    {
        // Grounded means a ray from the pivot hits something within 1 unit below.
        return Physics.Raycast(transform.position, -Vector3.up, 1f);
    }

    /// <summary>
    /// Squared distances give the same ordering without a square root; ties keep the first object
    /// found, and null is returned when none have the tag.
    /// </summary>
    Transform FindClosestTarget(string tag) {
        GameObject[] gos;
        gos = GameObject.FindGameObjectsWithTag(tag);
        GameObject closest = null;
        float distance = Mathf.Infinity;
        Vector3 position = transform.position;
        foreach (GameObject go in gos) {
            Vector3 diff = go.transform.position - position;
            float curDistance = diff.sqrMagnitude;
            if (curDistance < distance) {
                closest = go;
                distance = curDistance;
            }
        }
        if (closest != null) return closest.transform;
        else return null;
    }

    void OnDrawGizmos()
    {
        if (navAgent != null && navAgent.hasPath)
        {
            NavMeshHit hit;
            // Marks the point 2 units along the current path when sampling reaches that far
            // without stopping early.
            bool hitOffmesh = navAgent.SamplePathPosition(-1, 2f, out hit);
            if (!hitOffmesh)
            {
                Gizmos.color = Color.red;
                Gizmos.DrawWireSphere(hit.position, 0.1f);
            }
        }
    }
}
