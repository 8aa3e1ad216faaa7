/*
 * A button that spins the model about y by 270 to 314 degrees with an eased tween and plays a
 * sound, then ignores presses for a quarter second.
 */
using UnityEngine;

public class TurtleSpin : Button
{
	public Transform model;
	public AudioClip spinSound;
	private float spinSpeed = 100;
	private bool canSpin = true;
	private float resetTime = 0.25f;

	public override void Do()
	{
		if (canSpin)
		{
			iTween.RotateAdd(model.gameObject, iTween.Hash(
				"amount", new Vector3(0, 270 + Random.Range(0, 45), 0),
				"speed", spinSpeed,
				"easetype", iTween.EaseType.easeOutQuint)
			);
			AudioSource.PlayClipAtPoint(spinSound, new Vector3(0, 0, 0));

			canSpin = false;
			Invoke("ResetSpin", resetTime);
		}
	}

	private void ResetSpin()
	{
		canSpin = true;
	}
}
