/*
 * Drives a physics-based hovering quadcopter. Each frame, Update moves poweredAmount toward
 * isPowered and uses it to spin and fade the fan blades and to drive the dust and ground
 * particles. Once power passes 0.99, FixedUpdate applies spring forces and torques that pull the
 * Rigidbody toward currentTarget's horizontal position, height and facing. Other code moves the
 * quadcopter by changing currentTarget, either directly or through Travel, which teleports,
 * animates or hands off to flight around FallState Freeze/Unfreeze calls. Trigger contacts,
 * OnBreak and StunRoutine lead into BreakRoutine, which runs once, detaches and explodes pieces
 * and releases whatever is jointed to heldObject.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using static TorvaBexEasing;

public class QuadcopterBehavior : MonoBehaviour
{
    public Renderer[] fanbladeRenderer;
    /// <summary>
    /// Per-renderer material instances taken once in Start; SetFanbladeAlpha writes _Alpha into
    /// these every frame.
    /// </summary>
    Material[] fanbladeMaterial;
    public Transform[] fanbladeTransforms;

    public Transform tail, arm;
    public Transform heldObject;

    public bool useAlternativeBrokenPieces;
    [ShowIf("useAlternativeBrokenPieces", true)]
    public List<Transform> brokenPieces;
    [ShowIf("useAlternativeBrokenPieces", true)]
    public List<Transform> originalPieces;

    /// <summary>
    /// isPowered is the requested state; poweredAmount follows it at one unit per second in
    /// UpdatePower, so hover control starts about a second after switching on.
    /// </summary>
    public bool isPowered;
    [Range(0, 1)]
    public float poweredAmount;

    [Header("Movement")]
    public MovementType moveType;
    /// <summary>
    /// Both values steer the same way in HoverUpdate; Direct also lets UpdateDirectControlTarget
    /// move the target and makes Setup turn on the controller UI.
    /// </summary>
    public enum MovementType
    {
        Targeted, Direct
    }
    /// <summary>
    /// How Travel moves the quadcopter: Teleport sets the pose at once, Animate moves it over time,
    /// Fly hands the destination to the hover controller.
    /// </summary>
    public enum TravelType { Teleport, Animate, Fly }

    /// <summary>
    /// hoverHeight is the world height held when there is no currentTarget.
    /// </summary>
    public float hoverHeight = 4f;
    public float hoverSpring = 100;
    public float hoverDamp = 10;
    public float hoverMaxForce = 10;
    /// <summary>
    /// movementSpeed turns distance into a desired speed capped at movementSpeedMax, and
    /// movementSpeedGain turns the speed error into a force capped at movementSpeedMaxForce; the
    /// same four values also shape the turning torque.
    /// </summary>
    public float movementSpeed = 5;
    public float movementSpeedMax = 10;
    public float movementSpeedMaxForce = 40;
    public float movementSpeedGain = 5;
    public float lookForce = 1f;
    public float directMovementSpeed = 0.05f;
    public float fanbladeRotationSpeed = 10;

    public float explodeForce = 5;
    private Rigidbody _r;
    private FallState _f;

    public bool canBeDestroyedByPolaroid = true;

    /// <summary>
    /// The transform the hover controller steers toward; other scripts swap it to move the
    /// quadcopter, Travel calls Copy on it, and Fly replaces it.
    /// </summary>
    public Transform currentTarget;

    [Header("Graphics")]
    public AnimationCurve fanbladeRotationCurve;
    public AnimationCurve fanbladeRendererCurve;
    public ParticleSystem groundParticleSystem;
    public ParticleSystemRenderer groundParticleSystemRenerer;
    public ParticleSystem dustParticleSystem;
    private Color groundParticleStartColor, groundParticleInvisibleColor;
    private Material groundParticleMat;
    public ParticleSystem[] breakParticles;
    public ParticleSystem honkParticles;

    const string SFX_HONK = "Quadcopter Honk";

    public UnityEvent onBreakEvent;

    /// <summary>
    /// Set only in BreakRoutine and never cleared, so the break sequence starts at most once.
    /// </summary>
    private bool isBroken;

    /// <summary>
    /// Handle of the running Animate travel, kept so StopAllTravel can cancel it.
    /// </summary>
    private Coroutine _travelAnimateRoutine;

    private void Start()
    {
        fanbladeMaterial = new Material[fanbladeRenderer.Length];
        for (int i = 0; i < fanbladeRenderer.Length; i++)
        {
            fanbladeMaterial[i] = fanbladeRenderer[i].material;
        }
        RandomizeFanbladeRotation();
        groundParticleMat = groundParticleSystemRenerer.material;
        groundParticleStartColor = groundParticleMat.GetColor("_TintColor");
        // Same tint with alpha 0, the low end of the Lerp in SetFanbladeAlpha.
        groundParticleInvisibleColor = groundParticleStartColor;
        groundParticleInvisibleColor.a = 0;
        // Must come after both material caches are filled, since SetFanbladeAlpha writes to both;
        // starts blades and ground particles transparent.
        SetFanbladeAlpha(0);
        if (dustParticleSystem)
        {
            dustParticleSystem.Stop();
        }
        _r = GetComponent<Rigidbody>();
        _f = GetComponent<FallState>();
        // Broken pieces stay hidden until BreakRoutine swaps them in.
        for (int i = 0; i < brokenPieces.Count; i++)
        {
            brokenPieces[i].gameObject.SetActive(false);
        }
        // Setup looks up OS1QuadcopterController with FindObjectOfType, so Direct mode expects one
        // in the scene.
        Invoke("Setup", 0.05f);
    }

    void Setup()
    {
        if (moveType == MovementType.Direct)
        {
            FindObjectOfType<OS1QuadcopterController>().SetUI(true, true);
        }
    }

    void Update()
    {
        UpdatePower();
        UpdateParticles();
    }

    void FixedUpdate()
    {
        // Hover, steering and tilt correction run only at practically full power; below 0.99 this
        // script applies no forces.
        if (poweredAmount > 0.99f)
        {
            HoverUpdate();
        }
    }

    /// <summary>
    /// Moves the target, not the quadcopter: the input is scaled by directMovementSpeed, applied in
    /// the target's local frame through its Rigidbody, and HoverUpdate then pulls the quadcopter
    /// after it. For example, controlAxis (0,0,1) moves the target 0.05 units along its forward per
    /// call, and axisYRot turns it that many degrees about its own up. currentTarget needs a
    /// Rigidbody here.
    /// </summary>
    public void UpdateDirectControlTarget(Vector3 controlAxis, float axisYRot)
    {
        if (currentTarget != null && moveType == MovementType.Direct)
        {
            Rigidbody r = currentTarget.GetComponent<Rigidbody>();
            Vector3 targetPosition = currentTarget.position;
            controlAxis = controlAxis * directMovementSpeed;
            Vector3 axisDirS = currentTarget.forward * controlAxis.z + currentTarget.right * controlAxis.x + currentTarget.up * controlAxis.y;
            targetPosition = targetPosition + axisDirS;
            r.MovePosition(targetPosition);
            r.MoveRotation(r.rotation * Quaternion.Euler(Vector3.up * axisYRot));
        }
    }

    void HoverUpdate()
    {
        // With no currentTarget the quadcopter only holds world height hoverHeight.
        float target = hoverHeight;

        if (moveType == MovementType.Targeted || moveType == MovementType.Direct)
        {
            if (currentTarget != null)
            {
                Vector3 axisDir = currentTarget.position - transform.position;
                // Flattened so steering ignores height; the spring below handles height.
                axisDir.y = 0;

                // The desired velocity grows with distance, and the force follows the velocity
                // error. With defaults, a target 3 units away gives 5·3 = 15, capped to 10; at
                // rest the error is 10, so 5·10 = 50 is capped to 40.
                Vector3 v1 = Vector3.ClampMagnitude(movementSpeed * axisDir, movementSpeedMax);
                Vector3 v2 = v1 - _r.velocity;

                Vector3 f1 = Vector3.ClampMagnitude(movementSpeedGain * v2, movementSpeedMaxForce);
                _r.AddForce(f1);

                // Replaces hoverHeight, so the spring below holds the target's height.
                target = currentTarget.GetPositionY();

                Vector3 targetRot = currentTarget.forward;
                float angle = Vector3.Angle(transform.forward, targetRot);

                // The turning axis is scaled by sin(angle)·angle in degrees: at 90° that is 90,
                // which becomes 450 after movementSpeed and is capped to 10. When facing exactly
                // opposite, the cross product is zero and no turning torque is applied.
                Vector3 w1 = Vector3.Cross(transform.forward, targetRot) * angle;
                Vector3 w2 = Vector3.ClampMagnitude(movementSpeed * w1, movementSpeedMax);
                Vector3 w3 = w2 - _r.angularVelocity;
                Vector3 w4 = Vector3.ClampMagnitude(movementSpeedGain * w3, movementSpeedMaxForce);
                _r.AddTorque(w4);
            }
        }

        // A fifth of the weight along Physics.gravity, added to the spring force below.
        Vector3 g = _r.mass * Physics.gravity * 0.2f;
        Vector3 v = _r.GetPointVelocity(transform.position);
        Vector3 a = g;

        // Height spring with damping. With defaults, 1 unit below the target at rest gives 100,
        // clamped to 10; 0.05 below while rising at 2 gives 5 − 20 = −15, clamped to −10.
        float diff = target - transform.position.y;
        float force = diff * hoverSpring;
        force -= v.y * hoverDamp;
        force = Mathf.Clamp(force, -hoverMaxForce, hoverMaxForce);
        _r.AddForceAtPosition(a + force * Vector3.up, transform.position);

        // Predicts where up will point after the current spin. factor/eulerScale is 0.1 for any
        // non-zero x scale, so the angle is the angular speed in degrees per second times 0.1 s.
        float factor = 0.5f * transform.localScale.x;
        float eulerScale = 5f * transform.localScale.x;
        Vector3 curUp = Quaternion.AngleAxis(_r.angularVelocity.magnitude * 180 / Mathf.PI * factor / eulerScale, _r.angularVelocity) * transform.up;
        Vector3 torqueVector = Vector3.Cross(curUp, Vector3.up); //damp out oscillation
        // Torque pulls that predicted up toward world up, scaled by eulerScale squared: 25 at
        // scale 1, 100 at scale 2.
        _r.AddTorque(torqueVector * eulerScale * eulerScale);
    }

    void UpdateParticles()
    {
        // Keeps the ground particle system unrotated and following the quadcopter, with
        // SetPositionY(0.1f) applied after the position copy.
        groundParticleSystem.transform.rotation = Quaternion.identity;
        groundParticleSystem.transform.position = transform.position;
        groundParticleSystem.transform.SetPositionY(0.1f);
    }

    void UpdatePower()
    {
        if (isPowered)
        {
            // Ramps one unit per second either way, then clamps to 0..1, so a full power-up or
            // power-down takes one second.
            poweredAmount += 1f * Time.deltaTime;
        }
        else
        {
            poweredAmount -= 1f * Time.deltaTime;
        }
        poweredAmount = Mathf.Clamp01(poweredAmount);

        float curveY = fanbladeRotationCurve.Evaluate(poweredAmount);
        // Blades turn −curveY·fanbladeRotationSpeed degrees each frame (10 when the curve reads
        // 1), and the blade transforms are hidden once the curve reaches 0.99.
        RotateFanblades(-curveY * fanbladeRotationSpeed);
        SetFanbladeTransforms(curveY < 0.99f);

        if (dustParticleSystem)
        {
            // Dust runs only above 70% power; the isPlaying checks avoid calling Play or Stop
            // every frame.
            if (poweredAmount > 0.7f)
            {
                if (!dustParticleSystem.isPlaying)
                {
                    dustParticleSystem.Play();
                }
            }
            else
            {
                if (dustParticleSystem.isPlaying)
                {
                    dustParticleSystem.Stop();
                }
            }
        }

        // A second curve drives the transparency of both blades and ground particles.
        float y = fanbladeRendererCurve.Evaluate(poweredAmount);
        SetFanbladeAlpha(y);
    }

    void RandomizeFanbladeRotation()
    {
        for (int i = 0; i < fanbladeTransforms.Length; i++)
        {
            // Random start angle of 0 to 359 degrees about world up for each blade.
            fanbladeTransforms[i].Rotate(Vector3.up, Random.Range(0, 360), Space.World);
        }
    }

    void RotateFanblades(float amount)
    {
        for (int i = 0; i < fanbladeTransforms.Length; i++)
        {
            fanbladeTransforms[i].Rotate(Vector3.up, amount, Space.World);
        }
    }

    void SetFanbladeTransforms(bool active)
    {
        for (int i = 0; i < fanbladeTransforms.Length; i++)
        {
            fanbladeTransforms[i].gameObject.SetActive(active);
        }
    }

    void SetFanbladeAlpha(float alpha)
    {
        // Alpha 0 gives the invisible tint and 1 the tint read in Start; blade materials get the
        // raw value through _Alpha.
        groundParticleMat.SetColor("_TintColor", Color.Lerp(groundParticleInvisibleColor, groundParticleStartColor, alpha));
        for (int i = 0; i < fanbladeMaterial.Length; i++)
        {
            fanbladeMaterial[i].SetFloat("_Alpha", alpha);
        }
    }

    /// <summary>
    /// Tags are tested in order and only the first match acts. star breaks; polaroid, when allowed,
    /// reports to the first QuadcopterBigBoy found, which decides on destruction; mouse needs a
    /// PropPlugIn on the other collider; dog does nothing and skips the grabber check; anything
    /// else breaks only if it has a RaccoonCopGrabber whose CanGrab is true.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("star"))
        {
            OnBreak();
        }
        else if (canBeDestroyedByPolaroid && other.CompareTag("polaroid"))
        {
            FindObjectOfType<QuadcopterBigBoy>().OnDoubleStunned();
        }
        else if (other.CompareTag("mouse"))
        {
            other.GetComponent<PropPlugIn>().OnPlugIn();
        }
        else if (other.CompareTag("dog"))
        {
        }
        else
        {
            RaccoonCopGrabber r = other.GetComponent<RaccoonCopGrabber>();
            if (r != null && r.CanGrab())
            {
                OnBreak();
            }
        }
    }

    public void OnBreak()
    {
        // StartCoroutine runs BreakRoutine synchronously up to its first yield, so isBroken is
        // already set when this returns and later calls do nothing.
        if (!isBroken)
        {
            StartCoroutine(BreakRoutine());
        }
    }

    IEnumerator BreakRoutine()
    {
        Debug.Log("Break");
        if (onBreakEvent != null)
        {
            onBreakEvent.SafeInvoke();
        }
        isBroken = true;
        isPowered = false;
        // Spin kick on breaking; with isPowered false, poweredAmount falls and hover forces stop
        // once it drops below 0.99.
        _r.AddTorque(Vector3.up * 300);

        RM.os1RumbleManager.Rumble_QuadcopterBreak();

        AudioController.Play("Explosion");
        AudioController.Play("Helicopter Falling");

            // Collects the detached pieces for Utils.ExplodeRigidbodies.
            List<Transform> t = new List<Transform>();
        if (useAlternativeBrokenPieces)
        {
            // Unparenting before anything is deactivated keeps these pieces active when this
            // object is switched off below.
            for (int i = 0; i < brokenPieces.Count; i++)
            {
                brokenPieces[i].SetParent(null);
                brokenPieces[i].gameObject.SetActive(true);
            }
            for (int i = 0; i < originalPieces.Count; i++)
            {
                originalPieces[i].gameObject.SetActive(false);
            }

            t.AddRange(brokenPieces);

            if (arm)
            {
                gameObject.SetActive(false);
            }
            if (tail)
            {
                tail.gameObject.SetActive(false);
            }
        }
        else
        {
            // Without alternatives, only tail and arm (when set) fly off; the body stays and has
            // its drag eased below.
            if (tail)
            {
                tail.SetParent(null);
                t.Add(tail);
            }
            if (arm)
            {
                arm.SetParent(null);
                t.Add(arm);
            }
        }

        // Comes after the reparenting, so it runs against the new hierarchy.
        _f.UpdateColliders();

        Utils.ExplodeRigidbodies(transform.position, t.ToArray(), explodeForce, true);
        for (int i = 0; i < breakParticles.Length; i++)
        {
            breakParticles[i].Play();
        }

        if (heldObject != null)
        {
            // Destroying every FixedJoint on heldObject frees it from its joints.
            FixedJoint[] f = heldObject.GetComponents<FixedJoint>();
            for (int i = 0; i < f.Length; i++)
            {
                Destroy(f[i]);
            }
        }
        // Deactivating this object stops its coroutines, so this branch ends at the yield.
        if (useAlternativeBrokenPieces)
        {
            gameObject.SetActive(false);
            yield return 0;
        }
        else
        {
            // Drag starts at 10 and drops by 7 per second, reaching zero after about 1.4 s: the
            // body is slowed at first and then moves freely.
            _r.drag = 10;
            while (_r.drag > 0)
            {
                _r.drag -= 7f * Time.deltaTime;
                yield return 0;
            }
        }
        Debug.Log("Done breaking");
    }

    public void StopAllTravel()
    {
        // Only the Animate routine is tracked; stopping it skips that routine's final snap to the
        // destination and its Unfreeze call.
        if (_travelAnimateRoutine != null)
        {
            StopCoroutine(_travelAnimateRoutine);
            _travelAnimateRoutine = null;
        }
    }

    /// <summary>
    /// Iterator: nothing happens until the caller runs it with StartCoroutine or yield return. It
    /// first calls Copy on currentTarget, so currentTarget must be non-null. Teleport freezes
    /// FallState, sets the pose and unfreezes only if releaseAfterTravel is set; Animate runs
    /// TravelAnimateRoutine and waits for it; Fly unfreezes and makes destination the hover target.
    /// </summary>
    public IEnumerator Travel(TravelType type, Transform destination, Spline path = null, bool releaseAfterTravel = true, bool useRotation = true, float animMoveTime = 0.66f, float animRotateTime = 0.3f)
    {
        currentTarget.Copy(destination);
        if (type == TravelType.Teleport)
        {
            _f.Freeze();
            transform.position = destination.position;
            if (useRotation)
            {
                transform.rotation = destination.rotation;
            }
            if (releaseAfterTravel)
            {
                _f.Unfreeze();
            }
            yield return 0;
        }
        else if (type == TravelType.Animate)
        {
            _travelAnimateRoutine = StartCoroutine(TravelAnimateRoutine(destination, path, releaseAfterTravel, useRotation, animMoveTime, animRotateTime));
            yield return _travelAnimateRoutine;
        }
        else if (type == TravelType.Fly)
        {
            _f.Unfreeze();
            currentTarget = destination;
            yield return 0;
        }
    }

    /// <summary>
    /// FallState stays frozen for the whole move. With a spline, the position follows it for 5.5 s
    /// at t = timer/5.5 while rotation slerps with EaseOutExpo. Without one, the position eases
    /// with EaseOutBack and then, separately, the rotation eases. Either way the final pose is set
    /// exactly at the end.
    /// </summary>
    IEnumerator TravelAnimateRoutine(Transform destination, Spline path, bool releaseAfterTravel, bool useRotation = true, float moveTime = 0.66f, float rotateTime = 0.3f)
    {
        moveTime = 0.66f;
        rotateTime = 0.3f;
        Quaternion startRot = transform.localRotation;
        _f.Freeze();
        if (path != null)
        {
            moveTime = 5.5f;
            float timer = 0;
            float t = 0;
            while (timer <= moveTime)
            {
                t = timer / moveTime;
                transform.position = path.GetPositionOnSpline(t);
                if (useRotation)
                {
                    transform.localRotation = Quaternion.Slerp(startRot, destination.rotation, TorvaBexEasing.EaseOutExpo(0, 1, t));
                }
                timer += 1 * Time.deltaTime;
                yield return 0;
            }
        }
        else
        {
            yield return transform.EasePositionTo(destination.position, moveTime, EaseType.EaseOutBack);
            if (useRotation)
            {
                yield return transform.EaseLocalRotationTo(destination.rotation, rotateTime, EaseType.EaseOutExpo);
            }
        }
        transform.position = destination.position;
        if (useRotation)
        {
            transform.localRotation = destination.rotation;
        }
        if (releaseAfterTravel)
        {
            _f.Unfreeze();
        }
    }

    //STUNNING//

    private Coroutine _stunRoutine;
    public float _qHoverMaxForceOnStun = 30f;
    public float _qStunEaseTime = 1f;
    public float _stunSpinSpeed = 20f;

    public float _stunBreakOnYPos = 2f;

    /// <summary>
    /// _stunRoutine is assigned only here and never reset, so after the first call every later call
    /// only logs the warning.
    /// </summary>
    [DisableInEditorMode]
    [Button(ButtonSizes.Small)]
    public void Stun()
    {
        if (_stunRoutine == null)
        {
            _stunRoutine = StartCoroutine(StunRoutine());
        }
        else
        {
            Debug.LogWarning("Already stunned");
        }
    }

    /// <summary>
    /// Eases hoverMaxForce from its current value toward _qHoverMaxForceOnStun over _qStunEaseTime
    /// seconds, by default 10 to 30 in one second. It spins currentTarget about world up, which the
    /// facing torque in HoverUpdate follows, and disables any HandheldCamera on the target. It
    /// loops until the quadcopter drops below _stunBreakOnYPos, then breaks it; hoverMaxForce keeps
    /// the stunned value.
    /// </summary>
    IEnumerator StunRoutine()
    {
        Stunnable _stunnable = GetComponentInChildren<Stunnable>();

        float _qHoverMaxForceStart = hoverMaxForce;
        bool _stayStunned = true;
        float stunTime = 0;
        Debug.Log("Start stun routine");

        HandheldCamera _h = currentTarget.GetComponent<HandheldCamera>();
        if (_h != null)
            _h.enabled = false;

        while (_stayStunned)
        {
            stunTime += 1f * Time.deltaTime;
            // The clamp holds the ease at its end value once _qStunEaseTime has passed.
            stunTime = Mathf.Clamp(stunTime, 0f, _qStunEaseTime);
            float t = TorvaBexEasing.EaseOutQuad(0, 1f, stunTime / _qStunEaseTime);

            hoverMaxForce = Mathf.Lerp(_qHoverMaxForceStart, _qHoverMaxForceOnStun, t);
            currentTarget.Rotate(Vector3.up, _stunSpinSpeed * Time.deltaTime, Space.World);

            if (transform.position.y < _stunBreakOnYPos)
            {
                OnBreak();
                _stayStunned = false;
            }
            yield return 0;
        }
    }

    public void Honk()
    {
        honkParticles.Play();
        AudioController.Play(SFX_HONK);
    }

    /// <summary>
    /// Same burst with a caller-chosen AudioController clip name.
    /// </summary>
    public void Honk(string sfxName)
    {
        honkParticles.Play();
        AudioController.Play(sfxName);
    }

    /// <summary>
    /// Editor line from the quadcopter to its current target, drawn only when one is set.
    /// </summary>
    void OnDrawGizmos()
    {
        if(currentTarget != null)
        {
            Gizmos.DrawLine(transform.position, currentTarget.position);
        }
    }
}
