/*
 * Ties an AudioSource's volume to an AudioController category. Start records the source's own
 * volume, and each Update multiplies it by the category that type selects.
 */
using UnityEngine;

public class AudioSourceHandler : MonoBehaviour {

	AudioSource _source;
	float _startVolume;
	public SourceType type;

	public enum SourceType
	{
		SFX,
		MUSIC,
		SFX_PAUSE,
		MUSIC_PAUSE
	}

	void Start () {
		_source = GetComponent<AudioSource> ();
		// The volume captured here is the base for every later frame, e.g. 0.8 with Music at 0.5
		// gives 0.4; a volume set elsewhere on the source is overwritten the next frame.
		_startVolume = _source.volume;
	}

	void Update () {
		if (type == SourceType.MUSIC) {
			_source.volume = _startVolume * AudioController.GetCategoryVolume ("Music");
		} else if (type == SourceType.SFX) {
			_source.volume = _startVolume * AudioController.GetCategoryVolume ("SFX");
		} else if(type == SourceType.SFX_PAUSE){
			_source.volume = _startVolume * AudioController.GetCategoryVolume ("SFX_Pause");
		}else if(type == SourceType.MUSIC_PAUSE){
			_source.volume = _startVolume * AudioController.GetCategoryVolume ("Music_Pause");
		}
	}
}
