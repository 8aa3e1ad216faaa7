/*
 * Flies a rocket upward along its own up axis. It explodes when it climbs 16 units above its
 * start, after 6 seconds alive, or when it enters any trigger not tagged "hole". Within 5 units of
 * the object named "RocketGoal" it is also pulled toward that object. A trigger hit notifies any
 * overlook, crow or vent component on the collider and pushes its rigidbody. Explode plays the
 * effects and hands off to Recycle, which hides the rocket and destroys it with its particle
 * systems 2.8 seconds later.
 */
using UnityEngine;
using System.Collections;

public class RocketProjectile : MonoBehaviour {
	public float speed = 3;
	public Transform goalTransform;
	public float rotationSpeed = 3;

	public ParticleSystem explosionParticles;
	public ParticleSystem trailParticles;

	bool exploded = false;
	float lifetime = 6;
	const float HEIGHT_MAX = 16;

	float aliveTimer;

	Vector3 startPosition;

	public System.Action onExplode;

	// Use this for initialization
	void Start () {
		startPosition = transform.position;
		trailParticles.Play();
		GameObject g = GameObject.Find("RocketGoal");
		if(g != null)
			goalTransform = g.transform;
		AudioController.Play("Fireworks Launch");

		gameObject.tag = "interesting";
	}
	
	// Update is called once per frame
	void Update () {
		if (exploded) return;

		// Without a goal object, the goal sits at y = 1000, so goalDist stays large and the pull
		// below never reads goalTransform.
		Vector3 goalPos = new Vector3(0, 1000, 0);
		if(goalTransform != null)
			goalPos = goalTransform.position;
		float goalDist = Vector3.Distance(transform.position, goalPos);


		if(transform.position.y > startPosition.y + HEIGHT_MAX)
			Explode();

		transform.Translate(transform.up * speed * (1 * Time.deltaTime), Space.World);

		// Example: at 60 frames per second the factor is about 0.067, so each frame closes roughly
		// 6.7% of the remaining gap to the goal.
		if (goalDist < 5)
			transform.position = Vector3.Lerp(transform.position, goalTransform.position, 4 * Time.deltaTime);

		aliveTimer += 1 * Time.deltaTime;
		if (aliveTimer >= lifetime) Explode();
	}

	void OnTriggerEnter(Collider c){
		if(!exploded && !c.CompareTag("hole")){

			FireworksOverlook fireworkOverlook = c.GetComponent<FireworksOverlook>();

			FireworksCrowTrigger crowTrigger = c.GetComponent<FireworksCrowTrigger>();

			HQVentTrigger ventTrigger = c.GetComponent<HQVentTrigger>();

			// The overlook only reacts once the camera manager's index is above 1.
			if(fireworkOverlook != null && RM.cameraManager.GetIndex() > 1){
				Debug.Log("Found overlook!");
				fireworkOverlook.OnHit();
			}
			if(crowTrigger != null){
				crowTrigger.OnHit();
			}

			if(ventTrigger != null){
				ventTrigger.OnHit();
			}

			// Only pushes whatever was hit when it has a Rigidbody.
			Rigidbody hitBody = c.GetComponent<Rigidbody>();
			if(hitBody != null){
				hitBody.AddForce(Vector3.up * 2, ForceMode.VelocityChange);
				hitBody.AddTorque(Random.onUnitSphere * 0.2f);
			}

			Explode();
		}
	}

	public void Explode(){
		exploded = true;

		trailParticles.Stop();

		RM.cameraManager.Shake();
		RM.os1RumbleManager.Rumble_RocketExplode();

		// Both particle systems are detached so they stay in the scene while the rocket is hidden;
		// Recycle then destroys them separately.
		explosionParticles.transform.parent = null;
		trailParticles.transform.parent = null;

		explosionParticles.Play();

		CameraFade.StartAlphaFade(Color.white, true, 0.2f);

		AudioController.Play("Fireworks Explode");

		RM.gameUI.SetRaccoonEmotion(OS1GameUI.Emote.Amused);

		StartCoroutine(Recycle());

		FireworksCrowTrigger ft = FindObjectOfType<FireworksCrowTrigger>();
		if(ft) ft.OnFireworkExplode();


		if(onExplode != null){
			onExplode();
		}
	}

	IEnumerator Recycle(){
		GetComponent<Collider>().enabled = false;
		GetComponent<Renderer>().enabled = false;

		yield return new WaitForSeconds(1);
		// The "interesting" tag set in Start lasts one second past the explosion.
		gameObject.tag = "Untagged";

		yield return new WaitForSeconds(1.8f);

		Destroy(trailParticles.gameObject);
		Destroy(explosionParticles.gameObject);
		Destroy(gameObject);
	}
}
