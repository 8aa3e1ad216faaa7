/*
 * Drives a scripted scene from keyboard and gamepad input each frame. Comma/Action2 and
 * Period/Action1 step backward and forward through the cameras with wraparound. Action3 runs the
 * single action chosen in bAction, and Return plays the level intro. Number keys choose where the
 * two HeadLookAt characters look. Start clears every look target so that each key press leaves one
 * active target per character.
 */
using UnityEngine;
using UnityEngine.UI;
using InControl;

public class NewsroomTrailerManager : MonoBehaviour
{
	public ButtonToCam[] cameras;
	int currentCamIndex = 0;
	public TeleportHole startTeleport;

	public QuadcopterBehavior quadcopter;

	public Transform resetRot;

	public Animator animator;
	public string animationName;

	public enum ButtonAction
	{
		TeleportHole,
		BlowUpQuadcopter,
		ResetRotation,
		PlayAnimation
	}
	public ButtonAction bAction;

	//head controller crap
	public GameObject lookTargetTV;
	public GameObject lookTargetLittle;
	public GameObject lookTargetBk;
	public GameObject lookTargetPhone;

	public HeadLookAt headLookAtBK;
	public HeadLookAt headLookAtLittle;

	void Start()
	{
		ClearBKLookTargets();
		ClearLittleLookTargets();
		// This requires an active object named holeSilhouette in the scene, since GameObject.Find
		// only returns active objects.
		GameObject.Find("holeSilhouette").SetActive(false);
	}

	void ClearBKLookTargets()
	{
		headLookAtBK.lookAtHole = false;
		lookTargetTV.SetActive(false);
		lookTargetLittle.SetActive(false);
	}
	void ClearLittleLookTargets()
	{
		headLookAtLittle.lookAtHole = false;
		lookTargetBk.SetActive(false);
		lookTargetPhone.SetActive(false);
	}
	void Update()
	{
		//set cam
		if (Input.GetKeyDown(KeyCode.Comma) || InputManager.ActiveDevice.Action2.WasPressed)
		{
			currentCamIndex--;
			// Below zero the index wraps to the last camera: with 4 cameras, stepping back from 0
			// gives 3.
			if(currentCamIndex < 0)
			{
				currentCamIndex = cameras.Length - 1;
			}
			SetCamera(currentCamIndex);
		}
		else if (Input.GetKeyDown(KeyCode.Period) || InputManager.ActiveDevice.Action1.WasPressed)
		{
			currentCamIndex++;
			// With 4 cameras, stepping forward from 3 wraps to 0.
			if(currentCamIndex > cameras.Length - 1)
			{
				currentCamIndex = 0;
			}
			SetCamera(currentCamIndex);
		}

		// Action3 is checked independently of the camera keys, so both can act in the same frame.
		if (InputManager.ActiveDevice.Action3.WasPressed)
		{
			switch (bAction)
			{
				case ButtonAction.TeleportHole:
					startTeleport.TimedTeleport(0.1f);
					break;
				case ButtonAction.BlowUpQuadcopter:
					quadcopter.OnBreak();
					break;
				case ButtonAction.ResetRotation:
					// Rotation is reset to identity first so that the 230 degree yaw is absolute
					// rather than added to the current facing.
					resetRot.transform.rotation = Quaternion.identity;
					resetRot.transform.Rotate(0f, 230f, 0f);
					break;
				case ButtonAction.PlayAnimation:
					animator.Play(animationName);
					break;
			}
		}

		if (Input.GetKeyDown(KeyCode.Return))
		{
			RM.levelSettings.PlayIntro();
		}

		if (headLookAtBK != null)
		{
			//set look stuff
			if (Input.GetKeyDown(KeyCode.Alpha8))
			{
				// Each key clears that character's previous targets first, leaving one active
				// target or the hole flag.
				ClearBKLookTargets();
				SetBKLookPos(lookTargetTV);
			}
			else if (Input.GetKeyDown(KeyCode.Alpha9))
			{
				ClearBKLookTargets();
				SetBKLookPos(lookTargetLittle);
			}
			else if (Input.GetKeyDown(KeyCode.Alpha0))
			{
				ClearBKLookTargets();
				headLookAtBK.lookAtHole = true;
			}

			if (Input.GetKeyDown(KeyCode.Alpha4))
			{
				ClearLittleLookTargets();
				SetLittleLookPos(lookTargetPhone);
			}
			else if (Input.GetKeyDown(KeyCode.Alpha5))
			{
				ClearLittleLookTargets();
				SetLittleLookPos(lookTargetBk);
			}
			else if (Input.GetKeyDown(KeyCode.Alpha6))
			{
				ClearLittleLookTargets();
				headLookAtLittle.lookAtHole = true;
			}
		}

	}

	void SetBKLookPos(GameObject g)
	{
		Debug.Log("Set bk look pos");
		g.SetActive(true);
		g.tag = "cloud";
	}


	void SetLittleLookPos(GameObject g)
	{
		Debug.Log("Set little look pos");
		g.SetActive(true);
		g.tag = "fly";
	}
	void SetBothLookPos(GameObject g)
	{
		g.SetActive(true);
		g.tag = "fox";
	}

	void SetCamera(int index)
	{
		cameras[index].Do();
	}


}
