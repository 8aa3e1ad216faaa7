/*
 * Treats a button as pressed whenever the snake tip is within buttonActivationDist of the
 * activation point while the HoleSnake is on. Update eases the button toward the pushed or rest
 * position and calls Honk only on the frame a press begins. Honk can play megaphone effects and
 * invoke onPressEvent. If a chicken is within chickenMinDistance of the megaphone, Honk makes it
 * jump and reports a danger event. _complete keeps these one-shot unless canInvokeMultipleTimes is
 * set.
 */
using UnityEngine;

/// <summary>
/// Handle pressing the button which honks and calls the chicken
/// </summary>
public class ChickenSnakeAlarm : MonoBehaviour
{
	public Animation megaphoneAnimation;
	public Transform button;
	public Transform buttonActivationPoint;
	public float buttonActivationDist = 1;
	public float buttonEaseSpeed = 6;
	public Vector3 buttonPushPosition;
	private Vector3 buttonStartPosition;
	private Vector3 buttonTargetPosition;
	/// <summary>
	/// Press flag: while it stays true Honk does not repeat; it clears once the tip leaves range.
	/// </summary>
	private bool pushed;
	public string megaphoneSound = "megaphone";
	public float chickenMinDistance = 2;
	private HoleSnake holeSnake;
	public ParticleSystem megaphoneParticles;
	public Transform chicken;
	public bool hasChicken = true;
	public bool triggersMegaphone = true;
	public ChickenJumper jumper;
	public Transform snakeTip;
	public bool invokeEventOnPress;
	public UnityEngine.Events.UnityEvent onPressEvent;
	public bool canInvokeMultipleTimes;
	/// <summary>
	/// Shared by the event and the chicken check: invoking onPressEvent sets it first, so the
	/// chicken check in that same Honk is skipped.
	/// </summary>
	private bool _complete;

    void Start()
	{
		buttonStartPosition = button.localPosition;
		buttonTargetPosition = buttonStartPosition;

		holeSnake = FindObjectOfType<HoleSnake>();
	}

	void Update()
	{
		float snakeTipDist = Vector3.Distance(snakeTip.transform.position, buttonActivationPoint.position);
		if (snakeTipDist < buttonActivationDist && holeSnake.IsOn())
		{
			if (!pushed)
            {
				Honk();
			}
            pushed = true;
            buttonTargetPosition = buttonPushPosition;
		}
		else
        {
			buttonTargetPosition = buttonStartPosition;
			pushed = false;
		}

		// Moves buttonEaseSpeed * deltaTime of the remaining gap; at 6 and 60 fps that is 10% per
		// frame.
		button.localPosition = Vector3.Lerp(button.localPosition, buttonTargetPosition, buttonEaseSpeed * Time.deltaTime);
	}

	void Honk()
    {
		if (triggersMegaphone)
		{
			megaphoneAnimation.Play();
			AudioController.Play(megaphoneSound);
			megaphoneParticles.Play();
		}

        if (invokeEventOnPress)
        {
			if (!_complete || canInvokeMultipleTimes)
			{
				_complete = true;
				onPressEvent.Invoke();
			}
        }

		// Distance is measured from the megaphone, not from the button.
		if (hasChicken && !_complete)
		{
			float dist = Vector3.Distance(megaphoneAnimation.transform.position, chicken.transform.position);
			Debug.Log("Dist: " + dist);

			if (dist < chickenMinDistance)
			{
				jumper.TryJump();
				_complete = true;
				FindObjectOfType<RangerRadio>().OnDangerEvent(1);
			}
		}

		RM.os1RumbleManager.Rumble_Megaphone();
	}

	private void OnDrawGizmos()
    {
		Gizmos.DrawWireSphere(megaphoneAnimation.transform.position, chickenMinDistance);
    }
}
