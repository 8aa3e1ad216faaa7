/*
 * Stops the assigned AudioSource each time a trigger runs this action; amount is ignored.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Physics Tool Bag/Force Trigger Actions/Stop Sound Trigger Action")]
public class StopSoundTriggerAction : TriggerAction {

	public AudioSource Sound;
	
	public override void ExecuteAction(float amount = 1) {
		Sound.Stop();
	}
}
