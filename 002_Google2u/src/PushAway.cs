/*
 * Pushes rigidbodies in the trigger horizontally away from this object's centre. The push is
 * force.y at the centre and blends to force.x at distance forceBounds.y and beyond.
 */
using UnityEngine;

public class PushAway : MonoBehaviour
{
	public Vector2 force;

	public Vector2 forceBounds;

	private void OnTriggerStay(Collider other)
	{
		Rigidbody body = other.GetComponent<Rigidbody>();
		if (body != null)
		{
			// Heights are flattened to zero, so the push is purely horizontal.
			Vector3 otherPos = new Vector3(other.transform.position.x, 0f, other.transform.position.z);
			Vector3 selfPos = new Vector3(base.transform.position.x, 0f, base.transform.position.z);
			float distance = Vector3.Distance(otherPos, selfPos);
			Vector3 direction = (otherPos - selfPos).normalized;
			// For example, with force (1, 10), forceBounds.y 4 and distance 2, the factor is 0.5
			// and the strength is 5.5.
			float strength = Mathf.Lerp(force.y, force.x, Mathf.Clamp01(distance / forceBounds.y));
			// Acceleration mode ignores mass. A body exactly at the centre gets a zero direction
			// and no push.
			body.AddForce(direction * strength, ForceMode.Acceleration);
			Debug.DrawRay(other.transform.position, direction * strength, Color.red, 5f);
		}
	}

	private void OnDrawGizmos()
	{
		// forceBounds.x is only drawn here and does not affect the force.
		Gizmos.DrawWireSphere(base.transform.position, forceBounds.x);
		Gizmos.DrawWireSphere(base.transform.position, forceBounds.y);
	}
}
