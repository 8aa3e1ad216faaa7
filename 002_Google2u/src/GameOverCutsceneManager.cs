/*
 * Runs two independent, externally triggered sequences. GameOver plays an optional start sound,
 * eases a material's displacement from 1 down to 0 over gameOverTime, optionally starts music,
 * waits, then raises onGameOverComplete. ShutDoor waits, lowers shopDoor to shopDoorShutHeight,
 * then plays the slam sound and shakes the camera downward.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class GameOverCutsceneManager : MonoBehaviour {

	public Transform shopDoor;
	public string slamSFXName;
	public Renderer gameOverRenderer;
	Material gameOverMat;
	public UnityEvent onGameOverComplete;
	public MusicTrack music;
	public string sfxOnStart;

	public float shopDoorShutHeight = -1f;
	public float shopDoorShutTime = 1f;
	public float slamEffectTime = 0.6f;
	public float slamCameraShakeForce = 14f;
	public float slamDelay = 1f;
	public float preGameOverDelay = 0.25f;
	public float postGameOverDelay = 4f;
	public float gameOverTime = 2.5f;
	public bool playMusicAfter = true;

	void Start () {
		gameOverMat = gameOverRenderer.material;
		SetGameOverFade(0f);
	}

	void SetGameOverFade(float t)
	{
		// The value is inverted, so t 0 gives full displacement and t 1 gives none.
		gameOverMat.SetFloat("_DisplaceAmount", 1f  - t);
	}

	public void GameOver()
	{
		StartCoroutine(GameOverRoutine());
	}

	IEnumerator GameOverRoutine()
	{
		if(sfxOnStart != string.Empty)
		{
			AudioController.Play(sfxOnStart);
		}
		yield return new WaitForSeconds(preGameOverDelay);

		float timer = 0f;
		while(timer < gameOverTime)
		{
			// The fade is set before timer advances, so the first frame uses 0. With gameOverTime
			// 2.5 and 1.25 s elapsed, the ease receives 0.5.
			SetGameOverFade(TorvaBexEasing.EaseOutQuad(0f, 1f,  timer / gameOverTime ));
			yield return 0;
			timer += 1f * Time.deltaTime;
		}

		SetGameOverFade(1f);

		if(playMusicAfter)
		{
			RM.musicManager.SetMusic(music);
			RM.musicManager.StartMusic();
		}

		yield return new WaitForSeconds(postGameOverDelay);

		onGameOverComplete.SafeInvoke();
	}

	public void ShutDoor()
	{
		StartCoroutine(ShutDoorRoutine());
	}

	IEnumerator ShutDoorRoutine()
	{

		yield return new WaitForSeconds(slamDelay);

		Vector3 goalPos = shopDoor.localPosition;
		goalPos.y = shopDoorShutHeight;
		shopDoor.EaseLocalPositionTo(goalPos, shopDoorShutTime, TorvaBexEasing.EaseType.EaseOutExpo);

		// slamEffectTime is counted from when the ease call returns, not from when the door
		// reaches its goal.
		yield return new WaitForSeconds(slamEffectTime);

		if(slamSFXName != string.Empty)
		{
			AudioController.Play(slamSFXName);
		}

		RM.cameraManager.ShakeDirectional(slamCameraShakeForce, Vector3.down);

	}
}
