/*
 * Breakable container: a hard enough vertical impact, or a direct Break call, hides the crate and
 * releases its contents, spawns flying debris copies and fires particles, sound and an event.
 * Start prepares the contents (hidden, or frozen in place with colliders off) and hides the debris
 * template. Update samples the crate's velocity each frame so Break can hand its horizontal motion
 * to the released contents. ResetBreak clears the broken flag and restores the shadow, but leaves
 * the object inactive and turns off content dispensing.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Sirenix.OdinInspector;

public class Crate : MonoBehaviour
{
    public Transform[] contents;
    /// <summary>
    /// Local positions are recorded only for visible contents; for hidden contents the entries stay
    /// zero.
    /// </summary>
    private Vector3[] contentsPosition;
    public bool preserveContentsPosition;
    public bool keepContentsInOriginalPositionEveryFrameHack;
    public bool hideContentsUntilBreak = true;
    public Transform debris;
    public int numDebrisToSpawn = 6;
    public ParticleSystem breakParticles;
    public bool cleanupParticlesAfterUse = true;
    public int particlesToEmit = 12;
    public bool playParticlesInstead;
    public float breakForce = 10.0f;
    public float contentsExplosionForce = 1.0f;
    public string breakSound = "Wood Break";
    private bool broken = false;
    private Vector3 lastVelocity;
    public UnityEvent invokeOnBreak;
    public bool destroyAfterBreak;
    private bool dispenseContents = true;
    public bool canBreak = true;
    private FallState _f;

    public void SetCanBreak(bool b)
    {
        canBreak = b;
    }
    public void SetDispenseContents(bool d)
    {
        dispenseContents = d;
    }

    void Start()
    {
        contentsPosition = new Vector3[contents.Length];
        if (contents.Length > 0)
        {
            for (int i = 0; i < contents.Length; i++)
            {
                if (hideContentsUntilBreak)
                {
                    contents[i].gameObject.SetActive(false);
                }
                else
                {
                    contents[i].GetComponent<FallState>().Freeze();
                    contents[i].GetComponent<Collider>().enabled = false;
                    // Saved so the every-frame option can pin each item where it was placed.
                    contentsPosition[i] = contents[i].transform.localPosition;
                }
            }
            
        }
        if (debris != null)
        {
            debris.gameObject.SetActive(false);
        }
        _f = GetComponent<FallState>();
    }

    void Update()
    {
        // Sampled every frame because by the time a collision breaks the crate, the body has
        // already reacted to the hit.
        lastVelocity = GetComponent<Rigidbody>().velocity;
        if (keepContentsInOriginalPositionEveryFrameHack)
        {
            for (int i = 0; i < contents.Length; i++)
            {
                contents[i].transform.localPosition = contentsPosition[i];
            }

        }
    }
    void OnCollisionEnter(Collision collision)
    {
        // Only the vertical part of the relative velocity counts, and it must exceed breakForce
        // (10 by default); broken stops a second break from later contacts.
        if (collision.relativeVelocity.y > breakForce && !broken)
        {
            if (canBreak)
            {
                Break();
            }
        }
    }

    public void ResetBreak()
    {
        if (debris != null)
        {
            debris.gameObject.SetActive(false);
        }
        // Clearing this means a later Break releases no contents a second time.
        dispenseContents = false;

        if (breakParticles != null && !cleanupParticlesAfterUse)
        {
            // Particles left in the scene are brought back under the crate at its origin so the
            // next break can reuse them.
            breakParticles.transform.parent = transform;
            breakParticles.transform.localPosition = Vector3.zero;
            breakParticles.transform.rotation = Quaternion.Euler(new Vector3(-90, 0, 0));
            breakParticles.Stop();
        }

        broken = false;
        FallState f = GetComponent<FallState>();
        if (f != null && f.GetFakeShadow() != null)
        {
            f.GetFakeShadow().SetShadow(true);
        }
        GetComponent<Rigidbody>().velocity = Vector3.zero;
    }

    [Button(ButtonSizes.Small)]
    [DisableInEditorMode]
    public void Break()
    {
        if (debris != null)
        {
            // The template is shown so its copies spawn active, then it is hidden again after
            // spawning.
            debris.gameObject.SetActive(true);
        }
        if (breakSound != string.Empty)
        {
            AudioController.Play(breakSound);
        }
        if (dispenseContents && contents.Length > 0)
        {
            
            foreach (var content in contents)
            {
                content.gameObject.SetActive(true);
                if (preserveContentsPosition)
                {
                } 
                else
                {
                    // Up to 50 tries at a random point within half the collider's bounds diagonal,
                    // keeping the first above y = 0; a 1x1x1 crate gives a radius of about 0.87.
                    // If no try lands above 0, the last one is kept.
                    for (int o = 0; o < 50; o++)
                    {
                        content.position = transform.position + Random.insideUnitSphere * GetComponent<Collider>().bounds.size.magnitude / 2.0f;
                        if (content.position.y > 0)
                        {
                            break;
                        }
                    }
                }
                content.GetComponent<FallState>().Unfreeze();
                content.GetComponent<Collider>().enabled = true;
                content.GetComponent<Rigidbody>().isKinematic = false;
                // Keeps the crate's last horizontal velocity and adds an upward 3, then pushes
                // each item outward from the crate centre in proportion to its distance and spins
                // it.
                content.GetComponent<Rigidbody>().velocity = new Vector3(lastVelocity.x, 3, lastVelocity.z);
                content.GetComponent<Rigidbody>().AddForce((content.position - transform.position) * contentsExplosionForce, ForceMode.Impulse);
                content.GetComponent<Rigidbody>().AddTorque(Random.onUnitSphere * Random.Range(0f, 2f), ForceMode.Impulse);
                content.parent = null;
            }
        }
        if (numDebrisToSpawn > 0 && debris != null)
        {
            for (int i = 0; i < numDebrisToSpawn; i++)
            {
                // Copies inherit the template's parent and scale so they match the hidden
                // original.
                GameObject newDebris = Instantiate(debris.gameObject, transform.position, Random.rotation);
                Transform newDebrisTransform = newDebris.transform;
                if (debris.parent != null)
                {
                    newDebrisTransform.parent = debris.parent;
                }
                newDebrisTransform.localScale = debris.localScale;
                for (int o = 0; o < 50; o++)
                {
                    newDebrisTransform.position = transform.position + Random.insideUnitSphere * GetComponent<Collider>().bounds.size.magnitude / 2.0f;
                    if (newDebrisTransform.position.y > 0)
                    {
                        break;
                    }
                }
                Vector3 dir = Random.onUnitSphere * 3f;
                // Forcing y to be non-negative keeps every debris impulse (length 3) in the upper
                // half.
                dir.y = Mathf.Abs(dir.y);
                newDebrisTransform.GetComponent<Rigidbody>().AddForce(dir, ForceMode.Impulse);
                // Integer arguments pick the int overload, so the scale is a whole number from
                // -200 to 199.
                newDebrisTransform.GetComponent<Rigidbody>().AddTorque(Random.onUnitSphere * Random.Range(-200, 200));
            }
        }
        if (debris != null)
        {
            debris.gameObject.SetActive(false);
        }
        if (breakParticles != null)
        {
            breakParticles.transform.position = transform.position;
            breakParticles.transform.rotation = Quaternion.Euler(new Vector3(-90, 0, 0));
            // Unparented so the effect is not hidden when the crate is deactivated below.
            breakParticles.transform.parent = null;
            if (cleanupParticlesAfterUse)
            {
                CleanupAfterSpawn cleanup = breakParticles.gameObject.AddComponent<CleanupAfterSpawn>();
                cleanup.SelfDestruct(2.0f);                
            }
            // Either plays the system once with looping off, or emits a burst of particlesToEmit.
            if (playParticlesInstead)
            {
                ParticleSystem.MainModule pm = breakParticles.main;
                pm.loop = false;
                breakParticles.Play();
            }
            else
            {
                breakParticles.Emit(particlesToEmit);
            }
            
        }
        broken = true;
        if (invokeOnBreak != null)
        {
            invokeOnBreak.SafeInvoke();
        }
        if (_f != null && _f.GetFakeShadow() != null)
        {
            _f.GetFakeShadow().SetShadow(false);
        }
        // The crate hides itself; it is only destroyed when destroyAfterBreak is set.
        gameObject.SetActive(false);

        if (destroyAfterBreak)
        {
            Destroy(gameObject);
        }
    }

    void OnDrawGizmosSelected()
    {
        if (contents != null && contents.Length > 0)
        {
            Gizmos.DrawLine(transform.position, contents[0].position);
        }
    }
}
