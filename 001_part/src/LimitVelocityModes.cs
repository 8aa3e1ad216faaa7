/// <summary>
/// How LimitVelocity brings a body's speed back to MaxVelocity: Constrain cuts it at once, Ease
/// takes away EaseAmount of the excess each step.
/// </summary>
public enum LimitVelocityModes
{
	Constrain,
	Ease
}
