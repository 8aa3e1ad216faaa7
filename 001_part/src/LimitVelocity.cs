/*
 * Caps the Rigidbody's speed at MaxVelocity after each frame's updates. Constrain rescales the
 * velocity straight to MaxVelocity. Ease uses a target speed, computed in FixedUpdate, that goes
 * only part of the way toward the cap.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Rigidbody))]
[AddComponentMenu("Physics Tool Bag/Force Utilities/Limit Velocity")]
public class LimitVelocity : MonoBehaviour {

	public LimitVelocityModes LimitMode;
	
	public Rigidbody RigidbodyHandler;
	
	public float MaxVelocity = 1f;
	private float velocityMagnitude;
	public float EaseAmount = 1f;
	
	
	private void Start() {
		if(RigidbodyHandler == null) {
			RigidbodyHandler = GetComponent<Rigidbody>();
		}	
	}
	
	public void LateUpdate() {
		if(RigidbodyHandler.velocity.magnitude > MaxVelocity) {
			if(LimitMode == LimitVelocityModes.Constrain) {
				RigidbodyHandler.velocity = RigidbodyHandler.velocity.normalized * MaxVelocity;
			} else if (LimitMode == LimitVelocityModes.Ease) {
				// The direction is kept and only the length changes.
				RigidbodyHandler.velocity = RigidbodyHandler.velocity.normalized * velocityMagnitude;
			}
		}
	}
	
	public void FixedUpdate() {
		if(LimitMode == LimitVelocityModes.Ease) {
			// Example: speed 10, MaxVelocity 4 and EaseAmount 0.5 give 10 - 6*0.5 = 7. EaseAmount
			// 1 gives exactly 4, and 0 leaves the speed unchanged.
			velocityMagnitude = RigidbodyHandler.velocity.magnitude - (RigidbodyHandler.velocity.magnitude - MaxVelocity) * EaseAmount;
		}
	}
}
