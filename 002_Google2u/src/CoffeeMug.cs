/*
 * Breaks a physics prop on a hard impact. After a grace delay, a collision whose relative speed
 * exceeds a tolerance plays a sound and releases the break particles. It then clears the FallState
 * shadow and destroys the object.
 */
using UnityEngine;

public class CoffeeMug : MonoBehaviour
{
	private bool broken;

	private bool breakable;

	public ParticleSystem breakParticles;

	public float groundBreakTolerance = 5f;

	public float breakTolerance = 9f;

	public float delayBeforeBreakable = 1f;

	private void Start()
	{
		ParticleSystem.MainModule main = breakParticles.main;
		main.loop = false;
		Invoke("SetBreakable", delayBeforeBreakable);
	}

	private void SetBreakable()
	{
		breakable = true;
	}

	private void OnCollisionEnter(Collision col)
	{
		// Impacts are ignored during the grace delay, once broken, at or below RM.holePos.y, and
		// while this object is on the Fall layer.
		if (breakable && !broken && !(base.transform.position.y <= RM.holePos.y) && base.gameObject.layer != LayerMask.NameToLayer("Fall"))
		{
			Vector3 relativeVelocity = col.relativeVelocity;
			float tolerance = breakTolerance;
			// With the defaults, a ground hit at 6 units per second breaks the mug, while the same
			// hit on other layers (limit 9) does not.
			if (col.collider.gameObject.layer == LayerMask.NameToLayer("Ground"))
			{
				tolerance = groundBreakTolerance;
			}
			if (relativeVelocity.magnitude > tolerance)
			{
				Break();
			}
		}
	}

	private void Break()
	{
		AudioController.Play("Wood Break");
		broken = true;
		breakParticles.Play();
		// The particles are unparented so they outlive the Destroy below, and they remove
		// themselves after 3 seconds.
		breakParticles.transform.parent = null;
		breakParticles.gameObject.AddComponent<CleanupAfterSpawn>().SelfDestruct(3f);
		FallState fallState = GetComponent<FallState>();
		fallState.RemoveShadow();
		fallState.shadowScale = 0f;
		Object.Destroy(base.gameObject);
	}
}
