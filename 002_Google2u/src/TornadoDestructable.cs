/*
 * Drives a scene object that the tornado wears down and then breaks apart. Each frame, once its
 * prerequisite objects are destroyed, it checks whether the active tornado's hole is within
 * triggerRadius. It then shakes or launches the FallState pieces it owns and adds up reaction time
 * toward a threshold chosen by reactTime. Reaching that threshold, or calling TryForceDestruct,
 * runs OnDestructed once. OnDestructed frees the pieces, plays effects and reports the destruction
 * to RM.tornado, after a short delay unless it was forced. Container objects also swing open a
 * hinged lid and release their pieces a few at a time as the reaction time grows.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;
using UnityEngine.Events;

public class TornadoDestructable : MonoBehaviour
{
    /// <summary>
    /// Reaction thresholds in seconds of time spent inside the trigger radius, chosen through
    /// GetTime from reactTime.
    /// </summary>
    const float TIME_SHORT = 0.25f;
    const float TIME_LONG = 4.5f;
    const float TIME_FINALE = 7.5f;
    /// <summary>
    /// Seconds of reaction time removed per real second while not triggered. For example, 3 s
    /// gathered toward a Long threshold takes 30 s to drain back to zero.
    /// </summary>
    const float TIME_DECAY_SPEED = 0.1f;

    const float SHAKE_DIST = 1.0f;
    const float SHAKE_OMEGA = 80;

    const float DESTRUCT_FORCE = 14;
    const float DESTRUCT_LIFT = 8;
    const float DESTRUCT_RANDOM_TORQUE = 150;
    /// <summary>
    /// Seconds between a normal destruction and the report to RM.tornado.
    /// </summary>
    const float DESTRUCT_REPORT_DELAY_TIME = 0.5f;

    public DestructionType type;
    [EnumToggleButtons()] public RampTime reactTime;

    public float triggerRadius = 2.0f;

    /// <summary>
    /// Seconds gathered toward GetMyTime(). It grows while triggered, decays otherwise, never drops
    /// below 0, and resets to 0 on destruction.
    /// </summary>
    float _currentReactTime;

    [Title("Content", null, TitleAlignments.Left, true, true)]
    public bool countTowardTotalDestructables = true;
    bool _triggered;
    bool _destructed;

    public ParticleSystem triggeredParticles;
    public ParticleSystem destructedParticles;

    public List<FallState> destructedFallStates = new List<FallState>();
    /// <summary>
    /// Rest positions of the fall states, stored at the same indices as the height-sorted
    /// destructedFallStates. Shaking and resetting rely on this match, so the list must not be
    /// reordered after Start.
    /// </summary>
    Vector3[] destructedFallStateStartPositions;

    public bool disableColliderOnDestructed;


    [ShowIf("IsContainer", true)]
    public Transform containerLid;
    [ShowIf("IsContainer", true)]
    public bool reverseLidRotation;
    /// <summary>
    /// Pivot created at the lid's hinge anchor; rotating it swings the lid around the hinge.
    /// </summary>
    Transform containerHolder;

    SpringFloat containerLidSpring = new SpringFloat(15, 0.75f);
    /// <summary>
    /// Extra upward velocity given to container pieces and to pieces launched in a forced
    /// destruction.
    /// </summary>
    float containerFallStateLiftForce = DESTRUCT_LIFT;

    [Title("Conditions", null, TitleAlignments.Left, true, true)]
    public List<TornadoDestructable> mustBeDestructedFirst = new List<TornadoDestructable>();


    public string destructCompleteSound = string.Empty;
    public string destructPieceSound = string.Empty;

    public UnityEvent onDestructEvent;

    public enum DestructionType
    {
        Piece,
        Container
    }

    public enum RampTime
    {
        Instant,
        Short,
        Long,
        Finale,
        Infinite
    }

    /// <summary>
    /// Instant gives 0, so the first triggered frame with a nonzero deltaTime passes the check in
    /// Update. Infinite never passes, which leaves only TryForceDestruct.
    /// </summary>
    float GetTime(RampTime ramp)
    {
        float result = 0;
        switch(ramp)
        {
            case RampTime.Instant: result = 0; break;
            case RampTime.Short: result = TIME_SHORT; break;
            case RampTime.Long: result = TIME_LONG; break;
            case RampTime.Finale: result = TIME_FINALE; break;
            case RampTime.Infinite: result = float.PositiveInfinity; break;
            default: break;
        }

        return result;
    }

    Color GetGizmoColor(RampTime ramp)
    {
        switch(ramp)
        {
            case RampTime.Instant:      return Color.white;
            case RampTime.Short:        return Color.green;
            case RampTime.Long:         return Color.red;
            case RampTime.Infinite:     return Color.black; 

            default: return Color.black;
        }
    }

    Color GetMyGizmoColor()
    {
        return GetGizmoColor(reactTime);
    }

    float GetMyTime()
    {
        return GetTime(reactTime);
    }

    void Start()
    {
        SetupFallStates();
        if(type == DestructionType.Container)
        {
            if(containerLid != null)
                SetupContainerLid();
        }


    }

    /// <summary>
    /// Used by the ShowIf attributes to show the lid fields only for containers.
    /// </summary>
    bool IsContainer()
    {
        return type == DestructionType.Container;
    }

    /// <summary>
    /// Expects a HingeJoint on containerLid. The holder first takes the lid's local space, so the
    /// hinge anchor (a local-space point) becomes its local position. It is then moved under the
    /// lid's old parent, keeping its world position, and the lid becomes its child.
    /// </summary>
    void SetupContainerLid()
    {
        var lidholder = new GameObject(containerLid.name + " Container Holder");
        lidholder.transform.SetParent(containerLid);
        lidholder.transform.localPosition = Vector3.zero;
        lidholder.transform.localRotation = Quaternion.identity;

        lidholder.transform.localPosition = containerLid.GetComponent<HingeJoint>().anchor;
        lidholder.transform.SetParent(containerLid.parent);
        containerLid.SetParent(lidholder.transform);

        containerHolder = lidholder.transform;
    }

    /// <summary>
    /// Sorts highest piece first, so a container releases its top pieces before lower ones. Pieces
    /// are then frozen in place and their start positions recorded in that sorted order.
    /// </summary>
    void SetupFallStates()
    {
        destructedFallStates.Sort((x, y) => y.transform.GetPositionY().CompareTo(x.transform.GetPositionY()));
        if(destructedFallStates.Count > 0)
        {
            SetFallStateFreeze(true);
            destructedFallStateStartPositions = new Vector3[destructedFallStates.Count];
            for(int i = 0; i < destructedFallStates.Count; i++)
                destructedFallStateStartPositions[i] = destructedFallStates[i].transform.position;
        }
    }

    void SetFallStateFreeze(bool freeze)
    {
        for(int i = 0; i < destructedFallStates.Count; i++)
            SetFallStateFreeze(destructedFallStates[i], freeze);
    }

    /// <summary>
    /// A kinematic rigidbody is how the rest of this class tells a piece that has not been launched
    /// yet.
    /// </summary>
    void SetFallStateFreeze(FallState f, bool freeze)
    {
        if(freeze)
        {
            f.freezeUntilCamera = 999;
            f.GetRigidbody().isKinematic = true;
        }
        else
        {
            f.freezeUntilCamera = 0;
            f.GetRigidbody().isKinematic = false;
        }
    }

    void LaunchFallStates()
    {
        for(int i = 0; i < destructedFallStates.Count; i++)
            LaunchFallState(destructedFallStates[i]);
    }

    /// <summary>
    /// Aims at a point above the hole, at the piece's height plus DESTRUCT_LIFT, so the push tilts
    /// upward. Example: piece at (0,0,0), hole at (6,y,0), target (6,8,0), direction (0.6,0.8,0),
    /// initial velocity (8.4,11.2,0). VelocityChange applies these regardless of mass.
    /// </summary>
    void LaunchFallState(FallState f, float additionalLift = 0)
    {
        SetFallStateFreeze(f, false);
        var hingeJoint = f.GetComponent<HingeJoint>();
        // The hinge is removed so the joint no longer holds the launched piece.
        if(hingeJoint)
            Destroy(hingeJoint);
        Vector3 holePosXZ;
        Vector3 destructPos = f.transform.position;
        holePosXZ = RM.holePos;
        holePosXZ.y = destructPos.y + DESTRUCT_LIFT;
        f.GetRigidbody().AddForce((holePosXZ - destructPos).normalized * DESTRUCT_FORCE, ForceMode.VelocityChange);
        f.GetRigidbody().AddForce(Vector3.up * additionalLift, ForceMode.VelocityChange);
        // Spins the piece about a random axis with a random strength within plus or minus
        // DESTRUCT_RANDOM_TORQUE.
        f.GetRigidbody().AddTorque(Random.onUnitSphere * Random.Range(DESTRUCT_RANDOM_TORQUE, -DESTRUCT_RANDOM_TORQUE), ForceMode.VelocityChange);
    }

    /// <summary>
    /// Returns true only when every prerequisite reports GetDestructed().
    /// </summary>
    bool GetConditionsMet()
    {
        bool conditionsMet = true;
        for(int i = 0; i < mustBeDestructedFirst.Count; i++)
        {
            if(!mustBeDestructedFirst[i].GetDestructed())
                conditionsMet = false;
        }
        return conditionsMet;
    }

    // Update is called once per frame
    void Update()
    {
        // Once destructed, or while any prerequisite still stands, nothing here runs and the
        // reaction time stays where it is.
        if(!_destructed && GetConditionsMet())
        {
            // Compares the hole position with this object's position flattened to y = 0, and needs
            // an activated tornado as well.
            _triggered = Vector3.Distance(RM.holePos, GetPosition2d()) < triggerRadius && RM.tornado != null && RM.tornado.GetActivated();
            if(type == DestructionType.Piece)
            {
                UpdatePieceFallStates(_triggered);
            }
            else if(type == DestructionType.Container)
            {
                UpdateContainer(_triggered);
                // Containers also shake their pieces that have not been launched yet.
                UpdatePieceFallStates(_triggered);
            }

            if(_triggered)
            {
                RM.tornado.camController.UpdateDestructableTriggered();

                if(!AudioController.IsPlaying("sfx_earthquake_loop"))
                    AudioController.Play("sfx_earthquake_loop");

                if(triggeredParticles && !triggeredParticles.isPlaying)
                    triggeredParticles.Play();


                // Counts real seconds, so the Short threshold passes after about a quarter second
                // of continuous triggering.
                _currentReactTime += 1 * Time.deltaTime;

                if(_currentReactTime > GetMyTime())
                {
                    OnDestructed();

                    if(AudioController.IsPlaying("sfx_earthquake_loop"))
                        AudioController.Stop("sfx_earthquake_loop");
                }
            }
            else
            {
                // Decays slowly rather than resetting, so progress partly survives brief exits
                // from the radius.
                _currentReactTime -= TIME_DECAY_SPEED * Time.deltaTime;

                _currentReactTime = Mathf.Max(_currentReactTime, 0);

                if(triggeredParticles && triggeredParticles.isPlaying)
                    triggeredParticles.Stop();    
            }
        }
    }

    /// <summary>
    /// Opens the lid toward 90 degrees around the holder's x axis while triggered and springs it
    /// shut otherwise. A sine term knocks the spring back slightly each frame, which makes the lid
    /// rattle.
    /// </summary>
    void UpdateContainer(bool triggered)
    {
        if(containerLid != null)
        {
            containerLidSpring.TargetValue = triggered ? 1 : 0;
            containerLidSpring.Update();

            if(triggered)
            {
                containerLidSpring.CurrentValue = Mathf.Clamp01(containerLidSpring.CurrentValue - Utils.GetSineValue(45, true, 1, 0) * 0.025f);
            }

            containerHolder.localRotation = Quaternion.Euler(Vector3.Lerp(Vector3.zero, Vector3.right * (reverseLidRotation ? 90 : -90), containerLidSpring.CurrentValue));
        }

        // The reaction fraction decides how many pieces have been released. Example: 4 pieces on
        // Long at 2.25 s gives progress 0.5, Lerp gives 2, and indices 0 and 1 launch. Instant
        // counts as fully progressed, while Infinite stays at 0 and releases none.
        float reactProgress = GetMyTime() > 0 ? _currentReactTime / GetMyTime() : 1;
        if(triggered)
        {
            for(int i = 0; i < destructedFallStates.Count; i++)
            {
                if(i < Mathf.Lerp(0, destructedFallStates.Count, reactProgress))
                {
                    // Only pieces that are still kinematic launch, so each piece launches and
                    // plays its sound at most once.
                    if(destructedFallStates[i].GetRigidbody().isKinematic == true)
                    {
                        Debug.Log("Launch " + destructedFallStates[i].name);
                        LaunchFallState(destructedFallStates[i], containerFallStateLiftForce);
                        if(destructPieceSound != string.Empty) { Debug.Log("HEY");  AudioController.Play(destructPieceSound);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shakes each unlaunched piece along the horizontal line toward the hole, around its stored
    /// start position. Each index uses a different sine offset so the pieces do not move in step.
    /// When untriggered, pieces snap back to rest.
    /// </summary>
    void UpdatePieceFallStates(bool triggered)
    {
        if(triggered)
        {
                
            for(int i = 0; i < destructedFallStates.Count; i++)
            {
                if(destructedFallStates[i].GetRigidbody().isKinematic == true)
                {
                    Vector3 shakeVector = new Vector3(RM.holePos.x,
                        destructedFallStates[i].transform.position.y, RM.holePos.z) - destructedFallStates[i].transform.position;
                    shakeVector.Normalize();
                    destructedFallStates[i].transform.position = Utils.GetSineOffsetPosition(destructedFallStateStartPositions[i], shakeVector, SHAKE_DIST, SHAKE_OMEGA, 1, i * 50);
                }
            }
        }
        else
        {
            ResetFallStatePositions();
        }
    }

    void ResetFallStatePositions()
    {
        for(int i = 0; i < destructedFallStates.Count; i++)
        {
            if(destructedFallStates[i].GetRigidbody().isKinematic == true)
                destructedFallStates[i].transform.position = destructedFallStateStartPositions[i];
        }
    }

    /// <summary>
    /// Clamps the divisor to at least 0.001 so Instant does not divide by zero. Used only to fade
    /// the gizmo colour toward white.
    /// </summary>
    float ReactProgress { get { return _currentReactTime / Mathf.Max(0.001f, GetMyTime()); } }

    public bool GetDestructed() { return _destructed; }

    /// <summary>
    /// Forces destruction immediately and reports without the delay.
    /// </summary>
    public void TryForceDestruct() { if(!_destructed) OnDestructed(true); }

    [DisableInEditorMode]
    [HideIf("_destructed", true)]
    [Button()]
    void OnDestructed(bool force = false)
    {
        _destructed = true;
        _triggered = false;
        _currentReactTime = 0;

        if(destructCompleteSound != string.Empty)
        {
            AudioController.Play(destructCompleteSound);
        }
        

        Debug.Log(name + " Destructed!");
        if(disableColliderOnDestructed)
        {
            var col = GetComponent<Collider>();
            if(col)
                Destroy(col);
        }



        // Pieces are all released at once. A container launches only its lid here (the lid needs a
        // FallState), because its pieces were released progressively in UpdateContainer.
        if(type == DestructionType.Piece)
        {
            SetFallStateFreeze(false);
            LaunchFallStates();
        }
        else if(type == DestructionType.Container)
        {
            if(containerLid != null)
            {
                Destroy(containerLid.GetComponent<HingeJoint>());
                LaunchFallState(containerLid.GetComponent<FallState>());
            }
        }


        if(destructedParticles)
            destructedParticles.Play();
        if(triggeredParticles && triggeredParticles.isPlaying)
            triggeredParticles.Stop();

        onDestructEvent.Invoke();

        // A forced destruction counts right away and launches every fall state with the extra
        // lift, including pieces already launched. A normal one waits DESTRUCT_REPORT_DELAY_TIME
        // before counting.
        if(force)
        {
            if(countTowardTotalDestructables)
                RM.tornado.OnTornadoDestructableDestroyed();
            for(int i = 0; i < destructedFallStates.Count; i++)
                LaunchFallState(destructedFallStates[i], containerFallStateLiftForce);
            StopCoroutine("ReportDestructedDelay");
        }
        else
            StartCoroutine(ReportDestructedDelay());
    }

    IEnumerator ReportDestructedDelay()
    {
        yield return new WaitForSeconds(DESTRUCT_REPORT_DELAY_TIME);

        if(countTowardTotalDestructables)
            RM.tornado.OnTornadoDestructableDestroyed();
    }

    /// <summary>
    /// Projects the position onto the ground plane for trigger distance checks and gizmos.
    /// </summary>
    Vector3 GetPosition2d()
    {
        var v = transform.position;
        v.y = 0;
        return v;
    }

    void OnDrawGizmosSelected()
    {
        if(!_destructed)
        {
            Gizmos.DrawLine(transform.position, GetPosition2d());

            Gizmos.color = Color.Lerp(GetMyGizmoColor(), Color.white, ReactProgress);
            Utils.DrawCircle(GetPosition2d(), triggerRadius);

            Utils.DrawText(GUI.skin, name + ": " + reactTime.ToString(), transform.position + Vector3.up * -0.3f);
        }
    }

    /// <summary>
    /// Draws an arrow from each prerequisite to this object while it still stands.
    /// </summary>
    void OnDrawGizmos()
    {
        if(!_destructed && mustBeDestructedFirst.Count > 0)
        {
            for(int i = 0; i < mustBeDestructedFirst.Count; i++)
            {
                Utils.DrawArrowLine(mustBeDestructedFirst[i].transform.position, transform.position, TIME_SHORT, 20.0f);
            }
        }
    }
}
