/*
 * Makes a pressable object move the view to an assigned camera and fire attached side effects. Do
 * is the entry point: it can point the back button at another ButtonToCam, tells every
 * CameraLabelUI which camera was chosen, and then, while pressing is still allowed, applies a
 * LevelSettingsModifier, hands itself to RM.cameraManager.GoToCamera, starts a delayed SendMessage
 * action and invokes onPlay. Start can fire Do one frame after the scene begins, and the once-only
 * settings lock the button after its first pass.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;

public class ButtonToCam : Button {

	// component references
	// ---------
	// component references

	[HideInInspector]
	public Camera cam;

	[HideInInspector]
	public bool rememberCam 	= false;
	[HideInInspector]
	public bool isBackButton 	= false;
	[HideInInspector]
	public bool bringUpBackButton = false;
	[HideInInspector]
	public ButtonToCam backButtonCam;

	[HideInInspector]
	public CameraPath camPath;
	[HideInInspector]
	public float pathTime;
	[HideInInspector]
	public float pathLookTime;

	[HideInInspector]
	public bool triggerOnSceneStart = false;
	[HideInInspector]
	public bool fadeIn				= false;
	[HideInInspector]
	public ButtonToCam chainTo		= null;

	[HideInInspector]
	public Component actionReceiver = null;
	[HideInInspector]
	public string action		= null;
	[HideInInspector]
	public float actionDelay	= 0f;

	public UnityEvent onPlay;

	/// <summary>
	/// Explicit values matter because Unity stores enum fields as integers, so renumbering would
	/// change which move type saved objects select.
	/// </summary>
	public enum CamMoveType {
		ease			= 0,
		instant			= 1,
		cut				= 2,
		path			= 3
	}
	public CamMoveType type = CamMoveType.ease;
	[HideInInspector]
	public float easeSpeed	= 3.5f;
	[HideInInspector]
	public float fadeInTime	= 2.5f;

	[HideInInspector]
	public bool onlyPlayOnce = false;
	/// <summary>
	/// Cleared only by the once-only branch of Do; nothing in this class sets it back to true.
	/// </summary>
	private bool canBePressed = true;
	public bool disableOnPlayOnce = false;

	[HideInInspector]
	public bool alwaysMoving 	= false;
	public bool silentCameraMove = false;

    private TeleportHole _currentTeleportHole;
    public bool overrideHoleSpeed = false;
    public float holeSpeedOverride = 1f;

	// Use this for initialization
	public void Start () {
        if(cam == null)
        {
            Debug.Log("ME");
            // Destroy is deferred to the end of the frame, so the rest of Start still runs.
            Destroy(this);
        }

		if (triggerOnSceneStart) {
			StartCoroutine(TriggerOnSceneStart());
		}
	}

	bool doingAction = false;
	IEnumerator TriggerOnSceneStart () {
		// Waits one frame and then checks the flag again, so clearing it during that frame cancels
		// the trigger.
		yield return (0);
		if (triggerOnSceneStart) {
			this.Do ();
		}
	}

	public void EditorFindCamera () {
		Camera findCam = GetComponent<Camera>();
		if (findCam != null) {
			cam = findCam;
		}
	}

    public void OnCameraManagerMove()
    {
        if (overrideHoleSpeed && RM.levelSettings != null)
        {
            RM.levelSettings.OverrideHoleSpeedModifier(holeSpeedOverride);
        }
        else if (RM.levelSettings != null)
        {
            RM.levelSettings.OverrideHoleSpeedModifierDisable();
        }
    }

	public override void Do () {
		if (bringUpBackButton) {
			RM.backButton.buttonToCam = backButtonCam;
			RM.backButton.visibleOnCamera = cam;
			RM.backButton.ForceEnable();
		}

		UpdateCamNavButtons();

		// The back button and camera labels above are updated even when the button is locked.
		if (canBePressed == true) {
			LevelSettingsModifier mod = GetComponent<LevelSettingsModifier>();
			if (mod) { mod.Do(); }
			RM.cameraManager.GoToCamera(this, silentCameraMove);

			// doingAction stops a second DoAction from starting while one is still waiting out its
			// delay.
			if (!doingAction && actionReceiver != null && action != string.Empty) {
				StartCoroutine(DoAction(actionDelay));	
				Debug.Log("Doing Action");
			}

			if (onPlay != null) {
				onPlay.Invoke();
			}

			if (onlyPlayOnce == true) {
				// With onlyPlayOnce set, this object needs a Collider.
				GetComponent<Collider>().enabled = false;
				canBePressed = false;
				if (disableOnPlayOnce == true) {
					// Deactivating the object stops this behaviour's coroutines, so a DoAction
					// that is still waiting does not send its message.
					this.gameObject.SetActive(false);
				}
			}	
		}
	}

	void UpdateCamNavButtons () {
		CameraLabelUI[] cameraLabels = Object.FindObjectsOfType<CameraLabelUI>();
		for (int i = 0; i < cameraLabels.Length; i++) {
			cameraLabels[i].OnButtonToCamPressed(this.cam);
		}
	}

	IEnumerator DoAction (float delay = 0f) {
		doingAction = true;
		yield return new WaitForSeconds(delay);
		// With DontRequireReceiver, a method name that matches nothing is ignored instead of being
		// logged as an error.
		actionReceiver.SendMessage(action, SendMessageOptions.DontRequireReceiver);
		Debug.Log("Sent action to " + actionReceiver.name);
		doingAction = false;
	}

	IEnumerator ChainNextCam (ButtonToCam b) {
		yield return new WaitForEndOfFrame();
		b.Do();
	}

	void OnDrawGizmos () {
		if (cam != null) {
			Gizmos.DrawLine(transform.position, cam.transform.position);
			if (chainTo != null) {
				Gizmos.color = Color.red;
				Gizmos.DrawLine(cam.transform.position, chainTo.transform.position);
			}

			if (actionReceiver != null) {
				Gizmos.color = Color.blue;
				Gizmos.DrawLine(cam.transform.position, actionReceiver.transform.position);
			}
		}
	}

    public void SetTeleportHole(TeleportHole newTeleport)
    {
        _currentTeleportHole = newTeleport;
    }

    public TeleportHole GetTeleportHole()
    {
        if(_currentTeleportHole == null)
        {
            // Looks on this object only when nothing is cached or the cached hole has been
            // destroyed.
            _currentTeleportHole = GetComponent<TeleportHole>();
        }

        return _currentTeleportHole;
    }
}
