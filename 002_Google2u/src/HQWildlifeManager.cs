/*
 * Counts released animals. Reaching maxReleasedAnimals (2) closes the snake hole and moves to the
 * next camera. The alarm state is only stored and logged.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class HQWildlifeManager : MonoBehaviour
{
	private int numReleasedAnimals = 0;
	private int maxReleasedAnimals = 2;

	private bool _alarmState = false;

	void Start ()
	{

	}
	
	void Update ()
	{
	}

	public void OnReleaseAnimal()
	{
		numReleasedAnimals++;

		// The check is >=, so every release after the second repeats it.
		if( numReleasedAnimals >= maxReleasedAnimals )
		{
			HoleSnake snake = GameObject.FindObjectOfType<HoleSnake>();
			snake.SetSnakeHole(false);

			RM.cameraManager.NextCamera();
		}
	}

	[Button(ButtonSizes.Medium)]
	[DisableInEditorMode()]
	void DebugToggleAlarmState()
	{
		SetAlarmState(!_alarmState);
	}

	public void SetAlarmState(bool on)
	{
		_alarmState = on;
		Debug.Log("alarm state: "+on);
	}
}
