using UnityEngine;

/// <summary>
/// Base of every trigger action. The triggers (AngularVelocityTrigger, CollisionCountTrigger,
/// VelocityTrigger, VelocityChangeTrigger) hold TriggerAction slots and call ExecuteAction() on
/// each when they fire; the amount is left to the action (most ignore it).
/// </summary>
public abstract class TriggerAction : MonoBehaviour
{
	public abstract void ExecuteAction(float amount = 1);
}
