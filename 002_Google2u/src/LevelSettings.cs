/*
 * A per-scene controller that registers itself in RM.levelSettings during Awake, creates _Setup
 * and _GameManager when they are missing, and sets up audio, hole scale, cameras and launch gear
 * in Start. A level starts in one of three ways: a calendar location display after any open dialog
 * closes, a call to OnCalendarComplete at the end of a frame, or an explicit PlayIntro or
 * ForceStartLevel call when delayIntro is set. PlayIntro runs PlayIntroAnimation, which unfreezes
 * falling objects, waits, then gives the player hole control and places and scales the hole before
 * marking the level as playing. The Force methods are thin public entry points into the shared
 * managers.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class LevelSettings : MonoBehaviour
{
	#region Variables

    [Header("Story")]
	public OS1Delivery deliveryData;
    public bool displayLocationAtStart = true;
	public Calendar.DisplayType locationType = Calendar.DisplayType.Location;
    /// <summary>
    /// Seconds to wait after a dialog box stops showing before the calendar animation starts.
    /// </summary>
    private float locationDisplayDelay = 1.25f;
	public bool invokeEventOnDisplayComplete;
	public UnityEvent onLocationDisplayComplete;
	public bool startLevelOnDisplayComplete = true;
	public bool invokeEventOnLevelStart;
	public UnityEvent onLevelStart;

		
	[Header("Audio")]
	public AmbientTrack ambient;
	public ImpactSounds.GroundType groundSounds;
	public MusicTrack music;
	public bool playMusicOnStart;

	[Header("Gameplay")]
	public float holeStartScale = 0.6f;
    /// <summary>
    /// GetHoleSpeedModifier uses this only while overrideHoleSpeed is true, and disabling the
    /// override resets it to 1.
    /// </summary>
    private float holeSpeedModifierOverride = 1f;
    public float holeSpeedModifier = 1f;

    private bool overrideHoleSpeed = false;

    [HideInInspector]
    [Tooltip("Sends player back to Dinner scene on complete")]
    public bool isMemory = false;

    [HideInInspector]
    [Tooltip("Sends player to Donut Shop on complete")]
    public bool isTutorial = false;

    [HideInInspector]
    public bool throwUnlocked = false;

    public bool delayIntro = false;

    [Tooltip("Don't use frustum bounds in this level")]
    public bool disableCameraBounds = false;

    [HideInInspector]
    public bool renderClouds = true; 
    private FallStateSetManager fallStateSetManager;

    private bool tornadoLevel = false;

    [HideInInspector]
    public bool launchTutorial = false;

    [Header("Cameras")]
	public ButtonToCam[] cameras;
	public bool moveCameraOnStart;
	public int startAtCamIndex;

    [Header("Game Flow")]
    [Scene]
    private string nextLevel = "OS2";

    [Scene]
    public string overrideNextLevel = string.Empty;

    public bool overrideHoleDarken = false;

    public bool overrideLevelCompleteWithEvent = false;

    public UnityEvent overrideLevelCompleteEvent;
    public float delayBeforeHoleOpen = 2f;

	public Vector2 holeOpenPosition = new Vector2(-1.5f, 15.25f);
	public float holeDarkenAmount = 0.75f;

    /// <summary>
    /// _isPlaying becomes true only at the end of PlayIntroAnimation, while _introStarted is set at
    /// the start of PlayIntro and keeps OnCalendarComplete from starting the level again.
    /// </summary>
    private bool _isPlaying = false;

    private bool _introStarted = false;

    /// <summary>
    /// Kept so that StopLocationDisplayRoutine can cancel a pending calendar animation.
    /// </summary>
    private Coroutine _locationDisplayRoutine;
	#endregion
	#region Methods

	void Awake()
	{
		// Registered in Awake, so code that runs in other components' Start can already reach
		// these settings.
		RM.levelSettings = this;

        fallStateSetManager = GetComponent<FallStateSetManager>();
        	
		// The shared objects are created from Resources only when the scene lacks them.
		if (!GameObject.Find("_Setup"))
		{
			Utils.CreateObjectFromResources("_Setup", "_Setup", null);
		}

		if (!GameObject.Find("_GameManager"))
		{
			Utils.CreateObjectFromResources("_GameManager", "_GameManager", null);
		}

		// The intro runs here unless delayIntro holds it back for a later PlayIntro or
		// ForceStartLevel call.
		SetupIntro();

        if (disableCameraBounds)
            RM.cameraBounds.Disable(); 

        if (fallStateSetManager != null)
        {
            fallStateSetManager.Setup();
        }

        // StartEvent waits one frame before invoking onLevelStart, so the event fires after the
        // first frame's Start calls.
        if (invokeEventOnLevelStart) StartCoroutine(StartEvent());
    }

    IEnumerator StartEvent()
    {
        yield return 0;
        onLevelStart.SafeInvoke();
    }
    		
    IEnumerator OnCalendarCompleteDelay()
    {
        // Defers OnCalendarComplete to the end of the frame. This path is used when no location
        // display is shown.
        yield return new WaitForEndOfFrame();
        OnCalendarComplete();
    }

	public void ForcePlayLocationIntro()
	{
		_locationDisplayRoutine = StartCoroutine(PlayLocationDisplayDelay(locationDisplayDelay));
	}

    /// <summary>
    /// Returns overrideNextLevel when it is non-empty, otherwise "results".
    /// </summary>
    public string GetNextLevel()
    {
        string advanceSceneScene = nextLevel;
        advanceSceneScene = "results";

        if (overrideNextLevel != string.Empty) advanceSceneScene = overrideNextLevel;


        return advanceSceneScene;
    }
    	
    private void SetupIntro()
    {
		if (!delayIntro)
        {
            PlayIntro();
        }
    }

    /// <summary>
    /// PlayIntro does not check _introStarted itself, so every call starts another
    /// PlayIntroAnimation.
    /// </summary>
    public void PlayIntro()
	{
        _introStarted = true;

        if (RM.gameUI != null)
        {
            RM.gameUI.SetCharacter(deliveryData.holeCharacter);
        }
        else
        {
            Debug.LogWarning("RM.gameUI is null. This shouldn't be happening. Script Execution Order problem.");
        }

        if (overrideHoleDarken)
        {
            RM.holeMovement.SetHoleDarkenAmount(holeDarkenAmount);
        }

        StartCoroutine(PlayIntroAnimation());
    }

    public void SetAmbient(AmbientTrack newAmbTrack)
    {
        RM.musicManager.SetAmbient(newAmbTrack);
    }
    	
    private void Start()
	{
        RM.musicManager.ClearSound();
        SetAmbient(ambient);
        RM.musicManager.SetMusic(music);

		if (playMusicOnStart)
		{
			RM.musicManager.StartMusic();
		}


		// Set in Start, which runs before PlayIntroAnimation's WaitForSeconds ends and
		// StartScaleUp is called.
		RM.holeScale.startScale = holeStartScale;

		if (cameras != null)
		{
			FindObjectOfType<CameraManager>().SetGameCameras(cameras);
		}

		// With delayIntro set, camera setup is left to ForceStartLevel.
		if (!delayIntro)
		{
			FindObjectOfType<CameraManager>().Setup(startAtCamIndex);
		}

		if (tornadoLevel)
		{
			if (GameObject.Find("TornadoHolder") == null)
			{
				Utils.CreateObjectFromResources("TornadoHolder", "TornadoHolder", null);
			}
		}

		// Parented under _GameObjects, which the scene must contain, because Find returning null
		// would make .transform throw.
		Utils.CreateObjectFromResources("holeLaunchGear", "HoleLaunchGear", GameObject.Find("_GameObjects").transform);

		// In the editor, the level's delivery is registered one frame later through DebugSetup, so
		// playing a scene directly still has a current delivery.
		if (Application.isEditor) // set active delivery OS on debug.
        {
			if (deliveryData != null)
			{
				StartCoroutine(DebugSetup());
			}
		}

		// If displayLocationAtStart and delayIntro are both false, the calendar is skipped and
		// OnCalendarComplete runs at the end of this frame. If delayIntro is true, this method
		// starts nothing and waits for an external start.
		if (displayLocationAtStart)
		{
			_locationDisplayRoutine = StartCoroutine(PlayLocationDisplayDelay(locationDisplayDelay));
			
		}
		else if (!delayIntro)
		{		
			StartCoroutine(OnCalendarCompleteDelay());
		}

		if (deliveryData != null)
		{
			OS1RichPresence.Enter(deliveryData.richPresenceSetting);
		}
	}

	private IEnumerator DebugSetup()
	{
        yield return 0;
        DataManager.SetCurrentDelivery(deliveryData);
    }
    	
    IEnumerator PlayIntroAnimation()
    {
        // Objects frozen until the game starts are released as soon as the intro begins, before
        // the hole opens.
        var falls = FindObjectsOfType<FallState>();
        foreach (var fall in falls)
        {
            fall.freezeUntilGameStart = false;
        }
        // Example: with delayBeforeHoleOpen at 2 and the default holeOpenPosition, the hole
        // appears at (-1.5, 0, 15.25) two seconds after PlayIntro.
        yield return new WaitForSeconds(delayBeforeHoleOpen);

        RM.raycast.SetHoleControl(true);
        delayIntro = false;
        RM.holeMovement.TeleportTo(new Vector3(holeOpenPosition.x, 0, holeOpenPosition.y));
        RM.holeScale.StartScaleUp();
        RM.raycast.ForcePrespawn(false);
        RM.holeMovement.ResetMod();
        _isPlaying = true;
	}
    	
    public bool GetIsPlaying()
    {
        return _isPlaying;
    }

	public void ForceStartLevel()
	{
		// Goes through RM.levelSettings, which Awake set to this object.
		RM.levelSettings.PlayIntro();

		if (playMusicOnStart)
		{
			RM.musicManager.StartMusic();
		}

		RM.cameraManager.Setup(startAtCamIndex);
	}

	void OnDrawGizmos()
	{
		if (!Application.isPlaying)
		{
			if (cameras != null && cameras.Length > 0)
			{
				Gizmos.color = Color.black;

				TextGizmo.Init();

				// Each camera is linked to the next, so the loop stops one short of the end, and
				// the last camera only gets its label below.
				for (int i = 0; i < cameras.Length - 1; i++)
				{
					if (cameras[i].cam != null)
					{
						Gizmos.DrawLine(cameras[i].cam.transform.position, cameras[i + 1].cam.transform.position);
						TextGizmo.Draw(cameras[i].cam.transform.position + Vector3.down * .25f, "Cam " + i.ToString());
					}
				}

				if (cameras[cameras.Length - 1] != null)
				{
					TextGizmo.Draw(cameras[cameras.Length - 1].cam.transform.position + Vector3.down * .25f, "Cam " + (cameras.Length - 1).ToString());
				}
			}
		}
		// These lines sit outside the play-mode check, so the hole-open marker is drawn in play
		// mode too.
		Gizmos.color = Color.black;
		Utils.DrawCircle(new Vector3(holeOpenPosition.x, 0, holeOpenPosition.y), 0.4f);

		Gizmos.color = Color.white;
		Utils.DrawCircle(new Vector3(holeOpenPosition.x, 0, holeOpenPosition.y), 0.45f);
	}
		
	//Force methods, used mainly for debugging/
	#region Force
		
	public void ForceStartMusic()
	{
		RM.musicManager.StartMusic();
	}

	public void ForceStopMusic()
	{
		RM.musicManager.StopMusic();
	}
	
	public void ForcePlaySound(string soundName)
	{
		AudioController.Play(soundName);
	}

	public void ForceStopSound(string soundName)
	{
		AudioController.Stop(soundName);
	}
	
	public void ForcePlayDialog(OS1DialogBlock block)
	{
		RM.os1DialogSystem.StartBlock(block);
	}

	public void StopLocationDisplayRoutine()
	{
		// This does nothing if no location routine was ever started. Otherwise it also clears
		// triggerOnSceneStart on every ButtonToCam in the scene.
		if (_locationDisplayRoutine != null)
		{
			StopCoroutine(_locationDisplayRoutine);
			Debug.Log("Cancelled location display routine");

			var buttonToCams = FindObjectsOfType<ButtonToCam>();

			for (int i = 0; i < buttonToCams.Length; i++)
			{
				buttonToCams[i].triggerOnSceneStart = false;
			}

		}
	}

    IEnumerator PlayLocationDisplayDelay(float delay)
    {
        // Waits frame by frame while a dialog box that was already showing stays open, then waits
        // the fixed delay before the calendar animation.
        if (RM.os1DialogSystem != null && RM.os1DialogSystem.GetCurrentDialogBox() != null)
        {
            while (RM.os1DialogSystem.GetCurrentDialogBox().GetIsShowing())
            {
                yield return 0;
            }
        }

        yield return new WaitForSeconds(delay);
        RM.calendar.StartAnim(locationType);
    }
	
	public void OnCalendarComplete()
	{		
		// Skipped once the intro has started, for example from Awake when delayIntro is false. In
		// that case only the event below fires.
		if (startLevelOnDisplayComplete && !_introStarted)
		{
			ForceStartLevel();
		}

		if (invokeEventOnDisplayComplete)
		{
			onLocationDisplayComplete.SafeInvoke();
		}
	}

	public void OnCollect(FallState newFallState)
	{
        if(fallStateSetManager != null)
        {
            fallStateSetManager.OnCollect(newFallState);
        }
        
	}

	public void OnRemove(FallState newFallState)
	{
        if (fallStateSetManager != null)
        {
            fallStateSetManager.OnRemove(newFallState);
        }
	}

    public void SetHoleMovement(bool holeCanMove)
    {        
        RM.holeMovement.DisableMovement(!holeCanMove);
    }
    
    public void ForceCameraIndex(int index)
    {
        RM.cameraManager.GoToCamera(index);
    }
	    	
    /// <summary>
    /// With overrideLevelCompleteWithEvent set, only the event runs and RM.sceneManager is not
    /// called. ForceLevelComplete always goes to RM.sceneManager.
    /// </summary>
    public void OnLevelComplete()
    {
		if (overrideLevelCompleteWithEvent)
		{
			overrideLevelCompleteEvent.SafeInvoke();
		}
		else
		{
			RM.sceneManager.OnLevelComplete(true);
		}
    }

	public void ForceLevelComplete()
	{
		RM.sceneManager.OnLevelComplete(moveCameraOnComplete: true);
	}

	public void ForceSetCameraCollision(bool state)
	{
		SetCollisionOnCameraMove.ForceSetAllCollision(state, true);
	}

	public void ForceSetCameraCollisionAndUnlock(bool state)
	{
		SetCollisionOnCameraMove.ForceSetAllCollision(state, false);
	}

	public void ForceSetLauncher(bool on)
	{
		// Clears any lock set by ForceLockLauncher before setting the launcher with the hole's top
		// object.
		RM.abilitiesManager.SetLaunchForceLocked(false);
        RM.abilitiesManager.SetLaunch(on, RM.holeContents.GetTopObject(), true);
	}

	public void ForceLockLauncher(bool l)
	{
		RM.abilitiesManager.SetLaunchForceLocked(l);
	}

	public void ForceSetAmbience(AmbientTrack track)
	{
		RM.musicManager.SetAmbient(track);
	}

	/// <summary>
	/// Example: with holeSpeedModifier 1.2 and an active override of 0.5 this returns 0.5, and
	/// after OverrideHoleSpeedModifierDisable it returns 1.2 again.
	/// </summary>
	public float GetHoleSpeedModifier()
    {
        float returnModifier = holeSpeedModifier;

        if(overrideHoleSpeed)
        {
            returnModifier = holeSpeedModifierOverride;
        }

        return returnModifier;
    }

    public void OverrideHoleSpeedModifier(float value)
    {
		overrideHoleSpeed = true;
        holeSpeedModifierOverride = value;
    }

    public void OverrideHoleSpeedModifierDisable()
    {
        overrideHoleSpeed = false;
        holeSpeedModifierOverride = 1f;
    }

    public void ForceCameraFlash(float time)
	{
		CameraFade.StartAlphaFade(Color.white, true, time);
	}

	public void ForceCameraShake(float intensity)
	{
		RM.cameraManager.ShakeDirectional(intensity);
	}

	public void SetSubtitle(string subtitle)
	{
		RM.os1TutorialScreen.SetSubtitle(subtitle);
	}

	public void SetAudioSubtitle(string subtitle)
	{
		RM.os1TutorialScreen.SetAudioSubtitle(subtitle);
	}

	public void StopSubtitle()
	{
		RM.os1TutorialScreen.StopSubtitle();
	}
		
	public void SetHoleDarkenAmount(float amount)
	{
		RM.holeMovement.SetHoleDarkenAmount(amount);
	}

	public void LockGameUI(bool l)
	{
		RM.gameUI.SetLockUI(l);
	}

	public void SetGameUIVisible(bool visible)
	{
		RM.gameUI.SetUIVisible(visible);
	}

	public void ForceSetWater(bool water)
	{
		RM.holeContents.SetWater(water);
	}
	#endregion
	#endregion
}
