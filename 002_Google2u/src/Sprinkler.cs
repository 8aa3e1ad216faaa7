using UnityEngine;

public class Sprinkler : MonoBehaviour {
	public Transform shaft;
	public ParticleSystem waterParticles;
	AudioObject sprinklerSound;
	public float speed = 1;
	public float angle = 90;

	public bool playSound = true;
	// Use this for initialization
	void Start () {
		waterParticles.Play();
		// The spray is placed at a fixed z offset from the shaft, in world space.
		waterParticles.transform.position = shaft.position + new Vector3(0, 0, -0.2969999f);
		if(playSound)
			sprinklerSound = AudioController.Play("Sprinkler");
	}
	
	// Update is called once per frame
	void Update () {
		if(transform.position.y > 0){
			Vector3 shaftRot = shaft.localRotation.eulerAngles;
			// The shaft swings ±angle degrees; the pitch below uses the same sine, ranging 0.85 to
			// 1.15.
			shaftRot.z = Mathf.Sin(Time.time * speed) * angle;
			shaft.localRotation = Quaternion.Euler(shaftRot);

			// Back above ground after its sound was stopped and dropped (e.g. launched out of the hole).
			if(playSound && sprinklerSound == null) sprinklerSound = AudioController.Play("Sprinkler");
			float oscillate = Mathf.Sin(Time.time * speed);
			oscillate *= -0.15f;
			oscillate = 1 + oscillate;

			if(!waterParticles.isPlaying) waterParticles.Play();
			if(playSound)
			sprinklerSound.pitch = oscillate;

			if(playSound && !sprinklerSound.IsPlaying()){
				sprinklerSound.Play(0f);
			}
		}else{
			if(waterParticles.isPlaying) waterParticles.Stop();
			if(sprinklerSound != null && sprinklerSound.IsPlaying()){
				sprinklerSound.Stop();
				sprinklerSound = null;
			}
		}
	}
}
