/*
 * Aims a searchlight using four states. Scanning walks a spline parameter from 0 to 1 and restarts
 * it. Following tracks a transform. Alerting swings to a point over 0.9 s, holds for 1.8 s, then
 * switches to Following. Each state change eases the cone's shader brightness through a
 * MaterialPropertyBlock. Aiming lerps a cursor toward a noisy target, then splits the LookAt
 * rotation into yaw on bodyRotator and pitch on bodyLight.
 */
using UnityEngine;
using System.Collections;

public class Searchlight : MonoBehaviour {
	public enum State{
		Off, Scanning, Following, Alerting
	}
	public State currentState = State.Off;

	public Transform bodyRotator;
	public Transform bodyLight;

	Transform followTransform;

	public Vector3 currentTarget = Vector3.zero;
	//The needlessly complicated actual coord that the cursor zaps towards drifts towards
	Vector3 currentCursorPosition = Vector3.zero;

	//FOLLOWING
	[Header("FOLLOWING")]
	public float followSpeed = 6;
	public float followingNoiseSpeed = 2;
	public float followingNoiseScale = 2;

	//SCANNING
	[Header("SCANNING")]
	public Spline scanningSpline;
	public float scanningSpeed = 2;
	public float scanningNoiseSpeed = 2;
	public float scanningNoiseScale = 2;
	float currentScanT = 0;

	//Cone glow
	public GameObject lightCone;
	Renderer coneRenderer;
	MaterialPropertyBlock matBlock;
	const string KEY_CONE_BRIGHTNESS = "_Brightness";
	Coroutine brightnessRoutine;

	// Use this for initialization
	void Start () {
		coneRenderer = lightCone.GetComponent<Renderer>();
		matBlock = new MaterialPropertyBlock();
		coneRenderer.SetPropertyBlock(matBlock);
		// Writing an initial brightness means the ease routine always has a value in the block to
		// start from.
		SetConeBrightness(0.25f);

		// This applies the brightness for the state chosen in the inspector.
		SetState(currentState);
	}
	
	// Update is called once per frame
	void Update () {

		switch(currentState){
		case State.Off:
			break;
		case State.Scanning:
			UpdateScan();
			break;

		case State.Following:
			UpdateFollowTarget();
			break;

		case State.Alerting:
			break;
		}
	}

	void UpdateScan(){
		currentTarget = scanningSpline.GetPositionOnSpline(currentScanT);
		currentTarget = AddTrackingNoise(currentTarget, scanningNoiseSpeed, scanningNoiseScale);
		UpdateFollowTarget();
		// Example: with scanningSpeed 2, one pass along the spline takes half a second.
		currentScanT += 1 * Time.deltaTime * scanningSpeed;
		if(currentScanT > 1) currentScanT = 0;
	}

	Vector3 AddTrackingNoise(Vector3 target, float trackingSpeed, float trackingScale){
		// Perlin samples lie roughly between 0 and 1, so subtracting 0.5 centres the offset. With
		// scale 2 it drifts about ±1 unit. X and z are sampled along different axes so they move
		// independently, and y is untouched.
		target.x += (Mathf.PerlinNoise(Time.time * trackingSpeed, 0) - 0.5f) * trackingScale;
		target.z += (Mathf.PerlinNoise(0, Time.time * trackingSpeed) - 0.5f) * trackingScale;
		return target;
	}

	Coroutine alertCoroutine;

	/// <summary>
	/// Ignored once disabled. Any earlier alert coroutine is stopped so only one runs, and the
	/// current follow transform is kept when none is passed.
	/// </summary>
	public void OnAlert(Vector3 alertPosition, Transform followThisTransform = null){
		if(_disabled) return;
		Debug.Log("Alert! " + alertPosition);
		SetState(State.Alerting);
		if(alertCoroutine != null) StopCoroutine(alertCoroutine);
		if(followThisTransform != null){
			followTransform = followThisTransform;
		}
		alertCoroutine = StartCoroutine(AlertRoutine(alertPosition));
	}

	public IEnumerator AlertRoutine(Vector3 alertPosition){

		float alertEaseTime = .9f;
		float alertHoldTime = 1.8f;

		float alertTimer = 0;
		while(alertTimer <= alertEaseTime){
			alertTimer += 1 * Time.deltaTime;
			EaseRotationToTarget(alertPosition, alertTimer / alertEaseTime);
			yield return 0;
		}

		alertTimer = 0;

		while(alertTimer < alertHoldTime){
			alertTimer += 1 * Time.deltaTime;
			yield return 0;
		}

		SetState(State.Following);
	}

	public void EaseRotationToTarget(Vector3 targetPosition, float t){
		// During Alerting, Update leaves currentTarget alone, so the cursor eases from the last
		// tracked target to the alert point.
		currentCursorPosition = Vector3.Lerp(currentTarget, targetPosition, TorvaBexEasing.EaseOutExpo(0, 1, t));

		//Do actual dirty transform math (I don't understand why this isn't easier)
		bodyRotator.LookAt(currentCursorPosition, Vector3.up);
		Vector3 euler = bodyRotator.localEulerAngles;
		float x = euler.x;
		euler.x = 0;
		bodyRotator.localRotation = Quaternion.Euler(euler);
		Vector3 light = Vector3.zero;
		light.x = x;
		bodyLight.localRotation = Quaternion.Euler(light);
	}

	/// <summary>
	/// A followed transform that drops to y = -1 or below is released and the light returns to
	/// Scanning. When called from UpdateScan, the spline target gets a second layer of noise here.
	/// </summary>
	public void UpdateFollowTarget(){
		//Get the target pos
		if(followTransform != null)
			if(followTransform.position.y > -1)
				currentTarget = followTransform.position;
			else{
				followTransform = null;
				SetState(State.Scanning);
			}
		else if(currentState != State.Scanning) SetState(State.Scanning);


		//Add stupid noise
		currentTarget = AddTrackingNoise(currentTarget, followingNoiseSpeed, followingNoiseScale);

		//Make cursor follow it
		currentCursorPosition = Vector3.Lerp(currentCursorPosition, currentTarget, followSpeed * Time.deltaTime);

		//Do actual dirty transform math (I don't understand why this isn't easier)
		bodyRotator.LookAt(currentCursorPosition, Vector3.up);
		// The local x euler angle from LookAt is the pitch. It is moved onto bodyLight, leaving
		// only yaw on the body.
		Vector3 euler = bodyRotator.localEulerAngles;
		float x = euler.x;
		euler.x = 0;
		bodyRotator.localRotation = Quaternion.Euler(euler);
		Vector3 light = Vector3.zero;
		light.x = x;
		bodyLight.localRotation = Quaternion.Euler(light);
	}

	

	/// <summary>
	/// Restarts the ease, so a new state's brightness replaces any fade still running.
	/// </summary>
	public void EaseConeBrightness(float targetBrightness, float time){
		if(brightnessRoutine != null) StopCoroutine(brightnessRoutine);
		brightnessRoutine = StartCoroutine(EaseConeBrightnessRoutine(targetBrightness, time));
	}

	IEnumerator EaseConeBrightnessRoutine(float targetBrightness, float time){
		float timer = 0;

		// The fade starts from whatever brightness the block currently holds.
		float startBrightness = matBlock.GetFloat(KEY_CONE_BRIGHTNESS);

		while(timer <= time){
			float t = timer / time;
			SetConeBrightness(TorvaBexEasing.EaseOutExpo(startBrightness, targetBrightness, t));
			yield return 0;
			timer += 1 * Time.deltaTime;
		}
	}

	public void SetState(State newState){
		currentState = newState;
		switch (currentState) {
		case State.Off:
			EaseConeBrightness(0, 1);
			break;
		case State.Scanning:
			EaseConeBrightness(0.25f, 1);
			break;
		case State.Following:
			EaseConeBrightness(1, 1);
			break;
		case State.Alerting:
			// Alerting first drops the cone to 0, then eases it to 1.5, brighter than Following's
			// 1.
			SetConeBrightness(0);
			EaseConeBrightness(1.5f, 1);
			break;
		default:
			break;
		}
	}

	bool _disabled = false;
	/// <summary>
	/// Off leaves Update idle, and the flag then makes OnAlert return early, so alerts cannot
	/// switch the light back on.
	/// </summary>
	public void SetDisabled(){
		SetState(State.Off);
		_disabled = true;
	}

	void SetConeBrightness(float brightness){
		matBlock.SetFloat(KEY_CONE_BRIGHTNESS, brightness);
		coneRenderer.SetPropertyBlock(matBlock);
	}
}
