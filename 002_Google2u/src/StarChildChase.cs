/*
 * Moves a creature toward food. Once a second, CheckChase picks the nearest object tagged
 * foodSource, or foodDump once touching a food source has set hasFood, and FixedUpdate slides the
 * creature toward that target. While it chases, repeating calls turn it toward the target and hop
 * it, and a Wander component on the same object is paused. Finding no target, being at or below y
 * 0, or being on Globals.deadLayer cancels the chase and lets wandering resume.
 */
using UnityEngine;

public class StarChildChase : MonoBehaviour {
	public bool chase = true;
	public Transform target;
	public bool hasFood;
	public string foodSource;
	public string foodDump;

	Wander wanderScript;

	float bumpFrequency = 1.5f;
	float lookFrequency = 0.1f;

	public float chaseDistMultiplier = 1;
	public float chaseSpeedMultiplier = 1;
	public bool chaseFromAnywhere;

	// Use this for initialization
	void Start () {
		wanderScript = GetComponent<Wander> ();
		// The first check runs immediately, then one runs every second.
		InvokeRepeating ("CheckChase", 0, 1f);
	}

	void OnCollisionEnter(Collision collision) {
		if (collision.collider.CompareTag(foodSource) && !hasFood)
        {
			hasFood = true;
            print(transform.name + " got food");
        }
		else if (collision.collider.CompareTag(foodDump) && hasFood){
		}
	}

	// Update is called once per frame
	void FixedUpdate () {
		if (chase && target != null) {
			// MoveTowards never overshoots the target. Inside FixedUpdate, Time.deltaTime is the
			// fixed step, so the speed applies per physics tick.
			transform.position = Vector3.MoveTowards (transform.position, target.position, Globals.chaseSpeed * chaseSpeedMultiplier * Time.deltaTime);
		}
		
	}

	void CheckChase()
    {
		if (gameObject.layer != Globals.deadLayer)
        {
			if (transform.position.y > 0)
            {
				bool tryChase = false;
				Transform closestTarget = null;

				// The target tag depends on hasFood, which only collisions set.
				if (hasFood)
                {
					closestTarget = FindClosestTarget (foodDump);
				}
				else
                {
					closestTarget = FindClosestTarget (foodSource);
				}

				if (closestTarget != null)
                {
					Debug.Log(transform.name + " going towards " + closestTarget);
					StartChase (closestTarget);
					tryChase = true;
				}
				if (!tryChase)
                {
					CancelChase ();
				}
			}
            else
            {
				CancelChase ();
			}
		}
        else
        {
			CancelChase ();
		}
	}

    void StartChase(Transform newTarget)
    {
        target = newTarget;
        chase = true;
        // Each CheckChase that finds a target calls this again, so the hop and the restart of both
        // repeaters happen once a second while a target exists.
        Jump();
        CancelInvoke("Bump");
        InvokeRepeating("Bump", bumpFrequency, bumpFrequency);
        CancelInvoke("LookAtTarget");
        InvokeRepeating("LookAtTarget", 0f, lookFrequency);
        if (wanderScript != null)
        {
            wanderScript.wander = false;
            wanderScript.waitToWander = false;
        }
    }

    void CancelChase()
    {
        target = null;
        chase = false;
        CancelInvoke("Bump");
        CancelInvoke("LookAtTarget");
        // Wandering resumes only when waitToWander is false; StartChase clears that flag, so a
        // creature that has chased resumes wandering here.
        if (wanderScript != null && !wanderScript.waitToWander)
        {
            wanderScript.wander = true;
            wanderScript.NewDirection();
        }
    }

    Transform FindClosestTarget(string tag)
    {
        GameObject[] gos;
        gos = GameObject.FindGameObjectsWithTag(tag);
        GameObject closest = null;
        float distance = Mathf.Infinity;
        Vector3 position = transform.position;

        foreach (GameObject go in gos)
        {
            Vector3 diff = go.transform.position - position;
            // Squared distances give the same ordering without a square root; when no object has
            // the tag, the method returns null.
            float curDistance = diff.sqrMagnitude;
            if (curDistance < distance)
            {
                closest = go;
                distance = curDistance;
            }
        }

        if (closest != null)
        {
            return closest.transform;
        }
        return null;
    }

    void LookAtTarget()
    {
        if (target != null) {
			Vector3 lookPos = target.position;
			// Flattening the look point to the creature's own height keeps it upright, turning
			// only about y.
			lookPos.y = transform.position.y;
			transform.LookAt (lookPos);
		}

	}

	void Jump(){
		if (IsGrounded ()) {
			this.GetComponent<Rigidbody> ().AddForce (new Vector3 (0, Globals.jumpHeight, 0));
		}
	}

	void Bump() {
		if (IsGrounded ()) {
			// A bump is half the force of a jump.
			this.GetComponent<Rigidbody> ().AddForce (new Vector3 (0, Globals.jumpHeight / 2, 0));
		}
	}
	bool IsGrounded(){
		// Grounded means something lies within 1 unit straight below the pivot.
		return Physics.Raycast (transform.position, -Vector3.up, 1);
	}
}
