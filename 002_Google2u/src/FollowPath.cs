/*
 * Moves an object along a Spline by a normalized position from 0 to 1, starting at startPosition.
 * While moving, each Update advances the position and wraps or clamps it. It then places the
 * object on the spline raised by offsetHeight, and orients it along the path, toward a target, or
 * not at all. SetMoving starts and stops the motion.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class FollowPath : MonoBehaviour {

	public Spline path;
	public float speed;
	public WrapMode _wrapMode = WrapMode.Loop;
    public enum WrapMode
    {
        Clamp,
        Loop
    };
	public float startPosition;
	public bool moveOnAwake;
	private bool _isMoving;
	public float offsetHeight;

    public Orientation orientationType = Orientation.Path;

	[ShowIf("GetOrientationLookAt")]
    public LookAtType lookAtType;
    [ShowIf("GetLookAtTransform")]
	[ShowIf("GetOrientationLookAt")]
	public Transform lookAtTransform;
	[ShowIf("GetOrientationLookAt")]
	private Vector3 lookAtPosition;
	public enum Orientation{
		Free,
		Path,
		LookAt
	};
	public enum LookAtType{
		Manual,
		Transform,
        Hole
	};

	private bool GetOrientationLookAt()
	{
		return orientationType == Orientation.LookAt;
	}
	private bool GetLookAtTransform()
	{
		return lookAtType == LookAtType.Transform;
	}
	public void SetLookAtTransform(Transform newT)
	{
		lookAtTransform = newT;
	}
	private float _currentPos;

	void Start () {
		_currentPos = startPosition;
		if (moveOnAwake) {
			SetMoving (true);
		}
	}

	public void SetMoving(bool moving){
		_isMoving = moving;
	}
	public bool GetIsMoving(){
		return _isMoving;
	}

	void Update () {
		if (_isMoving) {
			// A per-point value on the spline scales the speed; values at or below 0.01 count as
			// 1, so a zero value doesn't stall movement.
			float customSpeed = path.GetCustomValueOnSpline (_currentPos);
			if (customSpeed <= 0.01f) {
				customSpeed = 1f;
			}
			// Example: speed 10, multiplier 1 and a 0.02 s frame add 0.002, so a full pass takes
			// 10 s.
			_currentPos += speed * customSpeed * Time.deltaTime * 0.01f;
			if (_wrapMode == WrapMode.Loop) {
				// Loop jumps to the opposite end on overshoot, dropping the excess; Clamp holds at
				// the end while _isMoving stays true.
				if (_currentPos > 1f) {
					_currentPos = 0f;
				}
				if (_currentPos < 0f) {
					_currentPos = 1f;
				}
			} else if (_wrapMode == WrapMode.Clamp) {
				_currentPos = Mathf.Clamp01 (_currentPos);
			}
			Vector3 p = path.GetPositionOnSpline (_currentPos);
			p.y += offsetHeight;
			transform.position = p;

			if(orientationType == Orientation.Path){
				transform.rotation = path.GetOrientationOnSpline (_currentPos);
			}else if(orientationType == Orientation.LookAt){
				if(lookAtType == LookAtType.Hole){
					if(RM.hole != null){
						lookAtPosition = RM.holePos + Vector3.up * 1f;
					}else{
						// Without a hole object, aims at the level's open-hole position, whose x
						// and y become world x and z at height 1.
						lookAtPosition = new Vector3(RM.levelSettings.holeOpenPosition.x, 1f, RM.levelSettings.holeOpenPosition.y);
					}
				}else if(lookAtType == LookAtType.Transform){
					lookAtPosition = lookAtTransform.position;
				}
				transform.LookAt(lookAtPosition, Vector3.up);
			}
		}
	}

	public void SetLookAtPosition(Vector3 pos)
	{
		lookAtPosition = pos;
	}
	private void OnDrawGizmosSelected()
	{
		Gizmos.DrawWireCube (path.GetPositionOnSpline (startPosition), Vector3.one * 0.1f);
	}
}
