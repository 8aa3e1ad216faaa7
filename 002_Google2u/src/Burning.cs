/*
 * Turns its object into a fire that lasts 1.5 seconds. On start it spawns a fire particle child
 * from Resources and sizes it by the FallState shadow scale, so a FallState must be on the same
 * object. When the timer fills, it sends SpawnObject and OnBurned to the object's own components.
 */
using UnityEngine;

public class Burning : MonoBehaviour {
    const float MIN_PARTICLES = 20;
    const float MAX_PARTICLES = 50;
    const float MIN_LIFETIME = 0.4f;
    const float MAX_LIFETIME = 0.8f;
    const float MIN_SIZE = 0.5f;
    const float MAX_SIZE = 1.5f;
    const float MIN_RADIUS = 0.5f;
    const float MAX_RADIUS = 1f;

    const float MIN_SCALE = 0.25f;
    const float MAX_SCALE = 5.0f;

    float lifetime = 1.5f;

    ParticleSystem fireParticles;
    FallState fallState;

    float lifetimer = 0;
    Vector3 startScale;
    Vector3 endScale;

    void Start ()
    {
        fallState = GetComponent<FallState>();

        GameObject fp = Utils.CreateObjectFromResources("Particles/Fire Particles", "Fire Particles", transform);
        fp.transform.localPosition = Vector3.zero;
        fireParticles = fp.GetComponent<ParticleSystem>();
        fireParticles.Play();

        SetParticleIntensity();

        startScale = transform.localScale;
        endScale = startScale;
        endScale *= .9f;
    }

    void Update ()
    {
        lifetimer += 1 * Time.deltaTime;
        // The clamp holds lifetimer at lifetime, so once it is reached OnDie runs again on every
        // later frame while this component stays active.
        lifetimer = Mathf.Clamp(lifetimer, 0, lifetime);

        if (lifetimer >= lifetime)
        {
            OnDie();
        }
    }

    void OnDie()
    {
        gameObject.SendMessage("SpawnObject", SendMessageOptions.DontRequireReceiver);
        gameObject.SendMessage("OnBurned", SendMessageOptions.DontRequireReceiver);
    }

    void SetParticleIntensity ()
    {
        // use shadowsize as a guide for how intense to make the particles
        float s = fallState.shadowScale;
        // The result is clamped to 0..1, so each Lerp below stays between its MIN and MAX
        // constants.
        float f = Mathf.Clamp01(Utils.ScaleFloatToRange(s, MIN_SCALE, MAX_SCALE));

        // For f = 0.5 the emission rate is 35 and the base lifetime is 0.6 before the random
        // addition.
        fireParticles.SetEmissionRate(Mathf.Lerp(MIN_PARTICLES, MAX_PARTICLES, f));
        fireParticles.SetStartLifetime(Mathf.Lerp(MIN_LIFETIME, MAX_LIFETIME, f) + Random.Range(0, .14f));
        fireParticles.SetStartSize(Mathf.Lerp(MIN_SIZE, MAX_SIZE, f) + Random.Range(0, .175f));

        // The fire object's scale runs from 0.5 at f = 0 to 1 at f = 1, so f = 0.5 gives 0.75.
        float scale = Mathf.Lerp(.5f, 1f, f);
        fireParticles.transform.localScale = new Vector3(scale, scale, scale);
    }
}
