/*
 * Tracks a danger level, shown by a sliding snake indicator, that rises on danger events with a
 * cutscene and decays over time. RangerDangerSpot calls OnDangerEvent, and only one DangerRoutine
 * runs at a time while further events wait in a queue. Update lowers the level while no routine
 * has it frozen, and SetDangerLevelSign moves the indicator one notch per level. Passing
 * maxDangerLevel starts a one-time breakdown that launches snakes and debris. From then on, decay
 * stops and OnDangerEvent drops events that arrive with no routine running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;
using Random = UnityEngine.Random;

public class RangerRadio : MonoBehaviour {
    public int minDangerLevel = 0;
    /// <summary>
    /// Starts at 1 with the timer at 0. With minDangerLevel 0, the first unfrozen frame drops the
    /// level to 0 and slides the sign to the start notch.
    /// </summary>
    int dangerLevel = 1;
    public float deescalationTime = 1f;
    float timer;
    public float freezeAfterDangerTime = 0.5f;
    bool _isFrozen;
    bool _exceededMaxDangerLevel;
    public float escalationTime = .2f;
    public int maxDangerLevel = 10;

    public Animator owlAnimator;
    public Animator towerAnimator;
    public Animator rangerAnimator;
    public Transform snakeIndicator;
    Vector3 snakeIndicatorStartPos;
    public float snakeIndicatorNotchWidth = 1f;
    public float snakeIndicatorEaseTime = 0.6f;
    public FallState[] snakesToLaunch;
    bool _rangerHasMoved;

    List<int> dangerEventQueue = new List<int>();

    Coroutine snakeIndicatorMoveRoutine;
    Vector3 snakeIndicatorTargetPos;
    
    public float dangerCutscenePredelay = 0.8f;
    public float dangerCutsceneDelay = 1f;
    public float dangerCutsceneSignDelay = 1f;
    public GameCutscene dangerCutscene;
    Coroutine dangerCoroutine;

    [Header("Breakdown Objects")]
    public float breakdownBuildupTime = 2f;
    public float breakdownAnimationTime = 0.4f;
    public ParticleSystem sparkParticles;
    public ParticleSystem smokeParticles;
    public ParticleSystem explosionParticles;
    public ParticleSystem waterExplosionParticles;
    public FallState[] objectsToLaunch;
    public Transform rockBase;
    public float launchForce = 8f;
    public float snakeLaunchForce = 10f;
    public RangerDangerSpot[] dangerSpots;

    public GameCutscene breakdownCutscene;

    // Use this for initialization
    private void Start() {
        snakeIndicatorStartPos = snakeIndicator.localPosition;
        for (int i = 0; i < snakesToLaunch.Length; i++) {
            // The snakes' parent objects stay hidden until BreakDownRoutine activates them.
            snakesToLaunch[i].transform.parent.gameObject.SetActive(false);
        }
    }

    // Update is called once per frame
    private void Update() {
        if (!_rangerHasMoved) {
            // The ranger's Move trigger fires once, the first time the camera manager's index is
            // past 0.
            if (RM.cameraManager.GetIndex() > 0) {
                _rangerHasMoved = true;
                rangerAnimator.SetTrigger("Move");
            }
        }
        
        if (dangerLevel > minDangerLevel && !_exceededMaxDangerLevel) {
            if (!_isFrozen) {
                timer -= 1 * Time.deltaTime;
                // normalTime falls from 1 to 0 as the timer drains, so 1 - normalTime drives a
                // sine offset around the current notch between drops.
                float normalTime = timer / deescalationTime;
                // Each time the timer runs out, the level drops by one and the timer restarts. The
                // level therefore falls one notch per deescalationTime until it reaches
                // minDangerLevel.
                if (timer <= 0) {
                    dangerLevel--;
                    SetDangerLevelSign(dangerLevel);
                    timer = deescalationTime;
                }
                else {
                    snakeIndicator.localPosition = 
                        Utils.GetSineOffsetPosition(snakeIndicatorTargetPos, Vector3.forward, snakeIndicatorNotchWidth*0.25f, 50f, 1f-normalTime, 0);
                }
            }
        }
    }

    void SetDangerLevelSign(int level) {
        Debug.Log("Current Danger Level Set To: " + level);
        if (snakeIndicatorMoveRoutine!=null) StopCoroutine(snakeIndicatorMoveRoutine);
        // The target is the start position plus one notch along local forward per level; with
        // notch width 1, level 3 sits 3 units forward. Any running ease is stopped first so two
        // eases do not fight over the indicator.
        snakeIndicatorTargetPos = snakeIndicatorStartPos + Vector3.forward * snakeIndicatorNotchWidth* level;
        snakeIndicatorMoveRoutine = 
            TorvaBexEasing.EaseLocalPositionTo(snakeIndicator, snakeIndicatorTargetPos, snakeIndicatorEaseTime, TorvaBexEasing.EaseType.EaseOutElastic);
    }

    public void OnDangerEvent(int dangerPoints) {
        // An event that arrives during a routine is queued and replayed once that routine ends.
        if (dangerCoroutine != null) {
            Debug.Log("Received a danger event while carrying out the danger routine. Queuing.");
            dangerEventQueue.Add(dangerPoints);
            return;
        }
        
        if (_exceededMaxDangerLevel) return;
        // The target level is the current level plus the event's points; for example, level 2 with
        // 2 points targets 4.
        dangerCoroutine = StartCoroutine(DangerRoutine(dangerPoints+dangerLevel));
    }
    
    IEnumerator DangerRoutine(int newDangerLevel) {
        yield return new WaitForSeconds(dangerCutscenePredelay);
        dangerCutscene.OnPlay();
        // Freezing pauses Update's decay for the rest of the routine.
        _isFrozen = true;
        yield return new WaitForSeconds(dangerCutsceneDelay);
        rangerAnimator.SetTrigger("Alert");
        AudioController.Play("Ranger Walkie Talkie");
        yield return new WaitForSeconds(dangerCutsceneSignDelay);
        owlAnimator.SetTrigger("Danger");
        towerAnimator.SetTrigger("Do");
        AudioController.Play("Snake Danger Increment");
        
        RM.os1RumbleManager.Rumble_ImpactSmall();
        // Steps up one level per escalationTime. Passing maxDangerLevel starts the breakdown once.
        while (dangerLevel < newDangerLevel) {
            dangerLevel++;
            // Levels above the maximum do not move the sign. The first of them starts the
            // breakdown, and the loop keeps climbing to the target at escalationTime intervals.
            if (dangerLevel>maxDangerLevel) {
                if (!_exceededMaxDangerLevel) OnExceedMaxDangerLevel();
            }
            else {
                SetDangerLevelSign(dangerLevel);
            }

            yield return new WaitForSeconds(escalationTime);
        }

        // Decay stays paused for another freezeAfterDangerTime. It then resumes with a full timer,
        // so the first drop is a whole period away.
        float freezeTimer = freezeAfterDangerTime;
        while (freezeTimer > 0) {
            freezeTimer -= 1 * Time.deltaTime;
            yield return null;
        }
        timer = deescalationTime;
        _isFrozen = false;
        // Clearing the handle before the replay lets the queued OnDangerEvent start a fresh
        // routine instead of being queued again.
        dangerCoroutine = null;
        towerAnimator.ResetTrigger("Do");
        yield return null;
        // The most recently queued event is replayed first; earlier ones wait for the end of later
        // routines.
        if (dangerEventQueue.Count > 0) {
            OnDangerEvent(dangerEventQueue[dangerEventQueue.Count-1]);
            dangerEventQueue.RemoveAt(dangerEventQueue.Count-1);
        }
    }

    [Button(ButtonSizes.Small)]
    void OnExceedMaxDangerLevel() {
        Debug.Log("Exceeded Max Danger LEvel");
        // Setting the flag first stops Update's decay and any further entry into DangerRoutine
        // through OnDangerEvent.
        _exceededMaxDangerLevel = true;
        StartCoroutine(BreakDownRoutine());
    }

    IEnumerator BreakDownRoutine() {
        RM.musicManager.StopMusic();
        FindObjectOfType<HoleSnake>().SetSnakeHole(false);
        AudioController.Play("Snake Danger Breakdown");
        dangerCutscene.OnStop();
        breakdownCutscene.OnPlay();
        float timer = breakdownBuildupTime;
        Vector3 snakeIndicatorPos = snakeIndicator.localPosition;
        RM.os1RumbleManager.RumbleStartPriority(0.33f);
        smokeParticles.Play();
        // Over breakdownBuildupTime, 1 - (normalTime - 0.2) runs from 0.2 up to about 1.2. This
        // feeds the sine offset around the indicator position captured before the loop.
        while (timer >= 0) {
            float normalTime = timer / breakdownBuildupTime;
            snakeIndicator.localPosition =
                Utils.GetSineOffsetPosition(snakeIndicatorPos, Vector3.forward, snakeIndicatorNotchWidth * 0.8f, 60f, 1f - (normalTime - 0.2f), 0);
            
            yield return null;
            timer -= 1 * Time.deltaTime;
        }
        smokeParticles.Stop();
        // Targeting one notch past the current level pushes the indicator beyond its last step.
        SetDangerLevelSign(dangerLevel+1);
        owlAnimator.SetTrigger("Breakdown");
        sparkParticles.Play();
        yield return new WaitForSeconds(breakdownAnimationTime);
        RM.os1RumbleManager.RumbleStopPriority();
        owlAnimator.enabled = false;
        towerAnimator.enabled = false;
        CameraFade.StartAlphaFade(Color.white, true, 0.2f);
        yield return new WaitForSeconds(0.15f);
        CameraFade.StartAlphaFade(Color.white, true, 0.8f);
        // Each snake is enabled, alerted, unfrozen and launched away from rockBase with a velocity
        // change of snakeLaunchForce. Its direction comes from the objectsToLaunch entry at the
        // same index, so objectsToLaunch needs at least as many entries as snakesToLaunch.
        for (int i = 0; i < snakesToLaunch.Length; i++) {
            snakesToLaunch[i].transform.parent.gameObject.SetActive(true);
            snakesToLaunch[i].transform.parent.gameObject.GetComponent<Snake>().OnAlert();
            snakesToLaunch[i].freezeUntilCamera = 0;
            snakesToLaunch[i].GetRigidbody().isKinematic = false;
            snakesToLaunch[i].GetRigidbody()
                .AddForce((objectsToLaunch[i].transform.position-rockBase.transform.position).normalized* snakeLaunchForce,ForceMode.VelocityChange);
        }
        explosionParticles.SetLoop(false);
        explosionParticles.Play();
        waterExplosionParticles.Play();
        // Debris flies outward along the line from rockBase through each object, at launchForce as
        // a velocity change.
        for (int i = 0; i < objectsToLaunch.Length; i++) {
            objectsToLaunch[i].freezeUntilCamera = 0;
            objectsToLaunch[i].GetRigidbody().isKinematic = false;
            objectsToLaunch[i].GetRigidbody()
                .AddForce((objectsToLaunch[i].transform.position-rockBase.transform.position).normalized*launchForce,ForceMode.VelocityChange);
        }
        RM.os1RumbleManager.Rumble_ImpactHuge();
        RM.cameraManager.ShakeDirectional(20);
        // One frame passes after the impact before the cutscene stops and the camera advances.
        yield return null;
        breakdownCutscene.OnStop();
        RM.cameraManager.NextCamera();

        // Disabling the spots stops their Update, so they send no further danger events.
        foreach (var dSpot in dangerSpots) {
            dSpot.enabled = false;
        }

        rangerAnimator.SetTrigger("Explode");
        rangerAnimator.updateMode = AnimatorUpdateMode.AnimatePhysics;
        rangerAnimator.enabled = false;
        FindObjectOfType<Searchlight>().SetDisabled();
        RM.musicManager.SetMusic(MusicTrack.dustclears);
        RM.musicManager.StartMusic();
    }
}
