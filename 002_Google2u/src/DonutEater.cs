/*
 * Plays a bite sound and chew particles at random intervals while eating. Eating stops for good
 * when the object has no AIBehavior and its body is no longer kinematic, or when
 * OnAISpottedNewTarget is called. The food object keeps its collider off until then. Stopping
 * frees the food and disables this component, which also ends Update.
 */
using UnityEngine;

/* Tells a bunny to eat, and particles to play.*/
public class DonutEater : MonoBehaviour
{
    public ParticleSystem chewParticles; // Particles spray out while bunny chews
    private float timer;
    public GameObject foodObj;
    private float nextBite = 1f;
    private bool eating = true;
    
    void Start()
    {
        if (chewParticles != null)
        {
            chewParticles.Stop();
        }
        
        SetNextBite();

        if (foodObj != null)
        {
            foodObj.GetComponent<Collider>().enabled = false;
        }
    }
    
    void Update()
    {
        if (eating)
        {
            // After each bite the timer restarts and SetNextBite draws a new interval, so bites
            // come 1 to 4 s apart.
            if (timer < nextBite)
            {
                timer += 1f * Time.deltaTime;
            }
            else
            {
                Bite();
                timer = 0;
                SetNextBite();
            }
        }

        if (eating)
        {
            if (GetComponent<AIBehavior>() == null)
            {
                if (!GetComponent<Rigidbody>().isKinematic)
                {
                    OnStopEating();
                }
            }
            
        }
    }

    void Bite()
    {
        AudioController.Play("Bite");
        if (chewParticles != null)
        {
            chewParticles.Play();
        }
    }

    void SetNextBite()
    {
        nextBite = Random.Range(1f, 4f);
    }

    private void OnStopEating()
    {
        // The eating check makes a second call do nothing.
        if (eating)
        {
            eating = false;
            if (foodObj != null)
            {
                foodObj.GetComponent<Rigidbody>().isKinematic = false;
                foodObj.GetComponent<Collider>().enabled = true;
            }
            if (chewParticles != null)
            {
                chewParticles.Stop();
            }
            this.enabled = false;
        }
    }
    
    public void OnAISpottedNewTarget()
    {
        OnStopEating();
    }
    

}
