using UnityEngine;

/// <summary>
/// Drives the hands and the head look-at from target transforms.
/// </summary>
[RequireComponent(typeof(Animator))]

public class IKCtrl : MonoBehaviour
{
	Animator animator;

	public bool ikActive = false;
	public Transform rightHandObj = null;
	public Transform leftHandObj = null;
	public Transform headLookAt = null;

	public bool leftHandActive = true;
	public bool rightHandActive = true;

	public bool easeLookAt = true;
	public float easeLookAtSpeed = 4.0f;

	Vector3 lastLookPos;

	void Start()
	{
		animator = GetComponent<Animator>();
		if(headLookAt != null)
		{
			// Seeds easing so the head does not sweep from the origin on the first frame.
			lastLookPos = headLookAt.position;
		}
	}

	//a callback for calculating IK
	void OnAnimatorIK()
	{
		if (animator)
		{

			//if the IK is active, set the position and rotation directly to the goal.
			if (ikActive)
			{

				// Set the right hand target position and rotation, if one has been assigned
				if(rightHandActive)
				{
					animator.SetIKPositionWeight(AvatarIKGoal.RightHand, 1);
					animator.SetIKRotationWeight(AvatarIKGoal.RightHand, 1);
				}
				if(leftHandActive)
				{
					animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, 1);
					animator.SetIKRotationWeight(AvatarIKGoal.LeftHand, 1);
				}

				// Look-at weight is 1 in both branches, so the head keeps tracking even when IK is
				// off.
				animator.SetLookAtWeight(1);

				if (rightHandObj != null  && rightHandActive)
				{
					animator.SetIKPosition(AvatarIKGoal.RightHand, rightHandObj.position);
					animator.SetIKRotation(AvatarIKGoal.RightHand, rightHandObj.rotation);
				}

				if (leftHandObj != null && leftHandActive)
				{

					animator.SetIKPosition(AvatarIKGoal.LeftHand, leftHandObj.position);
					animator.SetIKRotation(AvatarIKGoal.LeftHand, leftHandObj.rotation);

				}        

				if(headLookAt != null)
				{
					// Aims half a unit above the target.
					Vector3 goalPos = headLookAt.position + Vector3.up * 0.5f;
					if(easeLookAt)
					{
						// This is exponential smoothing toward the target at easeLookAtSpeed per
						// second, and it is frame-rate dependent.
						goalPos = Vector3.Lerp(lastLookPos, goalPos, easeLookAtSpeed * Time.deltaTime);
					}
					animator.SetLookAtPosition(goalPos);
					lastLookPos = goalPos;
				}

			}
			//if the IK is not active, set the position and rotation of the hands back to the original position
			else
			{		

				// A hand whose Active flag is false keeps whatever weights it was given before.
				if(rightHandActive)
				{
					animator.SetIKPositionWeight(AvatarIKGoal.RightHand, 0);
					animator.SetIKRotationWeight(AvatarIKGoal.RightHand, 0); 
				}
				if(leftHandActive)
				{
					animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, 0);
					animator.SetIKRotationWeight(AvatarIKGoal.LeftHand, 0); 
				}

				animator.SetLookAtWeight(1);
			}
		}
	}    
}
