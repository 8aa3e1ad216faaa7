/*
 * Pressing plays the level intro, starts the music and calls the camera manager's Setup with 0.
 */
using UnityEngine;

public class ButtonStartLevel : Button {
	public override void Do()
	{
		RM.levelSettings.PlayIntro();
		RM.musicManager.StartMusic();

        RM.cameraManager.Setup(0);
    }
}
