/*
 * Turns game events into controller vibration through InControl's active device, gated by the
 * player's rumble setting and by the control scheme. Named Rumble_ and Haptic_ methods pick an
 * intensity and a duration and call the timed RumbleStart, whose coroutine starts vibrating,
 * counts unscaled time, then stops. A priority flag lets one rumble lock out all others until it
 * ends or RumbleStopPriority clears it. Scene loads, pausing, focus loss and a near-zero time
 * scale each call RumbleStopPriority, so no vibration outlives those events.
 */
using System;
using System.Collections;
using InControl;
using UnityEngine;
using UnityEngine.SceneManagement;

public class OS1RumbleManager : MonoBehaviour
{
	private iOSHapticFeedback _haptics;

	/// <summary>
	/// While true, RumbleStart(float) and RumbleStop do nothing, so ordinary rumbles can neither
	/// start nor cut off the priority one.
	/// </summary>
	private bool _priorityRumbleIsHappening;

	/// <summary>
	/// Set when vibration starts; Update reads it to stop rumbles once the game is paused.
	/// </summary>
	private bool _isRumbling;

	private Coroutine _rumbleRoutine;

	private bool _showRumbleDebug;

	private void Start()
	{
		RM.os1RumbleManager = this;
		SceneManager.sceneLoaded += OnSceneLoaded;
		_haptics = base.gameObject.AddComponent<iOSHapticFeedback>();
		_haptics.usedFeedbackTypes = new iOSHapticFeedback.iOSFeedbackTypeSettings();
	}

	private void Update()
	{
		if (!Globals.shipping)
		{
			_haptics.debug = Globals.debugMode;
		}
		// A time scale of 0.01 or less counts as paused, and the priority rumble is stopped too.
		if (_isRumbling && Time.timeScale <= 0.01f)
		{
			RumbleStopPriority();
		}
	}

	/// <summary>
	/// Returns early when the player has rumble turned off; with convertToRumble false nothing
	/// further happens here.
	/// </summary>
	public void HapticTrigger(iOSHapticFeedback.iOSFeedbackType type, bool convertToRumble = true)
	{
		if (!DataManager.GetDeviceRumble())
		{
			return;
		}
		if (convertToRumble)
		{
			HapticToRumble(type);
		}
	}

	/// <summary>
	/// Maps each feedback type to an (intensity, duration) pair for the timed RumbleStart; None
	/// produces no rumble.
	/// </summary>
	private void HapticToRumble(iOSHapticFeedback.iOSFeedbackType type)
	{
		switch (type)
		{
		case iOSHapticFeedback.iOSFeedbackType.ImpactHeavy:
			RumbleStart(0.4f, 0.3f);
			break;
		case iOSHapticFeedback.iOSFeedbackType.ImpactLight:
			RumbleStart(0.1f, 0.1f);
			break;
		case iOSHapticFeedback.iOSFeedbackType.ImpactMedium:
			RumbleStart(0.25f, 0.2f);
			break;
		case iOSHapticFeedback.iOSFeedbackType.None:
			break;
		case iOSHapticFeedback.iOSFeedbackType.SelectionChange:
			RumbleStart(0.1f, 0.1f);
			break;
		case iOSHapticFeedback.iOSFeedbackType.Success:
			RumbleStart(0.2f, 0.1f);
			break;
		case iOSHapticFeedback.iOSFeedbackType.Warning:
			RumbleStart(0.1f, 0.2f);
			break;
		case iOSHapticFeedback.iOSFeedbackType.Failure:
			RumbleStart(0.3f, 0.1f);
			break;
		}
	}

	/// <summary>
	/// Starts an untimed vibration that lasts until RumbleStop. Unlike the other start methods it
	/// does not check the rumble setting. It only requires that no priority rumble is running and
	/// that the gamepad scheme is in use, or that debug mode is on.
	/// </summary>
	public void RumbleStart(float intensity)
	{
		if (!_priorityRumbleIsHappening && (RM.raycast.GetScheme() == HolePositionRaycast.ControlScheme.Gamepad || Globals.debugMode))
		{
			_isRumbling = true;
			InputManager.ActiveDevice.Vibrate(intensity);
		}
	}

	public void RumbleStartPriority(float intensity)
	{
		if (DataManager.GetDeviceRumble())
		{
			RumbleStop();
			// The flag is cleared before RumbleStart so its gate lets this vibration through, and
			// set afterwards so later ordinary rumbles are blocked.
			_priorityRumbleIsHappening = false;
			RumbleStart(intensity);
			_priorityRumbleIsHappening = true;
		}
	}

	public void RumbleStartPriority(float intensity, float duration)
	{
		if (DataManager.GetDeviceRumble())
		{
			RumbleStop();
			// Same ordering as the untimed overload: StartCoroutine runs the routine up to its
			// first yield at once, so the vibration begins while the flag is false. The callback
			// clears the flag just before the routine's final RumbleStop, which lets that stop go
			// through.
			_priorityRumbleIsHappening = false;
			RumbleStart(intensity, duration, delegate
			{
				_priorityRumbleIsHappening = false;
			});
			_priorityRumbleIsHappening = true;
		}
	}

	public void RumbleStart(float intensity, float duration, Action onComplete = null)
	{
		if (DataManager.GetDeviceRumble())
		{
			if (_rumbleRoutine != null)
			{
				StopCoroutine(_rumbleRoutine);
				RumbleStop();
			}
			StartCoroutine(RumbleRoutine(intensity, duration, onComplete));
		}
	}

	/// <summary>
	/// Loops until duration seconds of unscaled time pass, the game pauses or the window loses
	/// focus. Unscaled time keeps slow motion from stretching the rumble: a 0.2 duration at 60 fps
	/// lasts about 13 frames, since the test is &lt;=.
	/// </summary>
	private IEnumerator RumbleRoutine(float intensity, float duration, Action onComplete = null)
	{
		RumbleStart(intensity);
		float timer = 0f;
		while (timer <= duration && Time.timeScale > 0.01f && Application.isFocused)
		{
			timer += 1f * Time.unscaledDeltaTime;
			yield return 0;
		}
		if (onComplete != null)
		{
			onComplete();
		}
		RumbleStop();
	}

	public void RumbleStop()
	{
		if (!_priorityRumbleIsHappening)
		{
			_isRumbling = false;
			InputManager.ActiveDevice.StopVibration();
		}
	}

	public void RumbleStopPriority()
	{
		_priorityRumbleIsHappening = false;
		RumbleStop();
	}

	/// <summary>
	/// Cancels any rumble, priority included, when a new scene loads.
	/// </summary>
	private void OnSceneLoaded(Scene scn, LoadSceneMode mode)
	{
		RumbleStopPriority();
	}

	public void Rumble_AddToHole()
	{
		RumbleStart(0.1f, 0.1f);
	}

	public void Rumble_OpenHole()
	{
		RumbleStart(0.2f, 0.1f);
	}

	public void Rumble_EnterResultsScreen()
	{
		RumbleStart(0.3f, 1f);
	}

	public void Rumble_ImpactSmall()
	{
		RumbleStart(0.35f, 0.2f);
	}

	public void Rumble_Impact()
	{
		RumbleStart(0.6f, 0.2f);
	}

	public void Rumble_ImpactHuge()
	{
		RumbleStart(0.9f, 0.25f);
	}

	public void Rumble_Catapult()
	{
		RumbleStart(0.35f, 0.15f);
		HapticTrigger(iOSHapticFeedback.iOSFeedbackType.ImpactLight, convertToRumble: false);
	}

	public void Rumble_CatapultFail()
	{
		RumbleStart(0.2f, 0.1f);
	}

	public void Rumble_Phone()
	{
		RumbleStart(0.45f, 0.3f);
	}

	public void Rumble_PhoneSoft()
	{
		RumbleStart(0.4f, 0.12f);
		HapticTrigger(iOSHapticFeedback.iOSFeedbackType.ImpactMedium, convertToRumble: false);
	}

	public void Rumble_Megaphone()
	{
		RumbleStart(0.2f, 0.15f);
	}

	public void Rumble_RocketLight()
	{
		RumbleStart(0.15f, 0.12f);
	}

	public void Rumble_RocketExplode()
	{
		RumbleStart(0.4f, 0.2f);
	}

	public void Rumble_QuadcopterBreak()
	{
		RumbleStart(0.35f, 0.2f);
	}

	public void Haptic_ButtonDown()
	{
	}

	public void Haptic_ButtonUp()
	{
		HapticTrigger(iOSHapticFeedback.iOSFeedbackType.SelectionChange);
	}

	public void Haptic_Success()
	{
		HapticTrigger(iOSHapticFeedback.iOSFeedbackType.Success);
	}

	public void Haptic_Failure()
	{
		HapticTrigger(iOSHapticFeedback.iOSFeedbackType.Failure);
	}

	public void Haptic_PopupStart()
	{
		HapticTrigger(iOSHapticFeedback.iOSFeedbackType.Warning);
	}

	public void Haptic_PopupYes()
	{
		HapticTrigger(iOSHapticFeedback.iOSFeedbackType.Success);
	}

	public void Haptic_PopupNo()
	{
		Haptic_ButtonUp();
	}

	private void OnApplicationFocus(bool hasFocus)
	{
		if (!hasFocus)
		{
			RumbleStopPriority();
		}
	}

	private void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus)
		{
			RumbleStopPriority();
		}
	}

	/// <summary>
	/// Debug-only panel of rumble test buttons; the priority test uses the untimed overload, so it
	/// runs until Stop Priority Rumble is pressed.
	/// </summary>
	private void OnGUI()
	{
		if (!Globals.debugMode)
		{
			return;
		}
		GUILayout.BeginArea(new Rect(220f, 10f, 250f, 2000f));
		if (GUILayout.Button("Show Rumble Debug"))
		{
			_showRumbleDebug = !_showRumbleDebug;
		}
		if (_showRumbleDebug)
		{
			if (GUILayout.Button("Rumble Start"))
			{
				RumbleStart(1f);
			}
			if (GUILayout.Button("Rumble Stop"))
			{
				RumbleStop();
			}
			if (GUILayout.Button("Add To Hole"))
			{
				Rumble_AddToHole();
			}
			if (GUILayout.Button("Open Hole"))
			{
				Rumble_OpenHole();
			}
			if (GUILayout.Button("Impact Small"))
			{
				Rumble_ImpactSmall();
			}
			if (GUILayout.Button("Impact Medium"))
			{
				Rumble_Impact();
			}
			if (GUILayout.Button("Impact Large"))
			{
				Rumble_ImpactHuge();
			}
			if (GUILayout.Button("Start Priority Rumble"))
			{
				RumbleStartPriority(0.5f);
			}
			if (GUILayout.Button("Stop Priority Rumble"))
			{
				RumbleStopPriority();
			}
		}
		GUILayout.EndArea();
	}
}
