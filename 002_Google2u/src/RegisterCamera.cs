/*
 * Registers this object's Camera or Transform with RM according to cameraType, and for the
 * gameplay camera steers a depth-of-field focus each frame. Start branches once on the type. The
 * holder sets RM.mainCameraHolder. The gameplay camera sets RM.mainCamera, its clip planes and
 * depth texture, and registers with HolePositionRaycast. Button and HUD cameras register as
 * Buttons raycast cameras, and render cameras are only enabled. UpdateDepthOfField runs only for
 * the gameplay camera and only after SetupDepthOfField has set dofSetup.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Sirenix.OdinInspector;

[SelectionBase]
public class RegisterCamera : MonoBehaviour {

	public CameraType cameraType;

	//dof
	DepthOfFieldScatter dof;
	Transform dofCursor;
	/// <summary>
	/// x is the aperture at a targetAperture of 0 and y the aperture at 1, so targetAperture acts
	/// as a 0 to 1 blend factor between them.
	/// </summary>
	Vector2 apertureLimits = new Vector2(4.5f, 18f);
	float targetAperture;
	bool dofSetup;

	void Start () {

		if(cameraType == CameraType.hold)
		{
			RM.mainCameraHolder = transform;
		}
		else if(cameraType == CameraType.camera)
		{
			//register camera into RM
			Camera cam = GetComponent<Camera>();
			RM.mainCamera = cam;
			cam.nearClipPlane = 0.2f;
			cam.farClipPlane = 600f;
			if(RM.levelSettings != null && RM.levelSettings.deliveryData != null)
			{
				cam.gameObject.AddComponent<AspectUtility>();
			}
			cam.depthTextureMode = DepthTextureMode.Depth;

			//register camera to raycast
			FindObjectOfType<HolePositionRaycast>().RegisterCamera(GetComponent<Camera>(), HolePositionRaycast.RaycastCameraType.Gameplay);

		}
		else if(cameraType == CameraType.buttonCam)
		{
			FindObjectOfType<HolePositionRaycast>().RegisterCamera(GetComponent<Camera>(), HolePositionRaycast.RaycastCameraType.Buttons);
		}
		else if(cameraType == CameraType.hudCam)
		{
			RM.hudCamera = GetComponent<Camera>();
			FindObjectOfType<HolePositionRaycast>().RegisterCamera(GetComponent<Camera>(), HolePositionRaycast.RaycastCameraType.Buttons);
		}
		else if(cameraType == CameraType.renderCam)
		{
			Camera cam = GetComponent<Camera>();
			cam.enabled = true;
		}
	}

	void SetupDepthOfField()
	{
		dof = gameObject.AddComponent<DepthOfFieldScatter>();
		dof.focalLength = 26.2f;
		dof.focalSize = 0.3f;
		dof.aperture = apertureLimits.y;
		targetAperture = dof.aperture;
	
		dof.blurSampleCount = DepthOfFieldScatter.BlurSampleCount.Medium;

		dof.maxBlurSize = 2f;


		dofCursor = new GameObject("_DofCursor").transform;
		dof.focalTransform = dofCursor;
		dof.dofHdrShader = Shader.Find("Hidden/Dof/DepthOfFieldHdr");

		dofSetup = true;
	}

	void UpdateDepthOfField()
	{
		if(!dofSetup)
		{
			return;
		}

		dof.enabled = Globals.useDepthOfField;

		//update dof
		Vector3 lookPos = dofCursor.position;
		// Focus priority runs as follows. First comes the hole while it is scaled above 0.1, shown
		// and movable. Next comes the dialog character, or the camera itself, while a dialog box
		// shows. Then comes the camera manager's CamLookTarget. Last is a forward raycast against
		// layer 8 within 100 units.
		if(RM.hole != null && RM.holeScale.GetScale() > 0.1f && !RM.holeScale.GetIsHidden() && !RM.holeMovement.GetDisableMovement())
		{
			targetAperture = 1f;
			lookPos = RM.holePos;
		}
		else if(RM.os1DialogSystem.GetCurrentDialogBox().GetIsShowing())
		{
			if(RM.os1DialogSystem.GetCurrentCharacter() != null)
			{
				lookPos = RM.os1DialogSystem.GetCurrentCharacter().transform.position;
				targetAperture = 1f;
			}
			else
			{
				lookPos = transform.position;
				targetAperture = 1f;
			}
		}
		else if(RM.cameraManager != null && RM.cameraManager.GetCurrentTarget() != null && RM.cameraManager.GetCurrentTarget().GetComponent<CamLookTarget>() != null)
		{
			lookPos = RM.cameraManager.GetCurrentTarget().GetComponent<CamLookTarget>().targetPos;
			targetAperture = RM.cameraManager.GetCurrentTarget().GetComponent<CamLookTarget>().apertureValue;
		}
		else
		{
			RaycastHit hv;
			if(Physics.Raycast(transform.position, transform.forward, out hv, 100f, 1 << 8))
			{
				lookPos = hv.point;
				targetAperture = 0.5f;
			}
			else
			{
				// With no hit, the cursor stays where it is and the aperture blends toward
				// apertureLimits.x.
				targetAperture = 0f;
			}
		}
		if(dofCursor && dof)
		{
			dofCursor.position = Vector3.Lerp(dofCursor.position, lookPos, 5f * Time.deltaTime);
			// Both the cursor and the aperture move 5 times deltaTime of the way to their goals
			// each frame. A targetAperture of 0.5 gives a goal aperture of Lerp(4.5, 18, 0.5) =
			// 11.25.
			dof.aperture = Mathf.Lerp(dof.aperture, Mathf.Lerp(apertureLimits.x, apertureLimits.y, targetAperture), 5f * Time.deltaTime);
		}

	}

	void Update()
	{
		if(cameraType == CameraType.camera)
		{
			UpdateDepthOfField();
		}
	}

	public void FOVUpdate(float input)
	{
		GetComponent<Camera>().fieldOfView = input;
	}


	private void OnDrawGizmos()
	{
		//draw camera frustrum
		if(cameraType == CameraType.camera)
		{
			Camera cam = GetComponent<Camera>();
			Gizmos.color = new Color(1f,1f, 1f, 0.25f);
			Utils.DrawFrustum(cam);
		}
	}


}
