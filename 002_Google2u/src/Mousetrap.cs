/*
 * Springs a mousetrap on contact. A qualifying collision launches the lure, if it is still held,
 * and throws the trap upward with a random spin. Update then swings the arm from 0 to -180 degrees
 * over snapTime.
 */
using UnityEngine;

public class Mousetrap : MonoBehaviour
{
	public GameObject lure;

	public Transform lurePos;

	public float springForce;

	public float torque;

	private float snapTime = 1f;

	/// <summary>
	/// A value of -1 means the trap has not snapped yet. 0 to snapTime means the arm is swinging.
	/// Anything above snapTime means the swing is finished.
	/// </summary>
	private float snapTimer = -1f;

	public Transform arm;

	private void Start()
	{
		lure.GetComponent<Rigidbody>().isKinematic = true;
		lure.transform.position = lurePos.position;
	}

	private void Update()
	{
		if (snapTimer <= snapTime && snapTimer >= 0f)
		{
			snapTimer += Time.deltaTime;
		}
		float snapProgress = snapTimer / snapTime;
		snapProgress = Mathf.Clamp(snapProgress, 0f, 1f);
		Vector3 euler = arm.localRotation.eulerAngles;
		// Mathf.Lerp clamps its factor, so the idle value -1 gives 0 degrees and a timer past
		// snapTime holds -180.
		euler.z = Mathf.Lerp(0f, -180f, snapTimer / snapTime);
		arm.localRotation = Quaternion.Euler(euler);
	}

	private void OnCollisionEnter(Collision c)
	{
		// Touching the lure, layer 8 or a position at or below -0.1 does not trigger the trap. A
		// trap that is mid-swing cannot re-trigger either.
		if ((!(lure != null) || !c.collider.Equals(lure.GetComponent<Collider>())) && c.collider.gameObject.layer != 8 && base.transform.position.y > -0.1f && (snapTimer >= snapTime || snapTimer < 0f))
		{
			Spring();
		}
	}

	private void Spring()
	{
		AudioController.Play("Wooden Toy");
		AudioController.Play("Tick");
		if (lure != null)
		{
			lure.GetComponent<Rigidbody>().isKinematic = false;
			// The lure flies 2 to 2.8 times springForce upward, for example 6 to 8.4 with
			// springForce 3.
			float lureForce = springForce * 2f * Random.Range(1f, 1.4f);
			lure.GetComponent<Rigidbody>().AddForce(Vector3.up * lureForce, ForceMode.VelocityChange);
			lure.GetComponent<Rigidbody>().AddTorque(Random.rotation.eulerAngles);
			lure.transform.parent = null;
			// Clearing the reference means later snaps launch only the trap itself.
			lure = null;
		}
		base.GetComponent<Rigidbody>().AddTorque((Vector3.up + base.transform.forward + Random.rotation.eulerAngles) * torque);
		base.GetComponent<Rigidbody>().AddForce(Vector3.up * springForce, ForceMode.VelocityChange);
		snapTimer = 0f;
	}

	private void OnDrawGizmosSelected()
	{
		if (lurePos != null)
		{
			Gizmos.DrawWireSphere(lurePos.position, 0.1f);
		}
	}
}
