/*
 * Wraps one AudioController sound whose volume and pitch can glide toward targets through
 * SpringFloat springs. Initialize starts playback and must run before any other method, since they
 * all use the AudioObject it stores. The owner then calls Update each frame to step the springs.
 * SetVolume and SetPitch either retarget a spring or write the value directly.
 */
using UnityEngine;

public class AudioLooper 
{
	AudioObject _obj;
	SpringFloat _springVolume;
	SpringFloat _springPitch;
	bool _useVolumeSpring;
	bool _usePitchSpring;

    const float BASE_SPRING_ANGULARFREQ = 15f;
    const float BASE_SPRING_DAMP = 0.75f;

	public void Initialize(string soundName, float initialVolume = 0f, bool useVolumeSpring = true, bool usePitchSpring = false)
	{
		_obj = AudioController.Play (soundName, Mathf.Clamp01(initialVolume), 0f, 0f);
		_useVolumeSpring = useVolumeSpring;

		_springVolume = new SpringFloat ();
		// Current and target both start at initialVolume so the first Update causes no jump; the
		// pitch spring starts at 1.
		_springVolume.CurrentValue = initialVolume;
		_springVolume.TargetValue = initialVolume;
		_springVolume.AngularFrequency = BASE_SPRING_ANGULARFREQ;
		_springVolume.DampingRatio = BASE_SPRING_DAMP;

		_usePitchSpring = usePitchSpring;

		_springPitch = new SpringFloat ();
		_springPitch.CurrentValue = 1; 
		_springPitch.TargetValue = 1; 
		_springPitch.AngularFrequency = BASE_SPRING_ANGULARFREQ;
		_springPitch.DampingRatio = BASE_SPRING_DAMP;
	}

	public void Update()
	{
		// Springs are stepped only while the sound plays, so a paused sound keeps its spring
		// value. Volume is clamped to 0–1, but pitch is not.
		if (_obj.IsPlaying ()) {
			if (_useVolumeSpring) {
				_springVolume.Update ();
				_obj.volume = Mathf.Clamp01 (_springVolume.CurrentValue);
			}
			if (_usePitchSpring) {
				_springPitch.Update ();
				_obj.pitch = _springPitch.CurrentValue;
			}
		}
	}


	public void SetVolume(float volume)
	{
		if (_useVolumeSpring) {
			_springVolume.TargetValue = volume;
		} else {
			_obj.volume = Mathf.Clamp01 (volume);
		}
	}

	public void SetVolume(float min, float max, float t)
	{
		// Maps t into 0–1 between min and max, e.g. min 0, max 20, t 5 gives 0.25; values outside
		// the range clamp to 0 or 1.
		float normT = Mathf.InverseLerp (min, max, t);
		SetVolume (normT);
	}

	public void SetPitch(float pitch)
	{
		if (_usePitchSpring) {
			_springPitch.TargetValue = pitch;
		} else {
			_obj.pitch = pitch;
		}
	}

	public void Stop()
	{
		_obj.Stop ();
	}

	public void Play()
	{
		_obj.Play (0f);
	}

	public void Pause(){
		_obj.Pause ();
	}
	public void UnPause(){
		_obj.Unpause ();
	}
	public void SetUseSpringVolume(bool useSpring)
	{
		_useVolumeSpring = useSpring;
	}

	public void SetUseSpringPitch(bool useSpring)
	{
		_usePitchSpring = useSpring;
	}

	public AudioObject GetAudioObject()
	{
		return _obj;
	}
}
