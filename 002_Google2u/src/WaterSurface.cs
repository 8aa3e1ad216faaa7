/*
 * Pushes rigidbodies that stay in its trigger upward while they are above y -3. In normal mode it
 * applies a buoyancy force that grows with depth below waterLevel and is damped by vertical speed.
 * In booster mode it adds a flat 1 unit/s upward velocity every physics step.
 */
using UnityEngine;

public class WaterSurface : MonoBehaviour
{
	public bool booster = false;
	public float waterLevel;
	public float floatHeight;
	private Vector3 buoyancyCentreOffset;
	public float bounceDamp;
	
	void Start()
	{ }

	void Update()
	{
	}

	void OnTriggerStay(Collider other)
	{
		if (other.GetComponent<Rigidbody>() != null)
		{
			if (other.transform.position.y > -3f)
			{
				if (booster == false)
				{
					var actionPoint = other.transform.position;
					// For example, with waterLevel 0 and floatHeight 2, an object at y -1 gives 1
					// - (-1/2) = 1.5, and one at y 2 gives 0, so there is no push at or above
					// waterLevel + floatHeight.
					var force = 1f - ((actionPoint.y - waterLevel) / floatHeight);

					if (force > 0f)
					{
						// Negated gravity points up. Rising speed lowers the factor, for example
						// 1.5 - 2 * 0.1 = 1.3 with velocity.y 2 and bounceDamp 0.1.
						var bounce = (-Physics.gravity * (force - other.GetComponent<Rigidbody>().velocity.y * bounceDamp));
						other.GetComponent<Rigidbody>().AddForceAtPosition(bounce, actionPoint);
					}
				}
				else
				{
					other.GetComponent<Rigidbody>().AddForce(new Vector3(0, 1, 0), ForceMode.VelocityChange);
				}
			}
		}
	}
}
