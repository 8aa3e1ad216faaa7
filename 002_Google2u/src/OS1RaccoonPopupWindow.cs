/*
 * Shows and hides a popup window, either instantly or with a scale animation plus optional sounds
 * and music. SetPopup is the single entry point: an animated open eases the window in from a
 * squashed scale and starts a timer that keeps the close button locked. An animated close eases it
 * back and deactivates it when the ease ends. OnPressCloseButton runs the callback stored by
 * SetPopup and then closes with animation. Every scene load hides the window without animation.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;


public class OS1RaccoonPopupWindow : MonoBehaviour{

	public GameObject windowHolder;
	bool _showing = false;
	const float POPUP_EASE_TIME = .4f;
	const float POPUP_CLOSE_EASE_TIME = .2f;

	public string openSound;
	public string closeSound;

	public bool playsMusic = false;
	public MusicTrack newMusicTrack;

	Action callbackAction;

	Coroutine _windowScaleEase;

	void Start(){
		SceneManager.sceneLoaded += OnSceneLoaded;
		SetPopup(false, false);
	}

	void OnSceneLoaded(Scene scn, LoadSceneMode mode){
		SetPopup(false, false);
	}

	public void SetPopup(bool show, bool animate, Action onPlayerComplete = null)
	{
		// Animation runs only when the requested state differs from the current one; any other
		// call, including a repeat of the same state, just sets the holder active or inactive
		// directly.
		if (animate && _showing != show) {
			windowHolder.SetActive(true);
			// Any running scale ease is stopped before a new one starts, and the scale is reset to
			// one, so each ease starts from a known full-size state.
			if(_windowScaleEase != null){
				TorvaBexEasing.StopEase(windowHolder.transform, _windowScaleEase);
			}
			ResetWindowScale();
			// The open ease starts from this scale and grows to the reset scale of one; the close
			// ease shrinks toward it.
			Vector3 scaleDirection = new Vector3(0, .75f, 1);
			if(show){
				if(openSound != string.Empty){
					AudioController.Play(openSound);
				}
				if(playsMusic){
					RM.musicManager.SetMusic(newMusicTrack);
					RM.musicManager.StartMusic();
				}
				_windowScaleEase = TorvaBexEasing.EaseLocalScaleFrom(windowHolder.transform, scaleDirection, POPUP_EASE_TIME, TorvaBexEasing.EaseType.EaseOutElastic, null);
				StartCoroutine(CanPressCloseRoutine());
			} else {
				if(closeSound != string.Empty){
					AudioController.Play(closeSound);
				}
				if(playsMusic){
					RM.musicManager.StopMusic();
				}
				_windowScaleEase = TorvaBexEasing.EaseLocalScaleTo(windowHolder.transform, scaleDirection, POPUP_CLOSE_EASE_TIME, TorvaBexEasing.EaseType.EaseOutExpo, ()=>{
					DeactivateWindow();
				});
			}
		} else {
			windowHolder.SetActive(show);
		}
		_showing = show;
		// A callback is stored only when one is given, so a later call without one keeps the
		// earlier callback.
		if (onPlayerComplete != null) {
			callbackAction = onPlayerComplete;
		}
	}

	void DeactivateWindow(){
		windowHolder.SetActive(false);
	}

	void ResetWindowScale(){
		windowHolder.transform.localScale = Vector3.one;
	}

	public float timeBeforeCanPressClose = 1f;
	bool _canPressClose;
	/// <summary>
	/// After each animated open, presses are ignored for timeBeforeCanPressClose seconds. Until the
	/// first animated open, _canPressClose is false, so every press is ignored.
	/// </summary>
	IEnumerator CanPressCloseRoutine(){
		_canPressClose = false;
		float timer = 0;
		while (timer <= timeBeforeCanPressClose) {
			yield return 0;
			timer += 1 * Time.deltaTime;
		}
		_canPressClose = true;
	}

	public void OnPressCloseButton()
	{
		if (!_canPressClose) {
			return;
		}
		// The stored callback runs before the close animation starts. It is not cleared, so it
		// runs again on each later accepted press.
		if (callbackAction != null) {
			callbackAction();
		}
		SetPopup(false, true);
	}



}
