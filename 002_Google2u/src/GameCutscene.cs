/*
 * Plays a timed sequence of camera shots, optionally freezing hole movement, and shows letterbox
 * bars and freezes camera bounds updates, then restores the camera and that state. OnPlay stops
 * any running cutscene and starts CutsceneRoutine, which records the current shot, enters each
 * CutsceneShot in turn and waits its holdTime before calling OnComplete. OnStop ends early through
 * the same OnComplete. The static flag and lookup helpers let other code find the running
 * cutscene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Playables;
using CamMoveType = ButtonToCam.CamMoveType;

public class GameCutscene : MonoBehaviour {

	public bool freezeInput = true;
	public bool returnToStartingCamera = true;
	public bool hideGameUI = true;
	
	public CutsceneShot[] shots;

	private bool _isPlaying;

	[Tooltip("This hack strips the last BTC of its events and its ease info")]
	public bool cleanReturnCameraHack;
	
	public bool playerInterruptable;

	private ButtonToCam lastCamera;

	[HideIf("returnToStartingCamera")]
	public ButtonToCam returnBTC;
	
	/// <summary>
	/// Shared across instances and set while a cutscene routine runs.
	/// </summary>
	public static bool isPlaying = false;
	
	public bool disableCameraBoundsDuringCutscene;
	
	
	private Coroutine routine;

	[DisableInEditorMode]
	[Button(ButtonSizes.Small)]
	public void OnPlay()
	{
		OnPlay(null);
	}
	
	public void OnPlay(Action onComplete)
	{
		Debug.Log("Attempting to play " + name);
		// Any running cutscene, this one included, is stopped and completes before the new routine
		// begins.
		StopAllCutscenes();
		if (routine != null) StopCoroutine(routine);
		routine = StartCoroutine(CutsceneRoutine(onComplete));

	}

	public void OnStop()
	{
		if (routine != null) StopCoroutine(routine);
		OnComplete(null);
	}

	public bool GetIsPlaying()
	{
		return _isPlaying;
	}
	

	IEnumerator CutsceneRoutine(Action onComplete)
	{
		isPlaying = true;

		if (disableCameraBoundsDuringCutscene) { 
		RM.cameraBounds.SetCollision(false);
		}
		RM.cameraBounds.SetFreezeUpdate(true);
		// The return target is the shot the manager is on when the cutscene starts.
		lastCamera = RM.cameraManager.GetCameras()[RM.cameraManager.GetIndex()];
		if (!RM.os1DialogSystem.GetIsDialogSystemRunning()) {
			RM.os1DialogSystem.GetCurrentDialogBox().SetLetterbox(true);
		}
		_isPlaying = true;
		if (freezeInput) RM.holeMovement.DisableMovement(true);

		float timer = 0.0f;
		for (int i = 0; i < shots.Length; i++)
		{
			shots[i].Enter();
			timer = shots[i].holdTime;
			// A holdTime of 0 or less moves to the next shot in the same frame.
			while (timer > 0.0f)
			{
				timer -= 1f* Time.deltaTime;
				yield return 0;
			}

		}
		
		OnComplete(onComplete);
	}

	void OnComplete(Action onComplete)
	{
		if (freezeInput) RM.holeMovement.DisableMovement(false);

		if (returnToStartingCamera)
		{
			// Turns the stored return shot into a cut with no onPlay event, so returning snaps at
			// once; this changes that ButtonToCam itself.
			if (cleanReturnCameraHack)
			{
				lastCamera.onPlay = null;
				lastCamera.type = CamMoveType.cut;
			}
			lastCamera.Do();
		}
		else if (returnBTC != null) { 
			returnBTC.Do();
		}
		
		RM.cameraBounds.SetFreezeUpdate(false);
		// Checking _isPlaying means an OnStop with no running routine leaves collision as it is.
		if (disableCameraBoundsDuringCutscene && _isPlaying) {
			RM.cameraBounds.SetCollision(true);
		}
		
		if (!RM.os1DialogSystem.GetIsDialogSystemRunning()) { 
		RM.os1DialogSystem.GetCurrentDialogBox().SetLetterbox(false);
		}
		_isPlaying = false;
		isPlaying = false;
		if (onComplete != null) onComplete();
	}

	/// <summary>
	/// OnComplete will not run after destruction, so the shared flag and letterbox are cleared
	/// here.
	/// </summary>
	private void OnDestroy() {
		if (_isPlaying)
		{
			isPlaying = false;
			if (!RM.os1DialogSystem.GetIsDialogSystemRunning()) { 
				RM.os1DialogSystem.GetCurrentDialogBox().SetLetterbox(false);
			}
		}
	}
	
	/// <summary>
	/// Sums the hold times; for example, 1, 2.5 and 0.5 give 4 seconds.
	/// </summary>
	public float GetTotalTime()
	{
		float timer = 0f;
		for (int i = 0; i < shots.Length; i++)
		{
			timer += shots[i].holdTime;
		}
		return timer;
	}

	[Serializable]
	public class CutsceneShot
	{
		public ButtonToCam btc;
		public UnityEvent onEnter;
		public float holdTime = 1.0f;

		public void Enter()
		{
			if (btc != null) { 
				btc.Do();
			}

			onEnter.SafeInvoke();
		}

	}

	public static void StopAllCutscenes() {
		if (isPlaying)
		{
			GameCutscene[] cutInstances = FindObjectsOfType<GameCutscene>();
			for (int i = 0; i < cutInstances.Length; i++)
			{
				if (cutInstances[i].GetIsPlaying()) {
					Debug.Log("Force Stopping GameCutscene " + cutInstances[i].name);
					cutInstances[i].OnStop();
				}
			}
		}

		isPlaying = false;
	}

	public static GameCutscene GetCurrentCutscene()
	{
		if (isPlaying)
		{
			GameCutscene[] cutInstances = FindObjectsOfType<GameCutscene>();
			for (int i = 0; i < cutInstances.Length; i++)
			{
				if (cutInstances[i].GetIsPlaying()) {
					return cutInstances[i];
				}
			}
		}

		return null;
	}

	public static bool GetHideGameUI()
	{
		GameCutscene cut = GetCurrentCutscene();
		if (cut != null)
		{
			return cut.hideGameUI;
		}

		// With no cutscene running, the UI is reported as hidden.
		return true;
	}
}
