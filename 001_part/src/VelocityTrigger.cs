/*
 * Runs the attached TriggerActions while the Rigidbody's speed lies strictly between the enabled
 * bounds; with neither bound enabled, the condition always holds. Failing a bound clears
 * IsTriggered, so a non-continual trigger fires once per entry into the range.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Rigidbody))]
[AddComponentMenu("Physics Tool Bag/Force Triggers/Velocity Trigger")]
public class VelocityTrigger : MonoBehaviour {

	
	public float MinVelocity;
	public bool UseMinVelocity;
	public float MaxVelocity;
	public bool UseMaxVelocity;
	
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
		bool trigger = true;
		
		if(TriggerOnce == true && IsTriggered) {
			return;
		}
		
		// Example: with MinVelocity 1 and MaxVelocity 3, a speed of 2 fires once, and a speed of 1
		// or 3 re-arms the trigger.
		if(UseMinVelocity) {
			if(RigidbodyHandler.velocity.magnitude <= MinVelocity) {
				trigger = false;
			}
		}
		
		if(UseMaxVelocity) {
			if(RigidbodyHandler.velocity.magnitude >= MaxVelocity) {
				trigger = false;
			}
		}
		
		if(trigger) {
			if(!ContinuallyTrigger && !IsTriggered) {
				ExecuteTriggers();
			} else if(ContinuallyTrigger){
				ExecuteTriggers();
			}
			
			IsTriggered = true;
		} else if (IsTriggered){
			IsTriggered = false;
		}
	}
	
	private void ExecuteTriggers() {
		IsTriggered = true;
		foreach(TriggerAction ta in TriggerActions) {
			ta.ExecuteAction();	
		}
	}
}
