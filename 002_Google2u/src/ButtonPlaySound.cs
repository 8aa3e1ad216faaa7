/*
 * Pressing, or calling PlaySound, plays the named sound through AudioController.
 */
using UnityEngine;

public class ButtonPlaySound : Button {

	public string sound;

	public override void Do()
	{
		AudioController.Play(sound);
	}

	public void PlaySound()
	{
		Do();
	}


}
