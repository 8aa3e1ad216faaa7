/*
 * Tracks a stun on an object that must also have a FallState. OnStun starts the "Chimes" loop and
 * particles and turns off any HoverStabilizer. For Timer, the stun ends after stunTime seconds;
 * for UntilCollected, it ends when FallState reports the object collected. A repeat stun while
 * stunned only fires onDoubleStun, and only when that is allowed. onStun fires at most once per
 * component.
 */
using UnityEngine;
using Sirenix.OdinInspector;

using UnityEngine.Events;

public class Stunnable : MonoBehaviour {
	public enum Type {
		Timer, UntilCollected
	}
	public Type _type = Type.UntilCollected;

	bool _isStunned = false;

	public bool GetUsesTime(){
		return _type == Type.Timer;
	}

	/// <summary>
	/// The inspector shows this only for the Timer type.
	/// </summary>
	[ShowIf("GetUsesTime", true)]
	public float stunTime = 2.5f;

	float stunTimer;

	public ParticleSystem stunParticles;
	AudioObject _stunLoop;

	FallState _f;
	HoverStabilizer _stabilizer;

	public UnityEvent onStun;

	bool _onStunInvoked = false;

	public bool canBeDoubleStunned = false;
	[ShowIf("canBeDoubleStunned", true)]
	public UnityEvent onDoubleStun;

	// Use this for initialization
	void Start () {
		_f = GetComponent<FallState>();
		_stabilizer = GetComponent<HoverStabilizer>();

		// Start requires a FallState on the same object, since the subscription is made on it
		// directly.
		_f.OnObjectCollected += () => OnCollected();
	}

	void OnCollected(){
		if(_type == Type.UntilCollected)
		StopStun();
	}

	// Update is called once per frame
	void Update () {
		if(_isStunned && _type == Type.Timer){
			// Example: with stunTime 2.5, the timer counts about 2.5 seconds, and StopStun runs on
			// the first frame after it reaches that value.
			if(stunTimer < stunTime) stunTimer += 1 * Time.deltaTime;
			else StopStun();
		}

		
	}

	public float GetTimeStunned(){
		return stunTimer;
	}

	public void OnStun(){
		if(_isStunned){
			if(canBeDoubleStunned){
				Debug.Log("Double Stunned");
				onDoubleStun.Invoke();
			}
			return;
		}
		if(!_onStunInvoked){
			onStun.SafeInvoke();
			_onStunInvoked = true;
		}
		


		if(stunParticles != null)
			stunParticles.Play();

		

		_stunLoop = AudioController.Play("Chimes");

		if(_stabilizer){
			_stabilizer.enabled = false;
		}
		_isStunned = true;

		// Resetting here makes GetTimeStunned count from the start of this stun.
		stunTimer = 0;
	}

	public void StopStun(){
		// StopStun also runs on collection when no stun is active, and then just resets the same
		// state again.
		stunTimer = 0;
		if(_stunLoop != null && _stunLoop.IsPlaying())
			_stunLoop.Stop();
		if(stunParticles != null)
			stunParticles.Stop();

		if(_stabilizer){
			_stabilizer.enabled = true;
		}
		_isStunned = false;

		Debug.Log("Stopped Stun");
	}

	public bool GetIsStunned(){
		return _isStunned;
	}
}
