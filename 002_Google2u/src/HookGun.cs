/*
 * Runs a grappling hook as a state machine. It loops Aim, Shoot, Reel, then Aim again, and OnBreak
 * can force the terminal Break state. Aim eases the hook back to its mount and locks it on with a
 * FixedJoint. Shoot frees it and launches it at currentShotTarget. Reel shortens the SpringJoint's
 * maxDistance until the hook returns. Init must run before OnBreak, because fsm is only created
 * there.
 */
using System.Collections;
using MonsterLove.StateMachine;
using Sirenix.OdinInspector;
using UnityEngine;

public class HookGun : MonoBehaviour
{
	public enum States
	{
		Aim,
		Shoot,
		Reel,
		Break
	}

	public SpringJoint spring;

	public FallState hook;

	public Transform hookAttachPosition;

	private FallState _fallState;

	public Transform currentShotTarget;

	public ParticleSystem shotParticles;

	public SimpleRope rope;

	private FixedJoint hookJoint;

	private StateMachine<States> fsm;

	private bool _stunned;

	private const string HOOK_RESET_SOUND = "Tick";

	private const float HOOK_RESET_TIME = 0.35f;

	private const string SHOOT_SOUND = "Metal Break";

	private const float SHOOT_FLYTIME = 0.4f;

	private const float SHOOT_DELAY_AFTER = 2f;

	private const float MAXDIST_MODIFIER = 1f;

	private const float REEL_TIME = 4f;

	private const float REEL_END_DISTANCE = 1.75f;

	private void Start()
	{
		_fallState = GetComponent<FallState>();
		// The hook becomes a sibling of this object, so its transform is not carried by this
		// object's movement.
		hook.transform.SetParent(base.transform.parent);
	}

	public void SetStunned(bool stunned)
	{
		_stunned = stunned;
	}

	public void Init()
	{
		fsm = StateMachine<States>.Initialize(this);
		fsm.ChangeState(States.Aim);
	}

	private IEnumerator Aim_Enter()
	{
		hook.Freeze();
		float timer = 0f;
		Vector3 hookStartPos = hook.transform.position;
		Quaternion hookStartRot = hook.transform.rotation;
		while (timer <= HOOK_RESET_TIME)
		{
			// The hook eases back over 0.35 seconds with EaseOutExpo, then is snapped exactly to
			// the mount after the loop to absorb any frame overshoot.
			float t = TorvaBexEasing.EaseOutExpo(0f, 1f, timer / HOOK_RESET_TIME);
			hook.transform.position = Vector3.Lerp(hookStartPos, hookAttachPosition.position, t);
			hook.transform.rotation = Quaternion.Slerp(hookStartRot, hookAttachPosition.rotation, t);
			yield return 0f;
			timer += Time.deltaTime;
		}
		AudioController.Play(HOOK_RESET_SOUND);
		hook.transform.position = hookAttachPosition.position;
		hook.transform.rotation = hookAttachPosition.rotation;
		hook.Unfreeze();
		hookJoint = _fallState.gameObject.AddComponent<FixedJoint>();
		hookJoint.connectedBody = hook.GetRigidbody();
		// A stun holds the hook locked in Aim. The 2 second wait only starts once the stun clears.
		while (_stunned)
		{
			yield return 0f;
		}
		yield return new WaitForSeconds(2f);
		fsm.ChangeState(States.Shoot);
	}

	private IEnumerator Shoot_Enter()
	{
		// The force is computed while the hook still sits at the mount, before the joint is
		// removed. It is applied as a velocity change, so the hook's mass does not scale it.
		Vector3 force = Utils.CalculateForceToPosition(hook.transform.position, currentShotTarget.position, SHOOT_FLYTIME);
		Object.Destroy(hookJoint);
		hook.transform.LookAt(currentShotTarget);
		// The rope limit is set to the current distance to the target, so the hook can reach it
		// but go no further.
		spring.maxDistance = Vector3.Distance(base.transform.position, currentShotTarget.position) * MAXDIST_MODIFIER;
		shotParticles.Play();
		AudioController.Play(SHOOT_SOUND);
		hook.GetRigidbody().AddForce(force, ForceMode.VelocityChange);
		yield return new WaitForSeconds(SHOOT_DELAY_AFTER);
		fsm.ChangeState(States.Reel);
	}

	private IEnumerator Reel_Enter()
	{
		float timer = 0f;
		float startMaxDist = spring.maxDistance;
		// Reeling ends after 4 seconds or when the hook is within 1.75 of the mount. For example,
		// a starting limit of 8 is down to 4 after 2 seconds.
		while (timer <= REEL_TIME && Vector3.Distance(hookAttachPosition.position, hook.transform.position) > REEL_END_DISTANCE)
		{
			spring.maxDistance = Mathf.Lerp(startMaxDist, 0f, timer / REEL_TIME);
			yield return 0f;
			timer += Time.deltaTime;
		}
		spring.maxDistance = 0f;
		fsm.ChangeState(States.Aim);
	}

	private void Break_Enter()
	{
		// Break removes the rope and spring and unfreezes both bodies, so they fall apart
		// independently. The FixedJoint exists only if Break interrupts a locked Aim.
		Object.Destroy(rope.gameObject);
		Object.Destroy(spring);
		hook.Unfreeze();
		_fallState.Unfreeze();
		if (hookJoint != null)
		{
			Object.Destroy(hookJoint);
		}
	}

	[Button(ButtonSizes.Small)]
	public void OnBreak()
	{
		fsm.ChangeState(States.Break, StateTransition.Overwrite);
	}
}
