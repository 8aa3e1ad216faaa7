/*
 * Pulls the camera back and widens its view as the user drags, then springs it back. Drag input
 * sets a velocity, and Update turns that velocity into a blend factor t between the start pose and
 * a pose 0.35 down, 0.75 back and 10 degrees wider.
 */
using UnityEngine;

public class CameraBackButton : MonoBehaviour {

	public float dragSpeedModifier	= 1f;
	public float dragSpeedMax		= 5f;
	public float cooldown			= 10f;
	public float recoilSpeed		= 1f;

	Vector2 dragSpeed				= new Vector2(0f, 0f);
	Vector3 origPos;
	Vector3 backPos;
	float origFOV;
	float backFOV;

	// Use this for initialization
	void Start () {
		DragInfo dragInfo = new DragInfo( Vector2.zero, new Vector2(0f,0f), 1);
		OnDragging(dragInfo);

		origPos = transform.localPosition;
		origFOV = this.GetComponent<Camera>().fieldOfView;

		backPos = transform.localPosition;
		backFOV = this.GetComponent<Camera>().fieldOfView+10;
		backPos -= transform.up * 0.35f;
		backPos -= transform.forward * 0.75f;
	}

	bool _isDragging = false;
	float t				= 0f;

	// Update is called once per frame
	void Update () {
		t += dragSpeed.y;
		// The velocity decays each frame: at 60 fps with cooldown 10, it keeps about 83% of its
		// value per frame.
		dragSpeed *= 1f- (Time.deltaTime * cooldown);
		transform.localPosition = Vector3.Lerp(origPos, backPos, t);
		GetComponent<Camera>().fieldOfView = Mathf.Lerp(origFOV, backFOV, t);
		if (!_isDragging) {
			// The recoil grows with t: at t = 1, with recoilSpeed 1 at 60 fps, t drops by about
			// 0.045 per frame.
			t -= Mathf.Exp(t) * recoilSpeed * Time.deltaTime;
		}
		t = Mathf.Clamp01(t);
	}

	void OnDraggingStart (DragInfo dragInfo) {
		_isDragging = true;
	}

	void OnDraggingEnd (DragInfo dragInfo) {
		_isDragging = false;
	}

	void OnDragging (DragInfo dragInfo) {
		dragSpeed = dragInfo.delta * dragSpeedModifier * Time.deltaTime;
		dragSpeed.x = Mathf.Clamp(dragSpeed.x, -dragSpeedMax, dragSpeedMax);
		dragSpeed.y = Mathf.Clamp(dragSpeed.y, -dragSpeedMax, dragSpeedMax);
	}
}
