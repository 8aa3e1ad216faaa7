/*
 * Turns the object each frame to face its Rigidbody's direction of travel plus an Euler offset.
 * Turning pauses from a collision's enter event until its exit event.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Physics Tool Bag/Force Utilities/Orient To Velocity")]
public class OrientToVelocity : MonoBehaviour {

	public Vector3 offset;
	
	public Rigidbody RigidbodyHandler;
	public Transform TransformHandler;
	
	public float easeAmount = 1f;
	
	private bool isOrienting = true;
	
	
	private void Start() {
		if(RigidbodyHandler == null) {
			RigidbodyHandler = GetComponent<Rigidbody>();
		}
		if(TransformHandler == null) {
			TransformHandler = transform;
		}
	}	
	
	private void Update () {
		// The speed check keeps LookRotation from receiving a zero vector.
		if(RigidbodyHandler.velocity.magnitude > 0 && isOrienting) {
			Quaternion newQuat = Quaternion.LookRotation(RigidbodyHandler.velocity) * Quaternion.Euler(offset);
			
			// easeAmount is the Lerp fraction per frame: 1 snaps to the target and 0.1 covers a
			// tenth of the remaining angle each frame, so the turn rate depends on frame rate.
			TransformHandler.rotation = Quaternion.Lerp(TransformHandler.rotation, newQuat, easeAmount);
		}	
	}
	
	private void OnCollisionEnter( Collision collision ) {
		isOrienting = false;
	}
	
	private void OnCollisionExit( Collision collision ) {
		isOrienting = true;
	}
}
