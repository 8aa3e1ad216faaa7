/*
 * Shortly after Start, plays the music item named "mus_" plus the track name, or prints a message
 * if AudioController has no such item.
 */
using UnityEngine;

public class GameMusic : MonoBehaviour {
	public MusicTrack audioTrackName;
	void Start () {
		Invoke ("PlayMusic", 0.01f);
	}
	void PlayMusic(){
		if(AudioController.GetAudioItem("mus_" + audioTrackName.ToString()) != null)
			AudioController.PlayMusic ("mus_" + audioTrackName.ToString());
		else
			print ("Invalid or no music name specified: mus_" + audioTrackName.ToString());
	}
}
