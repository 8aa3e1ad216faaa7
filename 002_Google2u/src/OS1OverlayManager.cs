/*
 * Registers one overlay controller in RM and sets full-screen overlays by type, either instantly
 * or through coroutines that ease each value over scaled game time. Setup builds the
 * type-to-overlay lookup and calls Init on each overlay only once, and the instant setter calls it
 * first in case it runs before Awake. Every scene load resets all overlays to zero.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class OS1OverlayManager : MonoBehaviour {
	public enum OverlayType {
		None,
		ActionLines,
		DroneCam,
		Alarm,
		Sunset,
		ActionLinesVertical,
		ActionLinesHorizontal
	}
	public List<GameOverlay> overlays;
	Dictionary<OverlayType, GameOverlay> overlayDict = new Dictionary<OverlayType, GameOverlay>();

	bool _setup;

	void Awake() {
		RM.os1OverlayManager = this;
		Setup();
		SceneManager.sceneLoaded += OnSceneLoaded;
	}

	void Setup() {
		if (!_setup) {
			for (int i = 0; i < overlays.Count; i++) {
				// Each overlay needs a distinct type, because Dictionary.Add throws on a duplicate
				// key.
				overlayDict.Add(overlays[i].type, overlays[i]);
				overlays[i].Init();
			}
		}
		_setup = true;
	}

	float GetOverlayProperty(OverlayType type) {
		return overlayDict[type].GetProperty();
	}

	public void SetOverlayProperty(OverlayType type, float t) {
		Setup();
		// None drives every overlay inversely: a t of 0.25 sets each overlay to 0.75.
		if (type == OverlayType.None) {
			for (int i = 0; i < overlays.Count; i++) {
				overlays[i].SetProperty(1 - t);
			}
		} else {
			overlayDict[type].SetProperty(t);
		}
	}

	public IEnumerator SetOverlayProperty(OverlayType type, float t, float time, TorvaBexEasing.EaseType easeType) {
		if (type == OverlayType.None) {
			yield return StartCoroutine(SetAllOverlayProperties(0, time, easeType));
		} else {

			float timer = 0;
			// The ease starts from the overlay's current value; with a time of zero or less the
			// loop is skipped and only the final set runs.
			float startPropertyValue = GetOverlayProperty(type);

			while (timer < time) {
				SetOverlayProperty(type, TorvaBexEasing.Ease(startPropertyValue, t, timer / time, easeType));
				timer += 1 * Time.deltaTime;
				yield return 0;
			}
			SetOverlayProperty(type, t);
		}
	}

	IEnumerator SetAllOverlayProperties(float t, float time, TorvaBexEasing.EaseType easeType) {
		float timer = 0;

		// Start values are captured once, so each overlay eases from its own value rather than
		// from a shared one.
		float[] startPropertyValue = new float[overlays.Count];
		for (int i = 0; i < startPropertyValue.Length; i++) {
			startPropertyValue[i] = overlays[i].GetProperty();
		}

		while (timer < time) {
			for (int i = 0; i < overlays.Count; i++) {
				SetOverlayProperty(overlays[i].type, TorvaBexEasing.Ease(startPropertyValue[i], t, timer / time, easeType));
			}
			timer += 1 * Time.deltaTime;
			yield return 0;
		}

		for (int i = 0; i < overlays.Count; i++) {
			SetOverlayProperty(overlays[i].type, t);
		}
	}

	public void ResetOverlays() {
		for (int i = 0; i < overlays.Count; i++) {
			overlays[i].Reset();
		}
	}

	void OnSceneLoaded(Scene scn, LoadSceneMode mode) {
		ResetOverlays();
	}
}
