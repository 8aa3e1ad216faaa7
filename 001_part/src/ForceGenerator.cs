using UnityEngine;

/// <summary>
/// A source of force that a ForceManager applies to its rigidbodies each fixed step while the
/// generator is enabled. Magnitude is scaled by the falloff over the distance from the generator.
/// </summary>
public abstract class ForceGenerator : MonoBehaviour
{
	public float Magnitude = 1f;
	public FalloffModes FalloffMode = FalloffModes.MinMax;
	public float FalloffMin = 0f;
	public float FalloffMax = 10f;

	/// <summary>
	/// The force on a body at position, with the generator placed at origin.
	/// </summary>
	public abstract Vector3 GetForce(Vector3 origin, Vector3 position);

	/// <summary>
	/// Strength factor from 1 to 0 for a body at distance from the generator.
	/// </summary>
	public float Falloff(float distance)
	{
		switch(FalloffMode)
		{
			case FalloffModes.MinMax:
				if(distance <= FalloffMin)
				{
					return 1f;
				}
				if(distance >= FalloffMax)
				{
					return 0f;
				}
				return 1f - (distance - FalloffMin) / (FalloffMax - FalloffMin);
		}
		return 1f;
	}
}
