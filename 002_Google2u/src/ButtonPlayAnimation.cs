/*
 * Pressing plays the assigned Animation; a press during playback does nothing.
 */
using UnityEngine;

public class ButtonPlayAnimation : Button {

	public Animation anim;

	void Start()
	{
		
	}

	public override void Do()
	{
		if(anim.isPlaying==false)
			anim.Play();
	}

}
