/*
 * Runs a boss fight as a MonsterLove state machine over States, with each state's behaviour in
 * methods named State_Enter, State_Exit and State_Finally. Outside callers start it with
 * StartBossFight, report bomb hits through OnBossDamaged, and drive the hack phase with
 * OnBossHackStart and OnBossHackComplete. From there the states chain themselves: Intro leads to
 * Cement, then Bombs, Charge and Attack in a loop; Damaged returns to Cement until health runs
 * out, then Upgrade sends the boss back to Charge. During Haywire, hits chip away health until
 * Explode. Health, hit counts and the upgrade flags are fields shared across these coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;
using MonsterLove.StateMachine;

public class BossFight : MonoBehaviour
{
    /// <summary>
    /// Created in Awake by Initialize(this), which binds the state methods below by their names;
    /// every transition in this class goes through it.
    /// </summary>
    private StateMachine<States> fsm;

    public enum States
    {
        Hidden,
        Intro,
        Cement,
        Bombs,
        Charge,
        Attack,
        Damaged,
        Upgrade,
        Hacking,
        Haywire,
        Explode,

        GameOver,
    }
    
    public bool debugMode = true;
    private bool _debugWindowMinimized = true;

    /// <summary>
    /// Set to bossMaxHealth in Intro_Enter and again near the end of Upgrade_Enter. It drops by
    /// _bombHitDamage per hit in Damaged_Enter or by a fixed share per hit in Haywire, and a value
    /// at or below zero picks the next phase.
    /// </summary>
    private int _bossCurrentHealth;
    
    // Total times this boss has been bombed.
    private int _timesBossHit = 0;
    
    /// <summary>
    /// Set true at the end of Upgrade_Enter; from then on Attack loops straight back to Charge, and
    /// Charge_Enter may add its one-time delay.
    /// </summary>
    private bool _afterUpgrade;
    
    // Has howled after the most recent hit.
    private bool _hasHowledSinceLastHit;

    // Times player was shot and must restart the bomb cycle.
    private int _timesPlayerHit = 0;
    
    // Did they complete this boss without the shot phase
    private bool _completedWithoutDamage = false;

    public GameObject bossQuadcopter;
    private QuadcopterBehavior _q;
    private BossQuadcopter _bossQ;

    // Sequence for the boss' intro.
    [TabGroup("Intro")]
    public GameCutscene introCutscene;
    [TabGroup("Intro")]
    public Transform bossIntroPosition;
    
    // Gets the boss ready to launch bombs.
    [TabGroup("Bombs")]
    public GameCutscene bossBombCutscene;
    [TabGroup("Bombs")]
    public Transform bossBombPosition;

    // Sequence when player hits boss with bomb.
    [TabGroup("Damaged")]
    public GameCutscene damagedCutscene;
    [TabGroup("Damaged")]
    public GameCutscene explodeCutscene;
    [TabGroup("Damaged")]
    public ParticleSystem explodeFinalParticles;

    // Gets the boss ready to attack the player.
    [TabGroup("Charge")]
    public Transform bossChargePosition;
    /// <summary>
    /// Kept so a running charge can be stopped before a new one starts and in Charge_Finally.
    /// </summary>
    private Coroutine _bossChargeRoutine;

    // Sequence for the final fight.
    [TabGroup("Attack")]
    public GameCutscene bossAttackCutscene;
    [TabGroup("Attack")]
    public Transform bossAttackPosition;
    [TabGroup("Attack")]
    public Animator balloonAnimator;
    private const string ANIM_ATTACK_BOOL = "Attacking";

    // Sequence for the cement form.
    [TabGroup("Cement")]
    public Transform bossCementPosition;
    [TabGroup("Cement")]
    public GameCutscene bossCementBlockLaunchCutscene;
    [TabGroup("Cement")]
    public Transform bossCementBlockLaunchPosition;
    
    [TabGroup("Upgrade")]
    public GameCutscene upgradeDefeatedCutscene;
    [TabGroup("Upgrade")]
    public GameCutscene upgradeLeaveCutscene;
    [TabGroup("Upgrade")]
    public Transform upgradeLeavePosition;
    [TabGroup("Upgrade")]
    public Spline upgradeLeavePath;
    [TabGroup("Upgrade")]
    public GameCutscene upgradeEnterCutscene;
    [TabGroup("Upgrade")]
    public Transform upgradeEnterPosition;
    [TabGroup("Upgrade")]
    public OS1DialogBlock upgradeLeaveConversation;
    [TabGroup("Upgrade")]
    public OS1DialogBlock upgradeEnterConversation;

    /// <summary>
    /// Latches after the first charge that follows the upgrade, so the _upgradeDelayTime pause is
    /// applied once.
    /// </summary>
    private bool _usedUpgradeDelay;
    [TabGroup("Upgrade")]
    public GameObject bkHackerObject;

    [TabGroup("Hacking")]
    public ParticleSystem hackEffectParticles;
    [TabGroup("Hacking")]
    public ParticleSystem hackAlertParticles;
    
    [TabGroup("Haywire")]
    public Transform bossHaywirePosition;
    /// <summary>
    /// Kept so a new haywire hit restarts the shake instead of layering a second one on top.
    /// </summary>
    private Coroutine _haywireDamagedShake;

    // How many hits to defeat
    public int bossMaxHealth = 100;
    /// <summary>
    /// Damage from one regular bomb hit. With bossMaxHealth at 100 it takes three hits: 100 to 60,
    /// to 20, then to -20.
    /// </summary>
    private int _bombHitDamage = 40;
    // How many hits player can take before game over.
    public int playerHitsBeforeGameOver = 12;
    /// <summary>
    /// Seconds passed to ChargeRoutine on the first charge after the upgrade.
    /// </summary>
    private float _upgradeDelayTime = 1.5f;

    [HeaderAttribute("Game Over")]
    public OS1Delivery gameOverDelivery;
    public GameCutscene gameOverCutscene;

    public TeleportHole _teleportAfterExplode;

    private void Awake()
    {
        // Both components come from the same quadcopter object: _q is used for travel, freezing
        // and breaking, _bossQ for attacks, damage and shakes.
        _q = bossQuadcopter.GetComponent<QuadcopterBehavior>();
        _bossQ = bossQuadcopter.GetComponent<BossQuadcopter>();
        
        _afterUpgrade = false;
        bkHackerObject.SetActive(false);
        
        fsm = StateMachine<States>.Initialize(this);
        // Starting in Hidden keeps the quadcopter inactive until StartBossFight moves to Intro.
        fsm.ChangeState(States.Hidden);
    }
    
    /// <summary>
    /// Kept between frames because GUI.Window returns the dragged position, which is written back
    /// here.
    /// </summary>
    private Rect windowRect = new Rect(20, 20, 120, 50);

    /// <summary>
    /// Shows debug window.
    /// </summary>
    private void OnGUI()
    {
        // The window is drawn only inside the editor and only while debugMode is set.
        if (debugMode && Application.isEditor)
        {
            windowRect = GUI.Window(0, windowRect, DebugWindow, "BossFight");
        }
    }

    /// <summary>
    /// Window for debug purposes. 
    /// </summary>
    /// <param name="windowID">Unique ID</param>
    void DebugWindow(int windowID)
    {
        // When minimized the window holds just a Show button; opening it sets the height to 300 so
        // the other buttons fit, and Hide sets it back to 50.
        if (_debugWindowMinimized)
        {
            if (GUILayout.Button("Show"))
            {
                _debugWindowMinimized = false;
                windowRect.height = 300;
            }
        }
        else
        {
            // Shows up when debug window open.
            if (GUILayout.Button("Hide"))
            {
                _debugWindowMinimized = true;
                windowRect.height = 50;
            }

            if (GUILayout.Button("STATE: Intro"))
            {
                fsm.ChangeState(States.Intro);
            }
            
            if (GUILayout.Button("STATE: Upgrade"))
            {
                // The debug jumps use Overwrite, so they interrupt whatever state coroutine is
                // running instead of waiting for it.
                fsm.ChangeState(States.Upgrade, StateTransition.Overwrite);
            }
                        
            if (GUILayout.Button("STATE: Haywire"))
            {
                fsm.ChangeState(States.Haywire, StateTransition.Overwrite);
            }

            if (GUILayout.Button("STATE: Explode"))
            {
                fsm.ChangeState(States.Explode, StateTransition.Overwrite);
            }
            
            if (GUILayout.Button("TAKE DAMAGE"))
            {
                // Goes through the normal damage path, so it lands in Damaged or, during Haywire,
                // removes one haywire share.
                OnBossDamaged();
            }

            if (GUILayout.Button("Start Tornado"))
            {
                RM.tornado.StartTornadoSequence();
            }
        }


        
        // Called last with no area, so the whole window acts as the drag handle.
        GUI.DragWindow();
    }
    
    public void OnBossHackStart()
    {
        // Overwrite cuts off the current state at once, so its Finally cleanup stops any charge,
        // attack or bomb volley before Hacking freezes the boss.
        fsm.ChangeState(States.Hacking, StateTransition.Overwrite);
    }

    public void OnBossHackComplete()
    {
        // Safe lets a transition that is still running finish before Haywire begins.
        fsm.ChangeState(States.Haywire, StateTransition.Safe);        
    }


    #region States

    private IEnumerator Hidden_Enter()
    {
        // Waits one frame before deactivating the quadcopter.
        yield return 0;
        bossQuadcopter.SetActive(false);
    }

    private void Hidden_Exit()
    {
        // Reactivated when leaving Hidden, so the boss is visible before Intro_Enter runs.
        bossQuadcopter.SetActive(true);
    }

    public void StartBossFight()
    {
        fsm.ChangeState(States.Intro);
    }

    private IEnumerator Intro_Enter()
    {
        // Puts the boss in its non-upgraded form and takes the balloon out of its attack animation
        // before the intro plays.
        _bossQ.SetUpgraded(false);
        balloonAnimator.SetBool(ANIM_ATTACK_BOOL, false);
        yield return new WaitForEndOfFrame();

        AudioController.PlayMusic("mus_boss");
        StartCoroutine(_q.Travel(QuadcopterBehavior.TravelType.Teleport, bossIntroPosition));
        
        // Bosses flight sound.
        if (!AudioController.IsPlaying("Boss Flying Loop"))
        {
            AudioController.Play("Boss Flying Loop");
        }
        
        // Health is filled before the boss bar is shown, so the bar starts full.
        _bossCurrentHealth = bossMaxHealth;
        RM.os1StatusBars.GetBar(OS1StatusBarsManager.Type.BossHP).SetBossFightBar(true, true, false);

        introCutscene.gameObject.SetActive(true);

        RM.os1RumbleManager.RumbleStartPriority(0.35f);
        AudioController.Play("Boss Intro");
        introCutscene.OnPlay();
        
        // Polls each frame; the state stays in Intro until the cutscene reports it has stopped.
        while (introCutscene.GetIsPlaying())
        {
            yield return 0;
        }

        RM.os1RumbleManager.RumbleStopPriority();

        RM.os1StatusBars.GetBar(OS1StatusBarsManager.Type.PlayerHP).SetBossFightBar(true, true, false);
        
        // Cement_Enter plays the block launch only once the boss has been hit, so a fight with no
        // hits yet goes straight to the crosshair.
        fsm.ChangeState(States.Cement, StateTransition.Safe);
    }

    private void Intro_Exit()
    {
        introCutscene.gameObject.SetActive(false);
    }

    public void OnBossDamaged()
    {
        // In Haywire a hit lowers health in place, and the state changes only when health runs
        // out. In any other state, Overwrite replaces the current state with Damaged and
        // interrupts it.
        if (fsm.State == States.Haywire)
        {
            _bossQ.OnTakeDamage();
            
            // Each haywire hit removes an equal share of max health, rounded up. With 100 max health
            // and 3 haywire bombs, each hit takes 34, so three hits reach zero or below.
            // A numHaywireBombs of zero divides by zero.
            _bossCurrentHealth -= Mathf.CeilToInt((float) bossMaxHealth / _bossQ.numHaywireBombs);
            // The bar animates to the new fraction, for example 66 / 100 = 0.66 after one 34-point
            // hit.
            RM.os1StatusBars.GetBar(OS1StatusBarsManager.Type.BossHP).ChangeBossFightBarAmount((float)_bossCurrentHealth / bossMaxHealth, 0.025f, 0.4f);

            float bombShakeStrength = 1f;
            // Stopping the previous shake first keeps rapid hits from running two shakes on the
            // boss at once.
            if (_haywireDamagedShake != null)
            {
                StopCoroutine(_haywireDamagedShake);
            }
            
            _haywireDamagedShake = StartCoroutine(_bossQ.BossShakePosition(1.8f,32f, bombShakeStrength));
            
            if (_bossCurrentHealth <= 0)
            {
                // Airborne bombs are blown up before the explode sequence starts.
                DestroyActiveBombs();

                Debug.Log(" GOING TO DESTROYED");
                fsm.ChangeState(States.Explode, StateTransition.Safe);
                return;
            }
            else
            {
                return;
            }
        }
        
        fsm.ChangeState(States.Damaged, StateTransition.Overwrite);
    }

    private void DestroyActiveBombs()
    {
        // Searches the whole scene for BossBomb objects on each call.
        var bombs = FindObjectsOfType<BossBomb>();
        for (int i = 0; i < bombs.Length; ++i)
        {
            // Bombs that are already on the island will not be turned off!
            if (bombs[i].gameObject.activeInHierarchy && bombs[i].transform.GetPositionY() > 0f && !RM.holeContents.Contains(bombs[i].gameObject))
            {
                // Only active bombs above height zero that are not listed in RM.holeContents are
                // forced to explode.
                bombs[i].ForceExplode();
            }
        }
    }

    private IEnumerator Damaged_Enter()
    {
        Debug.Log("DAMAGED entER");
        
        // Cleared so the next Bombs_Enter plays the howl again after this hit.
        _hasHowledSinceLastHit = false;
        
        AudioController.Stop("Boss Charge Up");
        
        // A regular hit always costs _bombHitDamage: for example, 60 becomes 20 and the bar
        // animates to 20 / 100 = 0.2.
        _bossCurrentHealth -= _bombHitDamage;
        RM.os1StatusBars.GetBar(OS1StatusBarsManager.Type.BossHP).ChangeBossFightBarAmount((float)_bossCurrentHealth / bossMaxHealth, 0.8f, 1f);

        
        // Once counted, this makes every later Cement_Enter open with the block launch.
        _timesBossHit++;

        _bossQ.OnTakeDamage();

        // Shakes the boss.
        const float damagedTime = 2.5f;
        // damagedTime is passed both as the shake's third argument and as the wait below.
        StartCoroutine(_bossQ.BossShakePosition(1.8f,32f, damagedTime));

        damagedCutscene.OnPlay(() => { });

        // Health is checked only after the wait, so the hit sequence plays out before Upgrade or
        // Cement.
        yield return new WaitForSeconds(damagedTime);

        if (_bossCurrentHealth <= 0)
        {
            // Reaching zero here leads to Upgrade, not Explode; Explode is reached only through
            // haywire hits in OnBossDamaged.
            fsm.ChangeState(States.Upgrade, StateTransition.Safe);
        }
        else
        {
            // Player is out of cement
            if (RM.substanceManager.GetSubstance() == HoleSubstanceManager.Substance.Cement)
            {
                RM.substanceManager.SetSubstance(HoleSubstanceManager.Substance.None);
            }
            
            fsm.ChangeState(States.Cement, StateTransition.Safe);
        }
    }

    public int GetTimesBossHit()
    {
        return _timesBossHit;
    }
    
    /// <summary>
    /// Uses integer division, so 100 and 40 return 2.
    /// </summary>
    public int GetMaxHitsRequiredToDefeat()
    {
        return bossMaxHealth / _bombHitDamage;
    }

    /// <summary>
    /// Disables the player's hole movement, flies the boss to bossBombPosition, then plays the bomb
    /// cutscene with action lines, shake, howl and rumble. It returns when the cutscene's callback
    /// fires and the action lines start fading out.
    /// </summary>
    private IEnumerator HowlRoutine()
    {
        bool wait = true;
        RM.holeMovement.DisableMovement(true);
        
        yield return StartCoroutine(_q.Travel(QuadcopterBehavior.TravelType.Animate, bossBombPosition));
        
        StartCoroutine(RM.os1OverlayManager.SetOverlayProperty(OS1OverlayManager.OverlayType.ActionLines, 1f, 0.35f, TorvaBexEasing.EaseType.EaseOutExpo));
        StartCoroutine(_bossQ.BossShakePosition(3f, 60f, bossBombCutscene.GetTotalTime()));

        AudioController.Play("Boss Howl");
        RM.os1RumbleManager.RumbleStart(0.4f, 0.66f);
        bossBombCutscene.OnPlay(() =>
        {
            wait = false;
        });
        
        while (wait)
        {
            yield return 0;
        }
        
        StartCoroutine(RM.os1OverlayManager.SetOverlayProperty(OS1OverlayManager.OverlayType.ActionLines, 0f, 0.35f, TorvaBexEasing.EaseType.EaseOutExpo));
        _hasHowledSinceLastHit = false;
    }

    private IEnumerator Bombs_Enter()
    {
        // The howl plays once per hit. Damaged_Enter clears the flag and this block sets it after
        // the howl, so Bombs entered again from Attack without a new hit skips it.
        if (!_hasHowledSinceLastHit)
        {
            yield return StartCoroutine(HowlRoutine());
            _hasHowledSinceLastHit = true;
        }

        bool wait;

        RM.cameraManager.GoToCamera(0);

        wait = true;
        // The callback clears wait when the boss's bomb routine ends; the loop below polls it each
        // frame.
        _bossQ.PlayBombRoutine(() => { wait = false; });
        while (wait)
        {
            yield return 0;
        }

        fsm.ChangeState(States.Charge, StateTransition.Safe);
    }

    /// <summary>
    /// Runs on every exit from Bombs, including the Overwrite into Damaged, so the volley is
    /// cancelled and airborne bombs are cleared.
    /// </summary>
    private void Bombs_Finally()
    {
        RM.os1RumbleManager.RumbleStopPriority();
        _bossQ.CancelBombRoutine();
        DestroyActiveBombs();
    }

    private IEnumerator Charge_Enter()
    {
        float delay = 0f;
        
        // Delay between upgrade increasing difficulty and started charge. 
        if (_afterUpgrade && !_usedUpgradeDelay)
        {
            delay = _upgradeDelayTime;
            _usedUpgradeDelay = true;
        }
        
        RM.cameraManager.GoToCamera(2);
        RM.os1RumbleManager.RumbleStartPriority(0.30f);
        if (_bossChargeRoutine != null)
        {
            StopCoroutine(_bossChargeRoutine);
        }

        _bossChargeRoutine = StartCoroutine(_bossQ.ChargeRoutine(delay));

        // Waiting on the stored coroutine ends this state when ChargeRoutine finishes.
        yield return _bossChargeRoutine;
        RM.os1RumbleManager.RumbleStopPriority();

        fsm.ChangeState(States.Attack, StateTransition.Safe);
    }

    private void Charge_Finally()
    {
        RM.os1RumbleManager.RumbleStopPriority();
        if (_bossChargeRoutine != null)
        {
            StopCoroutine(_bossChargeRoutine);
        }
        
        // Runs on every exit, so the rumble stops and UnChargeRoutine starts whether the charge
        // finished or was interrupted.
        StartCoroutine(_bossQ.UnChargeRoutine());
    }

    private IEnumerator Attack_Enter()
    {
        // The player hit is counted once the boss reaches the attack position, before the attack
        // plays.
        yield return StartCoroutine(_q.Travel(QuadcopterBehavior.TravelType.Animate, bossAttackPosition));
        _timesPlayerHit++;

        // Fraction of player health left, for example 1 - 3 / 12 = 0.75 after 3 of 12 hits; it is
        // then eased with EaseInCubic before the bar moves to it.
        float barAmount = 1 - ((float)_timesPlayerHit / playerHitsBeforeGameOver);
        barAmount = TorvaBexEasing.EaseInCubic(0, 1, barAmount);
        Debug.Log(("Bar Amount: " + barAmount));
        RM.os1StatusBars.GetBar(OS1StatusBarsManager.Type.PlayerHP).ChangeBossFightBarAmount(barAmount, 1f, 1f);
                
        RM.os1RumbleManager.RumbleStartPriority(0.4f);
        
        balloonAnimator.SetBool(ANIM_ATTACK_BOOL, true);
        
        StartCoroutine(_bossQ.AttackRoutine());

        bool wait = true;
        bossAttackCutscene.OnPlay(() =>
        {
            wait = false;
        });

        while (wait)
        {
            yield return 0;
        }
                
        RM.os1RumbleManager.RumbleStopPriority();
        // Every attack that plays to its end clears the no-damage flag that Upgrade_Enter may have
        // set.
        _completedWithoutDamage = false;
        _q.StopAllTravel();
        balloonAnimator.SetBool(ANIM_ATTACK_BOOL, false);
        // Picks the next state: GameOver once hits reach playerHitsBeforeGameOver, straight back
        // to Charge after the upgrade, Bombs if the player's substance is cement, otherwise
        // Cement.
        if (_timesPlayerHit >= playerHitsBeforeGameOver)
        {
            Debug.Log("Game Over!");
            fsm.ChangeState(States.GameOver);
        }
        else if (_afterUpgrade)
        {
            fsm.ChangeState(States.Charge);
        }
        else if (RM.substanceManager.GetSubstance() == HoleSubstanceManager.Substance.Cement)
        {
            fsm.ChangeState(States.Bombs);
        }
        else
        {            
            fsm.ChangeState(States.Cement);
        }
    }

    /// <summary>
    /// Also stops the attack cutscene and balloon animation when Attack is cut off by Hacking,
    /// Damaged or a debug jump.
    /// </summary>
    private void Attack_Finally()
    {
        RM.os1RumbleManager.RumbleStopPriority();
        bossAttackCutscene.OnStop();
        balloonAnimator.SetBool(ANIM_ATTACK_BOOL, false);
        StartCoroutine(_bossQ.UnAttackRoutine());

    }


    /// <summary>
    /// Crosshair coroutine of the current Cement pass; it is stopped before a new one starts and in
    /// Cement_Finally.
    /// </summary>
    private Coroutine _crosshairRoutine;

    private IEnumerator Cement_Enter()
    {
        RM.cameraManager.GoToCamera(0);
        if (GetTimesBossHit() > 0)
        {
            // After the boss has been hit, each Cement pass opens with the block launch and waits
            // for it to finish.
            yield return StartCoroutine(CementBlockRoutine());
        }
        
        if (_crosshairRoutine != null)
        {
            StopCoroutine(_crosshairRoutine);
        }
        
        // The crosshair routine gets a callback that flies the boss to bossCementPosition. The
        // state waits on the crosshair routine itself, then moves to Bombs.
        _crosshairRoutine =
            StartCoroutine(_bossQ.cementGun.CrosshairRoutine(() =>
            {
                StartCoroutine(
                    _q.Travel(QuadcopterBehavior.TravelType.Fly, bossCementPosition, null, true)
                );
            }));
        
        yield return _crosshairRoutine;

        fsm.ChangeState(States.Bombs, StateTransition.Safe);
    }

    private IEnumerator CementBlockRoutine()
    {
        yield return 0;
        
        // Waits until the boss reaches the launch position before the howl and gun sequence.
        yield return StartCoroutine(_q.Travel(QuadcopterBehavior.TravelType.Animate, bossCementBlockLaunchPosition, null, false, false));
        Debug.Log("Flew there");
        
        RM.cameraManager.ShakeSequenceStart(8f, 0.1f, 1f);
        
        AudioController.Play("Boss Howl");

        RM.os1RumbleManager.RumbleStart(0.4f, 0.66f);

        // Timed sequence: 1 second of howl, 2 seconds of gun loop sound, then half a second more,
        // so the camera shake starts easing out 3.5 seconds after arrival.
        yield return new WaitForSeconds(1f);

        AudioController.Play("Boss Cement Block Gun Loop");

        yield return new WaitForSeconds(2f);

        AudioController.Stop("Boss Cement Block Gun Loop");
        
        yield return new WaitForSeconds(0.5f);
        
        RM.cameraManager.ShakeSequenceEnd(0.3f);
    }

    private void Cement_Finally()
    {
        RM.os1RumbleManager.RumbleStopPriority();
        
        StopCoroutine(_crosshairRoutine);

        StopCoroutine("Cement_Enter");
        StopCoroutine("CrosshairRoutine");
        StopCoroutine("GunRoutine");
        StopCoroutine("SetBeam");
        StopCoroutine("SetHit");
        StopCoroutine("SetCrosshair");

        // CancelCementGun runs on every exit from Cement, including one caused by an interrupting
        // hit.
        StartCoroutine(_bossQ.cementGun.CancelCementGun());
        
    }

    private IEnumerator Upgrade_Enter()
    {
        // If the boss reaches Upgrade with no player hit counted, the flag Explode_Enter checks
        // for the achievement is set.
        if (_timesPlayerHit <= 0)
        {
            _completedWithoutDamage = true;
        }
        
        RM.substanceManager.SetSubstance(HoleSubstanceManager.Substance.None);
        // The destroyed look is held through the defeat cutscene and the leave flight, and cleared
        // once the boss reaches upgradeLeavePosition.
        _bossQ.SetDestroyed(true);
        
        AudioController.StopMusic();
        
        AudioController.Play("Boss Damaged");
        AudioController.Play("Boss Defeated Loop");
        
        RM.os1RumbleManager.RumbleStartPriority(0.5f, 2f);
        
        RM.os1StatusBars.GetBar(OS1StatusBarsManager.Type.BossHP).SetBossFightBar(false, true, false);
        RM.os1StatusBars.GetBar(OS1StatusBarsManager.Type.PlayerHP).SetBossFightBar(false, true, false);


        upgradeDefeatedCutscene.OnPlay();

        while (upgradeDefeatedCutscene.GetIsPlaying())
            yield return 0;
        
        upgradeLeaveCutscene.OnPlay();
        
        AudioController.Stop("Boss Flying Loop");
        AudioController.Stop("Boss Defeated Loop");
        
        // The leave flight follows upgradeLeavePath to upgradeLeavePosition; the leave cutscene is
        // stopped only after arrival.
        yield return StartCoroutine(_q.Travel(QuadcopterBehavior.TravelType.Animate, upgradeLeavePosition, upgradeLeavePath));
        upgradeLeaveCutscene.OnStop();
        
        _bossQ.SetDestroyed(false);

        bool wait = true;
        // The callback clears wait when the dialog block ends; the loop polls it each frame.
        RM.os1DialogSystem.StartBlock(upgradeLeaveConversation, () => wait = false);
        
        while (wait)
            yield return 0;
        
        // The same path object is reordered and rebuilt here, then used again for the flight to
        // upgradeEnterPosition.
        upgradeLeavePath.splineNodesArray.Reverse();
        upgradeLeavePath.UpdateSpline();
        _bossQ.SetUpgraded(true);
        
        AudioController.Play("Boss Flying Loop");
        AudioController.PlayMusic("mus_boss");
        
        upgradeEnterCutscene.OnPlay();
        yield return StartCoroutine(_q.Travel(QuadcopterBehavior.TravelType.Animate, upgradeEnterPosition, 
            upgradeLeavePath));
        upgradeEnterCutscene.OnStop();

        wait = true;
        RM.os1DialogSystem.StartBlock(upgradeEnterConversation, () => wait = false);

        while (wait)
            yield return 0;
        
        //Turn on the bkHacker
        bkHackerObject.SetActive(true);
        

        GameCutscene.isPlaying = false;
        
        // The upgraded phase starts with full boss health and a reset player hit count, so the
        // player again has playerHitsBeforeGameOver hits.
        _bossCurrentHealth = bossMaxHealth;
        RM.os1StatusBars.GetBar(OS1StatusBarsManager.Type.BossHP).SetBossFightBar(true, true, true);

        _timesPlayerHit = 0;
        RM.os1StatusBars.GetBar(OS1StatusBarsManager.Type.PlayerHP).SetBossFightBar(true, true, false);

        // From here Attack returns straight to Charge, and Charge_Enter applies its one-time
        // delay.
        _afterUpgrade = true;

        fsm.ChangeState(States.Charge, StateTransition.Safe);
    }
        
    private void Upgrade_Finally()
    {
        RM.os1RumbleManager.RumbleStopPriority();
    }
    
    /// <summary>
    /// Hacking makes no transition of its own; it waits for OnBossHackComplete to move on to
    /// Haywire.
    /// </summary>
    private void Hacking_Enter()
    {        
        RM.os1RumbleManager.RumbleStopPriority();
        // Freezes the quadcopter's FallState component for the hack.
        _q.GetComponent<FallState>().Freeze();
        
        AudioController.Stop("Boss Charge Up");
        AudioController.Stop("Boss Flying Loop", 0.5f);
        
        // SET MUSIC
        RM.musicManager.StopMusic();
        AudioController.StopMusic();
    }


    private IEnumerator Haywire_Enter()
    {
        AudioController.Play("Boss Flying Loop");
        AudioController.Play("Boss Hacked");
        AudioController.Play("Boss Hacked Loop");
        
        hackEffectParticles.Play();

        bool wait = true;
        // The state waits for damagedCutscene's callback before the alert particles play and the
        // boss moves.
        damagedCutscene.OnPlay(()=> { wait = false;});
        while (wait)
        {
            yield return 0;
        }
        hackAlertParticles.Play();
        
        RM.cameraManager.GoToCamera(3);

        yield return StartCoroutine(_q.Travel(QuadcopterBehavior.TravelType.Animate, bossHaywirePosition));

        AudioController.Play("Boss Howl");

        RM.os1RumbleManager.RumbleStart(0.4f, 0.66f);

        // Haywire has no exit of its own; it lasts until OnBossDamaged takes health to zero and
        // switches to Explode.
        yield return StartCoroutine(_bossQ.BombHaywireRoutine(bossHaywirePosition));

        yield return 0;
    }

    private IEnumerator Explode_Enter()
    {
        _bossQ.SetDestroyed(true);

        AudioController.StopMusic();
        
        AudioController.Play("Boss Damaged");
        AudioController.Play("Boss Destruction Loop");
        AudioController.Stop("Boss Hacked Loop");
        
        RM.os1StatusBars.GetBar(OS1StatusBarsManager.Type.BossHP).SetBossFightBar(false, true, false);
        RM.os1StatusBars.GetBar(OS1StatusBarsManager.Type.PlayerHP).SetBossFightBar(false, true, false);

        // Sequence is a child of the quad, which has been destroyed by the beginning of the sequence!
        explodeCutscene.transform.SetParent(null);
        
        RM.os1RumbleManager.RumbleStartPriority(0.5f);
        
        hackAlertParticles.Stop();
        
        bool wait = true;
        explodeCutscene.OnPlay(()=> { wait = false;});
        while (wait)
        {
            yield return 0;
        }

        RM.os1RumbleManager.RumbleStopPriority();
        
        AudioController.Stop("Boss Flying Loop");
        
        RM.cameraManager.GoToCamera(0);
        // After the explode cutscene ends, the camera returns to view 0 and the teleport is
        // started with a one-second argument.
        _teleportAfterExplode.TimedTeleport(1f);
        
        // The achievement is granted only if the no-damage flag set in Upgrade_Enter survived
        // every later attack.
        if (_completedWithoutDamage)
        {
            OS1Achievements.UpdateAchievement("FLAWLESS_BOSS_FIGHT");
        }
    }

    /// <summary>
    /// Starts the final break-up; Explode_Enter itself does not call it.
    /// </summary>
    public void OnBossExplode()
    {
        StartCoroutine(BossExplodeRoutine());
    }
    
    /// <summary>
    /// Runs two escalating shakes, 1 second then 0.25 seconds long, before the final particles play
    /// and the quadcopter breaks.
    /// </summary>
    private IEnumerator BossExplodeRoutine()
    {
        AudioController.Stop("Boss Destruction Loop");
        _bossQ.destructionParticles.Stop();

        RM.os1RumbleManager.RumbleStartPriority(0.3f, 1f);
        
        StartCoroutine(_bossQ.BossShakePosition(2f,32f,1f, false));
        yield return new WaitForSeconds(1f);
        
        AudioController.Play("Boss Explode");
        RM.os1RumbleManager.RumbleStartPriority(.65f, .25f);

        StartCoroutine(_bossQ.BossShakePosition(5f, 32f,.5f, false));
        yield return new WaitForSeconds(.25f);
        
        // Unparented before _q.OnBreak so the particles no longer follow the quadcopter's
        // transform.
        explodeFinalParticles.transform.SetParent(null);
        explodeFinalParticles.Play();
        RM.os1RumbleManager.RumbleStartPriority(1f, 0.6f);
        
        _q.OnBreak();
    }

    private IEnumerator GameOver_Enter()
    {
        AudioController.StopMusic();
        AudioController.Stop("Boss Flying Loop");
        AudioController.Play("Character Fall");
        
        gameOverCutscene.OnPlay();

        RM.os1RumbleManager.RumbleStartPriority(0.5f, 2);
        
        yield return new WaitForSeconds(2);
        RM.os1RumbleManager.RumbleStopPriority();

        // Only the first game over plays the game over delivery: the seen flag is saved and its
        // scene is queued and played. Later game overs reset the game directly.
        if (DataManager.GetHasSeenGameOverCutscene())
        {
            RM.game.ResetGame();
        }
        else
        {
            DataManager.SetHasSeenGameOverCutscene(1);
            DataManager.SetCurrentDelivery(gameOverDelivery);
            RM.sceneManager.OnQueueLevel(gameOverDelivery.scene);
            RM.sceneManager.OnPlayQueuedLevel();
        }
        
    }
    #endregion

    
}
