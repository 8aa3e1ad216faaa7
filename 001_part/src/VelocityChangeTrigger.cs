/*
 * Detects sudden changes in the Rigidbody's motion. It keeps the last CalculationSpan velocity and
 * angular velocity samples, one per physics step, and compares the newest sample with the oldest.
 * The attached TriggerActions run when every enabled bound on those differences holds; with no
 * bound enabled, the condition always holds. The largest differences seen are exposed through
 * read-only properties.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Rigidbody))]
[AddComponentMenu("Physics Tool Bag/Force Triggers/Velocity Change Trigger")]
public class VelocityChangeTrigger : MonoBehaviour {
	
	/// <summary>
	/// Window length in fixed steps, forced to at least 1 in Awake. With span N, the difference
	/// covers N - 1 steps, so a span of 1 always yields zero.
	/// </summary>
	public int CalculationSpan;
	
	public float MinVelocityChange;
	public bool UseMinVelocityChange;
	public float MaxVelocityChange;
	public bool UseMaxVelocityChange;
	public float MinAngularVelocityChange;
	public bool UseMinAngularVelocityChange;
	public float MaxAngularVelocityChange;
	public bool UseMaxAngularVelocityChange;
	
	public TriggerAction[] TriggerActions;
	
	public Rigidbody RigidbodyHandler;
	
	public bool TriggerOnce;
	public bool ContinuallyTrigger;
	public bool IsTriggered;
	
	private Vector3[] velocityCache;
	private Vector3[] angularVelocityCache;
	
	private Vector3 vDiff;
	private Vector3 avDiff;
	
	private float maxLoggedVDiff;
	private float maxLoggedAVDiff;
	
	private float startTime;
	
	private void Awake() {
		if(RigidbodyHandler == null) {
			RigidbodyHandler = GetComponent<Rigidbody>();
		}
		if(TriggerActions == null) {
			TriggerActions = new TriggerAction[1];
		}
		if(CalculationSpan < 1) {
			CalculationSpan = 1;
		}
		// Both windows start filled with the current velocities, so the first differences are
		// zero.
		velocityCache = new Vector3[CalculationSpan];
		angularVelocityCache = new Vector3[CalculationSpan];
		for(int i=0; i<CalculationSpan; i++)
		{
			velocityCache[i] = RigidbodyHandler.velocity;
			angularVelocityCache[i] = RigidbodyHandler.angularVelocity;
		}
		IsTriggered = false;	
		startTime = Time.time;
	}
	
	public float AngularVelocityDifference{get{return avDiff.magnitude;}}
	public float VelocityDifference{get{return vDiff.magnitude;}}
	public float MaxLoggedVDiff{get{return maxLoggedVDiff;}}
	public float MaxLoggedAVDiff{get{return maxLoggedAVDiff;}}
	
	private void FixedUpdate() {
		int i;
		int last = CalculationSpan-1;
		bool trigger = true;
		
		// With TriggerOnce set, this return also stops the sampling and the logged maxima.
		if(TriggerOnce == true && IsTriggered) {
			return;
		}
		
		// Shifts every sample one slot toward index 0, dropping the oldest, before the newest
		// sample goes into the last slot.
		for(i=0; i < last; i++) {
			velocityCache[i] = velocityCache[i+1];
			angularVelocityCache[i] = angularVelocityCache[i+1];
		}
		velocityCache[last] = RigidbodyHandler.velocity;
		angularVelocityCache[last] = RigidbodyHandler.angularVelocity;
		
		vDiff = velocityCache[last] - velocityCache[0];
		avDiff = angularVelocityCache[last] - angularVelocityCache[0];
		
		maxLoggedVDiff = (vDiff.magnitude > maxLoggedVDiff) ? vDiff.magnitude : maxLoggedVDiff;
		maxLoggedAVDiff = (avDiff.magnitude > maxLoggedAVDiff) ? avDiff.magnitude : maxLoggedAVDiff;
		
		// No decision is made until a full window of new samples has passed; for example, 5 steps
		// of 0.02 s means 0.1 s after Awake. The maxima are still logged during this time.
		if (Time.time <= (Time.fixedDeltaTime * CalculationSpan) + startTime)
		{
			return;
		}
		
		// The bounds are exclusive: with MinVelocityChange 2, a difference of exactly 2 does not
		// fire.
		if(UseMinVelocityChange && vDiff.magnitude <= MinVelocityChange) {
			trigger = false;
		}
		if(UseMaxVelocityChange && vDiff.magnitude >= MaxVelocityChange) {
			trigger = false;
		}
		
		if(UseMinAngularVelocityChange && avDiff.magnitude <= MinAngularVelocityChange) {
			trigger = false;
		}
		if(UseMaxAngularVelocityChange && avDiff.magnitude >= MaxAngularVelocityChange) {
			trigger = false;
		}
		
		if(trigger) {
			if(!ContinuallyTrigger && !IsTriggered) {
				ExecuteTriggers();
			} else if(ContinuallyTrigger){
				ExecuteTriggers();
			}
			IsTriggered = true;
		} else if(IsTriggered) {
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
