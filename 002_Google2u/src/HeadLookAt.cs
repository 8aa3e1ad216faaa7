/*
 * Points a head at the most relevant target each LateUpdate, through a FinalIK AimIK solver when
 * one is assigned and otherwise by rotating the head joint itself. Candidates are checked in
 * rising priority: the hole, the nearest tagged object, a character look target and an explicit
 * override, each later one overwriting the earlier. A target behind the body or below -2 falls
 * back to a bored point 4 units ahead of the head, shifted by a random offset that is re-rolled
 * every lookFrequency/2 to lookFrequency seconds. The aim point lerps toward the chosen point,
 * more slowly for bored looks.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using RootMotion.FinalIK;

public class HeadLookAt : MonoBehaviour {
    Vector3 currentTarget;
    Vector3 lookPosition;
    Vector3 boredTarget;
    Vector3 currentBoredOffset;
    public Transform headJoint;
    public string[] lookAtTags;
    public float maxTagLookDist;
    Quaternion origHeadRot;
    public float tolerance;

    public bool lookAtHole = true;
    public float lookFrequency = 3f;
    public float lookSpeed = 8f;
    float currentLookModifier = 1f;

    /// <summary>
    /// Radius of the random bored offset.
    /// </summary>
    const float RANDOM_RANGE = 1.25f;

    public Vector3 offsetRotation;
    public AimIK aimIK;
    OS1CharacterLookTarget _characterLookTarget;
    Transform _targetOverride;

    void Start () {
        SetNewBoredTarget();
        UpdateBoredLook();

        lookPosition = boredTarget;
        currentTarget = lookPosition;

        origHeadRot = headJoint.localRotation;

        ForceLook(lookPosition);
        // A random start keeps several heads from re-rolling their bored offsets together.
        timer = UnityEngine.Random.Range(0, lookFrequency * 0.5f);
    }

    float timer;
    float lookTimerMax = 1f;

    void LateUpdate() {
        bool _lookAtTarget = false;
        Vector3 _targetPos = new Vector3(0f, -9999f, 0f);
        if (lookAtHole) {
            // The hole counts only when it is shown, has a positive scale and can move; the aim
            // point is 2 units above it.
            if (RM.hole != null && !RM.holeScale.GetIsHidden() &&RM.holeScale.GetScale() > 0f && !RM.holeMovement.GetDisableMovement()) {
                _targetPos = RM.holePos;
                _targetPos.y += 2f;
                _lookAtTarget = true;
            }
        }
        if (lookAtTags.Length > 0) {
            for(int i = 0; i < lookAtTags.Length; i++)
            {
                // The first tag in the list with a nearest object inside maxTagLookDist wins.
                Transform _nearest = Utils.FindClosestTransformWithTag(transform, lookAtTags[i], true);
                if (_nearest != null)
                {
                    if (Vector3.Distance(transform.position, _nearest.position) < maxTagLookDist) {
                        _targetPos = _nearest.position;
                        _lookAtTarget = true;
                        break;
                    }
                }
            }
            
        }

        if(_characterLookTarget != null)
        {
            _lookAtTarget = true;
            _targetPos = _characterLookTarget.GetPosition();
        }

        if(_targetOverride != null)
        {
            _lookAtTarget = true;
            _targetPos = _targetOverride.position;
        }

        if(_lookAtTarget) {
            // Angle check
            Vector3 _dirToTarget = (_targetPos - headJoint.position);
            // The direction is not normalised, so tolerance is a distance: a target up to that
            // many units behind the body's forward plane still passes.
            float _dot = Vector3.Dot(_dirToTarget, transform.forward);

            if (_dot >= -tolerance && _targetPos.y >= -2f) {
                // The shake amount grows with distance, 0.2 per unit between head and target.
                lookPosition = Utils.GetShakeOffsetPosition(_targetPos, 0.2f * Vector3.Distance(headJoint.position, _targetPos), 0.5f, 1.0f, ((object)name).GetHashCode());
                currentLookModifier = 1.0f;
            }
            else {
                // Look at bored location
                lookPosition = boredTarget;
                currentLookModifier = 0.4f;
            }

        }
        else {
            // Look at bored location
            lookPosition = boredTarget;
            currentLookModifier = 0.4f;
        }

        // With lookSpeed 8 at 60 fps, a target look moves about 13% of the remaining way per frame
        // and a bored look (0.4) about 5%.
        currentTarget = Vector3.Lerp(currentTarget, lookPosition, lookSpeed * currentLookModifier * Time.deltaTime);

        if (aimIK) {
            aimIK.solver.IKPosition = currentTarget;
        }
        else {
            headJoint.LookAt(currentTarget, transform.up);
            // offsetRotation is applied on top of LookAt, in the joint's local axes.
            headJoint.Rotate(offsetRotation);
        }

        UpdateBoredLook();


    }

    public void OnLaunch()
    {
        // Snaps the look to a point at height 30, 5 units forward.
        Vector3 lookPos = transform.position;
        lookPos.y = 30f;
        ForceLook(lookPos + transform.forward * 5f);
        UpdateBoredLook();
    }
    private void ForceLook(Vector3 lookPos) {
            currentTarget = lookPos;
            lookPosition = lookPos;
        headJoint.LookAt(lookPos, transform.up);
        headJoint.Rotate(offsetRotation);
    }
    private void UpdateBoredLook() {
        // Recomputed every frame from the head position, so the bored point follows the body.
        boredTarget = headJoint.position + (transform.forward*4f);
        boredTarget += currentBoredOffset;
        if(timer >= lookTimerMax) {
            SetNewBoredTarget();
            timer = 0;
            lookTimerMax = UnityEngine.Random.Range(lookFrequency / 2f, lookFrequency);
        }
        timer += 1f*Time.deltaTime;

    }

    /// <summary>
    /// Restores the head's starting local rotation, rolls a new bored offset and snaps the look to
    /// the bored point.
    /// </summary>
    public void Reset() {
        if (headJoint != null) {
            Quaternion _headRot = origHeadRot;
            headJoint.localRotation = _headRot;
            SetNewBoredTarget();

        ForceLook(boredTarget);
        }
    }

    public void SetCharacterLookTarget(OS1CharacterLookTarget newLookTarget) {
        _characterLookTarget = newLookTarget;
    }

    void SetNewBoredTarget() {
        currentBoredOffset = UnityEngine.Random.onUnitSphere * RANDOM_RANGE;
    }

    public void SetTargetOverride(Transform t)
    {
        _targetOverride = t;
    }

    void OnDrawGizmos() {
        if (Application.isPlaying) {
            Gizmos.DrawLine(headJoint.transform.position, currentTarget);
            Gizmos.DrawWireSphere(currentTarget, .1f);
        }
        if (headJoint != null) {
            Gizmos.color = Color.blue;
            Gizmos.DrawRay(headJoint.transform.position, headJoint.forward);
            Gizmos.color = Color.yellow;
            Gizmos.DrawRay(headJoint.transform.position, headJoint.forward+offsetRotation.normalized);
        }
    }

}
