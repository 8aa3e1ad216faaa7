/*
 * Holds tracking-position and shake settings only; it has no methods of its own.
 */
using UnityEngine;

public class DummyCamera : MonoBehaviour {

	public bool useTrackingPosition = false;
	public Vector3 trackingPosition;

	public float handheldShakeAmount = 0f;
}
