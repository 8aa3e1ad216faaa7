/*
 * Switches a chicken into a flapping glide while it falls within a height band. Each frame, Update
 * counts the chicken as flying when its y lies strictly between flyHeightBounds.x and
 * flyHeightBounds.y, it is moving downward, and its rigidbody is not kinematic. SetFlying changes
 * the drag every frame, but it starts or stops the feathers, the looping sound, the wing scale
 * ease and the collider material only when the state flips. While flying, random horizontal torque
 * kicks arrive at random intervals.
 */
using UnityEngine;

public class ChickenBehavior : MonoBehaviour
{
    public GameObject wingHolder;
    private Vector3 _wingStartScale;
    private Animation _wingAnimation;
    private Rigidbody _rigidbody;
    public ParticleSystem featherParticles;
    public Vector2 flyHeightBounds;
    private float _startDrag;
    public PhysicMaterial flyingPhysicMat;
    public float _flapSpeed = 5;
    public float _flyDrag = 10;

    private float _torqueTimer;
    private float _nextTorque;

    public Vector2 torqueTimingRange;
    public Vector2 torqueIntensityRange;

    /// <summary>
    /// Flying state from the previous frame; SetFlying compares against it to detect take-off and
    /// landing.
    /// </summary>
    private bool _isFlying;
	
	// Use this for initialization
	void Start () {
        _wingAnimation = wingHolder.GetComponent<Animation>();
        _rigidbody = GetComponent<Rigidbody>();
        _startDrag = _rigidbody.drag;
        featherParticles.Stop();
        _wingStartScale = wingHolder.transform.localScale;
        // Wings are shrunk to nothing at start and eased back to their saved scale only when
        // flight begins.
        wingHolder.transform.localScale = Vector3.zero;
    }
	
	// Update is called once per frame
	void Update () {
        bool fly = false;
        if (transform.position.y > flyHeightBounds.x)
        {
            if (transform.position.y < flyHeightBounds.y)
            {
                if (_rigidbody.velocity.y < 0)
                    fly = true;
            }
        }
        if (_rigidbody.isKinematic)
            fly = false;


        SetFlying(fly);

        if (_isFlying)
        {
            // _nextTorque starts at 0, so the first kick comes on the first flying frame; the
            // timer is not reset on landing.
            _torqueTimer += 1 * Time.deltaTime;
            if (_torqueTimer > _nextTorque)
            {
                TorqueBump();
            }
        }


    }

    void TorqueBump()
    {
        Vector3 torqueForce = Random.onUnitSphere * torqueIntensityRange.Random();
        // Zeroing y leaves torque about horizontal axes only, so the chicken tips and rolls but
        // does not yaw. VelocityChange ignores mass.
        torqueForce.y = 0;
        _rigidbody.AddTorque(torqueForce,ForceMode.VelocityChange);
        _nextTorque = torqueTimingRange.Random();
        _torqueTimer = 0;
    }

    void SetFlying(bool fly)
    {
        

        if (featherParticles.isPlaying && !fly)
        {
            featherParticles.Stop();
        }else if(!featherParticles.isPlaying && fly)
        {
            featherParticles.Play();
        }

        // Set every frame; _flyDrag slows the fall while flying, and _startDrag is the rigidbody's
        // drag captured at Start.
        _rigidbody.drag = fly ? _flyDrag : _startDrag;
        _wingAnimation["BirdFlap"].speed = _flapSpeed;


        // Only the transitions change the sound, wings and material, so the loop and the ease
        // start once per flight.
        if (_isFlying && !fly)
        {
            AudioController.Stop("sfx_chicken_fly_loop");
            SetWings(false);
            GetComponent<Collider>().material = null;
        }
        else if (!_isFlying && fly)
        {
            AudioController.Play("sfx_chicken_fly_loop");
            SetWings(true);
            GetComponent<Collider>().material = flyingPhysicMat;
        }




        // Updated last so the transition checks above compare against the previous frame's state.
        _isFlying = fly;

    }

    void SetWings(bool fly)
    {
        if (fly)
        {
            wingHolder.transform.EaseLocalScaleTo(_wingStartScale, 0.5f, TorvaBexEasing.EaseType.EaseOutExpo);
        }else
        {
            wingHolder.transform.EaseLocalScaleTo(Vector3.zero, 0.5f, TorvaBexEasing.EaseType.EaseOutExpo);
        }
            

    }

}
