/*
 * Shows one modal popup, registered in RM, with a header, a description and up to three buttons
 * whose texts go through the localization component. StartPopup resets the previous state, fills
 * the texts, shows only the buttons with non-empty labels, stores the callbacks and opens the
 * window with a scale ease and a background cutoff fade. Each button handler closes the popup
 * before running its stored action, and Cancel acts as the No button while the popup shows. Scene
 * loads hide it without animation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class OS1Popup : MonoBehaviour {

	public GameObject windowHolder;
	bool _showing;

	const float POPUP_EASE_TIME = 0.4f;
	const float POPUP_CLOSE_EASE_TIME = 0.2f;

	public string openSound;
	public string closeSound;
	public string yesSound;
	public string noSound;
	const float POPUP_BG_TIME = 0.8f;
	public Transform bg;

	/// <summary>
	/// Instance material of the background renderer; its _Cutoff float holds the fade amount from 0
	/// to 1.
	/// </summary>
	Material _bgMat;
	public SuperTextMesh textHeader;
	public SuperTextMesh textDescription;

	public ButtonDeluxe buttonYes;
	public ButtonDeluxe buttonYes2;
	public ButtonDeluxe buttonNo;
	Action _currentYesAction;
	Action _currentYes2Action;
	Action _currentNoAction;

	/// <summary>
	/// Handles kept so that a new open or close can stop an ease or fade still in progress.
	/// </summary>
	Coroutine _windowScaleEase;
	Coroutine _BGRoutine;

	// Use this for initialization
	void Start() {
		RM.os1popup = this;
		SceneManager.sceneLoaded += OnSceneLoaded;
		Renderer _r = bg.GetComponent<Renderer>();
		_bgMat = _r.material;
		SetPopup(false, false);
	}

	public bool GetIsShowing() {
		return _showing;
	}

	void OnSceneLoaded(Scene scn, LoadSceneMode mode) {
		SetPopup(false, false);
	}

	void ResetPopup() {
		SetPopup(false, false);
		buttonNo.gameObject.SetActive(false);
		buttonYes2.gameObject.SetActive(false);
		_currentYesAction = null;
		_currentNoAction = null;
		_currentYes2Action = null;
	}

	public void StartPopup(string title, string description, string textYes, Action yesAction) {
		StartPopup(title, description, textYes, string.Empty, string.Empty, yesAction, null, null);
	}

	public void StartPopup(string title, string description, string textYes, string textNo, Action yesAction, Action noAction) {
		StartPopup(title, description, textYes, string.Empty, textNo, yesAction, null, noAction);
	}

	public void StartPopup(string title, string description, string textYes, string textYes2, string textNo, Action yesAction, Action yes2Action, Action noAction) {

		// ResetPopup hides the window and sets _showing to false instantly, so the SetPopup(true,
		// true) at the end always sees a state change and plays the open animation.
		ResetPopup();
		windowHolder.SetActive(true);

		textHeader.GetLocComponent().SetNewText(title);
		textDescription.GetLocComponent().SetNewText(description);

		SuperTextMesh tmesh = buttonYes.GetComponentInChildren<SuperTextMesh>();
		tmesh.GetLocComponent().SetNewText(textYes);
		buttonYes.SetButtonActive(true, true);

		// Empty labels hide the optional buttons; the two shorter overloads pass string.Empty for
		// them.
		if (textYes2 != string.Empty) {
			tmesh = buttonYes2.GetComponentInChildren<SuperTextMesh>();
			tmesh.GetLocComponent().SetNewText(textYes2);
			buttonYes2.gameObject.SetActive(true);
			buttonYes2.SetButtonActive(true, true);
		} else {
			buttonYes2.gameObject.SetActive(false);
		}

		if (textNo != string.Empty) {
			tmesh = buttonNo.GetComponentInChildren<SuperTextMesh>();
			tmesh.GetLocComponent().SetNewText(textNo);
			buttonNo.gameObject.SetActive(true);
			buttonNo.SetButtonActive(true, true);
		} else {
			buttonNo.gameObject.SetActive(false);
		}

		_currentNoAction = noAction;
		_currentYesAction = yesAction;
		_currentYes2Action = yes2Action;

		SetPopup(true, true);
	}

	void Update() {
		if (_showing) {
			// Cancel works even when the No button is hidden; noAction is then null and only the
			// close runs.
			if (RM.bindings.playerActions.Cancel.WasPressed) {
				OnPressNoButton();
			}
		}
	}

	void SetPopup(bool show, bool animate) {
		SetBG(show, animate);
		// The scale ease runs only when the visible state changes; otherwise the window is simply
		// set active or inactive, while the background still follows show.
		if (animate && _showing != show) {
			windowHolder.SetActive(true);
			if (_windowScaleEase != null) {
				TorvaBexEasing.StopEase(windowHolder.transform, _windowScaleEase);
			}
			ResetWindowScale();

			Vector3 eTo = new Vector3(0, 0.75f, 1);

			if (show) {
				if (openSound != string.Empty) {
					AudioController.Play(openSound);
				}
				RM.os1RumbleManager.Haptic_PopupStart();
				_windowScaleEase = TorvaBexEasing.EaseLocalScaleFrom(windowHolder.transform, eTo, POPUP_EASE_TIME, TorvaBexEasing.EaseType.EaseOutElastic, null, true);
			} else {
				if (closeSound != string.Empty) {
					AudioController.Play(closeSound);
				}
				// Closing leaves the window active and hands DeactivateWindow to the ease instead
				// of hiding the window here.
				_windowScaleEase = TorvaBexEasing.EaseLocalScaleTo(windowHolder.transform, eTo, POPUP_CLOSE_EASE_TIME, TorvaBexEasing.EaseType.EaseOutExpo, DeactivateWindow, true);

			}
		} else {
			windowHolder.SetActive(show);
		}

		_showing = show;
	}

	void SetBG(bool show, bool animate) {
		if (_BGRoutine != null) {
			StopCoroutine(_BGRoutine);
		}
		if (animate) {
			_BGRoutine = StartCoroutine(BGRoutine(show));
		} else {
			SetBGAmount((show) ? 1 : 0);
		}
	}

	void SetBGAmount(float t) {
		bg.gameObject.SetActive(t > 0.01f);
		_bgMat.SetFloat("_Cutoff", t);
	}

	IEnumerator BGRoutine(bool show) {

		// The timer starts at the current cutoff times POPUP_BG_TIME, so a fade started part-way
		// continues from there: a cutoff of 0.5 gives a timer of 0.4 s, which leaves 0.4 s to fill
		// or to empty.
		float t = (_bgMat.GetFloat("_Cutoff"));
		float timer = t * POPUP_BG_TIME;

		while ((timer <= POPUP_BG_TIME && show) || (timer >= 0 && !show)) {
			t = timer / POPUP_BG_TIME;
			TorvaBexEasing.EaseType easeType = (show) ? TorvaBexEasing.EaseType.EaseOutExpo : TorvaBexEasing.EaseType.EaseInExpo;
			SetBGAmount(TorvaBexEasing.Ease(0, 1, t, easeType));
			// Unscaled time lets the fade run while the game's time scale is zero.
			timer += (show) ? 1 * Time.unscaledDeltaTime : -1 * Time.unscaledDeltaTime;
			yield return 0;
		}

		// The loop can overshoot by up to one frame, so the end value is set exactly here.
		SetBGAmount((show) ? 1 : 0);
		_BGRoutine = null;
	}

	void DeactivateWindow() {
		windowHolder.SetActive(false);
	}

	void ResetWindowScale() {
		windowHolder.transform.localScale = Vector3.one;
	}

	/// <summary>
	/// The popup closes before the callback runs, so the callback may open a new popup; that call
	/// resets and reopens the window.
	/// </summary>
	public void OnPressYesButton() {
		SetPopup(false, true);
		if (_currentYesAction != null) {
			_currentYesAction();
		}
		RM.os1RumbleManager.Haptic_PopupYes();
	}

	public void OnPressYes2Button() {
		SetPopup(false, true);
		if (_currentYes2Action != null) {
			_currentYes2Action();
		}
	}

	public void OnPressNoButton() {
		// noSound plays before the close, so closeSound can also play when the popup was showing.
		AudioController.Play(noSound);
		SetPopup(false, true);
		if (_currentNoAction != null) {
			_currentNoAction();
		}
		RM.os1RumbleManager.Haptic_PopupNo();
	}
}
