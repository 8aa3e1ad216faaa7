/*
 * Moves a balloon between ID-tagged marker positions and feeds every goal through a spring, so the
 * balloon eases after it. Update bobs around the goal while idle. GotoPosition either snaps to a
 * marker or starts a timed move, and the shared _moving flag keeps Update's bob off until that
 * move ends.
 */
using System;
using System.Collections;
using UnityEngine;

public class BigCityBalloonController : MonoBehaviour
{
    [Serializable]
    public class BigCityBalloonPosition
    {
        public Transform transform;
        public float timeToPosition;
        public string ID;

        public void Setup()
        {
            transform.gameObject.SetActive(false);
        }
    }
	
	public Transform balloon;
	public BigCityBalloonPosition[] positions;
    public float bobDist = 1f;
    public float bobOmega = 5f;
    private float _bobAmount  = 1f;
    private Vector3 _goalPosition;
    public SpringVector3 balloonMovementSpring;
    private bool _moving;

    private void Start()
    {
        _goalPosition = balloon.position;
		for (int i = 0; i < positions.Length; i++)
        {
            positions[i].Setup();
        }
    }

    private void Update()
    {
        if (!_moving)
        {
            // Counts up from zero after a move ends, so the clamped bob strength ramps from 0 to 1
            // over one second instead of jumping.
            _bobAmount += 1 * Time.deltaTime;
            balloonMovementSpring.TargetValue = Utils.GetShakeOffsetPosition(_goalPosition, bobDist, bobOmega, Mathf.Clamp01(_bobAmount));
        }
        else
        {
            _bobAmount = 0f;
        }

        balloonMovementSpring.Update();
        balloon.position = balloonMovementSpring.CurrentPos;
    }

    public void GotoPosition(string id)
	{
		for (int i = 0; i < positions.Length; i++)
        {
			// Every matching entry is handled, so with duplicate IDs the last match decides; an
			// unknown ID does nothing.
			if (positions[i].ID == id)
            {
                StopCoroutine("GotoPositionRoutine");
                if (positions[i].timeToPosition <= 0)
                {
                    balloon.position = positions[i].transform.position;
                    _goalPosition = balloon.position;
                    // Setting both the spring's current value and its target keeps it from
                    // swinging back from the old position.
                    balloonMovementSpring.CurrentPos = _goalPosition;
                    balloonMovementSpring.TargetValue = _goalPosition;
                    _moving = false;
                }
                else
                {
                    StartCoroutine("GotoPositionRoutine", positions[i]);
                }
			}
        }
	}
	
	IEnumerator GotoPositionRoutine (BigCityBalloonPosition position)
	{
        _moving = true;
        var balloonStartPosition = balloon.position;
		
		float timer = 0;
        float t = 0;
		while (timer <= position.timeToPosition)
        {
            t = timer / position.timeToPosition;
			_goalPosition = Vector3.Lerp(balloonStartPosition, position.transform.position, t);
            balloonMovementSpring.TargetValue = _goalPosition;
			// The timer advances after the yield, so the first frame uses t = 0; with
			// timeToPosition 2 and timer 0.5, t is 0.25.
			yield return 0;
			timer += 1 * Time.deltaTime;
		}
        // The last loop step can end short of t = 1, so the goal is set exactly on the marker.
        _goalPosition = position.transform.position;
        balloonMovementSpring.TargetValue = _goalPosition;
        _moving = false;
    }
}
