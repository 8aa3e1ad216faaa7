/*
 * Copies follow's world position, rotation and local scale onto this object each Update. Each of
 * the three can be switched off, and each can keep the offset measured once in Start instead of
 * matching exactly.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class MirrorFollowTransform : MonoBehaviour {

	public Transform follow;

	public bool followPosition = true;
	[ShowIf("followPosition")]
	public bool maintainPositionOffset = false;
	/// <summary>
	/// The position offset is a fixed world vector, so it does not turn when follow rotates.
	/// </summary>
	private Vector3 posOffset;
	public bool followRotation = true;
	[ShowIf("followRotation")]
	public bool maintainRotationOffset = false;
	/// <summary>
	/// Stored as an Euler-angle difference and added back before Quaternion.Euler. Follow at 90° Y
	/// and this object at 100° Y store 10°, so follow at 30° gives 40°.
	/// </summary>
	private Vector3 rotOffset;
	public bool followScale = true;
	[ShowIf("followScale")]
	public bool maintainScaleOffset = false;

	private Vector3 scaleOffset;

	void Start () {
		posOffset = transform.position - follow.position;
		rotOffset = transform.eulerAngles - follow.eulerAngles;
		scaleOffset = transform.localScale - follow.localScale;
	}
	
	void Update () {
		if (followPosition) {
			if (maintainPositionOffset) {
				transform.position = follow.position + posOffset;
			} else {
				transform.position = follow.position;
			}
		}
		if (followRotation) {
			if (maintainRotationOffset) {
				transform.rotation = Quaternion.Euler (follow.eulerAngles + rotOffset);
			}else {
				transform.rotation = follow.rotation;
			}
		}
		if (followScale) {
			if (maintainScaleOffset) {
				// The scale offset is added, not multiplied: follow 2 and self 1 gives an offset
				// of -1, so follow 4 gives 3.
				transform.localScale = follow.localScale + scaleOffset;
			}else {
				transform.localScale = follow.localScale;
			}
		}
	}
}
