/*
 * Lets the player fly the scene's directly controlled quadcopter through an on-screen button
 * panel, registered in RM. On each frame while the panel is active and the game is unpaused,
 * Update picks the button set that matches the current control scheme, maps that scheme's inputs
 * to button IDs, and presses, holds or releases the matching buttons. It then decays the movement
 * axes toward zero. OnHoldUIButton sets an axis to full value, honks or opens the quit popup, and
 * FixedUpdate passes the axes to the quadcopter. SetUI finds the quadcopter and starts or stops
 * the UI and its looping sound, and scene loads switch it off.
 */
using Sirenix.OdinInspector;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class OS1QuadcopterController : MonoBehaviour {

	QuadcopterBehavior _quadcopter;
	public Transform _fakeQuadcopterUI;
	bool _uiActive;
	public Transform uiHolder;
	Vector3 _controlAxis = Vector3.zero;
	/// <summary>
	/// Units per second by which ControlDecay pulls each axis toward zero.
	/// </summary>
	float _controlDecaySpeed = 3;

	/// <summary>
	/// IDs matched against each QuadcopterUIButton._buttonID and against the string passed to
	/// OnHoldUIButton.
	/// </summary>
	const string BUTTON_FORWARD = "forward";
	const string BUTTON_BACKWARD = "backward";
	const string BUTTON_LEFT = "left";
	const string BUTTON_RIGHT = "right";
	const string BUTTON_UP = "up";
	const string BUTTON_DOWN = "down";
	const string BUTTON_TURNLEFT = "turnleft";
	const string BUTTON_TURNRIGHT = "turnright";
	const string BUTTON_HONK = "honk";
	const string BUTTON_QUIT = "quit";

	/// <summary>
	/// A panel of buttons shown for the listed control schemes; the axis flags show a stick glyph
	/// in place of per-button labels.
	/// </summary>
	[System.Serializable]
	public class QuadcopterUIButtonControlSet {
		public HolePositionRaycast.ControlScheme[] _schemes;
		public Transform holder;
		public QuadcopterUIButton[] uiButtons;
		public bool _useAxisMovement;
		[ShowIf("_useAxisMovement", true)]
		public SuperTextMesh _stmMovement;
		public bool _useAxisTurnAndHeight;
		[ShowIf("_useAxisTurnAndHeight", true)]
		public SuperTextMesh _stmTurnAndHeight;
	}
	[System.Serializable]
	public class QuadcopterUIButton {
		public ButtonDeluxe _button;
		public string _buttonID;
		public SuperTextMesh _controlSTM;
	}
	public QuadcopterUIButtonControlSet[] _uiButtonControlSets;
	QuadcopterUIButtonControlSet _currentUIButtonSet;

	void Start() {
		RM.os1QuadcopterController = this;
		SceneManager.sceneLoaded += OnSceneLoaded;
		SetUI(false, false);
		UpdateCurrentUIButtons();
	}

	public bool GetUIActive() {
		return _uiActive;
	}

	/// <summary>
	/// Picks the first set that lists the current scheme. Switching sets first releases and hides
	/// all sets; an unchanged set is left alone, and when nothing matches the previous set stays
	/// current.
	/// </summary>
	void UpdateCurrentUIButtons() {
		for (int i = 0; i < _uiButtonControlSets.Length; i++) {
			for (int j = 0; j < _uiButtonControlSets[i]._schemes.Length; j++) {
				if (_uiButtonControlSets[i]._schemes[j] == RM.raycast.GetScheme()) {
					if (_uiButtonControlSets[i] != _currentUIButtonSet) {
						ClearUIButtonSets();
						_currentUIButtonSet = _uiButtonControlSets[i];
						_currentUIButtonSet.holder.gameObject.SetActive(true);
						for (int b = 0; b < _currentUIButtonSet.uiButtons.Length; b++) {
							// Per-button labels are cleared here, and TestControlButton writes
							// them again on every frame.
							_currentUIButtonSet.uiButtons[b]._controlSTM.text = string.Empty;
							_currentUIButtonSet.uiButtons[b]._controlSTM.Rebuild();
						}
						if (_currentUIButtonSet._useAxisMovement) {
							_currentUIButtonSet._stmMovement.text = "<quad=controls_ps4_stickleft>";
							_currentUIButtonSet._stmMovement.Rebuild();
						}else if(_currentUIButtonSet._stmMovement != null) {
							_currentUIButtonSet._stmMovement.text = string.Empty;
							_currentUIButtonSet._stmMovement.Rebuild();
						}
						if (_currentUIButtonSet._useAxisTurnAndHeight) {
							_currentUIButtonSet._stmTurnAndHeight.text = "<quad=controls_ps4_stickright>";
							_currentUIButtonSet._stmTurnAndHeight.Rebuild();
						} else if (_currentUIButtonSet._stmTurnAndHeight != null) {
							_currentUIButtonSet._stmTurnAndHeight.text = string.Empty;
							_currentUIButtonSet._stmTurnAndHeight.Rebuild();
						}
					}
					// Stops searching; later sets are not checked.
					return;
				}
			}
		}
	}

	void ClearUIButtonSets() {
		for (int i = 0; i < _uiButtonControlSets.Length; i++) {
			for (int j = 0; j < _uiButtonControlSets[i].uiButtons.Length; j++) {
				// Held buttons get Up so that none stays held after its panel is hidden.
				if (_uiButtonControlSets[i].uiButtons[j]._button.GetIsHeld()) {
					_uiButtonControlSets[i].uiButtons[j]._button.Up();
				}
			}
			_uiButtonControlSets[i].holder.gameObject.SetActive(false);
		}
	}

	ButtonDeluxe GetButtonByID(string id) {
		// Returns null when no button in the current set has the ID.
		for (int i = 0; i < _currentUIButtonSet.uiButtons.Length; i++) {
			if (_currentUIButtonSet.uiButtons[i]._buttonID == id) {
				return _currentUIButtonSet.uiButtons[i]._button;
			}
		}
		return null;
	}

	public void SetUI(bool active, bool animate) {
		if (active) {
			// Scans every quadcopter and the last one with Direct movement wins; if none matches,
			// _quadcopter keeps its earlier value.
			QuadcopterBehavior[] qBehaviors = FindObjectsOfType<QuadcopterBehavior>();
			for (int i = 0; i < qBehaviors.Length; i++) {
				if (qBehaviors[i].moveType == QuadcopterBehavior.MovementType.Direct) {
					_quadcopter = qBehaviors[i];
				}
			}
			if (!_quadcopter) {
				Debug.LogError("Couldn't find a quadcopter in this scene");
			}
		}

		if (active && animate) {
			AudioController.Play("sfx_quadcopterui_start");
			// Any running loop is stopped before the loop is played again; every other path,
			// including opening without animation, only stops it.
			AudioController.Stop("Quadcopter Loop");
			AudioController.Play("Quadcopter Loop");
		} else {
			AudioController.Stop("Quadcopter Loop");
		}
		uiHolder.gameObject.SetActive(active);
		_uiActive = active;
	}

	void DirectButtonHold(string id) {
		if (!RM.os1popup.GetIsShowing()) {
			ButtonDeluxe b = GetButtonByID(id);
			if (b != null) {
				b.Hold();
			}
		}
	}

	void DirectButtonDown(string id) {
		if (!RM.os1popup.GetIsShowing()) {
			ButtonDeluxe b = GetButtonByID(id);
			if (b != null) {
				b.Do();
			}
		}
	}

	/// <summary>
	/// Release is not blocked by the popup, so a button that was held when a popup opened can still
	/// be let go.
	/// </summary>
	void DirectButtonUp(string id) {
		ButtonDeluxe b = GetButtonByID(id);
		if (b != null) {
			b.Up();
		}
	}

	string GetMarkup(InControl.PlayerAction _playerAction) {
		// Builds a glyph tag from the platform and the action: on PS4 with ArrowUp the result is
		// <quad=controls_ps4_arrowup>. On iPhone and Android the result is always empty.
		string fullName = "<quad=controls_";
		if (ApplicationUtil.platform == RuntimePlatform.PS4) {
			fullName += "ps4";
		} else if (ApplicationUtil.platform == RuntimePlatform.XboxOne) {
			fullName += "xbox";
		} else if (ApplicationUtil.platform == RuntimePlatform.Switch) {
			fullName += "switch";
		} else if ((ApplicationUtil.platform == RuntimePlatform.WindowsPlayer || ApplicationUtil.platform == RuntimePlatform.OSXPlayer) && RM.raycast.GetScheme() == HolePositionRaycast.ControlScheme.Mouse) {
			fullName += "pc";
		} else if (ApplicationUtil.platform == RuntimePlatform.WindowsPlayer || ApplicationUtil.platform == RuntimePlatform.OSXPlayer) {
			if (RM.raycast.GetScheme() == HolePositionRaycast.ControlScheme.Gamepad) {
				fullName += "gamepad";
			}
		}

		fullName += "_";
		if (_playerAction == RM.bindings.playerActions.ArrowRight) {
			fullName += "arrowright";
		} else if (_playerAction == RM.bindings.playerActions.ArrowLeft) {
			fullName += "arrowleft";
		} else if (_playerAction == RM.bindings.playerActions.ArrowUp) {
			fullName += "arrowup";
		} else if (_playerAction == RM.bindings.playerActions.ArrowDown) {
			fullName += "arrowdown";
		} else if (_playerAction == RM.bindings.playerActions.AltRight) {
			fullName += "altright";
		} else if (_playerAction == RM.bindings.playerActions.AltLeft) {
			fullName += "altleft";
		} else if (_playerAction == RM.bindings.playerActions.AltUp) {
			fullName += "altup";
		} else if (_playerAction == RM.bindings.playerActions.AltDown) {
			fullName += "altdown";
		} else if (_playerAction == RM.bindings.playerActions.Back) {
			fullName += "back";
		} else if (_playerAction == RM.bindings.playerActions.Interact) {
			fullName += "interact";
		} else if (_playerAction == RM.bindings.playerActions.TriggerLeft) {
			fullName += "triggerleft";
		} else if (_playerAction == RM.bindings.playerActions.TriggerRight) {
			fullName += "triggerright";
		} else if(_playerAction == RM.bindings.playerActions.Pause) {
			fullName += "pause";
		}

		fullName += ">";
		if (ApplicationUtil.platform == RuntimePlatform.IPhonePlayer || ApplicationUtil.platform == RuntimePlatform.Android) {
			fullName = string.Empty;
		}

		return fullName;
	}

	void TestControlButton(InControl.PlayerAction _playerAction, string id) {
		// Runs on every call, so a scheme change swaps the panel at the next check.
		UpdateCurrentUIButtons();

		
		for (int b = 0; b < _currentUIButtonSet.uiButtons.Length; b++) {
			if (_currentUIButtonSet.uiButtons[b]._buttonID == id) {
				_currentUIButtonSet.uiButtons[b]._controlSTM.text = GetMarkup(_playerAction);
				_currentUIButtonSet.uiButtons[b]._controlSTM.Rebuild();
			}
		}
		
		// On the frame of a press both this check and the next can pass, so Do and then Hold run.
		if (_playerAction.WasPressed) {
			DirectButtonDown(id);
		}
		if (_playerAction.IsPressed) {
			DirectButtonHold(id);
		}
		if (_playerAction.WasReleased) {
			DirectButtonUp(id);
		}
	}

	void TestControlButton(InControl.OneAxisInputControl _axisInput, string id) {
		UpdateCurrentUIButtons();

		for (int b = 0; b < _currentUIButtonSet.uiButtons.Length; b++) {
			if (_currentUIButtonSet.uiButtons[b]._buttonID == id) {
				_currentUIButtonSet.uiButtons[b]._controlSTM.text = string.Empty;
				_currentUIButtonSet.uiButtons[b]._controlSTM.Rebuild();
			}
		}

		// Axis values past 0.33 in either direction count as pressed: 0.5 presses or holds the
		// button, while 0.2 on a control that is still pressed releases a held button.
		bool inputDown = Mathf.Abs(_axisInput.Value) > 0.33f;
		ButtonDeluxe bButton = GetButtonByID(id);
		if (_axisInput.IsPressed) {
			if (inputDown) {
				// The button's held state, not the input's press edge, decides between Do and
				// Hold.
				if (!bButton.GetIsHeld()) {
					DirectButtonDown(id);
				} else if (bButton.GetIsHeld()) {
					DirectButtonHold(id);
				}
			} else if (bButton.GetIsHeld()) {
				DirectButtonUp(id);
			}
		} else if (_axisInput.WasReleased) {
			if (bButton.GetIsHeld()) {
				DirectButtonUp(id);
			}
		}
	}

	void Update() {
		if (!_uiActive) {
			return;
		}

		if (RM.pauseMenu.GetIsPaused()) {
			return;
		}

		if (_quadcopter != null) {
			// Copies the quadcopter's world rotation into the preview's local rotation.
			_fakeQuadcopterUI.transform.localRotation = _quadcopter.transform.rotation;
		}

		// Mouse-style schemes use the Alt keys to move, the arrow keys to turn and climb, and Back
		// to honk. The gamepad uses the left stick to move, the right stick to turn and climb,
		// Back to quit and Interact to honk.
		if (RM.raycast.GetScheme() == HolePositionRaycast.ControlScheme.Mouse || RM.raycast.GetScheme() == HolePositionRaycast.ControlScheme.PhoneSpoofWithMouse || RM.raycast.GetScheme() == HolePositionRaycast.ControlScheme.TabletSpoofWithMouse) {
			TestControlButton(RM.bindings.playerActions.AltRight, BUTTON_RIGHT);
			TestControlButton(RM.bindings.playerActions.AltLeft, BUTTON_LEFT);
			TestControlButton(RM.bindings.playerActions.AltUp, BUTTON_FORWARD);
			TestControlButton(RM.bindings.playerActions.AltDown, BUTTON_BACKWARD);
			TestControlButton(RM.bindings.playerActions.ArrowLeft, BUTTON_TURNLEFT);
			TestControlButton(RM.bindings.playerActions.ArrowRight, BUTTON_TURNRIGHT);
			TestControlButton(RM.bindings.playerActions.ArrowUp, BUTTON_UP);
			TestControlButton(RM.bindings.playerActions.ArrowDown, BUTTON_DOWN);
			TestControlButton(RM.bindings.playerActions.Back, BUTTON_HONK);
		} else if (RM.raycast.GetScheme() == HolePositionRaycast.ControlScheme.Gamepad) {
			TestControlButton(RM.bindings.playerActions.Move.Right, BUTTON_RIGHT);
			TestControlButton(RM.bindings.playerActions.Move.Left, BUTTON_LEFT);
			TestControlButton(RM.bindings.playerActions.Move.Up, BUTTON_FORWARD);
			TestControlButton(RM.bindings.playerActions.Move.Down, BUTTON_BACKWARD);
			TestControlButton(RM.bindings.playerActions.AltMove.Left, BUTTON_TURNLEFT);
			TestControlButton(RM.bindings.playerActions.AltMove.Right, BUTTON_TURNRIGHT);
			TestControlButton(RM.bindings.playerActions.AltMove.Up, BUTTON_UP);
			TestControlButton(RM.bindings.playerActions.AltMove.Down, BUTTON_DOWN);
			TestControlButton(RM.bindings.playerActions.Back, BUTTON_QUIT);
			TestControlButton(RM.bindings.playerActions.Interact, BUTTON_HONK);
		}

		if (_uiActive) {
			if (_quadcopter) {
				// Axes decay only while a quadcopter is set; with none they keep their last
				// values.
				_controlAxis.x = ControlDecay(_controlAxis.x);
				_controlAxis.y = ControlDecay(_controlAxis.y);
				_controlAxis.z = ControlDecay(_controlAxis.z);
				_rotationAxis = ControlDecay(_rotationAxis);
			}
		}
	}

	static Action ur;

	/// <summary>
	/// Movement and turn buttons write a full axis value that ControlDecay then shrinks each frame,
	/// so repeated calls keep the axis near full strength.
	/// </summary>
	public void OnHoldUIButton(string button) {
		if (button == BUTTON_FORWARD) {
			_controlAxis.z = 1;
		} else if (button == BUTTON_BACKWARD) {
			_controlAxis.z = -1;
		} else if (button == BUTTON_LEFT) {
			_controlAxis.x = -1;
		} else if (button == BUTTON_RIGHT) {
			_controlAxis.x = 1;
		} else if (button == BUTTON_UP) {
			_controlAxis.y = 1;
		} else if (button == BUTTON_DOWN) {
			_controlAxis.y = -1;
		} else if (button == BUTTON_TURNLEFT) {
			_rotationAxis = -1;
		} else if (button == BUTTON_TURNRIGHT) {
			_rotationAxis = 1;
		} else if (button == BUTTON_HONK) {
			if (_quadcopter != null) {
				_quadcopter.Honk();
			}
		} else if(button == BUTTON_QUIT) {
			// Confirming queues and plays the credits scene; cancelling has no action.
			RM.os1popup.StartPopup("Menus/QUADCOPTER_ENDMESSAGE", "Menus/QUADCOPTER_TITLEMESSAGE", "Menus/YES", "Menus/CANCEL", () => {
				RM.sceneManager.OnQueueLevel("scn_credits");
				RM.sceneManager.OnPlayQueuedLevel();
			}, null);
		}
	}

	void FixedUpdate() {
		if (_uiActive && _quadcopter) {
			// Axes are read on the physics step while Update changes them, so the quadcopter gets
			// the latest decayed value.
			_quadcopter.UpdateDirectControlTarget(_controlAxis, _rotationAxis);
		}
	}

	float _rotationAxis;

	/// <summary>
	/// Moves f toward zero by _controlDecaySpeed per second and snaps it to zero once it is within
	/// 0.02. Example: starting from 1 at a speed of 3 with 0.016 s frames, f loses 0.048 per frame,
	/// enters the 0.02 band around frame 21, and becomes exactly zero on the next call.
	/// </summary>
	float ControlDecay(float f) {
		if (Mathf.Abs(f) > 0.02f) {
			if (f > 0) {
				f -= _controlDecaySpeed * Time.deltaTime;
			} else if (f < 0) {
				f += _controlDecaySpeed * Time.deltaTime;
			}
		} else {
			f = 0;
		}
		return f;
	}

	void OnSceneLoaded(Scene scn, LoadSceneMode mode) {
		SetUI(false, false);
	}
}
