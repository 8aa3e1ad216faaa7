/*
 * A button that pushes the swing's rigidbody along +z and plays a sound, then ignores presses for
 * one second.
 */
using UnityEngine;

public class TurtleSwing : Button
{
	public Transform swing;
	public AudioClip pushSound;
	public float pushForce = 100;
	private bool canPush = true;

	public override void Do()
	{
		if (canPush)
		{
			swing.GetComponent<Rigidbody>().AddForce(new Vector3(0, 0, pushForce));
			AudioSource.PlayClipAtPoint(pushSound, new Vector3(0, 0, 0));
			canPush = false;
			Invoke("ResetPush", 1);
		}
	}

	private void ResetPush()
	{
		canPush = true;
	}
}
