/*
 * Watches the hole's top opening. It decides whether a launch is possible, holds an object that
 * gets stuck in the hole, fills or empties the hole's water through RM.holeContents, and switches
 * FallState objects between respecting the hole and the ground. A sphere cast upward sets
 * launchValid each frame. While hidden, the three trigger callbacks ignore everything; catching a
 * stuck object sets hidden, and releasing it clears it.
 */
using UnityEngine;

public class HoleTriggerTop : MonoBehaviour {
	public bool hittingSolid;
	public bool makingMusic;
	[HideInInspector]
	public bool hidden = true;
	public GameObject objStuckInHole;
  float holeOffsetTimer = 0;
  const float holeOffsetTime = 0.1f;

	bool launchValid;

	const float LAUNCH_CAST_DISTANCE = 5f;
	const float LAUNCH_CAST_RADIUS = 0.75f;
	const int DEBUG_LAUNCH_RINGS = 6;
	const float DEBUG_HIT_RAY_DURATION = 1f;

	// Use this for initialization
	void Start () {
		hidden = true;
	}

	float stuckYOffset = 0.25f;
    // Update is called once per frame
    void Update() {
        //Stuck Connect
        if (objStuckInHole != null)
		{
            // The timer starts at or below zero, so on the first stuck frame the target height
            // becomes 0.53, and it stays there.
            if (holeOffsetTimer <= 0)
            {
                stuckYOffset = 0.53f;
                holeOffsetTimer = holeOffsetTime;
            }
            Vector3 connectedPos = transform.position;
            // At 60 fps the factor 80 × 1/60 ≈ 1.33 is clamped to 1 by Mathf.Lerp, so the height
            // goes straight to stuckYOffset. The position then approaches the trigger with a
            // factor of about 0.67.
            connectedPos.y = Mathf.Lerp(objStuckInHole.transform.position.y, stuckYOffset, Time.deltaTime * 80f);
            objStuckInHole.transform.position = Vector3.Lerp(objStuckInHole.transform.position, connectedPos, Time.deltaTime * 40);
            objStuckInHole.transform.rotation = Quaternion.Slerp(objStuckInHole.transform.rotation, Quaternion.identity, Time.deltaTime * 5);
            holeOffsetTimer -= 1f * Time.deltaTime;
        }
        UpdateLaunchTest();
    }

	void UpdateLaunchTest()
	{
        RaycastHit hitInfo;
		Vector3 castPosition = transform.position;
		// A launch is blocked only when the first thing hit in a 0.75-radius sphere within 5 units
		// upward matches none of these hole objects, names, tag, trigger flag or layers. Hitting
		// nothing allows the launch.
		if (Physics.SphereCast(castPosition, LAUNCH_CAST_RADIUS, transform.up, out hitInfo, LAUNCH_CAST_DISTANCE))
		{
			var collider = hitInfo.collider;
			FallState hit = collider.GetComponent<FallState>();
			if (hit || collider.gameObject.layer == 8 || collider.gameObject.name.Contains("collision") ||
				collider.gameObject.name == "Catcher" || collider.gameObject.name == "Invisible Wall" || collider.gameObject.name == "TriggerBottom" 
				|| collider.gameObject.CompareTag("dontblockshots") || collider.isTrigger || collider.gameObject.layer == 12 || collider.gameObject.layer == 11)
			{
				// Hitting hole thing, don't worry about it
				launchValid = true;
			}
			else
			{
				// Hitting terrain, dissalow
				launchValid = false;
			}
            Debug.DrawLine(transform.position, hitInfo.point, Color.red, DEBUG_HIT_RAY_DURATION);
        }
		else
		{
			launchValid = true;
		}
	}

	public bool GetLaunchValid()
	{
		return launchValid;
	}

	void OnDrawGizmos()
	{
		if( Globals.debugMode )
		{
			if( launchValid )
			{
				Gizmos.color = Color.green;
			}
			else
			{
				Gizmos.color = Color.red;
			}
			Gizmos.DrawRay(transform.position, transform.up * LAUNCH_CAST_DISTANCE);

			for( int i = 0; i < DEBUG_LAUNCH_RINGS; i++ )
			{
				// Rings sit at fractions 0, 1/6 … 5/6 of the cast length along world up, while the
				// cast itself follows transform.up.
				Utils.DrawCircle(Vector3.Lerp(transform.position, transform.position + (Vector3.up * LAUNCH_CAST_DISTANCE), i / ((float)DEBUG_LAUNCH_RINGS)), LAUNCH_CAST_RADIUS);
			}
			Utils.DrawCircle(transform.position, LAUNCH_CAST_RADIUS);
		}
	}

    void OnObjStuckInHole(GameObject obj)
    {
        // Setting hidden keeps the trigger callbacks from catching the object again, and kinematic
        // lets Update drive it.
        hidden = true;
        objStuckInHole = obj;
        objStuckInHole.GetComponent<Rigidbody>().isKinematic = true;
        //Collider
        Collider[] objColliders = objStuckInHole.GetComponentsInChildren<Collider>();
        for (int i = 0; i < objColliders.Length; i++)
        {
            if (!objColliders[i].isTrigger)
                objColliders[i].enabled = objColliders[i].gameObject.CompareTag("block") ? true : false;
        }
        objStuckInHole.GetComponent<Collider>().enabled = false;
        AudioController.Play("Pop");
    }

    public void OnStuckObjectReleased()
    {
        hidden = false;
        objStuckInHole.GetComponent<Rigidbody>().isKinematic = false;
        //Collider
        Collider[] objColliders = objStuckInHole.GetComponentsInChildren<Collider>();
        for (int i = 0; i < objColliders.Length; i++)
        {
            if (!objColliders[i].isTrigger)
                objColliders[i].enabled = objColliders[i].gameObject.CompareTag("block") ? false : true;
        }
        objStuckInHole.GetComponent<Collider>().enabled = true;
        objStuckInHole.transform.position = objStuckInHole.transform.position - (Vector3.up * 1);
        objStuckInHole = null;
        AudioController.Play("Pop");
    }

    public void SetHidden(bool setHidden)
    {
        hidden = setHidden;

        if (hidden)
        {
            // Every FallState in the scene switches to respecting the ground once the hole is
            // hidden.
            FallState[] sceneFallStates = FindObjectsOfType<FallState>();

            for (int i = 0; i < sceneFallStates.Length; i++)
            {
                sceneFallStates[i].RespectGround();
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
		if(hidden) return;
		FallState fs = other.GetComponent<FallState>();
		if (fs)
		{
			fs.RespectHole();
		}

		if (other.CompareTag("water")) //Filling a hole
		{
			{
				//if we're able to put some water in
				if (!RM.holeContents.GetWater())
				{
					WaterVolume wv = other.GetComponent<WaterVolume>();
					if (wv != null)
					{
						// Water is taken only while the hole is empty, in an amount given by the
						// hole's target scale. The hole counts as filled only if the volume's
						// fillHole is set.
						wv.Drain(RM.holeScale.GetScale());
						if (wv.fillHole)
						{
							RM.holeContents.SetWater(true);
						}
					}
					else
					{
						print("failed");
					}
				}
			}
		}
        else if (other.CompareTag("stop water")) //Removing water from hole
        {
            if (RM.holeContents.GetWater())
            {
                AudioController.Play("Bird Drink");
                FindObjectOfType<DrinkingBird>().OnDrinkWater();
                RM.holeContents.SetWater(false);
            }
        }
    }

    void OnTriggerStay(Collider other)
    {
		if (hidden) return;
		FallState fs = other.GetComponent<FallState>();
		// A stick-in-hole object sticks once it is within 0.6 units of the trigger centre. The
		// hidden flag set on sticking stops this from repeating.
		if (fs && fs.stickInHole && Vector3.Distance(other.transform.position, this.transform.position) < 0.6f)
		{
            Debug.Log("Got ONe Stuck in hole!");
            OnObjStuckInHole(other.gameObject);
        }

		 // Uses the launch test's exemptions except the dontblockshots tag; anything else marks
		 // hittingSolid.
		 if (fs || other.gameObject.layer == 8 || other.gameObject.name.Contains("collision") || 
			 other.gameObject.name == "Catcher" || other.gameObject.name == "Invisible Wall" || other.gameObject.name == "TriggerBottom" 
			 || other.isTrigger || other.gameObject.layer == 12 || other.gameObject.layer == 11)
		 {
			//am fs or am collision
		 }
		 else
		 {
			 hittingSolid = true;
		 }

		DrinkingBird bird = other.GetComponent<DrinkingBird>();
		if (bird != null && RM.holeContents.GetWater())
		{
			bird.TryDrink();
		}
	}

    void OnTriggerExit(Collider other)
    {
		if (hidden) return;
		FallState fs = other.GetComponent<FallState>();
		if (fs)
		{
			fs.RespectGround();
            if(other != null)
            {
				// Plays the landing sound only if the object still reports RespectHole and leaves
				// below y = 0.
				if(fs.GetRespectHole())
				{
					if(other.transform.position.y < 0f)
					{
						AudioController.Play("Land In Hole");
					}
				}
            }
		}
		else
		{
			// Any non-FallState exit clears hittingSolid, including one that never set it.
			hittingSolid = false;
		}
	}
}
