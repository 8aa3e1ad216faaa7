/*
 * Spawns water where a balloon bursts. A balloon can burst only after a short arming delay, and
 * only on a hard enough hit against ground, a hole or the Catcher. Bursting plays a sound, creates
 * a water object at floor height, moves a shared splash particle system to the spot and destroys
 * the balloon.
 */
using System.Collections;
using UnityEngine;

public class WaterBalloon : MonoBehaviour
{
    public GameObject waterPrefab;
    private bool _canBreak;
    /// <summary>
    /// Arming delay, which keeps a freshly launched balloon from bursting on contacts right after
    /// it spawns.
    /// </summary>
    private const float DELAY_BEFORE_CAN_BREAK = 1.25f;
    public float breakForce = 2f;

    private void Start()
    {
        _canBreak = false;
        StartCoroutine(SetupRoutine());
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (!_canBreak) return;
        if (collision.collider.gameObject.layer == LayerMask.NameToLayer("Ground") || collision.collider.gameObject.layer == LayerMask.NameToLayer("Hole") || collision.collider.name.Equals("Catcher"))
        {
            // The squared impulse magnitude is compared directly, so breakForce 2 corresponds to
            // an impulse of about 1.41.
            float impactHardness = collision.impulse.sqrMagnitude;
            if (impactHardness > breakForce)
            {
                BreakBalloon();
            }
        }
    }

    public void BreakBalloon()
    {
        if (debugDontBreak)
        {
            return;
        }
        AudioController.Play("Water Balloon Pop");
        GameObject newWater = Instantiate(waterPrefab);
        newWater.transform.position = transform.position;
        // The water object keeps the balloon's x and z but is placed at y 0.
        newWater.transform.SetPositionY(0);

        //Do splash particles
        if (!RM.waterSplashParticles)
        {
            // The shared splash system is looked up by name only the first time, then cached on RM
            // for later balloons.
            RM.waterSplashParticles = GameObject.Find("Water Splash Particles").GetComponent<ParticleSystem>();
        }
        RM.waterSplashParticles.transform.position = transform.position;
        RM.waterSplashParticles.Play();

        Destroy(gameObject);
    }

    IEnumerator SetupRoutine()
    {
        yield return new WaitForSeconds(DELAY_BEFORE_CAN_BREAK);
        _canBreak = true;
    }
    [Header("Debug")]
    public bool debugDontBreak;
}
