/*
 * Spawns particles where this body collides hard enough. The effect is chosen by the other
 * collider's layer and sized from collider bounds, and it plays through RM.particleManager.
 */
using UnityEngine;

public class RigidbodyImpactHandler : MonoBehaviour {

	/// <summary>
	/// Compared with the squared relative speed, so 15 means a speed of about 3.87.
	/// </summary>
	const float MIN_VELOCITY = 15f;

	private const float GROUND_PARTICLE_VERTICAL_OFFSET = 0.125f;
	private const float BOUND_SCALE_MODIFIER = 0.66f;

	void OnCollisionEnter (Collision collision) {
		float velocity = collision.relativeVelocity.sqrMagnitude;

		if (velocity > MIN_VELOCITY) {
			OnImpact (collision.contacts[0], collision.relativeVelocity.sqrMagnitude);
		}
	}

	void OnImpact (ContactPoint contact, float velocity) {
		if (RM.particleManager) {
			int layer = contact.otherCollider.gameObject.layer;
			// The scale is the bounds diagonal times √0.66. A 1×1×1 box has a squared size of 3,
			// which gives √1.98 ≈ 1.41.
			float scale = contact.thisCollider.bounds.size.sqrMagnitude*BOUND_SCALE_MODIFIER;
			scale = Mathf.Sqrt (scale);

			if (layer == 8 || layer == 9) {
				RM.particleManager.DustPuff (contact.point + Vector3.up*GROUND_PARTICLE_VERTICAL_OFFSET, scale);
			}else if (layer == 16 || layer == 26) {
				return;
			}
			else{
				// For impacts, the smaller collider's diagonal sets the size.
				if (contact.thisCollider.bounds.size.sqrMagnitude > contact.otherCollider.bounds.size.sqrMagnitude) {
					scale = contact.otherCollider.bounds.size.sqrMagnitude * BOUND_SCALE_MODIFIER;
					scale = Mathf.Sqrt (scale);
				}
				RM.particleManager.Impact (contact.point, scale);
			}
		}
	}
}
