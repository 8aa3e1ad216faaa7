/*
 * Plays rattle sounds for a snake segment: a one-shot on impacts and, optionally, a loop. The
 * loop's volume rises with speed and with how sharply the motion turns away from its recent
 * average direction. Height sets an overall volume factor, and Mute silences both sounds.
 */
using UnityEngine;

public class HoleSnakeRattle : MonoBehaviour {
	public float loopMagnitude = 5f;
	public float loopVolumeEase = 10f;

	public float baseSFXVolume = 0.75f;
	public string sfxName = "Snake Rattle";

	AudioObject audioObj;
	public bool playsLoop;
	public string loopName;

	Rigidbody _rigidbody;

	Vector3 avgVel = Vector3.zero;
	int numLastVelocities = 6;
	private Vector3[] lastVelocities;

	float totalVolume;
	bool _mute;

	void Start()
	{
		_rigidbody = GetComponent<Rigidbody>();
		if( playsLoop )
		{
			audioObj = AudioController.Play(loopName, 0.01f, 0f, 0f);
		}
		lastVelocities = new Vector3[numLastVelocities];
		for( int i = 0; i < lastVelocities.Length; i++ )
		{
			lastVelocities[i] = Vector3.zero;
		}
	}

	public void Mute(bool on)
	{
		_mute = on;
	}

	void OnCollisionEnter(Collision c)
	{
		// Example: totalVolume 1, base 0.75 and a 10 unit/s impact give 0.75 × 0.5 = 0.375, which
		// is above the 0.1 threshold.
		float sfxVol = totalVolume * baseSFXVolume * Mathf.InverseLerp(0f, 20f, c.relativeVelocity.magnitude);
		if( !_mute && sfxVol > 0.1f )
		{
			if( c.contacts[0].point.y > -1f )
			{
				AudioController.Play("Snake Rattle", sfxVol);
			}
		}
	}

	void FixedUpdate()
	{
		if( !_mute )
		{
			// Height maps linearly from −5 (silent) to 1 (full), and the value is not updated
			// while muted.
			totalVolume = Mathf.InverseLerp(-5f, 1f, transform.position.y);
			if( playsLoop && audioObj != null )
			{
				// This is 0 when moving along the average of the last six directions and up to 2
				// when reversing.
				float perpendicularness = 1f - Vector3.Dot(_rigidbody.velocity.normalized, avgVel);
				float vol = perpendicularness * Mathf.InverseLerp(0f, loopMagnitude, _rigidbody.velocity.magnitude);

				audioObj.volume = Mathf.Lerp(audioObj.volume, totalVolume * vol, loopVolumeEase * Time.deltaTime);
				Vector3 avg = Vector3.zero;
				for( int i = lastVelocities.Length - 1; i >= 0; i-- )
				{
					if( i > 0 )
					{
						lastVelocities[i] = lastVelocities[i - 1];
					}
					else
					{
						lastVelocities[i] = _rigidbody.velocity.normalized;
					}
					avg.x += lastVelocities[i].x;
					avg.y += lastVelocities[i].y;
					avg.z += lastVelocities[i].z;
				}
				avg = new Vector3(avg.x / numLastVelocities, avg.y / numLastVelocities, avg.z / numLastVelocities);
				avgVel = avg;
			}
		}
		else if( audioObj != null )
		{
			audioObj.volume = 0f;
		}
	}
}
