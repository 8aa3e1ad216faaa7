/*
 * Drives a hovering helicopter that follows a path until it is stunned. While flying, Update
 * enables the hover components and starts the FollowPath once the body is no longer kinematic. It
 * also sets the rotor sound's volume and pitch and turns the body toward its horizontal travel.
 * OnStun runs once: it stops flight and SetConnection(false) blows the attached pieces outward.
 * Grass particles track the rotor at their starting height and stop, with the rotor loop, when the
 * rotor drops below zero.
 */
using UnityEngine;

public class HelicopterBehavior : MonoBehaviour
{
	private Hover hover;

	private HoverStabilizer stabilizer;

	public GameObject[] pieces;

	private AudioObject _flyingLoop;

	public ParticleSystem explosionParticles;

	public ParticleSystem grassParticles;

	private float _grassParticlesStartY;

	public Transform rotor;

	public float maxDegreesDelta = 4f;

	public float yRotDamp = 0.1f;

	public float explodeForce = 2f;

	private FollowPath _followPath;

	private bool flying = true;

	private void Start()
	{
		hover = base.gameObject.GetComponent<Hover>();
		stabilizer = base.gameObject.GetComponent<HoverStabilizer>();
		_flyingLoop = AudioController.Play("Helicopter Flying");
		if (_flyingLoop != null)
		{
			// The loop starts silent and is only raised to 0.55 once flight actually begins in
			// Update.
			_flyingLoop.volume = 0f;
		}
		_grassParticlesStartY = grassParticles.transform.position.y;
		// Pieces start kinematic with their FallState off, riding along with the body.
		SetConnection(true);
		_followPath = Object.FindObjectOfType<FollowPath>();
	}

	private void Update()
	{
		hover.enabled = flying;
		stabilizer.enabled = flying;
		if (flying && !base.GetComponent<Rigidbody>().isKinematic)
		{
			if (!_followPath.GetIsMoving())
			{
				_followPath.SetMoving(true);
			}
			if (_flyingLoop != null && _flyingLoop.IsPlaying())
			{
				_flyingLoop.volume = 0.55f;
			}
		}
		if (grassParticles.isPlaying && rotor.GetPositionY() < 0f)
		{
			grassParticles.Stop();
			if (_flyingLoop != null && _flyingLoop.IsPlaying())
			{
				_flyingLoop.Stop();
			}
		}
		else if (grassParticles.isPlaying)
		{
			grassParticles.transform.position = rotor.position;
			grassParticles.transform.SetPositionY(_grassParticlesStartY);
		}
		// Turning needs both X and Z speed above 0.1, so motion along a single axis leaves the
		// heading unchanged.
		if (flying && Mathf.Abs(base.GetComponent<Rigidbody>().velocity.x) > 0.1f && Mathf.Abs(base.GetComponent<Rigidbody>().velocity.z) > 0.1f)
		{
			Vector3 lookDirection = base.transform.GetComponent<Rigidbody>().velocity;
			// With the default 0.1, vertical speed counts ten times less, keeping the nose close
			// to level.
			lookDirection.y *= yRotDamp;
			if (_flyingLoop != null && _flyingLoop.IsPlaying())
			{
				// Pitch is speed times 0.25, clamped: speed 4 gives 1.0, and speed 8 gives 2.0,
				// clamped to 1.5.
				_flyingLoop.pitch = Mathf.Clamp(1f * base.GetComponent<Rigidbody>().velocity.magnitude * 0.25f, 0.75f, 1.5f);
			}
			// The Slerp factor is maxDegreesDelta times the frame time, for example 4 × 0.016 =
			// 0.064 of the remaining turn per frame.
			base.transform.rotation = Quaternion.Slerp(base.transform.rotation, Quaternion.LookRotation(lookDirection), maxDegreesDelta * Time.deltaTime);
		}
	}

	public void SetConnection(bool state)
	{
		base.gameObject.GetComponent<FallState>().enabled = state;
		foreach (GameObject piece in pieces)
		{
			piece.GetComponent<Rigidbody>().isKinematic = state;
			piece.GetComponent<FallState>().enabled = !state;
			if (!state)
			{
				AudioController.Play("Explosion");
				explosionParticles.Play();
				piece.transform.parent = null;
				// Each freed piece gets an impulse of explodeForce pointing away from the body's
				// centre.
				piece.GetComponent<Rigidbody>().AddForce((piece.transform.position - base.transform.position).normalized * explodeForce, ForceMode.Impulse);
			}
		}
	}

	public void OnStun()
	{
		// The flying flag makes the stun take effect only once.
		if (flying)
		{
			flying = false;
			AudioController.Play("Metal Break");
			SetConnection(false);
			Debug.Log("Helicopter got stunned");
		}
	}

	public void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawRay(base.transform.position, base.GetComponent<Rigidbody>().velocity.normalized * 2f);
	}
}
