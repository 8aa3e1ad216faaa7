/*
 * Keeps a look-at point dist units along the object's forward axis, in play mode and edit mode;
 * when dist is 0 or less, targetPos keeps whatever was assigned to it.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CamLookTarget : MonoBehaviour {

	[HideInInspector]
	public Vector3 targetPos;
	public float dist;

	[Range(0f,1f)]
	public float apertureValue;

	void Update () {
		if (dist > 0f) {
			targetPos = transform.position + (transform.forward * dist);
		}
	}

	public Vector3 GetTarget () {
		return targetPos;
	}

	void OnDrawGizmosSelected () {
		Update();
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(targetPos, 0.25f);
		Gizmos.DrawLine(transform.position, targetPos);
	}
}
