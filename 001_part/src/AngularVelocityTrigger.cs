/*
 * Watches the Rigidbody's angular speed every frame and runs each attached TriggerAction while
 * that speed is inside the enabled bounds. Leaving the range clears IsTriggered. A non-continual
 * trigger therefore fires once per entry into the range, while ContinuallyTrigger fires on every
 * in-range frame.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Rigidbody))]
[AddComponentMenu("Physics Tool Bag/Force Triggers/Angular Velocity Trigger")]
public class AngularVelocityTrigger : MonoBehaviour {

	
	/// <summary>
	/// Inclusive lower bound on the angular velocity magnitude, which Unity reports in radians per
	/// second. It is checked only when UseMinAngularVelocity is set.
	/// </summary>
	public float MinAngularVelocity;
	public bool UseMinAngularVelocity;
	public float MaxAngularVelocity;
	public bool UseMaxAngularVelocity;
	
	public Rigidbody RigidbodyHandler;
	
	public TriggerAction[] TriggerActions;
	
	public bool TriggerOnce;
	public bool ContinuallyTrigger;
	public bool IsTriggered;
	
	
	private void Awake() {
		if(RigidbodyHandler == null) {
			RigidbodyHandler = GetComponent<Rigidbody>();
		}
		if(TriggerActions == null) {
			TriggerActions = new TriggerAction[1];
		}
		IsTriggered = false;
	}
	
	private void Update() {
		bool trigger = false;
		
		// With TriggerOnce set, the first firing ends all later checks, because nothing below can
		// clear IsTriggered after this return.
		if(TriggerOnce == true && IsTriggered) {
			return;
		}
		// With both flags off, trigger stays false and nothing fires. For example, Min 2 and Max 5
		// fire at magnitude 3 or 5 and re-arm at 6.
		if(UseMinAngularVelocity && UseMaxAngularVelocity) {
			if(RigidbodyHandler.angularVelocity.magnitude >= MinAngularVelocity) {
				if(RigidbodyHandler.angularVelocity.magnitude <= MaxAngularVelocity) {
					trigger = true;
				} else {
					IsTriggered = false;
				}
			} else {
				IsTriggered = false;
			}
		} else if (UseMinAngularVelocity) {
			if(RigidbodyHandler.angularVelocity.magnitude >= MinAngularVelocity) {
				trigger = true;
			} else {
				IsTriggered = false;
			}
		} else if (UseMaxAngularVelocity) {
			if(RigidbodyHandler.angularVelocity.magnitude <= MaxAngularVelocity) {
				trigger = true;
			} else {
				IsTriggered = false;
			}
		}
		
		if(trigger) {
			if(!ContinuallyTrigger && !IsTriggered) {
				ExecuteTriggers();
			} else if(ContinuallyTrigger){
				ExecuteTriggers();
			}
		}
	}
	
	private void ExecuteTriggers() {
		IsTriggered = true;
		foreach(TriggerAction ta in TriggerActions) {
			ta.ExecuteAction();	
		}
	}
}
