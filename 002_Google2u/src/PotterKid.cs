/*
 * Makes a character bark when RM.holePos comes within range of one of its bark spots, unless
 * RM.holeScale reports hidden. A bark plays optional particles, sound and animation and fires
 * barkEvent. It then blocks further barks for barkMinTime plus a random extra of up to 0.33 s.
 */
using UnityEngine;
using UnityEngine.Events;

public class PotterKid : MonoBehaviour
{
    public ParticleSystem barkParticles;
    private Animation _anim;

    public PotterKidBarkSpot[] barkSpots;
    /// <summary>
    /// The trigger radius of each spot is this value times the spot's size. For example, size 2
    /// gives 2 units.
    /// </summary>
    float _barkSpotThreshold = 1f;
    float _barkTimer;
    public float barkMinTime = 1.66f;
    Vector2 barkTime = new Vector2(0, 0.33f);
    bool _canBark = true;
    public string barkSFX = "Dog Bark";

    public bool useAnimation = true;

    public bool startDisabled;

    public UnityEvent barkEvent;

    void Start()
    {
        if (barkParticles != null)
        {
            barkParticles.SetLoop(false);
        }
        _anim = GetComponent<Animation>();

        if (startDisabled)
        {
            // Once it is deactivated, Update stops, so no bark checks run until something
            // reactivates the object.
            gameObject.SetActive(false);
        }
    }

    void Update()
    {
        _barkTimer -= 1 * Time.deltaTime;

        if (!_canBark && _barkTimer <= 0)
        {
            _canBark = true;
        }

        UpdateCheckBarkSpots();
    }

    void UpdateCheckBarkSpots()
    {
        if (RM.holeScale.GetIsHidden())
        {
            return;
        }
        for (int i = 0; i < barkSpots.Length; i++)
        {
            // A reusable spot matches on every frame the hole is inside it, so only the cooldown
            // keeps it from barking each frame.
            if (Vector3.Distance(RM.holePos, barkSpots[i].worldPosition) < _barkSpotThreshold * barkSpots[i].size && !barkSpots[i].used)
            {
                if (_canBark)
                {
                    OnBark();
                }
                // OnUse runs even during the cooldown, so a once-only spot reached then is used up
                // without a bark.
                barkSpots[i].OnUse();
            }
        }
    }

    public void OnBark()
    {
        if (barkParticles != null)
        {
            barkParticles.Play();
        }
        if (barkSFX != string.Empty)
        {
            AudioController.Play(barkSFX);
        }

        if (useAnimation)
        {
            // OnBark is public and may be called before Start, so the Animation is fetched here if
            // it is still missing.
            if (_anim == null)
                _anim = GetComponent<Animation>();

            _anim.Play("PotterKidBark");
        }

        barkEvent.SafeInvoke();

        _canBark = false;
        // Example: 1.66 + a random 0.2 gives a 1.86 s cooldown, counted down in Update.
        _barkTimer = barkMinTime + Random.Range(barkTime.x, barkTime.y);
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.grey;
        if (barkSpots.Length <= 0)
        {
            return;
        }

        if (barkSpots.Length > 0)
        {
            for (int s = 0; s < barkSpots.Length; s++)
            {
                Utils.DrawCircle(barkSpots[s].worldPosition, _barkSpotThreshold * barkSpots[s].size);
            }
        }
    }
}
