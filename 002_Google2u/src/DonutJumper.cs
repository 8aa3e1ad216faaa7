using UnityEngine;

/// <summary>
/// Makes an object hop toward the hole. With chaseHole it jumps whenever it is within
/// chaseHoleMaxDist of the hole; otherwise it jumps when it touches a trigger tagged "hole".
/// </summary>
public class DonutJumper : MonoBehaviour
{

	public float jumpHeight;
	public float jumpForwardForce;
	public float timeGroundedBeforeJump = 1;
	float jumpTimer;
	public ParticleSystem particles;
	public string jumpSound = "Water Blast";
	public bool chaseHole = true;
	public float chaseHoleMaxDist = 3;

	void OnTriggerEnter (Collider other)
	{
		if (!chaseHole)
		{
			if (other.CompareTag("hole") && jumpTimer <= 0)
			{
				Jump();
			}
		}
	}

	void Update()
	{

		if (chaseHole)
		{
			float dist = Vector3.Distance(transform.position, RM.holePos);
			if (dist < chaseHoleMaxDist && jumpTimer <= 0)
			{
				Jump();
			}
		}

		// The timer only counts down while grounded, so the next jump needs timeGroundedBeforeJump
		// seconds on the ground. The clamp keeps it in 0..timeGroundedBeforeJump.
		if (Behaviors.IsGrounded(transform))
		{
			jumpTimer -= 1 * Time.deltaTime;
			jumpTimer = Mathf.Clamp(jumpTimer, 0, timeGroundedBeforeJump);
		}
	}


	/// <summary>
	/// Returns the launch velocity that reaches target after timeToTarget seconds. E.g. 4 units
	/// across, 1 up, t = 1, gravity 9.81: v0xz = 4, v0y = 1 + 4.905 = 5.905.
	/// </summary>
	Vector3 calculateBestThrowSpeed(Vector3 origin, Vector3 target, float timeToTarget)
	{
		// calculate vectors
		Vector3 toTarget = target - origin;
		Vector3 toTargetXZ = toTarget;
		toTargetXZ.y = 0;

		// calculate xz and y
		float y = toTarget.y;
		float xz = toTargetXZ.magnitude;

		// calculate starting speeds for xz and y. Physics forumulase deltaX = v0 * t + 1/2 * a * t * t
		// where a is "-gravity" but only on the y plane, and a is 0 in xz plane.
		// so xz = v0xz * t => v0xz = xz / t
		// and y = v0y * t - 1/2 * gravity * t * t => v0y * t = y + 1/2 * gravity * t * t => v0y = y / t + 1/2 * gravity * t
		float t = timeToTarget;
		float v0y = y / t + 0.5f * Physics.gravity.magnitude * t;
		float v0xz = xz / t;

		// create result vector for calculated starting speeds
		Vector3 result = toTargetXZ.normalized;        // get direction of xz but with magnitude 1
		result *= v0xz;                                // set magnitude of xz to v0xz (starting speed in xz plane)
		result.y = v0y;                                // set y to v0y (starting speed of y plane)

		return result;
	}

	void Jump()
	{
		Vector3 jumpForce = RM.holePos - transform.position;
		jumpForce *= jumpForwardForce;
		jumpForce.y = jumpHeight;

		if (chaseHole)
		{
			// In chase mode a random flight time of 0.5 to 2 s replaces the
			// jumpHeight/jumpForwardForce vector.
			jumpForce = calculateBestThrowSpeed(transform.position, RM.holePos, Random.Range(0.5f, 2));
		}

		// VelocityChange adds the vector straight to the velocity, ignoring mass, which is what
		// calculateBestThrowSpeed produces.
		GetComponent<Rigidbody>().AddForce(jumpForce, ForceMode.VelocityChange);
		jumpTimer = timeGroundedBeforeJump;

		if (particles){
			particles.Play();
		}
		GetComponent<Rigidbody>().AddTorque (Random.onUnitSphere * 30, ForceMode.Force);

		AudioController.Play(jumpSound);

	}
}
