/*
 * Swings the camera holder between frontBounds on a sine wave through a spring, and briefly shakes
 * the handheld camera after each destructable trigger.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class TornadoCameraController : MonoBehaviour
{
	public Transform holder;
	public Camera cam;

	public float frontFOV = 14;
	public float pingPongSpeed = 2;

	HandheldCamera _hhc;
	float _hhcStartShakeAmount;

	public SpringFloat rotSpring;
	public Vector2 frontBounds;
	SpringFloat shakeSpring = new SpringFloat(20, 0.6f);
	public ButtonToCam backBTC;

	float triggerTimer = 0;

	void Start()
	{
	

		rotSpring.TargetValue = frontBounds.y;
		rotSpring.CurrentValue = 0;

		_hhc = cam.GetComponent<HandheldCamera>();
		_hhcStartShakeAmount = _hhc.shakeAmount;
	}

	void Update()
	{
		rotSpring.TargetValue = Mathf.Lerp(frontBounds.x, frontBounds.y, Utils.GetSineValue(pingPongSpeed, true));
		rotSpring.Update();

		holder.transform.SetRotationY(rotSpring.CurrentValue);

		triggerTimer -= 1 * Time.deltaTime;

		shakeSpring.TargetValue = triggerTimer > 0 ? 1 : 0;
		shakeSpring.Update();


		_hhc.shakeAmount = Mathf.Lerp(0, _hhcStartShakeAmount, shakeSpring.CurrentValue);

	}

	public void UpdateDestructableTriggered()
	{
		// The shake target stays 1 for 0.1 seconds after the last call, so repeated calls keep it
		// shaking; the shake amount scales from zero up to the camera's starting amount.
		triggerTimer = 0.1f;

	}
}
