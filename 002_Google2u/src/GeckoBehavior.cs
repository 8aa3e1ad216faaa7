/*
 * Controls a gecko that blends its material colour into the ground while hiding and drops that
 * camouflage while running, switched by the AI's escape messages. SetState only records the new
 * state and restarts a short delay (0.5 s into hiding, 0.2 s into running), after which Update
 * applies the camouflage, audio and particles once. Energy drains while running and recovers while
 * hiding, and it scales the AI's jump force, step time and the animator's run speed. Each
 * GeckoMaterial wraps one material slot, writing its camo amount and colour either at once or
 * through a coroutine the gecko tracks, so a new change stops the old one.
 */
using UnityEngine;
using System.Collections;
using Sirenix.OdinInspector;

[SelectionBase]
public class GeckoBehavior : MonoBehaviour {

    public Animator anim;

    public GeckoMaterial[] mats;

    public float camoChangeTime = 1.0f;

    AIBehavior _ai;

    /// <summary>
    /// Kept between 0 and 1 by UpdateEnergy.
    /// </summary>
    float _currentEnergy;
    float _energyRecoverySpeed = 0.75f;
    float _energyLossSpeed = 0.4f;


    enum State
    {
        Hiding,
        Running
    }
    State _currentState;
    float _stateSwitchTimeHiding = 0.5f;
    float _stateSwitchTimeRunning = 0.2f;
    float _stateTimer;
    /// <summary>
    /// Becomes true once the current state's effects have been applied, so they fire once per
    /// change.
    /// </summary>
    bool _switched;

    float _startStepSpeed;
    float _startStepTime;
    float _startJumpUpForce;

    ParticleSystem _sweatParticles;

    AudioObject _runLoop;

    void Start()
    {
        for (int i = 0; i < mats.Length; i++)
        {
            mats[i].Init();
        }

        _sweatParticles = GetComponentInChildren<ParticleSystem>();

        _ai = GetComponent<AIBehavior>();

        // Base AI values are captured once; energy always scales from these, never from already
        // scaled values.
        _startStepTime = _ai.avgStepTime;
        _startStepSpeed = _ai.jumpForwardForce;
        _startJumpUpForce = _ai.jumpUpForce;

        _currentEnergy = 1.0f;
        
        anim.SetBool("Running", false);
        // The forced call leaves the timer and _switched as they are, so the hiding effects still
        // fire after the first 0.5 s.
        SetState(State.Hiding, false);

        SetCamoflague(true, true);
    }

    float GetStateSwitchTime()
    {
        if(_currentState == State.Hiding)
        {
            return _stateSwitchTimeHiding;
        }
        if(_currentState == State.Running)
        {
            return _stateSwitchTimeRunning;
        }

        return 0.0f;
    }

    void Update()
    {
        _stateTimer += 1f * Time.deltaTime;

        if(!_switched && _stateTimer > GetStateSwitchTime())
        {
            _switched = true;
            if(_currentState == State.Hiding)
            {
                SetCamoflague(true);

                // The run loop is stopped only while it plays and has a subItem; otherwise the
                // reference is kept.
                if(_runLoop != null && _runLoop.IsPlaying() && _runLoop.subItem != null)
                {
                    _runLoop.Stop();
                    _runLoop = null;
                }
            }
            else if(_currentState == State.Running)
            {
                SetCamoflague(false);
                AudioController.Play("sfx_gecko_alert");

                // Checking first keeps a second run loop from stacking on one already playing.
                if(!AudioController.IsPlaying("sfx_gecko_run_loop"))
                {
                    _runLoop = AudioController.Play("sfx_gecko_run_loop");
                }

                if(_sweatParticles != null)
                {
                    _sweatParticles.Play();
                }
            }
        }

        switch(_currentState)
        {
            case State.Hiding:
                UpdateEnergy(true);
                break;
            case State.Running:
                UpdateEnergy(false);
                break;
            default:
                break;
        }

        float energyModifier = TorvaBexEasing.EaseInQuad(0f, 1f, _currentEnergy / 1f);

        // The floor keeps the jump force at least 0.1 even with no energy.
        _ai.jumpForwardForce = Mathf.Max(0.1f, _startStepSpeed * energyModifier);

        // Step time grows as the eased energy falls: at 1 it is the base time and at 0 it is
        // doubled.
        _ai.avgStepTime = _startStepTime * (1f + (1.0f - energyModifier));

        // Yaw spin from 0 to 0.01 maps to 0 to 1 (clamped), which keeps the run animation going
        // while the gecko turns on the spot.
        float angModifier = Mathf.InverseLerp(0f, 0.01f, _ai.GetRigidbody().angularVelocity.y);

        anim.SetFloat("RunSpeed", TorvaBexEasing.EaseOutExpo(0f, 1f, Mathf.Clamp01(energyModifier + angModifier)));
    }

    void UpdateEnergy(bool resting)
    {
        // recovering
        if(resting)
        {
            // At 0.75 per second an empty gecko recovers fully in about 1.3 s, and at 0.4 per
            // second a full one empties in 2.5 s.
            _currentEnergy += _energyRecoverySpeed * Time.deltaTime;
        }
        else
        {
            // using
            _currentEnergy -= _energyLossSpeed * Time.deltaTime;

        }

        _currentEnergy = Mathf.Clamp01(_currentEnergy);
    }

    void SetState(State newState, bool force=false)
    {
        // Re-entering the same state, or a forced set, does not restart the delay.
        if(newState != _currentState && !force)
        {
            _switched = false;
            _stateTimer = 0f;
        }

        _currentState = newState;
    }

    public void OnAIStartedEscaping()
    {
        SetState(State.Running);
        anim.SetBool("Running", true);
    }

    public void OnAIStoppedEscaping()
    {
        SetState(State.Hiding);
        anim.SetBool("Running", false);
    }

    Color GetCamoColor()
    {
        return Utils.GetGroundColor(transform.position);
    }

    public void DebugCamoOn()
    {
        SetCamoflague(true);
    }
    public void DebugCamoOff()
    {
        SetCamoflague(false);
    }

    public void SetCamoflague(bool on, bool force = false)
    {
        for (int i = 0; i < mats.Length; i++)
        {
            // Each material's tracked fade is stopped first so two fades never write the same
            // values.
            if (mats[i].GetCoroutine() != null)
            {
                StopCoroutine(mats[i].GetCoroutine());
            }
            
            if(on)
            {
                if(force)
                {
                    // On means a camo amount of 1 and off means 0; the colour is always the ground
                    // colour under the gecko.
                    mats[i].SetColor(GetCamoColor(), 1.0f);
                }
                else
                {
                    mats[i].SetCoroutine(StartCoroutine(mats[i].SetColorRoutine(GetCamoColor(), 1.0f, camoChangeTime)));
                }
            }
            else
            {
                if(force)
                {
                    mats[i].SetColor(GetCamoColor(), 0.0f);
                }
                else
                {
                    mats[i].SetCoroutine(StartCoroutine(mats[i].SetColorRoutine(GetCamoColor(), 0.0f, camoChangeTime)));
                }
                
            }
            
        }
    }

    [System.Serializable]
    public class GeckoMaterial
    {
        public Renderer _r;
        public int _submesh;

        Material _mat;

        [HideInInspector]
        Coroutine _currentCoroutine;

        public void Init()
        {
            // Renderer.materials returns this renderer's own material instances, so the changes do
            // not reach other objects sharing the asset.
            _mat = _r.materials[_submesh];
        }

        public void SetColor(Color c, float newCamoAmount, float time, MonoBehaviour caller)
        {
            // This overload runs the fade on the caller without recording it, so SetCamoflague
            // cannot stop it.
            caller.StartCoroutine(SetColorRoutine(c, newCamoAmount, time));
        }

        public void SetColor(Color c, float newCamoAmount)
        {
            SetCamoAmount(newCamoAmount);

            SetColor(c);
        }

        public IEnumerator SetColorRoutine(Color c, float newCamoAmount, float time)
        {
            // The fade starts from the shader's current values, so an interrupted fade carries on
            // from where it stopped.
            float startCamoAmount = _mat.GetFloat("_Amount");
            Color startColor = _mat.GetColor("_ColorCamo");
            float timer = 0.0f;

            while (timer <= time)
            {
                SetCamoAmount(TorvaBexEasing.EaseOutExpo(startCamoAmount, newCamoAmount, timer / time));
                
                SetColor(Color.Lerp(startColor, c, TorvaBexEasing.EaseOutExpo(0f, 1f, timer / time)));
                
                // Yielding before the timer advances means the first frame is written at t = 0.
                yield return 0;

                timer += 1f * Time.deltaTime;
            }

            // The exact target values are written after the loop, since the last loop step can
            // stop short of t = 1.
            SetCamoAmount(newCamoAmount);

            SetColor(c);
        }

        public void SetCamoAmount(float amount)
        {
            _mat.SetFloat("_Amount", amount);
        }

        public void SetColor(Color c)
        {
            _mat.SetColor("_ColorCamo", c);
        }

        public void SetCoroutine(Coroutine c)
        {
            _currentCoroutine = c;
        }

        public Coroutine GetCoroutine()
        {
            return _currentCoroutine;
        }
    }
}
