using UnityEngine;

/// <summary>
/// Pulls bodies toward its origin along the line from the body (positive Magnitude) or pushes
/// them away (negative Magnitude), with the distance falloff. A body at the origin gets none.
/// </summary>
[AddComponentMenu("Physics Tool Bag/Force Generators/Point Force")]
public class PointForce : ForceGenerator
{
	public override Vector3 GetForce(Vector3 origin, Vector3 position)
	{
		Vector3 toOrigin = origin - position;
		float distance = toOrigin.magnitude;
		if(distance <= 0f)
		{
			return Vector3.zero;
		}
		return toOrigin / distance * Magnitude * Falloff(distance);
	}
}
