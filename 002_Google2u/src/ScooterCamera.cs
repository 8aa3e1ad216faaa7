/*
 * Moves a camera along a spline to follow a focus point and eases its view toward the fixed look
 * camera that covers the current spline position. Start parents the camera under a new holder
 * placed at the spline point closest to the focus. Each FixedUpdate finds that closest parameter
 * again (unless debugMode leaves splineParam to be set by hand), moves the holder there and picks
 * a look camera.
 */
using System;
using UnityEngine;

[Serializable]
public class ScooterCameraLookPoint {
	public Camera cam;
	/// <summary>
	/// The upper spline parameter this entry covers; the first entry whose maxT is at least the
	/// parameter wins.
	/// </summary>
	public float maxT;
}

public class ScooterCamera : MonoBehaviour {


	public Spline cameraSpline;

	public Transform focusPoint;

	public Spline cameraPositionSpline;

	private Transform cameraLookPoint;
	
	public ScooterCameraLookPoint[] lookPoints;

	private Transform holder;

	public float splineLookAhead = 0.1f;

	public float lookSnapTime = 4f;

	private Camera cam;
	
	public bool debugMode;
	public float splineParam;

	// Use this for initialization
	void Start () {
		cam = GetComponent<Camera>();
		holder = new GameObject("ScooterCameraHolder").transform;
		float _param = cameraSpline.GetClosestPointParam(focusPoint.position, 5, 0f, 1f, 0.01f);
		Vector3 _pos = cameraSpline.GetPositionOnSpline(_param);
		Quaternion _rot = cameraSpline.GetOrientationOnSpline(_param);
		holder.position = _pos;
		holder.rotation = _rot;
		transform.parent = holder;

		cameraLookPoint = new GameObject("cameraLookPoint").transform;

	}

	private void FixedUpdate() {

		if (!debugMode) {
			
			splineParam = cameraSpline.GetClosestPointParam(focusPoint.position, 5, 0f, 1f, 0.01f);
		}
		
		Vector3 _pos = cameraSpline.GetPositionOnSpline(splineParam);

		GetCurrentLookPoint(splineParam);
		
		
		holder.position = _pos;
		Debug.DrawLine(transform.position, cameraLookPoint.position);
	}

	void GetCurrentLookPoint(float param) {
		// Past the last maxT, no entry matches and the camera is left as it is.
		for (int i = 0; i < lookPoints.Length; i++) {
			if (param <= lookPoints[i].maxT) {
				Utils.EaseCam(ref cam, lookPoints[i].cam, lookSnapTime);
				return;
			}
		}
	}


	public void OnDrawGizmosSelected() {
		for (int i = 0; i < lookPoints.Length - 1; i++) {
			Gizmos.DrawLine(lookPoints[i].cam.transform.position, lookPoints[i+1].cam.transform.position);
		}
	}
	
}
