/*
 * Runs a one-shot scene: when the dog enters this trigger while its child "Particle Rabies"
 * particle system is playing, the dog is hidden, the house is bumped repeatedly, and then the dog
 * and a star are placed at the window. Timed calls chain the steps, and BustOut destroys this
 * object at the end, so the sequence runs once.
 */
using UnityEngine;

public class RabidDogTrigger : MonoBehaviour {
    public Transform dog;
    public Transform house;
    public Transform window;
    public Transform star;
	public ParticleSystem glassParticles;

    bool houseHasBeenRavaged = false;

	// Use this for initialization
	void Start () {
        if (star == null)
        {
            Debug.Log("WARNING: house needs to have a star associated with it!");
        }
	}
	
	void OnTriggerEnter (Collider other) {
        if (other.transform == dog)
        {
            if (other.transform.Find("Particle Rabies"))
            {
                if (!houseHasBeenRavaged)
                {
                    ParticleSystem part = other.transform.Find("Particle Rabies").GetComponent<ParticleSystem>();
                    if (part.isPlaying)
                    {
                        StartRavagingHouse();
                    }
                }
            }
        }
	}

    void StartRavagingHouse()
    {
        // Moves the dog far out of view while it is inside the house; BustOut puts it back at the
        // window.
        dog.transform.position = new Vector3(-100f, -1000f, 0f);
        // With the first bump at 0.2 s and a 2 s period, bumps land at 0.2 s and 2.2 s before
        // BustOut cancels them at 4 s.
        InvokeRepeating("BumpHouse", 0.2f, 2f);
        Invoke("BustOut", 4.0f);
        houseHasBeenRavaged = true;
    }

    void BumpHouse()
    {
        house.GetComponent<Rigidbody>().AddForce(new Vector3(0f, 800f, 0f));
        house.GetComponent<Rigidbody>().AddTorque(new Vector3(Random.Range(-90, 90), Random.Range(-90, 90), Random.Range(-90, 90)));
    }

    void BustOut()
    {
        CancelInvoke("BumpHouse");
        // Velocity is cleared so the dog does not carry motion from its far-off spot through the
        // window.
        dog.GetComponent<Rigidbody>().velocity = new Vector3(0f, 0f, 0f);
        dog.position = window.position;
        LaunchStar();
		glassParticles.Play();
        dog.GetComponent<Chase>().ResumeNormalActivity();
        Destroy();
    }

    void LaunchStar()
    {
        // LaunchStar needs star to be assigned, which is what the warning in Start is about.
        star.GetComponent<Rigidbody>().velocity = new Vector3(0f, 0f, 0f);
        star.position = window.position;
        print("spawning star");
    }

    void Destroy()
    {
        Object.Destroy(gameObject);
    }
}
