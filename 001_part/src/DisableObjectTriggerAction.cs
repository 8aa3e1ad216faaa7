/*
 * When executed, hides the renderer, makes the rigidbody kinematic and disables the collider, each
 * as its flag allows. If WillDestroy is set, it then destroys DestroyGameObject once DestroyDelay
 * seconds have passed.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Physics Tool Bag/Force Trigger Actions/Disable Object Trigger Action")]
public class DisableObjectTriggerAction : TriggerAction {

	public Renderer TriggerRenderer;
	public Rigidbody TriggerRigidBody;
	public Collider TriggerCollider;
	
	public GameObject DestroyGameObject;
	
	public bool DisableRenderer = true;
	public bool DisableRigidBody = true;
	public bool DisableCollider = true;
	public bool WillDestroy = true;
	
	/// <summary>
	/// Seconds between ExecuteAction and destruction. Calling ExecuteAction again moves the
	/// deadline to the new time plus this delay.
	/// </summary>
	public float DestroyDelay = 2f;
	
	private bool executed;
	private float destroyTime;
	
	/// <summary>
	/// After ExecuteAction, if WillDestroy is set, DestroyGameObject is destroyed once Time.time reaches the stored
	/// deadline.
	/// </summary>
	private void Update() {
		if(executed && WillDestroy) {
			if(Time.time >= destroyTime) {
				Destroy(DestroyGameObject);
			}
		}
	}
	
	/// <summary>
	/// amount is not used. Setting isKinematic stops the physics engine from moving the body.
	/// </summary>
	public override void ExecuteAction(float amount = 1) {
		if(DisableRenderer) {
			TriggerRenderer.enabled = false;
		}
		if(DisableRigidBody) {
			TriggerRigidBody.isKinematic = true;	
		}
		if(DisableCollider) {
			TriggerCollider.enabled = false;	
		}
		executed = true;
		destroyTime = Time.time + DestroyDelay;
	}
}
