/*
 * A button that plays a blow animation, then one second later starts music particles and a random
 * clip at its position; presses are ignored for three seconds after each blow.
 */
using UnityEngine;

public class TurtleHorn : Button
{
	public Transform model;
	public ParticleSystem particleMusic;
	public AudioClip[] sounds;
	private bool canBlow = true;

	public override void Do()
	{
		if (canBlow)
		{
			model.GetComponent<Animation>().Play("blow");
			Invoke("LaunchParticles", 1);
			canBlow = false;
			Invoke("ResetBlow", 3);
			
		}
	}

	private void ResetBlow()
	{
		canBlow = true;
	}

	private void LaunchParticles()
	{
		particleMusic.Play();
		AudioSource.PlayClipAtPoint(sounds[Random.Range(0, sounds.Length)], transform.position);
	}
}
