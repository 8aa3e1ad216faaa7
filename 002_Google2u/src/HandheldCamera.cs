/*
 * Gives a camera a handheld feel. Each frame it first eases its aim toward a tracked object or a
 * point above the hole, then drifts its local position around the start position with Perlin
 * noise.
 */
using UnityEngine;

public class HandheldCamera : MonoBehaviour {

	Vector3 targetPosition;
	public float shakeAmount 	= 0f;
	public float shakeSpeed  	= 0f;
	public float shakeLerp  	= 0f;

	public float trackingSpeed	= 6f;
	public Transform trackingObject;

	Vector3 currentTrackingPoint;

	public bool trackHole = false;

	// Use this for initialization
	float shakeSeed;
	void Start () {
		shakeSeed = Random.Range(0f,1f);

		if (trackingObject) {
			currentTrackingPoint = trackingObject.position;
		}

		targetPosition = this.transform.localPosition;
	}

	/// <summary>
	/// Unscaled time keeps shake and tracking running when Time.timeScale is 0.
	/// </summary>
	public bool 	useUnscaledDeltaTime = false;

	// Update is called once per frame
	void Update () {
		UpdateTrack();
		UpdateShake();
	}

	float GetTime () {
		if (useUnscaledDeltaTime) {
			return Time.unscaledTime;
		}
		else {
			return Time.time;
		}
	}

	float GetDeltaTime () {
		if (useUnscaledDeltaTime) {
			return Time.unscaledDeltaTime;
		}
		else {
			return Time.deltaTime;
		}
	}

	void UpdateTrack () {
		if (trackingObject != null) {
			// Each frame closes the fraction dt × trackingSpeed of the gap; at 60 fps with speed
			// 6, that is 10%.
			currentTrackingPoint = Vector3.Lerp(currentTrackingPoint, trackingObject.position, GetDeltaTime() * trackingSpeed);
			this.transform.LookAt(currentTrackingPoint, Vector3.up);
		}
		else if (trackHole) {
			// Used only when there is no trackingObject. It aims one unit above RM.holePos, and
			// the point starts at Vector3.zero because Start seeds it only from trackingObject.
			currentTrackingPoint = Vector3.Lerp(currentTrackingPoint, RM.holePos + Vector3.up, GetDeltaTime() * trackingSpeed);
			this.transform.LookAt(currentTrackingPoint, Vector3.up);
		}
	}

	void UpdateShake () {
		float offs = (GetTime() + shakeSeed*5) * shakeSpeed;
		// Each axis reads its own noise row, centred on zero, so shakeAmount 0.2 gives offsets of
		// about ±0.1; shakeSeed shifts both the time and the rows for each instance.
		Vector3 np = new Vector3(
			(0.5f - Mathf.PerlinNoise(offs, 0.2f+shakeSeed)),
			(0.5f - Mathf.PerlinNoise(offs, 0.4f+shakeSeed)),
			(0.5f - Mathf.PerlinNoise(offs, 0.8f+shakeSeed))
			) * shakeAmount;

			// With shakeLerp at its default of 0, the position never moves.
			this.transform.localPosition = Vector3.Lerp(this.transform.localPosition, targetPosition + np, GetDeltaTime() * shakeLerp);
	}
}
