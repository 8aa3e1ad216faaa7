/*
 * Turns water blasts into wheel spin. BlastStay applies torque to the wheel's Rigidbody and sets a
 * wetness weight to 1, which Update lets fall away over time. FixedUpdate turns either rotation
 * counted while wet or the current angular velocity into a completion value from 0 to 1, reports
 * it through UpdateWheelProgress and plays tick sounds. Reaching 1 starts OnComplete, which fires
 * OnWheelRotationComplete, sets complete so the progress tracking stops, and can remove the
 * wheel's HingeJoint. Start must run first, because it caches the Rigidbody and parents the wheel
 * to this object.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Collider))]
public class WaterWheelBehavior : WaterReactiveBehavior
{
	public enum BreakMode
	{
		NeverBreak,
		MaxRotation,
		MaxAngularVelocity
	}


	public System.Action OnWheelRotationComplete;
	public System.Action<float> UpdateWheelProgress;
	public System.Action OnInitialBlast;

	public GameObject wheel;

	[HideInInspector]
	public float maxRotation = 100;
	[HideInInspector]
	public float maxAngularVelocity = 50;
	public float wheelRotTorque = 5;
	public bool breakJointOnComplete = true;
	public BreakMode wheelBreakMode = BreakMode.MaxRotation;
		
	public float constantKinematicRotSpeed;

	public string[] soundsToPlayOnTick = { "Tick" };
	public int soundTickFrequency = 1;
	private int currentSoundTick = 0;

	public string soundTensionLoop = string.Empty;
	public float soundTensionThreshold = 5f;
	private AudioObject _tensionLoop;

	public ParticleSystem[] tensionParticles;
	
	private float currentRotation = 0;
	private float lastRot;
	private float completion = 0;
	private bool complete = false;
	/// <summary>
	/// A weight from 1 falling toward 0 that scales the counted rotation. It is lowered by whole
	/// frame times, so it can end slightly below zero.
	/// </summary>
	private float inWater = 0;

	private Rigidbody _r;
	
	private void Start()
	{							
		_r = wheel.GetComponent<Rigidbody>();

		lastRot = wheel.transform.rotation.y;

		wheel.transform.parent = transform;
	}


	private void Update()
	{
		if (_r.isKinematic)
		{
			// A kinematic wheel does not respond to torque, so this object, which is the wheel's
			// parent since Start, turns around its local x axis at constantKinematicRotSpeed
			// degrees per second.
			transform.Rotate(Vector3.right, constantKinematicRotSpeed * Time.deltaTime, Space.Self);
		}
		else 
		{
			if (inWater > 0)
			{
				inWater -= Time.deltaTime;
			}

			if (soundTensionLoop != string.Empty)
			{
				// Tension effects run only while the wheel spins faster than soundTensionThreshold
				// and is not complete. Slower spin pauses the loop and stops the particles instead
				// of discarding them.
				if (_r.angularVelocity.magnitude > soundTensionThreshold && !complete)
				{
					for (int i = 0; i < tensionParticles.Length; i++)
					{
						if (!tensionParticles[i].isPlaying)
						{
							tensionParticles[i].Play();
						}
					}
					
					if (_tensionLoop == null)
					{
						// The loop is created the first time it is needed and reused afterwards.
						_tensionLoop = AudioController.Play(soundTensionLoop);
					}

					if (!_tensionLoop.IsPlaying())
					{
						_tensionLoop.Play(0.0f);
					}
				}
				else
				{
					if (_tensionLoop != null)
					{
						if (_tensionLoop.IsPlaying())
						{
							_tensionLoop.Pause();
						}
					}					

					for (int i = 0; i < tensionParticles.Length; i++)
					{
						if (tensionParticles[i].isPlaying)
						{
							tensionParticles[i].Stop();
						}
					}
					
									
				}
			}
		}		

	}

	public float GetCompletionAmount()
	{
		return completion;
	}

	public override void BlastStay()
	{
		inWater = 1.0f;
		_r.AddRelativeTorque(Vector3.right * wheelRotTorque, ForceMode.Acceleration);
	}

	public override void InitialBlast()
	{
		if (OnInitialBlast != null)
		{
			OnInitialBlast();
		}
	}
	

	private void FixedUpdate()
	{
		if (!complete)
		{
			// Checked before this step's progress update, so completion is acted on one physics
			// step after it reaches 1.
			if (completion >= 1.0f)
			{
				StartCoroutine(OnComplete());
			}

			if (wheelBreakMode == BreakMode.MaxRotation)
			{								
				// Example: a 0.02 change while inWater is 0.5 adds 0.01. With maxRotation 100,
				// completion is currentRotation divided by 100, clamped to the range 0 to 1.
				currentRotation += Mathf.Abs(lastRot - wheel.transform.localRotation.x) * inWater;
				lastRot = wheel.transform.localRotation.x;
				completion = Mathf.InverseLerp(0, maxRotation, currentRotation);
			}

			else if (wheelBreakMode == BreakMode.MaxAngularVelocity)
			{
				// Uses the squared angular velocity, so a maxAngularVelocity of 50 is reached at
				// about 7.07 rad/s.
				completion = Mathf.InverseLerp(0, maxAngularVelocity, _r.angularVelocity.sqrMagnitude);
			}
			
			if (UpdateWheelProgress != null)
			{
				UpdateWheelProgress(completion);
			}

			// Only physics steps where the wheel turns and the rounded rotation total is even
			// count toward ticks. With soundTickFrequency 3, every third such step plays the
			// sounds.
			if (_r.angularVelocity.sqrMagnitude > 0.5f && Mathf.Round(currentRotation) % 2 == 0)
			{
				currentSoundTick++;
				
				if (currentSoundTick >= soundTickFrequency)
				{																					
					for (int i = 0; i < soundsToPlayOnTick.Length; i++)
					{
						AudioController.Play(soundsToPlayOnTick[i]);
					}

					currentSoundTick = 0;
				}
			}
		}
	}

	public void ForceComplete()
	{
		StartCoroutine(OnComplete());
	}

	IEnumerator OnComplete()
	{
		if (_tensionLoop != null)
		{
			_tensionLoop.Stop();
		}

		if (OnWheelRotationComplete != null)
		{
			OnWheelRotationComplete();
		}

		// Set before the yield, so FixedUpdate stops and does not start OnComplete again on the
		// next step.
		complete = true;

		yield return 0;

		Debug.Log("Complete!");

		if (breakJointOnComplete)
		{
			BreakJoint();
		}
	}

	public void BreakJoint()
	{
		if (wheel.GetComponent<HingeJoint>())
		{
			Destroy(wheel.GetComponent<HingeJoint>());
			// The impulse along world -z pushes the freed wheel away. It is applied only when a
			// hinge was present and removed.
			_r.AddForce(-Vector3.forward * 10, ForceMode.Impulse);
		}
	}
}
