/*
 * Mirrors the Rigidbody's velocity, angular velocity and centre of mass into inspector fields.
 * Awake pushes the fields onto a non-kinematic body, and each FixedUpdate then copies the body's
 * values back. While the body is kinematic, copying stops and the helper is marked paused. On the
 * first step after the body turns non-kinematic again, the stored values are pushed back first, so
 * motion resumes from where it stopped.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Rigidbody))]
[AddComponentMenu("Physics Tool Bag/Force Utilities/Rigidbody Helper")]
public class RigidbodyHelper : MonoBehaviour {

	public Vector3 Velocity;
	public Vector3 AngularVelocity;
	public Vector3 CenterOfMass;
	public Vector3 AngularVelocityRadian;
	
	public bool SleepOnAwake;
	
	public bool SetMaxAV;
	public float MaxAngularVelocity;
	
	public Rigidbody RigidbodyHandler;
	
	private bool isPaused;
	
	private void Awake() {
		if(RigidbodyHandler == null) {
			RigidbodyHandler = GetComponent<Rigidbody>();
		}
		// AngularVelocity is entered in degrees per second and converted for the physics engine;
		// for example, (0, 180, 0) becomes about (0, 3.14, 0) radians.
		AngularVelocityRadian = AngularVelocity * Mathf.Deg2Rad;
		if(RigidbodyHandler) {
			if(!RigidbodyHandler.isKinematic) {
				RigidbodyHandler.velocity = Velocity;
				RigidbodyHandler.angularVelocity = AngularVelocityRadian;
				RigidbodyHandler.centerOfMass = CenterOfMass;
			}
			if(SleepOnAwake) {
				RigidbodyHandler.Sleep();
			}
			if(SetMaxAV) {
				RigidbodyHandler.maxAngularVelocity = MaxAngularVelocity * Mathf.Deg2Rad;	
			}
		}
	}
	
	private void FixedUpdate() {
		if(!RigidbodyHandler.isKinematic) {
			if(isPaused) {
				RigidbodyHandler.velocity = Velocity;
				RigidbodyHandler.angularVelocity = AngularVelocityRadian;
				RigidbodyHandler.centerOfMass = CenterOfMass;
				if(SetMaxAV) {
					RigidbodyHandler.maxAngularVelocity = MaxAngularVelocity * Mathf.Deg2Rad;	
				}
				isPaused = false;
			}
			
			Velocity = RigidbodyHandler.velocity;
			AngularVelocityRadian = RigidbodyHandler.angularVelocity;
			AngularVelocity = AngularVelocityRadian * Mathf.Rad2Deg;
			CenterOfMass = RigidbodyHandler.centerOfMass;
			if(SetMaxAV) {
				MaxAngularVelocity = RigidbodyHandler.maxAngularVelocity * Mathf.Rad2Deg;	
			}
		} else {
			if(!isPaused) {
				isPaused = true;
			}
		}
	}
}
