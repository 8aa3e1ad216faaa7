/*
 * A water volume that shrinks as it is drained and removes itself once its x scale reaches zero or
 * below. Drain lowers targetScale, and Update eases x and z toward it with iTween every frame.
 * When the target falls below the hole's current scale, it jumps to -0.1 so the volume shrinks
 * past zero. On removal, it pops out the hidden item if there is one and plays the shared splash
 * particles at ground level.
 */
using UnityEngine;

public class WaterVolume : MonoBehaviour
{
    public GameObject itemToSpawn;

    float startScale;
    float targetScale;

    public bool dontScaleDown;

    float launchForce = 4f;
    float scaleTime = 1.5f;

    public bool fillHole = true;

    /// <summary>
    /// Unity calls Reset in the editor when the component is added or reset, so new volumes get the
    /// water tag.
    /// </summary>
    private void Reset()
    {
        gameObject.tag = "water";
    }

    void Start()
    {
        // Only x is read, so the volume is treated as evenly scaled in x and z.
        startScale = transform.localScale.x;
        targetScale = startScale;

        if (itemToSpawn != null)
        {
            // The item stays hidden until the water is gone.
            itemToSpawn.SetActive(false);
        }

        // Any volume that finds RM without splash particles looks them up by object name and
        // caches them on RM for the rest.
        if (!RM.waterSplashParticles)
        {
            RM.waterSplashParticles = GameObject.Find("Water Splash Particles").GetComponent<ParticleSystem>();
        }
    }

    void Update()
    {
        if(transform.localScale.x > 0)
        {
            // Called every frame while the scale is positive. Once the scale passes zero, the else
            // branch runs on a later frame and removes the volume.
            iTween.ScaleUpdate(gameObject, iTween.Hash("x", targetScale, "z", targetScale, "time", scaleTime, "delay", 0.3f));
        }
        else
        {
            if (itemToSpawn != null)
            {
                SpawnObject();
            }

            if (RM.waterSplashParticles)
            {
                RM.waterSplashParticles.transform.position = transform.position;
                // The splash takes the volume's x and z but sits at y 0.
                RM.waterSplashParticles.transform.SetPositionY(0);
                RM.waterSplashParticles.Play();
            }
            else
            {
                Debug.LogWarning("Remmeber to add water splash particle");
            }

            Destroy(gameObject);
        }
    }

    public void SpawnObject()
    {
        AudioController.Play("Pop");

        itemToSpawn.SetActive(true);
        Debug.Log("Spawn object");

        itemToSpawn.transform.position = transform.position;
        itemToSpawn.transform.SetPositionY(0.5f);
        // A random rotation's Euler angles give a random spin, and an impulse of 4 upward launches
        // the item from y 0.5.
        itemToSpawn.GetComponent<Rigidbody>().AddTorque(Random.rotation.eulerAngles);
        itemToSpawn.GetComponent<Rigidbody>().AddForce(Vector3.up * launchForce, ForceMode.Impulse);

    }

    /// <summary>
    /// Example: with targetScale 1 and a hole scale of 0.6, Drain(0.5) gives 0.5, which is below
    /// 0.6, so the target becomes -0.1 and the volume shrinks away. With dontScaleDown set,
    /// draining does nothing, not even the sound.
    /// </summary>
    public void Drain(float amount)
    {
        if (!dontScaleDown)
        {
            AudioController.Play("Water Drain");
            targetScale -= amount;
            if (targetScale < RM.holeScale.GetScale())
            {
                targetScale = -0.1f;
            }
        }
    }
}
