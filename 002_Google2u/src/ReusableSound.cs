/*
 * Plays AudioController items through one AudioSource that it adds in Start, non-spatial with no
 * spread; each PlaySound stops the previous sound first.
 */
using UnityEngine;
using UnityEngine.Audio;

[RequireComponent (typeof (AudioSourceHandler))]
public class ReusableSound : MonoBehaviour {
	AudioSource _audioSource;
	public bool usePitchShift = true;
	void Start () {
		_audioSource = this.gameObject.AddComponent<AudioSource>();
		_audioSource.spread = 0;
		_audioSource.spatialize = false;
		
	}
	public void PlaySound(string soundName){
		AudioItem item = AudioController.GetAudioItem (soundName);
		_audioSource.Stop ();
		_audioSource.clip = item.subItems [0].Clip;
		// Pitch is 1 plus a random offset within the first sub-item's RandomPitch, e.g. 0.1 gives
		// 0.9–1.1.
		_audioSource.pitch = usePitchShift ? 1f + UnityEngine.Random.Range(-item.subItems[0].RandomPitch, item.subItems[0].RandomPitch) : 1f;
		_audioSource.Play ();
	}
}
