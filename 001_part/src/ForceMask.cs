using UnityEngine;

/// <summary>
/// Limits which rigidbodies the generators of its ForceManager reach: bodies within Radius of the
/// mask's transform are shielded from force. With Invert, only bodies within Radius are reached.
/// </summary>
[AddComponentMenu("Physics Tool Bag/Force Generators/Force Mask")]
public class ForceMask : MonoBehaviour
{
	public float Radius = 1f;
	public bool Invert;

	/// <summary>
	/// Whether a body at position may receive force, with the mask centred at center.
	/// </summary>
	public bool Allows(Vector3 center, Vector3 position)
	{
		bool inside = (position - center).sqrMagnitude <= Radius * Radius;
		return Invert ? inside : !inside;
	}
}
