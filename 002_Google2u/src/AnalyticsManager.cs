/*
 * Singleton MonoBehaviour with hooks for game-scene start, reset and completion, plus private
 * scene-timer, camera-timer and reset-count fields.
 */
using UnityEngine;

public class AnalyticsManager : SingletonMonoBehaviour<AnalyticsManager>
{
	private bool _inGameScene;
	private float _sceneTimer;
	private float[] _cameraTimers;
	private int _numSceneResets;

	protected AnalyticsManager()
	{
	}
	
	void Update()
	{

	}

	void OnGUI()
	{
	}

	// Public methods
	public void OnGameSceneStart()
	{

	}

	public void OnGameSceneReset()
	{

	}

	public void OnGameSceneComplete()
	{

	}
}
