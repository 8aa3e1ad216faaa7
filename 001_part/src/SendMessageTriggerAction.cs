/*
 * Calls the method named by Message on MessageTarget. Unity's SendMessage reaches only the
 * target's own components, while BroadcastMessage also reaches its children.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Physics Tool Bag/Force Trigger Actions/Send Message Trigger Action")]
public class SendMessageTriggerAction : TriggerAction {

	public string Message = "OnForceTrigger";
	public GameObject MessageTarget;
	public MessageModes MessageMode;
	
	public override void ExecuteAction(float amount = 0) {
		if(MessageMode == MessageModes.SendMessage)
		{
			MessageTarget.SendMessage(Message);
		}
		else if(MessageMode == MessageModes.BroadcastMessage)
		{
			MessageTarget.BroadcastMessage(Message);
		}
	}
	
	public enum MessageModes {
		SendMessage,
		BroadcastMessage	
	}
}
