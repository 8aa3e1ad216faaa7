/*
 * Blends Front, Back and Idle clips on a legacy Animation component from the rigidbody's motion,
 * plus an optional extra idle clip that PlayIdle enables. Start sets a neutral weight mix. Each
 * Update picks target weights from grounding and vertical velocity, or zeros the three base clips
 * while idling, then eases the weights toward those targets at rate easing. The object needs a
 * Rigidbody and clips with those three names.
 */
using UnityEngine;

public class BunnyAnimator : MonoBehaviour {
	private Animation _animation;
	public string idleAnimName;
	private bool idling;
	private const float GROUND_VEL_THRESHOLD = 0.3f;
	private float t;
	public float idleSpeed = 1f;
	void Start () {
		_animation = GetComponent<Animation> ();
		ResetWeights ();
	}
	public void Setup(){
		if (_animation != null) {
			_animation ["Front"].enabled = true;
			_animation ["Back"].enabled = true;
			_animation ["Idle"].enabled = true;
		}
	}
	/// <summary>
	/// idleTimer rises 5 per second while idling and falls 5 per second otherwise, clamped to 0–1,
	/// so the extra idle clip fades fully in or out in about 0.2 s.
	/// </summary>
	private float idleTimer = 0f;
	public float easing = 5f;

	// Update is called once per frame
	void Update () {
		float idleTarget;
		float backTarget;
		float frontTarget;
		if (idling == false){
			//Lerp to back anim 
			_animation.wrapMode = WrapMode.ClampForever;
			idleTimer -= 5*Time.deltaTime;
			if (Behaviors.IsGroundedSphereCast (transform) && GetComponent<Rigidbody> ().velocity.y <= GROUND_VEL_THRESHOLD) {
				// On the ground, t falls 5 per second to 0, shifting weight from Back to Idle.
				t -= 5 * Time.deltaTime;
				t = Mathf.Max (0, t);
				idleTarget = 1f - t;
				backTarget = t;
				frontTarget = 0f;
			} else {
				// In the air, vertical speed 4 maps to t 0 (all Front), 0 maps to 0.5, and -4 or
				// lower maps to 1 (all Back).
				t = Mathf.InverseLerp(4f, -4f, GetComponent<Rigidbody>().velocity.y);
				t = Mathf.Max (0, t);
				frontTarget = 1f - t;
				backTarget = t;
				idleTarget = 0f;
			}
		}else{
			//If idle, faster to side, lerp to side
			if (idleAnimName != string.Empty) {
				_animation[idleAnimName].speed = idleSpeed;
			}
			idleTimer += 5*Time.deltaTime;
			_animation.wrapMode = WrapMode.Loop;
			idleTarget = 0f;
			frontTarget = 0f;
			backTarget = 0f;
		}

		_animation ["Front"].weight = Mathf.Lerp (_animation ["Front"].weight, frontTarget, easing * Time.deltaTime);
		_animation ["Back"].weight = Mathf.Lerp (_animation ["Back"].weight, backTarget, easing * Time.deltaTime);
		_animation ["Idle"].weight = Mathf.Lerp (_animation ["Idle"].weight, idleTarget, easing * Time.deltaTime);

		idleTimer = Mathf.Clamp01 (idleTimer);
		if (idleAnimName != string.Empty) {
			_animation [idleAnimName].weight = Mathf.Lerp (_animation [idleAnimName].weight, idleTimer, easing * Time.deltaTime);
		}
	}
	private void ResetWeights (){
		_animation.wrapMode = WrapMode.ClampForever;
		_animation ["Front"].weight = 0.5f;
		_animation ["Front"].enabled = true;
		_animation ["Back"].weight = 0.5f;
		_animation ["Back"].enabled = true;
		_animation ["Idle"].weight = 0.5f;
		_animation ["Idle"].enabled = true;
		if (idleAnimName != string.Empty) {
			_animation [idleAnimName].weight = 0;
			_animation [idleAnimName].enabled = true;
		}
	}

	public void PlayIdle(bool state){
		idling = state;
	}
}
