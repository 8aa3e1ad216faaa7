/*
 * Logs when the rigidbody's squared speed exceeds last step's squared speed times
 * magnitudeCheckerMultiplier, and logs and draws the first contact of each collision. With
 * multiplier 4, a change from speed 1 to more than 2 is logged.
 */
using UnityEngine;

public class FallStateHelper : MonoBehaviour {
	Vector3 _lastVelocity;
	Rigidbody _r;
	public float magnitudeCheckerMultiplier;

	// Use this for initialization
	void Start()
	{
		_r = GetComponent<Rigidbody>();
	}

	void FixedUpdate()
	{
		if (_lastVelocity.sqrMagnitude * magnitudeCheckerMultiplier < _r.velocity.sqrMagnitude)
		{
			Debug.Log(gameObject.name + " velocity changed");
		}

		_lastVelocity = _r.velocity;
	}

	void OnCollisionEnter(Collision c)
	{
		Debug.Log(gameObject.name + " collided with " + c.collider.name);

		Debug.DrawRay(c.contacts[0].point, c.contacts[0].normal, Color.blue);
	}
}
