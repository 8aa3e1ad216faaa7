/*
 * Runs a boss sequence around one QuadcopterBehavior with a MonsterLove state machine, which calls
 * each State_Enter method by name when that state begins. OnCopGrabbed counts grabs; after
 * copsGrabBeforeEntrance of them while Idle it starts Entrance, which plays the cutscene and moves
 * on to Hovering. Hovering and Stunned alternate on the Stunnable, each pointing the quadcopter's
 * currentTarget at a different transform. OnDoubleStunned, called from the quadcopter's polaroid
 * trigger, moves to Destroyed, which breaks the quadcopter. bigBoyLoop is created in Entrance, so
 * Hovering and Stunned rely on Entrance running first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static TorvaBexEasing;
using MonsterLove.StateMachine;

public class QuadcopterBigBoy : MonoBehaviour
{
    public enum States { Idle, Entrance, Hovering, Stunned, Destroyed }
    StateMachine<States> _fsm;

    public GameObject _holder;

    public QuadcopterBehavior _q;

    /// <summary>
    /// hoverMaxForce read from the quadcopter in Start; Hovering restores it, and Stunned eases
    /// away from it.
    /// </summary>
    float _qHoverMaxForceStart;
    public Stunnable _stunnable;

    public HookGun hookGun;

    int _currentCopsGrabbed;
    public Transform idlePositionTarget;

    public GameCutscene entranceCutscene;
    public Transform entrancePositionTarget;

    public Transform hoveringPositionTarget;
    public Transform[] hoveringFarPositionTargets;
    public float _qHoverMaxForceOnStun = 20f;
    public float _qStunEaseTime = 2f;
    public float stunSpinSpeed = 10f;
    public int copsGrabBeforeEntrance = 3;
    public float _timeForFarTargets = 2f;
    public float _timeForNearTarget = 5f;

    SpringVector3 _hoveringTargetSpring = new SpringVector3(4, 1);
    /// <summary>
    /// The transform the quadcopter follows while hovering; each frame its position is taken from
    /// the spring.
    /// </summary>
    Transform _hoveringTargetEaser;

    public ButtonToCam hoveringCam;
    public ButtonToCam stunnedCam;

    Quaternion _hoveringStartRot;

    AudioObject bigBoyLoop;

    /// <summary>
    /// Reuses _loop while it and its subItem exist, otherwise plays a new Quadcopter Loop, so
    /// callers can always set its volume.
    /// </summary>
    AudioObject GetLoop()
    {
        if (_loop != null && _loop.subItem != null)
        {
            return _loop;
        }
        else
        {
            _loop = AudioController.Play("Quadcopter Loop");
            return _loop;
        }
    }

    public AudioObject _loop;

    void Start()
    {
        // Created at runtime as a separate transform, so Hovering moves it instead of the
        // waypoints.
        _hoveringTargetEaser = new GameObject("Hovering Target Easer").transform;

        _hoveringStartRot = hoveringPositionTarget.rotation;
        _qHoverMaxForceStart = _q.hoverMaxForce;

        _fsm = StateMachine<States>.Initialize(this);
        _fsm.ChangeState(States.Idle);

        GetLoop().volume = 0.2f;
    }

    public void OnCopGrabbed()
    {
        _currentCopsGrabbed++;
        // Every grab is counted, but only Idle switches; grabs in other states only raise the
        // count.
        if (_currentCopsGrabbed >= copsGrabBeforeEntrance && _fsm.State == States.Idle)
        {
            _fsm.ChangeState(States.Entrance, StateTransition.Overwrite);
        }
    }

    void Idle_Enter()
    {
        GetLoop().volume = 0.2f;
        _q.currentTarget = idlePositionTarget;
    }

    IEnumerator Entrance_Enter()
    {
        yield return new WaitForSeconds(1f);
        _holder.SetActive(true);
        hookGun.Init();
        GetLoop().volume = 0.375f;
        StartCoroutine(RM.os1OverlayManager.SetOverlayProperty(OS1OverlayManager.OverlayType.ActionLines, 1f, 1f, EaseType.EaseOutExpo));
        RM.musicManager.StopMusic();
        AudioController.Play("Miniboss Howl");
        bigBoyLoop = AudioController.Play("Dialog Tension Loop", 1f, 4);
        bigBoyLoop.pitch = 0.9f;
        _q.currentTarget = entrancePositionTarget;
        entranceCutscene.OnPlay();
        // Polls every frame until the cutscene finishes before handing over to Hovering.
        while (entranceCutscene.GetIsPlaying())
        {
            yield return 0;
        }
        StartCoroutine(RM.os1OverlayManager.SetOverlayProperty(OS1OverlayManager.OverlayType.ActionLines, 0f, 0.5f, EaseType.EaseOutExpo));
        _fsm.ChangeState(States.Hovering, StateTransition.Safe);

        hoveringCam.GetComponent<TeleportHole>().TimedTeleport(1.5f);
    }

    IEnumerator Hovering_Enter()
    {
        bigBoyLoop.pitch = 0.9f;
        hoveringCam.Do();
        _q.currentTarget = _hoveringTargetEaser;
        _hoveringTargetEaser.position = hoveringPositionTarget.position;
        _hoveringTargetSpring.CurrentPos = hoveringPositionTarget.position;
        _hoveringTargetSpring.TargetValue = hoveringPositionTarget.position;

        _q.hoverMaxForce = _qHoverMaxForceStart;

        Quaternion _targetRot = hoveringPositionTarget.rotation;

        // Index 0 is hoveringPositionTarget for _timeForNearTarget seconds; 1..N are far waypoints
        // for _timeForFarTargets each, so at least one far waypoint is needed. With two far
        // waypoints: far 0 for 2 s, far 1 for 2 s, near for 5 s, then far 0 again.
        int _targetIndex = 1;
        float targetTimer = 0;

        // Leaves when stunned or destroyed; only the stunned exit moves on to Stunned.
        while (!_stunnable.GetIsStunned() && !_destroyed)
        {
            targetTimer += 1 * Time.deltaTime;

            if (_targetIndex == 0)
            {
                _hoveringTargetSpring.TargetValue = hoveringPositionTarget.position;
                _targetRot = hoveringPositionTarget.rotation;
                if (targetTimer > _timeForNearTarget)
                {
                    targetTimer = 0;
                    _targetIndex++;
                }
            }
            else
            {
                _hoveringTargetSpring.TargetValue = hoveringFarPositionTargets[_targetIndex - 1].position;
                _targetRot = hoveringFarPositionTargets[_targetIndex - 1].rotation;
                if (targetTimer > _timeForFarTargets)
                {
                    targetTimer = 0;
                    _targetIndex++;
                    if (_targetIndex - 1 >= hoveringFarPositionTargets.Length)
                    {
                        _targetIndex = 0;
                    }
                }
            }

            _hoveringTargetSpring.Update();
            _hoveringTargetEaser.position = _hoveringTargetSpring.CurrentPos;

            // Lerp by 3·deltaTime closes about 5% of the remaining turn per frame at 60 fps.
            _hoveringTargetEaser.rotation = Quaternion.Lerp(_hoveringTargetEaser.rotation, _targetRot, 3f * Time.deltaTime);

            yield return 0;
        }

        if (!_destroyed)
        {
            _fsm.ChangeState(States.Stunned, StateTransition.Safe);
        }
    }

    IEnumerator Stunned_Enter()
    {
        hookGun.SetStunned(true);
        bigBoyLoop.pitch = 0.45f;
        float stunTime = 0;
        stunnedCam.Do();
        // Follows the near waypoint itself and spins it, so the quadcopter turns in place while
        // hoverMaxForce eases toward _qHoverMaxForceOnStun.
        _q.currentTarget = hoveringPositionTarget;
        while (_stunnable.GetIsStunned())
        {
            stunTime += 1f * Time.deltaTime;
            stunTime = Mathf.Clamp(stunTime, 0f, _qStunEaseTime);
            float t = TorvaBexEasing.EaseOutQuad(0, 1f, stunTime / _qStunEaseTime);

            _q.hoverMaxForce = Mathf.Lerp(_qHoverMaxForceStart, _qHoverMaxForceOnStun, t);
            hoveringPositionTarget.Rotate(Vector3.up, stunSpinSpeed * Time.deltaTime, Space.World);

            yield return 0;
        }
        if (!_destroyed)
        {

            // Eases the spun waypoint back to its starting rotation over 0.25 s as hovering
            // resumes.
            hoveringPositionTarget.EaseLocalRotation(hoveringPositionTarget.localRotation, _hoveringStartRot, 0.25f, EaseType.EaseOutExpo);

            _fsm.ChangeState(States.Hovering, StateTransition.Safe);
            hookGun.SetStunned(false);
        }
    }

    /// <summary>
    /// Set on entering Destroyed; Hovering and Stunned check it so they don't change state
    /// afterwards.
    /// </summary>
    private bool _destroyed;
    private bool _polaroidCanKill;
    private float _timeBeforePolaroidCanKill = 1.5f;

    IEnumerator Destroyed_Enter()
    {
        Debug.Log("Destroyed -----------------------------------------");
        _destroyed = true;
        if (_loop != null && _loop.subItem != null)
        {
            _loop.Stop();
        }
        AudioController.Play("Miniboss Damaged", 1f, 0.2f);
        bigBoyLoop.Stop();
        _q.OnBreak();
        // One frame later, stops either loop again if it is still playing.
        yield return 0;
        if (bigBoyLoop != null && bigBoyLoop.IsPlaying())
        {
            bigBoyLoop.Stop();
        }
        if (_loop != null && _loop.IsPlaying())
        {
            _loop.Stop();
        }
    }

    public void OnDoubleStunned()
    {
        // Only a stun that has lasted more than 1.25 s destroys the boss; earlier polaroid hits
        // just log.
        if (_stunnable.GetTimeStunned() > 1.25f)
        {
            _fsm.ChangeState(States.Destroyed, StateTransition.Overwrite);
        }
        else
        {
            Debug.Log("Eh");
        }
    }
}
