using UnityEngine;

/// <summary>
/// Applies every enabled generator to its rigidbodies each fixed step, honouring the enabled masks.
/// Each generator and mask works from the transform registered with it (its own when none is).
/// An empty Rigidbodies list means every active rigidbody in the loaded scenes. Destroyed entries
/// are skipped.
/// </summary>
[AddComponentMenu("Physics Tool Bag/Force Generators/Force Manager")]
public class ForceManager : MonoBehaviour
{
	public ForceGenerator[] ForceGenerators = new ForceGenerator[0];
	public Transform[] ForceGeneratorTransforms = new Transform[0];
	public Rigidbody[] Rigidbodies = new Rigidbody[0];
	public Transform[] RigidbodyTransforms = new Transform[0];
	public ForceMask[] ForceMasks = new ForceMask[0];
	public Transform[] ForceMaskTransforms = new Transform[0];

	public void AddForceGenerator(ForceGenerator generator, Transform generatorTransform)
	{
		ForceGenerators = Append(ForceGenerators, generator);
		ForceGeneratorTransforms = Append(ForceGeneratorTransforms, generatorTransform);
	}

	public void AddForceMask(ForceMask mask, Transform maskTransform)
	{
		ForceMasks = Append(ForceMasks, mask);
		ForceMaskTransforms = Append(ForceMaskTransforms, maskTransform);
	}

	private void FixedUpdate()
	{
		if(ForceGenerators == null || ForceGenerators.Length == 0)
		{
			return;
		}
		bool listed = Rigidbodies != null && Rigidbodies.Length > 0;
		Rigidbody[] bodies = listed ? Rigidbodies : FindObjectsOfType<Rigidbody>();
		for(int b = 0; b < bodies.Length; b++)
		{
			Rigidbody body = bodies[b];
			if(body == null || body.isKinematic)
			{
				continue;
			}
			Transform bodyTransform = listed ? Registered(RigidbodyTransforms, b, body) : body.transform;
			Vector3 position = bodyTransform.position;
			if(!Unmasked(position))
			{
				continue;
			}
			Vector3 force = Vector3.zero;
			for(int g = 0; g < ForceGenerators.Length; g++)
			{
				ForceGenerator generator = ForceGenerators[g];
				if(generator != null && generator.isActiveAndEnabled)
				{
					force += generator.GetForce(Registered(ForceGeneratorTransforms, g, generator).position, position);
				}
			}
			if(force != Vector3.zero)
			{
				body.AddForce(force);
			}
		}
	}

	private bool Unmasked(Vector3 position)
	{
		if(ForceMasks == null)
		{
			return true;
		}
		for(int m = 0; m < ForceMasks.Length; m++)
		{
			ForceMask mask = ForceMasks[m];
			if(mask != null && mask.isActiveAndEnabled && !mask.Allows(Registered(ForceMaskTransforms, m, mask).position, position))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// The transform registered at index i, or the component's own when none is.
	/// </summary>
	private static Transform Registered(Transform[] transforms, int i, Component owner)
	{
		if(transforms != null && i < transforms.Length && transforms[i] != null)
		{
			return transforms[i];
		}
		return owner.transform;
	}

	private static T[] Append<T>(T[] array, T item)
	{
		int length = array == null ? 0 : array.Length;
		T[] grown = new T[length + 1];
		if(length > 0)
		{
			System.Array.Copy(array, grown, length);
		}
		grown[length] = item;
		return grown;
	}
}
