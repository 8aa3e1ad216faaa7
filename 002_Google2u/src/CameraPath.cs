/*
 * Flies a generated camera along an iTweenPath from its start camera to its end camera. Start
 * creates the disabled pathCam and a pathLook object. Play resets pathCam to the start camera's
 * pose and FOV, then runs three iTween tweens at once: position along the named path, the look
 * object from the start look target to the end one, and FOV from start to end. While
 * lerpLookTarget is set, Update aims pathCam at the look object each frame.
 */
using UnityEngine;

[RequireComponent(typeof(iTweenPath))]
public class CameraPath : MonoBehaviour {

	Camera pathCam;
	iTweenPath path;
	public bool lerpLookTarget 	= true;
	GameObject pathLookTarget;
	CamLookTarget pathLookTargetStart, pathLookTargetEnd;
	CamLookTarget currentLookTarget;

	// Use this for initialization
	void Start () {
		path = this.GetComponent<iTweenPath>();

		pathLookTargetStart = path.startCam.GetComponent<CamLookTarget>();
		pathLookTargetEnd = path.endCam.GetComponent<CamLookTarget>();

		if (!pathLookTargetStart || !pathLookTargetEnd) {
			Debug.LogWarning("No look target found!");
		}

		GameObject camObject 	= new GameObject("pathCam");
		camObject.AddComponent<Camera>();
		camObject.transform.parent = transform;
		pathCam = camObject.GetComponent<Camera>();

		// Its dist stays 0, so CamLookTarget.Update never overwrites the targetPos that Play
		// assigns.
		currentLookTarget = camObject.AddComponent<CamLookTarget>();

		pathCam.enabled 		= false;

		GameObject l 			= new GameObject("pathLook");
		l.transform.parent 		= transform;
		l.transform.position 	= pathLookTargetStart.GetTarget();
		pathLookTarget 			= l;
	}

	public Camera GetCamera () {
		return pathCam;
	}

	float time 		= 3f;
	float lookTime 	= 3f;

	public void SetTime (float t) {
		time = t;
		// Clamped to at least 0.01 seconds.
		time = Mathf.Max(0.01f, time);
	}

	public void SetLookTime (float t) {
		lookTime = t;
		// Capped by the current time, so call SetTime first: with time 3, SetLookTime(5) stores 3,
		// and a later SetTime(1) leaves it at 3.
		lookTime = Mathf.Min(lookTime, time);
	}

	public void Play (bool backwards = false) {
		string pathName = path.pathName;
		pathCam.transform.position = path.startCam.transform.position;
		pathCam.transform.rotation = path.startCam.transform.rotation;
		pathCam.fieldOfView = path.startCam.GetComponent<Camera>().fieldOfView;

		pathLookTarget.transform.position 	= pathLookTargetStart.GetTarget();
		currentLookTarget.targetPos			= pathLookTargetEnd.GetTarget();
		currentLookTarget.apertureValue		= pathLookTargetEnd.apertureValue;

		iTween.MoveTo ( pathCam.gameObject, iTween.Hash(
			"path", iTweenPath.GetPath(pathName), 
			"movetopath", false, 
			"time", time, 
			"easetype", iTween.EaseType.easeInOutSine,
			"onComplete","OnMoveComplete",
			"onCompleteTarget", this.gameObject));

		// Rotates straight to the end camera's angles only when the look object is missing.
		if (!pathLookTarget) {
			iTween.RotateTo ( pathCam.gameObject, iTween.Hash("rotation", path.endCam.transform.eulerAngles, "time", time, "space", Space.World, "easetype", iTween.EaseType.easeInOutQuad));
		}
		else {
			iTween.MoveTo(pathLookTarget, iTween.Hash("position", pathLookTargetEnd.GetTarget(), "time", lookTime, "easetype", iTween.EaseType.easeInOutSine));
		}

		// The FOV reaches pathCam through the FOVUpdate callback on this object.
		iTween.ValueTo ( pathCam.gameObject, iTween.Hash("from", path.startCam.GetComponent<Camera>().fieldOfView, "to", path.endCam.GetComponent<Camera>().fieldOfView, "onupdate", "FOVUpdate", "onupdatetarget", this.gameObject, "time", time, "easetype", iTween.EaseType.easeInOutQuad));
	}

	void Update () {
		if (pathLookTarget && (lerpLookTarget == true) ) {
			pathCam.transform.LookAt(pathLookTarget.transform.position);
		}
	}

	void FOVUpdate (float input) {
		pathCam.fieldOfView = input;
	}

	void OnDrawGizmosSelected () {
		if (pathLookTarget) {
			Gizmos.color = Color.red;
			Gizmos.DrawWireCube(pathLookTarget.transform.position, Vector3.one);
		}
	}
}
