/*
 * A rocket with a fuse. Touching a collider tagged "flammable", or a call to Light, starts a timer
 * that counts only while the rocket is at or above y = 0. The rocket explodes when the timer
 * reaches fuseTime. Below ground, water in the hole puts the fuse out, and water with electricity
 * makes an unlit rocket explode in place. Each explosion path runs at most once because of the
 * exploded flag. Each fires onRocketExplode and destroys the object four seconds later.
 */
using UnityEngine;
using UnityEngine.Events;

public class Rocket : MonoBehaviour {

	public float fuseTime = 5;
	private float fuseTimer;
	public ParticleSystem fuseParticles;
	public ParticleSystem unlightParticles;

	private bool lit, litButDontUpdate, exploded;

	// Use this for initialization
	void Start () {
		fuseParticles.Stop();
	}
	
	// Update is called once per frame
	void Update () {
		if(lit){
			gameObject.tag = "rocket";
			// Dropping more than 3 units below the hole stops the fuse for good, while
			// litButDontUpdate keeps GetLit reporting true.
			if(transform.position.y < RM.holePos.y - 3){
				lit = false;
				fuseParticles.Stop();
				if(fuseSound != null) fuseSound.Stop();
				litButDontUpdate = true;
			}
			// Example: with fuseTime 5, the rocket must spend 5 seconds in total at or above
			// ground, because time spent below ground does not count.
			if (transform.position.y >= 0) fuseTimer += 1 * Time.deltaTime;
			else {
				if(RM.holeContents.GetWater()) 
					Unlight();
			}
			if(fuseTimer >= fuseTime) NormalExplode();
		}else{
			if(transform.position.y < 0 && RM.holeContents.GetWater() && RM.water.GetWaterAnimation().GetElectricity()){
				ExplodeInPlace();
			}
			// An unlit rocket deep in a hole that holds fire still gets the "rocket" tag.
			if(transform.position.y < RM.holePos.y - 3 && RM.holeContents.GetFire()){
				gameObject.tag = "rocket";
			}
		}
	}

	void OnCollisionEnter(Collision c){
		if(!lit && c.collider.CompareTag("flammable")) Light();
	}
	public void Light(){
		if(lit) return;

		lit = true;
		fuseTimer = 0;
		fuseParticles.Play();
		fuseSound = AudioController.Play("Fuse");

		RM.os1RumbleManager.Rumble_RocketLight();
	}

	public bool GetLit(){
		// This stays true after the fuse was stopped by falling into the hole, but not after
		// Unlight.
		return lit || litButDontUpdate;
	}

	public void Unlight(){
		lit = false;
		fuseTimer = 0;
		fuseParticles.Stop();
		if(fuseSound != null) fuseSound.Stop();
		if(unlightParticles != null){
			unlightParticles.Play();
			AudioController.Play("Unlight");
		}
	}

	AudioObject fuseSound;
	public UnityEvent onRocketExplode;

	void NormalExplode(){
		if(exploded) return;
		exploded = true;
		
		Debug.Log("Explode!");
		lit = false;
		fuseParticles.Stop();
		if(fuseSound != null) fuseSound.Stop();

		GameObject r = Utils.CreateObjectFromResources("Props/Rocket", "Rocket", null);
		r.transform.position = transform.position;
		r.transform.rotation = transform.rotation;
		r.transform.Rotate(new Vector3(0, 0, -20), Space.Self);
		// The object is parked far below instead of being destroyed, so the coroutine that Cleanup
		// starts on it can still run.
		transform.position = new Vector3(0, -1000, 0);

		onRocketExplode.Invoke();

		Cleanup();
	}

	void ExplodeInPlace(){
		if(exploded) return;
		exploded = true;

		
		Debug.Log("Explode in place!");
		lit = false;
		fuseParticles.Stop();
		if(fuseSound != null) fuseSound.Stop();

		GameObject r = Utils.CreateObjectFromResources("Props/Rocket", "Rocket", null);
		r.transform.position = transform.position;
		r.transform.rotation = transform.rotation;
		r.transform.Rotate(new Vector3(0, 0, -20), Space.Self);

		RocketProjectile rp = r.GetComponent<RocketProjectile>();
		rp.Explode();
		transform.position = new Vector3(0, -1000, 0);

		onRocketExplode.Invoke();

		Cleanup();
	}

	/// <summary>
	/// This path only fires the event and schedules destruction: no replacement is spawned and the
	/// rocket is not moved.
	/// </summary>
	public void HoleExplode(){
		if(exploded) return;
		exploded = true;

		onRocketExplode.Invoke();
		Cleanup();
	}
	
	void Cleanup(){
		StartCoroutine(CleanupRoutine());
	}

	System.Collections.IEnumerator CleanupRoutine(){
		yield return new WaitForSeconds(4.0f);
		Destroy(gameObject);
	}
}
