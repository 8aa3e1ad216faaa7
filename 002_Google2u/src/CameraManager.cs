/*
 * Drives the main camera holder between a list of ButtonToCam shots, easing position, rotation,
 * field of view and clip planes over time, and layers a spring-driven shake and a screen-edge yaw
 * on top. Start and SetGameCameras take the shared main camera and holder from RM. Setup,
 * NextCamera and GoToCamera choose a shot, and MoveCamera records both the current pose and the
 * target. Update then blends from those recorded values each frame using the elapsed fraction of
 * movementTime, and OnMoveComplete snaps onto the target and notifies collision listeners. Shake
 * sequences run as a single coroutine that ShakeSequenceEnd stops.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CamMoveType = ButtonToCam.CamMoveType;

public class CameraManager : MonoBehaviour {
	private int index = 0;

	private const float defaultCamMoveTime = 2.65f;
	private Camera activeCamera;
	private Transform activeCameraHolder;
	private Camera currentTarget;
	/// <summary>
	/// Shake writes this downward offset into the spring's position, and Update copies the spring
	/// position into the camera's local position each frame.
	/// </summary>
	private float shakeSpeed = -0.075f;
	private float fixSpeed = 5f;
	private List<ButtonToCam> cameras = new List<ButtonToCam>();
	/// <summary>
	/// Midpoint between the holder and the target at the start of a move; the smart-mode arc swings
	/// around this point.
	/// </summary>
	private Vector3 currentTrackingPoint = Vector3.zero;
	private Vector2 targetClippingPlanes;
	private Vector2 lastClippingPlanes;
	private Vector3 lastLookTarget = Vector3.zero;
	private Vector3 currentLookTarget = Vector3.zero;
	private float speedMod = 1f;
	private float movementTime = 1f;
	private ButtonToCam _lastBTC;
	private bool moving;
	private float movementTimer;
	private Vector3 lastCamPosition;
	private Quaternion lastCamRotation;
	private float lastFOV;
	public bool onPath;
	private bool followCam = false;
	public int startCamIndex = 0;
	/// <summary>
	/// Its CurrentPos becomes the camera's local position under the holder, so shakes move only the
	/// camera and never the holder pose that the shot blending writes.
	/// </summary>
	private SpringVector3 _shakeSpring = new SpringVector3(20f,0.4f);
	/// <summary>
	/// Between 0 and 1, set in MoveCamera from how closely the old and new facings agree; 1 takes
	/// the straight-line path and 0 takes the arc around currentTrackingPoint.
	/// </summary>
	private float cameraMovementBias = 1f;

	private SetCollisionOnCameraMove[] collisionCams;
	private bool _useSmartCamSystem;

	float padding;
	float rotAngle = 0.5f;
	float rotEaseSpeed = 1.5f;

	private Coroutine _shakeRoutine;
	private bool _waitForShakeSequenceEnd = true;
	private float _shakeSequenceFadeOutTime;
	
	// Use this for initialization
	void Start () {
		
		// Only the first instance to start registers itself as the shared manager.
		if (RM.cameraManager == null)
		RM.cameraManager = this;
		activeCamera = RM.mainCamera;
		activeCameraHolder = RM.mainCameraHolder;
		currentTrackingPoint = activeCameraHolder.position;
		
		collisionCams = FindObjectsOfType<SetCollisionOnCameraMove>();
	}

	public bool CompareCamera(Camera camToCompare) {
		return object.Equals(this.currentTarget, camToCompare);
	}

	public Camera GetCurrentTarget() {
		return this.currentTarget;
	}

	/// <summary>
	/// With a non-empty list, newIndex must be below the camera count; with an empty or null list,
	/// only the index changes.
	/// </summary>
	public void Setup(int newIndex = 0) {
		if (newIndex > 0)
			Debug.LogWarning("Starting from a non-zero cam index. Debug stuff probably");
		index = newIndex;
		if (cameras != null)
			if (cameras.Count > 0)
				MoveCamera(cameras[index], false);
	}

	public bool GetIsAlwaysMoving() {
		// Reads the same tag on the current shot's camera that MoveCamera uses to set followCam.
		return cameras[index].cam.tag == "alwaysmoving";
	}

	/// <summary>
	/// Replaces the whole shot list, but index is left as it was.
	/// </summary>
	public void SetGameCameras(ButtonToCam[] c) {
		cameras.Clear();
		foreach (var _bt in c) {
			cameras.Add(_bt);
		}
		activeCamera = RM.mainCamera;
		activeCameraHolder = RM.mainCameraHolder;
	}

	public List<ButtonToCam> GetCameras() {
		return cameras;
	}
	
	// Update is called once per frame
	void Update () {
		if (currentTarget && moving) {
			// The fraction runs from 0 to 1 as the timer counts down; for example, movementTime 2
			// with 0.5 s elapsed gives (2 - 1.5) / 2 = 0.25.
			movementTimer -= 1f * Time.deltaTime;
			double _movTime = (movementTime - movementTimer) / movementTime;
			// Path and always-moving shots chase a moving target, so they close a share of the gap
			// scaled by speedMod each frame instead of using the timed fraction; at speedMod 2 and
			// 60 fps, each frame closes about 3% of the gap.
			if (onPath) {
				activeCameraHolder.transform.position = Vector3.Lerp (activeCameraHolder.transform.position, currentTarget.transform.position, (speedMod) * Time.deltaTime);
				activeCameraHolder.transform.rotation = Quaternion.Slerp (activeCameraHolder.transform.rotation, currentTarget.transform.rotation, (speedMod) * Time.deltaTime);
				activeCamera.fieldOfView = Mathf.Lerp (activeCamera.fieldOfView, currentTarget.fieldOfView, (speedMod) * Time.deltaTime);
				activeCamera.nearClipPlane = Mathf.Lerp (activeCamera.nearClipPlane, targetClippingPlanes.x, (speedMod) * Time.deltaTime);
				activeCamera.farClipPlane = Mathf.Lerp (activeCamera.farClipPlane, targetClippingPlanes.y, (speedMod) * Time.deltaTime);
			} else {
				// Smart mode blends two candidate positions: an arc that slerps the offset from
				// currentTrackingPoint, and a straight lerp, with cameraMovementBias choosing
				// between them. The holder is aimed at an eased look target instead of copying the
				// target's rotation.
				if (_useSmartCamSystem) {
					Debug.DrawRay(activeCameraHolder.position, Vector3.up, Color.green, 7f);
					var oldPos = (currentTrackingPoint + Vector3.Slerp(lastCamPosition - currentTrackingPoint, currentTarget.transform.position - currentTrackingPoint, Easing.EaseInOut(_movTime, EasingType.Sine)));
					var targetPos = Vector3.Lerp(lastCamPosition, currentTarget.transform.position, Easing.EaseInOut(_movTime, EasingType.Sine));
					activeCameraHolder.transform.position = Vector3.Lerp(oldPos, targetPos, cameraMovementBias);

					var targetLootTarget = Vector3.Lerp(lastLookTarget, currentLookTarget, Easing.EaseInOut(_movTime, EasingType.Sine));
					Debug.DrawLine(activeCameraHolder.position, targetLootTarget, Color.blue, 5f);
					Debug.DrawRay(targetLootTarget, Vector3.up, Color.blue, 4);
					activeCameraHolder.LookAt(targetLootTarget, Vector3.up);
				} else {
					// Plain mode eases position on a cubic curve and rotation on a quadratic
					// curve, starting from the pose captured at the end of MoveCamera.
					var thePos = Vector3.Lerp(lastCamPosition, currentTarget.transform.position, Easing.EaseInOut(_movTime, EasingType.Cubic));
					activeCameraHolder.position = thePos;
					activeCameraHolder.transform.rotation = Quaternion.Slerp(lastCamRotation, currentTarget.transform.rotation, Easing.EaseInOut(_movTime, EasingType.Quadratic));
				}
				// Lens values ease from the captured start values, so they land on the target
				// values when the fraction reaches 1.
				activeCamera.fieldOfView = Mathf.Lerp(lastFOV, currentTarget.fieldOfView, Easing.EaseInOut(_movTime, EasingType.Quadratic));
				activeCamera.nearClipPlane = Mathf.Lerp(lastClippingPlanes.x, targetClippingPlanes.x, Easing.EaseInOut(_movTime, EasingType.Quadratic));
				activeCamera.farClipPlane = Mathf.Lerp(lastClippingPlanes.y, targetClippingPlanes.y, Easing.EaseInOut(_movTime, EasingType.Quadratic));
			}
			// Always-moving shots never complete on their own, so the holder keeps chasing the
			// target until the next move.
			if (movementTimer <= 0 && !followCam) {
				OnMoveComplete();
			}
		}
		else
		{
			// When no move is running, the holder is pinned to the target every frame, so a target
			// that moves after completion is still followed.
			if ((bool)currentTarget)
			{
				activeCameraHolder.position = currentTarget.transform.position;
				activeCameraHolder.transform.rotation = currentTarget.transform.rotation;
			}
		}
		
		_shakeSpring.Update();
		activeCamera.transform.localPosition = _shakeSpring.CurrentPos;
		
		UpdateTrackHole();

	}

	/// <summary>
	/// Yaws the camera slightly when the tracked point nears a screen edge. A quarter of the screen
	/// width on each side forms the margin, and within the middle half the yaw eases back to 0.
	/// </summary>
	void UpdateTrackHole()
	{
		padding = (float)(Screen.width) * 0.25f;
		// The projection uses a disabled Camera on the holder, so the point is measured from the
		// holder before the camera's own yaw and shake are applied; its field of view is copied
		// from the main camera.
		Camera coolCam = RM.mainCameraHolder.GetComponent<Camera>();
		if (coolCam == null) { 
			coolCam = RM.mainCameraHolder.gameObject.AddComponent<Camera>();
			coolCam.enabled = false; //avoids depth error
		}
		
		coolCam.fieldOfView = RM.mainCamera.fieldOfView;
		Vector3 screenPos = coolCam.WorldToScreenPoint(RM.holePos);
		
		// Outside active play, the last touch position replaces the hole's projected position.
		if (!RM.levelSettings || !RM.levelSettings.GetIsPlaying())
		{
			screenPos = RM.raycast.GetLastTouchPosition();
		}
		
		Vector3 targetRot = activeCamera.transform.localEulerAngles;
		
		screenPos.x = Mathf.Clamp(screenPos.x, 0f, Screen.width);

		float rotY = 0f;
		//x
		if (Globals.recordMode && Globals.disableBoundsCamTracking) {
			
		} else
		if (screenPos.x < padding) rotY = -rotAngle * Utils.ScaleFloatToRange(screenPos.x, padding, 0);
		else if (screenPos.x > Screen.width - padding) rotY = rotAngle * Utils.ScaleFloatToRange(screenPos.x, Screen.width - padding, Screen.width);
		else rotY = 0f;
		
		// Only y is replaced; x and z keep the camera's current local angles.
		targetRot.y = rotY;
		
		// Slerping at rotEaseSpeed times deltaTime smooths the yaw instead of snapping it.
		Quaternion goal = Quaternion.Slerp(activeCamera.transform.localRotation, Quaternion.Euler(targetRot),rotEaseSpeed*Time.deltaTime);
		activeCamera.transform.localRotation = goal;
	}

	public void Shake() {
		_shakeSpring.CurrentPos = new Vector3(0, shakeSpeed, 0);
	}

	public void ShakeDirectional(float shakeForce)
	{
		ShakeDirectional(shakeForce, UnityEngine.Random.onUnitSphere);
	}
	
	/// <summary>
	/// Sets the spring's velocity rather than adding to it, so a new kick replaces any motion
	/// already under way.
	/// </summary>
	public void ShakeDirectional(float shakeForce, Vector3 shakeDirection)
	{
		_shakeSpring.CurrentVelocity = shakeDirection * shakeForce;
	}
	
	public void ShakeSequenceStart(float shakeForce, float shakeFrequency, float fadeInTime)
	{
		ShakeSequenceStart(new Vector2(shakeForce, shakeForce), shakeFrequency, fadeInTime);
	}


	public void ShakeSequenceStart(Vector2 shakeForceRange, float shakeFrequency, float fadeInTime)
	{
		// Only one sequence runs at a time; starting another stops the previous coroutine first.
		if (_shakeRoutine != null) StopCoroutine(_shakeRoutine);
		
		_shakeRoutine = StartCoroutine(ShakeRoutine(shakeForceRange, shakeFrequency, fadeInTime));
	}

	/// <summary>
	/// Fades intensity in over fadeInTime and, every shakeFrequency seconds, kicks the spring in a
	/// random direction with a force drawn by shakeForce.Random() and scaled by the fade amounts.
	/// </summary>
	private IEnumerator ShakeRoutine(Vector2 shakeForce, float shakeFrequency, float fadeInTime)
	{
		_waitForShakeSequenceEnd = true;
		// Infinity keeps the timer comparison true, so the loop runs while
		// _waitForShakeSequenceEnd stays set; ShakeSequenceEnd clears that flag.
		_shakeSequenceFadeOutTime = float.PositiveInfinity;
		float _fadeTimer = 0.0f;
		float _amount = 0f;
		float _shakeTimer = 0.0f;
		
		float _shakeFadeOutTimer = 0.0f;
		float _fadeOutAmount = 1f;
		
		bool _rumbling = false;
		
		while (_waitForShakeSequenceEnd && _shakeFadeOutTimer <= _shakeSequenceFadeOutTime)
		{
			_fadeTimer += Time.deltaTime;
			// With fadeInTime 2, this gives 0.25 at 0.5 s and 1 from 2 s onward.
			_amount = Mathf.Clamp01(_fadeTimer / fadeInTime);
			if (_amount > 0.5f && !_rumbling) { 
				_rumbling = true;
				// Rumble starts once, with strength equal to the range's magnitude over 0 to 30;
				// for example, a range of (15, 15) has magnitude about 21.2, which gives about
				// 0.71.
				RM.os1RumbleManager.RumbleStartPriority(Mathf.InverseLerp(0,30,shakeForce.magnitude));
			}
			
			if (!_waitForShakeSequenceEnd)
			{
				_shakeFadeOutTimer += 1f * Time.deltaTime;
				_fadeOutAmount = 1f  - Mathf.Clamp01(_shakeFadeOutTimer / _shakeSequenceFadeOutTime);
			}
			
			_shakeTimer += UnityEngine.Time.deltaTime;
			if (_shakeTimer >= shakeFrequency)
			{
				ShakeDirectional(shakeForce.Random() * _amount * _fadeOutAmount);
				_shakeTimer = 0f;

			}
			yield return 0;
		}
	}
	
	public void ShakeSequenceEnd(float fadeOutTime)
	{
		RM.os1RumbleManager.RumbleStopPriority();
		_shakeSequenceFadeOutTime = fadeOutTime;
		_waitForShakeSequenceEnd = false;
	}

	public void NextCamera() {
		// Advances only while a later shot exists; at the last shot it logs a warning and stays
		// put.
		if (index < cameras.Count - 1) {
			index++;
			MoveCamera(cameras[index], false);
		} else {
			// reached end of camera sequence
			Debug.LogWarning("no more cameras. this shouldn't be called anyway");
		}
	}

	public void SetMoving(bool b) {
		moving = b;
	}

	public bool GetMoving() {
		return moving;
	}

	/// <summary>
	/// Unlike the ButtonToCam overload, this updates index and plays the move sound unless the shot
	/// is marked silent.
	/// </summary>
	public void GoToCamera(int i) {
		index = i;
		MoveCamera(cameras[index], false);
		if (!cameras[index].silentCameraMove)
		AudioController.Play("Camera Move");
	}

	public void GoToCamera(ButtonToCam btc, bool silent = false) {
		MoveCamera(btc, silent);
	}

	/// <summary>
	/// Sets up a move toward buttonToCam: notifies collision listeners, fires any teleport, stores
	/// timing and target lens values, picks the look target and bias, then handles path and cut
	/// shots. The start pose for blending is captured last, after any cut snap.
	/// </summary>
	private void MoveCamera(ButtonToCam buttonToCam, bool silent = false) {

		// collisionCams is still unset if a move happens before Start runs.
		if (collisionCams == null) {
			collisionCams = FindObjectsOfType<SetCollisionOnCameraMove>();
		}

		for (int i = 0; i < collisionCams.Length; i++) {
			collisionCams[i].OnCameraMoveStart(index);
		}
		
		TeleportHole tel = buttonToCam.GetTeleportHole();
		if (tel != null && !tel.dummy) {
			tel.TimedTeleport(buttonToCam.easeSpeed);
		}

		if (RM.gameUI != null)
		RM.gameUI.SetRaccoonEmotion(OS1GameUI.Emote.MoveCamera);

		_lastBTC = buttonToCam;

		currentTarget = buttonToCam.cam;
		movementTime = buttonToCam.easeSpeed;
		movementTimer = movementTime;
		speedMod = buttonToCam.easeSpeed;
		targetClippingPlanes.Set(currentTarget.nearClipPlane, currentTarget.farClipPlane);

		currentTrackingPoint = Vector3.Lerp(currentTarget.transform.position,
			activeCameraHolder.position, 0.5f);

		//track like he's a cam !

		lastLookTarget = currentLookTarget;

		var _lookTarget = currentTarget.GetComponent<CamLookTarget>();
		// Without a CamLookTarget, the previous look target stays in place, so smart mode keeps
		// aiming at it.
		if (_lookTarget != null) {
			currentLookTarget = _lookTarget.GetTarget();
		}

		// The dot product (-1 to 1) maps to 0 to 1: the same facing gives 1, perpendicular gives
		// 0.5 and opposite gives 0.
		var _dot = Vector3.Dot(currentTarget.transform.forward, activeCameraHolder.forward);
		cameraMovementBias = Mathf.InverseLerp(-1f, 1f, _dot);


		moving = true;
		followCam = buttonToCam.alwaysMoving;
		followCam = buttonToCam.cam.CompareTag("alwaysmoving");
		onPath = followCam;
		buttonToCam.OnCameraManagerMove();
		if (buttonToCam.onPlay != null)
			buttonToCam.onPlay.Invoke();
		// Path shots follow the path's own camera, and the timer gets easeSpeed extra on top of
		// pathTime.
		if (buttonToCam.type == CamMoveType.path) {
			currentTarget = buttonToCam.camPath.GetCamera();
			buttonToCam.camPath.SetTime(buttonToCam.pathTime);
			buttonToCam.camPath.SetLookTime(buttonToCam.pathLookTime);
			buttonToCam.camPath.Play();
			onPath = true;
			movementTime = buttonToCam.pathTime;
			movementTimer = movementTime + buttonToCam.easeSpeed;
		}
		// Cut shots snap at once and may fade the screen in. They then either chain straight into
		// chainTo, which records its own start pose, or complete immediately.
		if (buttonToCam.type == CamMoveType.cut) {
			activeCameraHolder.transform.position = buttonToCam.transform.position;
			activeCameraHolder.transform.rotation = buttonToCam.transform.rotation;
			activeCamera.fieldOfView = buttonToCam.cam.fieldOfView;
			activeCamera.nearClipPlane = currentTarget.nearClipPlane;
			activeCamera.farClipPlane = currentTarget.farClipPlane;
			if (buttonToCam.fadeIn)
				RM.screenFade.StartFade(true, buttonToCam.fadeInTime);
			if (buttonToCam.chainTo != null) {
				MoveCamera(buttonToCam.chainTo);
				return;
			}
			OnMoveComplete();
		}
		if (!activeCamera) {
			Debug.LogWarning("no active cam");
		}
		if (!activeCameraHolder) {
			Debug.LogWarning("no active cam holder");
		}
		if (!currentTarget) {
			Debug.LogWarning("no new cam");
		}
		// These start values for Update's eased blend are read only after any snapping above.
		lastClippingPlanes.Set(activeCamera.nearClipPlane, activeCamera.farClipPlane);
		lastCamPosition = activeCameraHolder.position;
		lastCamRotation = activeCameraHolder.rotation;
		lastFOV = activeCamera.fieldOfView;
	}


	/// <summary>
	/// Snaps exactly onto the target to remove any leftover gap from easing, then tells collision
	/// listeners that the move at index finished.
	/// </summary>
	void OnMoveComplete() {
		activeCameraHolder.position = currentTarget.transform.position;
		activeCameraHolder.transform.rotation = currentTarget.transform.rotation;
		moving = false;
		onPath = false;
		for (int i = 0; i < collisionCams.Length; i++) {
			collisionCams[i].OnCameraMove(index);
		}
	}

	/// <summary>
	/// Shifts the holder 30 units left first, so the move to the current shot slides in from the
	/// side.
	/// </summary>
	public void PlayIntroLevel() {
		activeCameraHolder.position = activeCameraHolder.position + Vector3.right * -30f;

		MoveCamera(cameras[index], false);
	}

	/// <summary>
	/// Builds a disabled camera 30 units above the holder and moves to it, using whatever values a
	/// new ButtonToCam holds.
	/// </summary>
	public void PlayOutroChapter() {
		var outCamPos = activeCameraHolder.position + Vector3.up * 30f;
		GameObject _go = new GameObject("New Cam");
		Camera _cam = _go.AddComponent<Camera>();
		_cam.enabled = false;
		_cam.fieldOfView = activeCamera.fieldOfView;
		_cam.transform.position = outCamPos;

		ButtonToCam _btc = _go.AddComponent<ButtonToCam>();
		_btc.cam = _cam;

		MoveCamera(_btc, false);
       
	}
	
	public void PlayOutroLevel() {
		var outCamPos = activeCameraHolder.position + Vector3.right * 30f;
		GameObject _go = new GameObject("New Cam");
		Camera _cam = _go.AddComponent<Camera>();
		_cam.enabled = false;
		_cam.fieldOfView = activeCamera.fieldOfView;
		_cam.transform.position = outCamPos;
	}

	/// <summary>
	/// In edit mode, draws the shot order as connected lines; in any mode, marks
	/// currentTrackingPoint in yellow.
	/// </summary>
	void OnDrawGizmos() {
		if (!Application.isPlaying) {
			if (cameras != null) {
				if (cameras.Count > 0) {
					Gizmos.color = Color.black;
					Gizmos.DrawWireCube(transform.position, Vector3.one);
					for (int i = 0; i < cameras.Count - 1; i++) {
						Gizmos.DrawLine(cameras[i].transform.position, cameras[i + 1].transform.position);
					}
				}
			}
		}
		Gizmos.color = Color.yellow;
		Gizmos.DrawRay(currentTrackingPoint, Vector3.up * 20f);
		
		Gizmos.DrawWireCube(currentTrackingPoint, Vector3.one);
		
	}

	public int GetIndex() {
		return index;
	}

	public ButtonToCam GetLastBTC() {
		return _lastBTC;
	}
}
