/*
 * Scene-level music and ambience controller that registers as RM.musicManager in Awake. SetMusic
 * only records the track, and StartMusic plays it through AudioController unless it is None or
 * already playing. SetAmbient starts ambience at once. Pause and unpause use AudioController's
 * music calls with a 0.75 s default fade, while stop and clear act on the AudioObjects kept here.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour {
    private string ambientName;
	private AudioObject ambientBed;

    private MusicTrack _musicTrack;
    private string musicName;
	private AudioObject music;

	//Music fade
	private const float pauseFadeTime = 0.75f;

	void Awake(){
		RM.musicManager = this;
	}

    public void SetAmbient(AmbientTrack ambient)
    {
        string ambientName = "amb_" + ambient.ToString();
        this.ambientName = ambientName;
		// The previous ambient bed is stopped before a new one starts so two beds don't overlap;
		// choosing none just stops it.
		if(ambientBed != null && ambientBed.IsPlaying ()){
			ambientBed.Stop ();			
		}
		if(ambient != AmbientTrack.none){
			ambientBed = AudioController.Play(ambientName);
		}
    }

	public void SetMusic(MusicTrack music)
    {
		_musicTrack = music;
        string musicName = "mus_" + music.ToString();
        this.musicName = musicName;
    }
	public MusicTrack GetCurrentMusic(){
		return _musicTrack;
	}
	public void StartMusic()
    {
        // MusicTrack.None converts to its name, so this compares against mus_None; the same
        // enum-to-name rule builds musicName.
        if(musicName != "mus_" + MusicTrack.None)
        {
			if(!AudioController.IsPlaying(musicName))
            {
				music = AudioController.PlayMusic(musicName);
            }else
            {
                Debug.Log("Music already playing");
            }
        }
        else
        {
            Debug.Log("No music track found");
        }
    }

	public void PauseMusic()
	{
		PauseMusic (pauseFadeTime);
	}
	public void PauseMusic(float time)
    {
		AudioController.PauseMusic(time);
    }

	public void UnpauseMusic()
	{
		UnpauseMusic (pauseFadeTime);
	}
    public void UnpauseMusic(float time)
	{
		if (time <= 0) {
			AudioController.UnpauseMusic (0);
		} else {
			AudioController.UnpauseMusic (time);
		}
    }

    public void StopMusic()
    {
        Debug.Log("Stop music");
        // Only an object returned by StartMusic is stopped here.
        if (music != null && music.IsPlaying())
        {
            music.Stop();
        }
    }

    public void PauseAmbience()
    {
        if (ambientBed != null)
        {
            ambientBed.Pause();
        }
    }
    public void UnpauseAmbience()
    {
        if (ambientBed != null)
        {
            ambientBed.Unpause();
        }
    }
    public void StopAmbience()
    {
        if (ambientBed != null)
        {
		    ambientBed.Stop (2f);
        }
    }
	public void ClearSound()
	{
		if(ambientBed != null)
		{
			ambientBed.DestroyAudioObject();
		}
		
		if(music != null)
		{
			music.DestroyAudioObject();
		}
	}
}
