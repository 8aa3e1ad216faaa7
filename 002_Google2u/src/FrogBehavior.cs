/*
 * Drives a frog that, once it is airborne and off cooldown, grabs the nearest object carrying one
 * of its liked tags by tongue through a coroutine. FixedUpdate runs the search, and Update turns
 * the frog, runs the croak timer and draws the tongue line. The Attach coroutine links the two
 * bodies with a spring, freezes and shakes the frog briefly, then holds until a timeout, an eat
 * message or the bodies separating. Detach removes the spring and restarts the cooldown.
 * _isAttached, _otherBody, cooldown and _detachTrigger are shared between these paths, and OnEat
 * only raises the trigger that the coroutine polls.
 */
using UnityEngine;
using System.Collections;

public class FrogBehavior : MonoBehaviour {

    public Transform frog;
    public float maxDistance;
    public Transform tongueTip;
    public Transform tongueSource;
    public GameObject tongueTipGraphic;
    public LineRenderer tongueRenderer;
    public GameObject tongueHolder;
    /// <summary>
    /// True from the start of Attach until Detach; it blocks new grabs and pauses the croak timer.
    /// </summary>
    bool _isAttached = false;
    public float cooldownTime;
    /// <summary>
    /// Seconds left before the next grab; Detach sets it to cooldownTime and a launch sets it to
    /// cooldownTimeAfterLaunch.
    /// </summary>
    float cooldown;
    /// <summary>
    /// Height from the previous physics step, used to detect the step where the frog rises past
    /// 0.1.
    /// </summary>
    float _lastFrogYPosition;

    public float cooldownTimeAfterLaunch = 0.25f;

    public string[] likesTags;
    private FixedJoint joint;
    public ParticleSystem croakParticles;
    float _croakTimer;

    public bool stuckTillEat = true;

    public PhysicMaterial attachedPhysicMaterial;
    public PhysicMaterial detachedPhysicMaterial;
    Collider _collider;

    BunnyAnimator _animator;

    public float tongueSnapFreezeTime = 0.7f;	

    public Vector2 croakTime = new Vector2(2f, 6f);

    public bool croakWhenFrozen = true;

    public float _attachShakeAmount;
    public float _attachShakeSpeed;

    AIBehavior _ai;

    FallState _fallState;

    public float lookAtSpeed = 2f;

    Transform _otherBody;

    public float springVal = 10f;
    public float springDamp = 2f;

    public ParticleSystem frogSpitParticles;
    public ParticleSystem tongueAttachParticles;
    
    /// <summary>
    /// Raised by OnEat and read by the Attach coroutine, which does the actual detach.
    /// </summary>
    bool _detachTrigger = false;
    Coroutine _attachRoutine;

    void Start()
    {
        _ai = GetComponent<AIBehavior>();

        _animator = GetComponent<BunnyAnimator>();

        _collider = GetComponent<Collider>();

        _fallState = GetComponent<FallState>();

        // With stuckTillEat a FixedJoint pins the frog from the start, and the first grab destroys
        // it.
        if(stuckTillEat)
        {
            joint = gameObject.AddComponent<FixedJoint>();
        }

        // Unparented so the attach particles stay where the tongue hit rather than following the
        // frog.
        tongueAttachParticles.transform.SetParent(null);

        SetNextCroak();
    }

    void FixedUpdate() {
        CheckFrogTongue();
    }

    void SetNextCroak()
    {
        // The next croak delay falls between croakTime.x and croakTime.y, so 2 to 6 seconds with
        // the defaults.
        _croakTimer = RandomFromDistribution.RandomRangeLinear (croakTime.x, croakTime.y, 1f);
    }

    public void Croak()
    { 
        if(transform.position.y > 0.0f)
        {
            // A frozen frog, meaning one with a kinematic rigidbody, croaks only when
            // croakWhenFrozen is set.
            if (croakWhenFrozen || !_fallState.GetRigidbody().isKinematic)
            {
                croakParticles.Play();
                AudioController.Play("Frog Croak");
            }
        }
    }

    void Update() {

        // While attached, the frog slerps toward the held body and the tongue tip is pinned to it,
        // and the croak timer does not run.
        if(_isAttached && _otherBody != null)
        {
            Quaternion targetRotation = Quaternion.LookRotation(_otherBody.position - frog.position);

            frog.rotation = Quaternion.Slerp(frog.rotation, targetRotation, lookAtSpeed * Time.deltaTime);

            tongueTip.position = _otherBody.position;
        }
        else
        {
            if (_croakTimer <= 0.0f)
            {
                Croak();
                SetNextCroak();
            }
            else
            {
                _croakTimer -= 1f * Time.deltaTime;
            }
        }

        // The line endpoints are refreshed even when detached; Detach moves the tip onto the
        // source, so the line then has zero length.
        SetTongue(_isAttached);

        tongueRenderer.SetPosition(0, tongueSource.position);
        tongueRenderer.SetPosition(1, tongueTip.position);
    }

    void CheckFrogTongue() {
        // Rising past 0.1 counts as a launch and starts a short cooldown, so the frog cannot grab
        // on the very step it leaves the ground.
        if (_lastFrogYPosition <= 0.1 && transform.GetPositionY() > 0.1) {
            cooldown = cooldownTimeAfterLaunch;
        }
        // Grabbing is allowed only once the cooldown has run out.
        if (cooldown <= 0f) {
            if (!_isAttached) {

                // Grabs are only tried while the frog is between heights 0.1 and 100.
                if(frog.position.y > 0.1f)
                {
                    if (frog.position.y < 100f) {
                        Transform nearestObj = null;
                        // Tags are tried in order, and the first tag whose closest object passes
                        // every check wins through the break.
                        for (int i = 0; i < likesTags.Length; i++) {
                            nearestObj = Utils.FindClosestTransformWithTag(transform, likesTags[i]);
                            if (nearestObj != null) {
                                if (Vector3.Distance(transform.position, nearestObj.position) < maxDistance) {

                                    // The target must be above 0 and either higher than 2.5 or
                                    // rising slower than 0.6; only in that second case is a
                                    // Rigidbody read, so low targets need one.
                                    if(nearestObj.position.y > 0.0f && (nearestObj.position.y > 2.5f || nearestObj.GetComponent<Rigidbody>().velocity.y < 0.6f))
                                    {
                                        Behaviors.TestLineOfSight(transform, nearestObj, new LayerMask());
                                        float attachTime = 1.5f;
                                        // A raccoon disables this frog's AI and is held for 3
                                        // seconds instead of 1.5.
                                        if(likesTags[i] == "raccoon")
                                        {
                                            _ai.enabled = false;
                                            attachTime = 3f;
                                        }

                                        // Removes the stuck-till-eat joint so the frog can move
                                        // with its catch.
                                        if(joint)
                                        {
                                            Destroy(joint);
                                        }

                                        // do attach
                                        _attachRoutine = StartCoroutine(Attach(nearestObj, attachTime));
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }

                
            }
        }
        else {
            // Time.deltaTime inside FixedUpdate returns the fixed step, so the cooldown still
            // counts in seconds.
            cooldown -= 1f * Time.deltaTime;
        }

        _lastFrogYPosition = transform.GetPositionY();
    }

    void OnDrawGizmosSelected() {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, maxDistance);
    }

    void AttachTest()
    {
        
    }

    /// <summary>
    /// Stops any running Attach, drops the spring, collapses the tongue, clears the target and
    /// starts the normal cooldown.
    /// </summary>
    void Detach()
    {
        if(_attachRoutine != null)
        {
            StopCoroutine(_attachRoutine);
        }
        
        Destroy(gameObject.GetComponent<SpringJoint>());
        tongueTip.localPosition = tongueSource.localPosition;
        _isAttached = false;
        _otherBody = null;
        cooldown = cooldownTime;

        _collider.material = detachedPhysicMaterial;

        _detachTrigger = false;
    }

    /// <summary>
    /// Does nothing unless attached; the detach follows when Attach next checks the trigger.
    /// </summary>
    public void OnEat()
    {
        if(_isAttached)
        {
            _detachTrigger = true;
        }
    }

    void SetTongue(bool attached)
    {
        tongueHolder.SetActive(attached);

        tongueTipGraphic.SetActive(attached);
    }

    /// <summary>
    /// Attaches the tongue to the given transform and holds it for the given time
    /// </summary>
    /// <param name="other">The transform to attach to</param>
    /// <param name="attachTime">How long to stay attached after the freeze</param>
    IEnumerator Attach(Transform other, float attachTime)
    {
        _detachTrigger = false;

        _animator.enabled = false;

        frogSpitParticles.Play();

        AudioController.Play("Frog Croak");
        AudioController.Play("Frog Tongue");

        // DontRequireReceiver lets targets without this handler be grabbed without an error.
        other.SendMessage("OnFrogStartAttach", transform, SendMessageOptions.DontRequireReceiver);

        cooldown = 0.0f;

        _isAttached = true;

        SetTongue(_isAttached);

        _otherBody = other;

        tongueTip.position = other.position;

        Vector3 origPosition = other.position;
        other.position = frog.position;

        SpringJoint spring = gameObject.AddComponent<SpringJoint>();
        spring.connectedBody = other.GetComponent<Rigidbody>();

        spring.enableCollision = true;
        
        spring.spring = springVal;
        spring.damper = springDamp;
        // With a range of 0 to 0.05 the spring pulls the restored target back toward the frog.
        spring.minDistance = 0.0f;
        spring.maxDistance = 0.05f;	

        _collider.material = attachedPhysicMaterial;
        
        other.position = origPosition;

        // The grabbed object must have a FallState, because it is used without a null check.
        FallState otherFallState = other.gameObject.GetComponent<FallState>();

        otherFallState.StopFlying();
        otherFallState.UnPin();

        Quaternion targetRotation = Quaternion.LookRotation(_otherBody.position - frog.position);

        frog.rotation = targetRotation;
        
        // A FixedJoint with no connected body fixes its object to the world, so both bodies freeze
        // during the snap.
        gameObject.AddComponent<FixedJoint>();
        _otherBody.gameObject.AddComponent<FixedJoint>();

        tongueAttachParticles.transform.position = other.position;
        tongueTipGraphic.SetActive(true);
        TorvaBexEasing.EaseLocalScaleFrom(tongueTipGraphic.transform, Vector3.zero, 0.4f, TorvaBexEasing.EaseType.EaseOutElastic, null);
        // Waits one frame before playing the attach particles at their new position.
        yield return 0;

        tongueAttachParticles.Play();

        Vector3 startPos = transform.position;

        float timer = 0.0f;

        // During the freeze the frog shakes around its start point; the amplitude grows with its
        // scale and eases from full to zero over tongueSnapFreezeTime, 0.7 s by default.
        while (timer <= tongueSnapFreezeTime)
        {
            transform.position = Utils.GetShakeOffsetPosition(startPos, _attachShakeAmount * transform.localScale.magnitude, _attachShakeSpeed, TorvaBexEasing.EaseOutExpo(1f, 0f, timer / tongueSnapFreezeTime));
            timer += 1f * Time.deltaTime;
            yield return 0f;
        }

        if(other != null)
        {
            other.SendMessage("OnFrogUnfreezeAttach", transform, SendMessageOptions.DontRequireReceiver);
        }

        // Removes every FixedJoint on the frog, but only one on the target.
        FixedJoint[] _fixedJoints = GetComponents<FixedJoint>();
        
        for (int i = 0; i < _fixedJoints.Length; i++)
        {
            Debug.Log("Destroying:  " + _fixedJoints[i].name);

            Destroy(_fixedJoints[i]);
        }

        if (_otherBody != null)
        {
            Destroy(_otherBody.gameObject.GetComponent<FixedJoint>());
        }

        _animator.enabled = true;
        
        // The hold lasts up to attachTime and ends early on an eat trigger or a destroyed target;
        // a gap over 10 units detaches at once.
        if(!_detachTrigger)
        {
            timer = 0.0f;
            while (timer <= attachTime && !_detachTrigger)
            {
                if(_otherBody == null)
                {
                    break;
                }

                if(Vector3.Distance(transform.position, _otherBody.position) > 10.0f)
                {
                    Debug.Log("Other body broken");
                    Detach();
                    _ai.enabled = true;
                    yield break;
                }

                timer += 1f * Time.deltaTime;

                yield return 0;
            }
        }

        // The AI is re-enabled after every grab, not only after a raccoon.
        _ai.enabled = true;

        _detachTrigger = false;
        
        Detach();
    }
}
