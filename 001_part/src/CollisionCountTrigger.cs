/*
 * Counts the collisions this object enters and runs the attached TriggerActions while the count
 * lies inside the enabled bounds. Leaving the range clears IsTriggered, and ContinuallyTrigger
 * fires on every in-range frame.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Rigidbody))]
[AddComponentMenu("Physics Tool Bag/Force Triggers/Collision Count Trigger")]
public class CollisionCountTrigger : MonoBehaviour {
	
	public int MinTriggerCount;
	public bool UseMinTriggerCount;
	public int MaxTriggerCount;
	public bool UseMaxTriggerCount;
	
	/// <summary>
	/// Rises by one on each OnCollisionEnter and never falls here; Awake resets it to zero.
	/// </summary>
	public int CollisionCount;
	
	public TriggerAction[] TriggerActions;
	
	public Rigidbody RigidbodyHandler;
	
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
		CollisionCount = 0;
	}
	
	public void OnCollisionEnter( Collision collider ) {
		CollisionCount++;
	}
	
	private void Update() {
		bool trigger = false;
		
		if(TriggerOnce == true && IsTriggered) {
			return;
		}
		// For example, Min 3 and Max 5 fire on the third collision and clear IsTriggered on the
		// sixth, after which the count cannot return into range. With only the max bound, the
		// condition holds from the start, since the count begins at 0.
		if(UseMinTriggerCount && UseMaxTriggerCount) {
			if(CollisionCount >= MinTriggerCount) {
				if(CollisionCount <= MaxTriggerCount) {
					trigger = true;
				} else {
					IsTriggered = false;
				}
			} else {
				IsTriggered = false;
			}
		} else if (UseMinTriggerCount) {
			if(CollisionCount >= MinTriggerCount) {
				trigger = true;
			} else {
				IsTriggered = false;
			}
		} else if (UseMaxTriggerCount) {
			if(CollisionCount <= MaxTriggerCount) {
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
