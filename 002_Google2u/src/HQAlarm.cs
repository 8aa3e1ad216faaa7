/*
 * Controls a headquarters alarm made of a screen overlay, alarm and sprinkler sounds, and optional
 * sprinklers that release water volumes and knock loose physics props. The fire alarm's indicator
 * light blinks continuously in Update. OnFirstRocketMissed interrupts the blinking with a
 * spark-and-beep sequence. Turning the alarm on with sprinklers starts SprinklerRoutine, which
 * ends by firing onAlarmRoutineComplete and calling SetAlarm(false). Each SetAlarm call stops any
 * running beep sequence.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Sirenix.OdinInspector;

public class HQAlarm : MonoBehaviour {
    public GameObject overlay;
    private Material _overlayMat;
    private const string MAT_AMOUNT_NAME = "_Amount";
    private const string SFX_NAME = "HQ Alarm";
    private const string SFX_NAME_END = "HQ Alarm Complete";
    private const string SFX_NAME_SPRINKLER = "Sprinkler";
    private AudioObject _alarmAudioObj, _sprinklerLoop;
    private bool _alarmOn = false;
    private SpringFloat _amountSpring = new SpringFloat(15f, 1f);

    public bool useSprinklers = true;
    [ShowIf("useSprinklers", true)] public float alarmRoutineLength = 5f;
    [ShowIf("useSprinklers", true)] public ParticleSystem[] sprinklerParticles;
    [ShowIf("useSprinklers", true)] public WaterVolume[] waterVolumes;
    [ShowIf("useSprinklers", true)] public UnityEvent onAlarmRoutineComplete;

    public FallState fireAlarmFallState;
    public FallState[] sprinklerFallStates;
    public IndicatorLight fireAlarmIndicatorLight;
    public float fireAlarmIndicatorBlinkTime = 0.8f;
    /// <summary>
    /// Ramps from 0 to fireAlarmIndicatorBlinkTime and then restarts. The beep sequence pauses it
    /// through _updateFireAlarmBlink.
    /// </summary>
    private float _fireAlarmBlinkTimer;
    private bool _updateFireAlarmBlink = true;
    public ParticleSystem fireAlarmSparkParticles;

    private Coroutine _alarmBeepRoutine;
    private const string SFX_LIGHT_BLINK = "Click";
    private const string SFX_LIGHT_BEEP = "Beep";
    private const string SFX_LIGHT_SPARK = "Spark";

    private void Start() {
        _overlayMat = overlay.GetComponent<Renderer>().material;
        SetAlarm(false);
    }
    private void Update() {
        UpdateFireAlarmIndicatorLight();
    }
    public void SetUseSprinklers(bool use) {
        useSprinklers = use;
    }
    private void UpdateFireAlarmIndicatorLight() {
        if (fireAlarmIndicatorLight != null && _updateFireAlarmBlink) {
            // On the frame the timer wraps, it resets without setting a colour. The light then
            // ramps from 0 to 1 with EaseOutQuad over the next 0.8 s by default.
            if (_fireAlarmBlinkTimer >= fireAlarmIndicatorBlinkTime) {
                _fireAlarmBlinkTimer = 0f;
            } else {
                _fireAlarmBlinkTimer += 1f * Time.deltaTime;
                fireAlarmIndicatorLight.SetTargetColor(TorvaBexEasing.EaseOutQuad(0f, 1f, _fireAlarmBlinkTimer / fireAlarmIndicatorBlinkTime));
            }
        }
    }
    /// <summary>
    /// Restarts the beep sequence from the beginning if it is already running.
    /// </summary>
    [Button(ButtonSizes.Small)]
    public void OnFirstRocketMissed() {
        if (_alarmBeepRoutine != null) {
            StopCoroutine(_alarmBeepRoutine);
        }
        _alarmBeepRoutine = StartCoroutine(AlarmBeepRoutine());
    }
    /// <summary>
    /// Blinking is paused first so that Update does not overwrite the colours set here.
    /// </summary>
    private IEnumerator AlarmBeepRoutine() {
        _updateFireAlarmBlink = false;
        fireAlarmIndicatorLight.SetTargetColor(1f);
        yield return new WaitForSeconds(0.2f);
        AudioController.Play(SFX_LIGHT_SPARK);
        fireAlarmSparkParticles.Play();
        yield return new WaitForSeconds(0.3f);
        // The tag is changed only for the length of this sequence and is restored at its end.
        fireAlarmFallState.gameObject.tag = "interesting";
        int numBeeps = 0;
        int beepTimes = 4;
        float _beepTimer = 0f;
        float _beepTimeMax = 0.15f;
        // There are four beeps. In each one the light fades from 1 toward 0 over 0.15 s, then both
        // the current and target colours snap to 0 and the beep plays.
        while (numBeeps < beepTimes) {
            while (_beepTimer < _beepTimeMax) {
                fireAlarmIndicatorLight.SetTargetColor(TorvaBexEasing.EaseOutQuad(0f, 1f, 1f - (_beepTimer / _beepTimeMax)));
                _beepTimer += 1f * Time.deltaTime;
                yield return 0;
            }
            _beepTimer = 0f;
            numBeeps++;
            fireAlarmIndicatorLight.SetCurrentColor(0f);
            fireAlarmIndicatorLight.SetTargetColor(0f);
            AudioController.Play(SFX_LIGHT_BEEP);
        }
        fireAlarmIndicatorLight.SetTargetColor(1f);
        yield return new WaitForSeconds(1f);
        // Normal blinking resumes one second after the light is set back to full.
        _updateFireAlarmBlink = true;
        fireAlarmFallState.gameObject.tag = "Untagged";
    }
    [Button(ButtonSizes.Small), HideInEditorMode]
    public void DebugToggleAlarm() {
        SetAlarm(!_alarmOn);
    }
    /// <summary>
    /// Also called from Start with false, when there is no alarm sound yet, so that first call only
    /// hides the water volumes and stops the sprinkler particles.
    /// </summary>
    public void SetAlarm(bool on) {
        if (_alarmBeepRoutine != null) {
            StopCoroutine(_alarmBeepRoutine);
        }
        _alarmOn = on;
        if (on) {
            // The overlay fades in to full over 0.5 s.
            StartCoroutine(RM.os1OverlayManager.SetOverlayProperty(OS1OverlayManager.OverlayType.Alarm, 1f, 0.5f, TorvaBexEasing.EaseType.EaseOutExpo));
            _alarmAudioObj = AudioController.Play(SFX_NAME);
            // The fire alarm prop is released with a random spin only when sprinklers are used.
            if (useSprinklers) {
                _sprinklerLoop = AudioController.Play(SFX_NAME_SPRINKLER);
                StartCoroutine(SprinklerRoutine());
                fireAlarmFallState.freezeUntilCamera = 0;
                fireAlarmFallState.GetRigidbody().isKinematic = false;
                fireAlarmFallState.GetRigidbody().AddRelativeTorque(Random.onUnitSphere * 10f);
            }
        } else {
            // Fade out overlay
            StartCoroutine(RM.os1OverlayManager.SetOverlayProperty(OS1OverlayManager.OverlayType.Alarm, 0f, 0.5f, TorvaBexEasing.EaseType.EaseOutExpo));
            // fade out alarm sound
            if (_alarmAudioObj != null) {
                // The alarm sound, and the sprinkler loop when used, fade over 0.5 s and then
                // stop. The completion sound plays alongside the fade.
                _alarmAudioObj.stopAfterFadeOut = true;
                _alarmAudioObj.FadeOut(0.5f);
                if (useSprinklers) {
                    _sprinklerLoop.stopAfterFadeOut = true;
                    _sprinklerLoop.FadeOut(0.5f);
                }
                AudioController.Play(SFX_NAME_END);
            } else {
                // deactivate particle collision objects
                if (useSprinklers) {
                    // This branch is taken only when no alarm sound has ever been started.
                    SetWaterVolumes(false);
                }
            }
        }
        // Sprinkler particles follow the on/off state, but only while useSprinklers is true.
        if (useSprinklers) {
            SetSprinklerParticles(on);
        }
    }
    private void SetWaterVolumes(bool on) {
        for (int a = 0; a < waterVolumes.Length; a++) {
            if (waterVolumes[a] != null) {
                waterVolumes[a].gameObject.SetActive(on);
            }
        }
    }
    /// <summary>
    /// Turns on each water volume after its own random delay of 0.1 to 0.5 s. With 3 volumes this
    /// takes between 0.3 and 1.5 s, plus another 0.15 s before the sprinklers fall.
    /// </summary>
    private IEnumerator SprinklerRoutine() {
        // Enable water volumes
        for (int a = 0; a < waterVolumes.Length; a++) {
            // The delays add up one after another, so volumes switch on in array order.
            yield return new WaitForSeconds(Random.Range(0.1f, 0.5f));
            waterVolumes[a].gameObject.SetActive(true);
        }
        // Unfreeze sprinklers for a nice effect
        yield return new WaitForSeconds(0.15f);
        for (int a = 0; a < sprinklerFallStates.Length; a++) {
            sprinklerFallStates[a].freezeUntilCamera = 0;
            sprinklerFallStates[a].GetRigidbody().isKinematic = false;
            sprinklerFallStates[a].GetRigidbody().AddForce(Vector3.up * 3f);
            sprinklerFallStates[a].GetRigidbody().AddRelativeTorque(Random.onUnitSphere * 10f);
        }
        // Alarm has finished
        onAlarmRoutineComplete.Invoke();
        // The alarm switches itself off when this routine finishes. The completion event is
        // invoked just before that.
        SetAlarm(false);
    }
    private void SetSprinklerParticles(bool on) {
        for (int a = 0; a < sprinklerParticles.Length; a++) {
            if (on) {
                sprinklerParticles[a].Play();
            } else {
                sprinklerParticles[a].Stop();
            }
        }
    }
}
