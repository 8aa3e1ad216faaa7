/*
 * A handle hangs from a SpringJoint whose maxDistance switches among three limits according to
 * DrawstringState: Idle, Disabled or Active. While the state is not Disabled, each frame Update
 * measures the handle's distance to RM.holePos and sets the state to Active inside
 * holeActivateRadius, otherwise to Idle. IsPulled reports true only when the state is Active and
 * the handle is below y = 0. Gizmos draw the three limits below the cached start position.
 */
using UnityEngine;

public class Drawstring : MonoBehaviour
{
	public float holeActivateRadius = 2; 
	public Transform handle;
	public Transform handleAttachPoint;
	public SpringJoint spring;

	public float idleMaxY;
	
	public float disabledMaxY;
	
	public float activeMaxY;
		
	public DrawstringState state;

	private Vector3 startPos;
	
	// Use this for initialization
	void Start()
	{
		// Start caches the rest position used by the gizmos and applies the limit for the state
		// set in the inspector.
		startPos = handle.position;
		spring.anchor = Vector3.zero;
		SetState(state);
	}

	public Vector3 GetRopeAttachPoint()
	{
		if (handleAttachPoint != null)
		{
			return handleAttachPoint.position;
		}
		else
		{
			return handle.position;
		}
	}

	// Update is called once per frame
	void Update()
	{
		if (state != DrawstringState.Disabled)
		{
			// Example: with holeActivateRadius 2, a handle 1.5 units from the hole becomes Active,
			// and at 2 or more it drops back to Idle.
			if (Vector3.Distance(handle.position, RM.holePos) < holeActivateRadius)
			{
				SetState(DrawstringState.Active);
			}
			else
			{
				SetState(DrawstringState.Idle);
			}
		}
	}

	public bool IsPulled()
	{
		if (state == DrawstringState.Active)
		{
			if (handle.position.y < 0f)
			{
				return true;
			}
		}

		return false;
	}

	public void SetIdleMaxY(float n)
	{
		idleMaxY = n;

		// The new limit is applied to the spring at once only if Idle is the current state;
		// otherwise SetState applies it later.
		if (state == DrawstringState.Idle)
		{
			spring.maxDistance = idleMaxY;
		}
	}

	public void SetDisabledMaxY(float n)
	{
		disabledMaxY = n;
		if (state == DrawstringState.Disabled)
		{
			spring.maxDistance = disabledMaxY;
		}
	}

	public DrawstringState GetState()
	{
		return state;
	}

	public void SetState(DrawstringState s)
	{
		if (s == DrawstringState.Idle)
		{
			spring.maxDistance = idleMaxY;
		}
		else if (s == DrawstringState.Disabled)
		{
			spring.maxDistance = disabledMaxY;
		}
		else if (s == DrawstringState.Active)
		{
			// A state outside these three leaves maxDistance unchanged but is still stored.
			spring.maxDistance = activeMaxY;
		}

		state = s;
	}

	void OnDrawGizmos()
	{
		if (!Application.isPlaying)
		{
			startPos = handle.position;
		}

		Gizmos.DrawWireCube(startPos, Vector3.one * 0.1f);
		Gizmos.DrawWireSphere(handle.position, holeActivateRadius);

		var pos = startPos + spring.anchor;

		Gizmos.color = Color.black;
		Gizmos.DrawLine(handle.position, pos);
		
		Gizmos.color = Color.grey;
		Utils.DrawCircle(pos + new Vector3(0, -idleMaxY), 0.1f);

		Gizmos.color = Color.red;
		Utils.DrawCircle(pos + new Vector3(0, -disabledMaxY), 0.1f);

		Gizmos.color = Color.green;
		Utils.DrawCircle(pos + new Vector3(0, -activeMaxY), 0.1f);

		Gizmos.color = Color.grey;
		Gizmos.DrawLine(pos, pos + new Vector3(0, -activeMaxY));
	}
}
