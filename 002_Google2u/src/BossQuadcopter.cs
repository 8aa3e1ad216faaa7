/*
 * Runs the boss quadcopter's attacks as coroutines that a fight controller starts and stops. The
 * attacks are bomb-tossing sequences, a ring of haywire bombs, a charge followed by a wind attack,
 * a damage flash and a positional shake. Start caches per-renderer material instances and hides
 * the gear, wind cylinders and shells, so it has to run before any routine does. The bomb routines
 * share _waitingForUsableBombsCleared, which blocks further index-0 bombs until the pending one
 * explodes. Visual effects are driven by writing an "_Amount" float to those materials, and each
 * renderer is disabled when its amount is near zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

public class BossQuadcopter : MonoBehaviour
{
    /// <summary>
    /// Filled in Start through a scene search, so it stays null until Start has run.
    /// </summary>
    [ReadOnly] private BossFight _bossFight;

    [Header("References")]
    public GameObject upgradeGear;

    [Header("Bomb references")]
    public Transform[] bossBombPositions;
    public GameObject bombTemplate;
    public Launcher bombLauncher;
    /// <summary>
    /// Index 0 is the only scale BombRoutine treats as usable, and it attaches the clearing
    /// callback only to that bomb. While a usable bomb is pending or cement is present, draws start
    /// at index 1. With these defaults the usable bomb has scale 1 and the others 3 or 0.5.
    /// </summary>
    public float[] bombScales = { 1, 3, 0.5f };
    public int numBombPositionsPerRoutine = 3;
    public int numBombsPerPosition = 1;
    /// <summary>
    /// Passed through the Random() extension both for the launch force and for the torque magnitude
    /// of each bomb.
    /// </summary>
    private Vector2 BOMB_LAUNCH_FORCE = new Vector2(10, 20);
    /// <summary>
    /// Set when an index-0 bomb is launched and cleared only by that bomb's explode callback. It
    /// survives restarts of BombRoutine, so a new sequence won't add a second usable bomb in the
    /// meantime.
    /// </summary>
    private bool _waitingForUsableBombsCleared;
    public ParticleSystem bombInHoleParticles;
    private const string SFX_BOSS_BOMB_IN_HOLE = "Bomb Beep Hole";
    private const float BOMBS_TIME_BETWEEN_BOMBS = 1f;

    public int numHaywireBombs = 8;
    public float haywireBombDelay = 0.5f;

    [Header("Shake charge and attack references")]
    public Renderer[] windCylinders;
    private Material[] windMats;
    public Transform chargePosition;
    private Vector3 _chargeStartPosition;
    public float chargeTime = 4f;
    public float chargeMaxHeight = 4f;
    public float attackTime = 3f;
    public Renderer chargeShellRenderer;
    private Material _chargeShellMat;


    [Header("Cement gun references")]
    public BossCementGun cementGun;

    [Header("Destroyed references")]
    public ParticleSystem destructionParticles;

    [Header("Damage references")]
    public Renderer damageShellRenderer;
    private Material _damageShellMat;

    private QuadcopterBehavior _q;
    private Coroutine _bombRoutine;
    private Coroutine _bombInHoleRoutine;
    private Coroutine _damageShellRoutine;

    private void Start()
    {
        upgradeGear.SetActive(false);
        _bossFight = FindObjectOfType<BossFight>();
        // Captured once, because ChargeRoutine resets chargePosition to this point and raises it
        // from here on every charge.
        _chargeStartPosition = chargePosition.position;
        _q = GetComponent<QuadcopterBehavior>();
        bombTemplate.SetActive(false);

        // Reading .material gives this renderer its own instance, so the "_Amount" writes affect
        // only this boss.
        _damageShellMat = damageShellRenderer.material;
        _chargeShellMat = chargeShellRenderer.material;
        SetChargeShellAmount(0);

        windMats = new Material[windCylinders.Length];
        for (int i = 0; i < windCylinders.Length; i++)
        {
            windMats[i] = windCylinders[i].material;
        }
        // With intake false the loop starts at index 0, so every wind cylinder is hidden.
        SetWindEffects(0, false);
    }

    public BossFight GetBossFight()
    {
        return _bossFight;
    }

    public void OnBombHit()
    {
        FindObjectOfType<BossFight>().OnBossDamaged();
    }

    #region BOMBLAUNCH
    public void PlayBombRoutine(Action onComplete)
    {
        // Restarting stops the earlier sequence only; bombs already launched keep their callbacks.
        if (_bombRoutine != null)
        {
            StopCoroutine(_bombRoutine);
        }
        _bombRoutine = StartCoroutine(BombRoutine(onComplete));
    }

    private IEnumerator BombRoutine(Action onComplete)
    {
        bool spawnedUsableBomb = false;
        // Cement in the hole counts as a usable bomb already spawned, so this sequence draws only
        // from scale index 1 upward.
        if (RM.substanceManager.GetSubstance() == HoleSubstanceManager.Substance.Cement)
        {
            spawnedUsableBomb = true;
        }
        int currentBombPositions = 0;
        int currentBombsPerPosition = 0;
        bool wait = true;
        int lastBombPosition = -1;
        List<BossBomb> bombs = new List<BossBomb>();
        // Each boss hit adds one stop. For example, the default 3 plus 2 hits gives 5 flights.
        int numBombPositions = numBombPositionsPerRoutine + _bossFight.GetTimesBossHit();
        while (currentBombPositions < numBombPositions)
        {
            int nextPosition = UnityEngine.Random.Range(0, bossBombPositions.Length);
            // Re-rolls so the boss never flies to the same position twice in a row.
            while (nextPosition == lastBombPosition)
            {
                nextPosition = UnityEngine.Random.Range(0, bossBombPositions.Length);
            }
            lastBombPosition = nextPosition;

            // Travel isn't awaited; the fixed one-second wait gives it time to move before the
            // toss.
            StartCoroutine(_q.Travel(QuadcopterBehavior.TravelType.Fly, bossBombPositions[nextPosition], null, true, true, 0.66f, 0.3f));
            yield return new WaitForSeconds(1);

            currentBombsPerPosition = 0;
            while (currentBombsPerPosition < numBombsPerPosition)
            {
                int startIndex = spawnedUsableBomb ? 1 : _waitingForUsableBombsCleared ? 1 : 0;
                int nextBombScaleIndex = UnityEngine.Random.Range(startIndex, bombScales.Length);
                // always spawn a small bomb on the last toss if one hasn't spawned in this sequence
                if (currentBombPositions == numBombPositionsPerRoutine - 1 && !spawnedUsableBomb && !_waitingForUsableBombsCleared)
                {
                    // Compared against numBombPositionsPerRoutine rather than the hit-extended
                    // count. With the defaults the forced usable bomb comes at the third stop
                    // (index 2), even when more stops follow.
                    nextBombScaleIndex = 0;
                }
                
                Action onExplode = null;
                if (nextBombScaleIndex == 0) // spawned bomb *can* fit in hole
                {
                    // Only the explode callback below clears this flag again.
                    _waitingForUsableBombsCleared = true;
                    onExplode = () => OnUsableBombCleared();
                    spawnedUsableBomb = true;
                }

                float scale = bombScales[nextBombScaleIndex];
                BossBomb bomb = LaunchBomb(scale, onExplode);
                FallState f = bomb.GetComponent<FallState>();
                // Entering the hole starts the beep loop and leaving it stops the loop. Since
                // collection can fire repeatedly, a bomb that is knocked out and falls back in
                // beeps again.
                f.OnObjectCollected += () => OnBombCollectedInHole();
                f.OnObjectLaunched += () => OnBombRemovedFromHole();
                f.onlyInvokeOnCollectedOnce = false;
                bombs.Add(bomb);

                currentBombsPerPosition++;
                yield return new WaitForSeconds(BOMBS_TIME_BETWEEN_BOMBS);
            }
            yield return 0;
            currentBombPositions++;
        }
        //ready for when bombs are exploded
        wait = true;
        // Polls once per frame until every bomb from this sequence has either exploded or sits in
        // the hole contents. onComplete fires only then, and never if the routine is cancelled.
        while (wait)
        {
            bool allDone = true;
            for (int i = 0; i < bombs.Count; i++)
            {
                if (!bombs[i].GetExploded() && !RM.holeContents.Contains(bombs[i].gameObject))
                {
                    allDone = false;
                }
            }
            wait = !allDone;
            yield return 0;
        }

        if (onComplete != null)
        {
            onComplete();
        }
    }

    public IEnumerator BombHaywireRoutine(Transform haywirePosition)
    {
        // Unlike BombRoutine, this waits for the flight to finish before dropping.
        yield return StartCoroutine(_q.Travel(QuadcopterBehavior.TravelType.Fly, haywirePosition, null, true, true, 0.66f, 0.3f));

        int numBombsDropped = 0;
        while (numBombsDropped < numHaywireBombs)
        {
            // Always uses the index-0 scale but passes no explode callback, so
            // _waitingForUsableBombsCleared is untouched, and clearing the collection handlers
            // means these bombs don't beep in the hole.
            float scale = bombScales[0];
            BossBomb bomb = LaunchBomb(scale, null, true);
            FallState f = bomb.GetComponent<FallState>();
            f.OnObjectCollected = null;
            f.onCollected = null;
            // Turns the drop point by 360/n per bomb to spread the bombs around a circle. With 8
            // bombs they land 45° apart, and the transform ends a full turn later.
            haywirePosition.Rotate(0f, 360f / numHaywireBombs, 0f);
            yield return new WaitForSeconds(haywireBombDelay);
            numBombsDropped++;
        }
        yield return 0;
    }

    /// <summary>
    /// Stops only the sequence coroutine; its onComplete is never called.
    /// </summary>
    public void CancelBombRoutine()
    {
        if (_bombRoutine != null)
        {
            StopCoroutine(_bombRoutine);
        }
    }

    public void OnBombCollectedInHole()
    {
        // Replacing any running beep loop keeps a single loop active.
        this.StopCoroutineSafe(_bombInHoleRoutine);
        _bombInHoleRoutine = StartCoroutine(BombInHoleRoutine());
    }

    public void OnBombRemovedFromHole()
    {
        Debug.Log("OnBombRemovedFromHole");
        this.StopCoroutineSafe(_bombInHoleRoutine);
    }

    private IEnumerator BombInHoleRoutine()
    {
        float bombInHoleBeepTime = 0.7f;
        float timer = 0;
        // This loop never ends on its own, since the timer resets to 0 after each beep. It runs
        // until OnBombRemovedFromHole or another collection stops it. The timer pauses while the
        // hole holds cement, and with a 0.7 s period the beep and one particle repeat at that
        // interval.
        while (timer <= bombInHoleBeepTime)
        {
            if (RM.substanceManager.GetSubstance() != HoleSubstanceManager.Substance.Cement)
            {
                bombInHoleParticles.transform.position = RM.holePos;
                timer += 1 * Time.deltaTime;
            }
            yield return 0f;
            if (timer >= bombInHoleBeepTime)
            {
                AudioController.Play(SFX_BOSS_BOMB_IN_HOLE);
                bombInHoleParticles.Emit(1);
                timer = 0;
            }
        }
    }

    private void OnUsableBombCleared()
    {
        _waitingForUsableBombsCleared = false;
    }

    private BossBomb LaunchBomb(float scale, Action onExplode, bool haywire = false)
    {
        // Clones the inactive template and then activates the clone. The scale, random rotation,
        // launch force and random torque are applied before the bomb's haywire flag and explode
        // action are set.
        GameObject bomb = Instantiate(bombTemplate);
        bomb.SetActive(true);
        bomb.transform.localScale = Vector3.one * scale;
        bomb.transform.rotation = UnityEngine.Random.rotation;
        bombLauncher.Launch(bomb, BOMB_LAUNCH_FORCE.Random());
        bomb.GetComponent<Rigidbody>().AddRelativeTorque(UnityEngine.Random.onUnitSphere * BOMB_LAUNCH_FORCE.Random());
        BossBomb b = bomb.GetComponent<BossBomb>();
        b.SetHaywire(haywire);
        b.OnLaunched();
        b.SetOnExplodeAction(onExplode);

        return b;
    }
    #endregion

    #region CHARGE AND SHAKE ATTACK
    public IEnumerator ChargeRoutine(float delay = 0)
    {
        // Each charge starts from the cached start point, because the loop below leaves
        // chargePosition raised.
        chargePosition.position = _chargeStartPosition;
        // Travel isn't awaited, so the optional delay is the only wait before the charge-up sounds
        // start.
        StartCoroutine(_q.Travel(QuadcopterBehavior.TravelType.Fly, chargePosition, null, false, true, 0.66f, 0.3f));   
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }      
        AudioController.Play("Boss Charge Loop");
        AudioController.Play("Boss Charge Up");
        yield return SetWindFXRoutine(true, true);
        float timer = 0;
        float t = 0;
        // Lifts chargePosition linearly by chargeMaxHeight and fills the shell from 0 to 1 over
        // chargeTime. The loop sound keeps playing after the routine returns, until
        // UnChargeRoutine or UnAttackRoutine stops it.
        while (timer <= chargeTime)
        {
            t = TorvaBexEasing.Linear(0, 1, timer / chargeTime);
            chargePosition.position = Vector3.Lerp(_chargeStartPosition, _chargeStartPosition + Vector3.up * chargeMaxHeight, t);
            SetChargeShellAmount(timer / chargeTime);
            Debug.Log("CHARGING " + t);
            timer += 1 * Time.deltaTime;
            yield return 0;
        }
    }

    public IEnumerator UnChargeRoutine()
    {
        StopCoroutine("ChargeRoutine");
        yield return 0;
        SetChargeShellAmount(0);
        AudioController.Stop("Boss Charge Loop");
        yield return SetWindFXRoutine(false, true);
        SetChargeShellAmount(0);
    }

    public IEnumerator UnAttackRoutine()
    {
        SetChargeShellAmount(0);
        AudioController.Stop("Boss Charge Loop");
        // Fades the outward wind set, the one that includes cylinder 0, whereas UnChargeRoutine
        // fades the intake set.
        yield return SetWindFXRoutine(false, false);
        SetChargeShellAmount(0);
    }

    public IEnumerator AttackRoutine()
    {
        AudioController.Stop("Boss Charge Up");
        AudioController.Play("Boss Attack");
        // Switches the wind from intake to outward flow before the shell drains.
        yield return SetWindFXRoutine(true, false);
        float timer = 0;

        while (timer <= attackTime)
        {
            // The ease argument reaches 1 at half of attackTime (1.5 s with the default 3) and
            // keeps growing after that, while the loop still runs for the full attackTime.
            SetChargeShellAmount(TorvaBexEasing.EaseOutExpo(1, 0, timer / (attackTime * 0.5f)));
            timer += 1 * Time.deltaTime;
            yield return 0;
        }
    }

    private IEnumerator SetWindFXRoutine(bool on, bool intake)
    {
        // Turning on fades 0→1 and turning off fades 1→0, each over 0.4 s with an exponential
        // ease-out.
        float startAmount = on ? 0 : 1;
        float targetAmount = on ? 1 : 0;
        float timer = 0;
        float fxTime = 0.4f;
        TorvaBexEasing.EaseType ease = TorvaBexEasing.EaseType.EaseOutExpo;
        while (timer <= fxTime)
        {
            SetWindEffects(TorvaBexEasing.Ease(startAmount, targetAmount, timer / fxTime, ease), intake);
            timer += Time.deltaTime;
            yield return 0;
        }
    }

    private void SetWindEffects(float t, bool intake)
    {
        // Intake mode skips cylinder 0 and reverses the flow speed to -1, so cylinder 0 shows only
        // during the outward attack. Any cylinder is hidden whenever t is 0.
        for (int i = intake ? 1 : 0; i < windMats.Length; i++)
        {
            windCylinders[i].gameObject.SetActive(t > 0);
            windMats[i].SetFloat("_Amount", t);
            windMats[i].SetFloat("_Speed", intake ? -1 : 1);
        }
    }
    #endregion

    #region TAKEDAMAGE AND DESTRUCTION
    public void OnTakeDamage()
    {
        AudioController.Play("Boss Damaged");
        this.StopCoroutineSafe(_damageShellRoutine);
        _damageShellRoutine = StartCoroutine(DamageShellRoutine());
    }

    private IEnumerator DamageShellRoutine()
    {
        yield return new WaitForSeconds(0.2f);
        float timer = 0;
        float flashTime = 0.04f;
        int numFlashes = 3 * 2;
        int currentFlash = 0;
        // Toggles the shell between 0 and 1 every 0.04 s. currentFlash counts up to 7 phases
        // (0,1,0,1,0,1,0), which gives three bright flashes before the fade-out.
        while (timer <= flashTime)
        {
            SetDamageShellAmount(currentFlash.IsOdd() ? 1 : 0);
            yield return 0;
            timer += 1 * Time.deltaTime;

            if (timer >= flashTime)
            {
                currentFlash++;
                if (currentFlash <= numFlashes)
                {
                    timer = 0;
                }
            }
        }
        // After the flashes, the shell jumps to full and then eases out to 0 over 1.5 s.
        SetDamageShellAmount(1);
        float flashOutTime = 1.5f;
        timer = 0;
        while (timer <= flashOutTime)
        {
            SetDamageShellAmount(TorvaBexEasing.EaseOutQuad(1, 0, timer / flashOutTime));
            timer += 1 * Time.deltaTime;
            yield return 0;
        }
        SetDamageShellAmount(0);
    }

    private void SetDamageShellAmount(float t)
    {
        _damageShellMat.SetFloat("_Amount", t);
        // Values under 0.01 hide the renderer, so a shell that has faded to nearly nothing isn't
        // drawn.
        damageShellRenderer.gameObject.SetActive(t > 0.01f);
    }

    private void SetChargeShellAmount(float t)
    {
        _chargeShellMat.SetFloat("_Amount", t);
        chargeShellRenderer.gameObject.SetActive(t > 0.01f);
    }
    #endregion

    #region POSITIONCHANGES

    public IEnumerator BossShakePosition(float intensity, float speed, float time, bool unfreezeOnComplete = true)
    {
        Vector3 startPos = transform.position;
        FallState _f = GetComponent<FallState>();
        // Freezing FallState keeps it from moving the boss while the sine offset is written each
        // frame. The shake amplitude decays from 1 to 0 along transform.up over the given time.
        _f.Freeze();
        float timer = 0;
        while (timer <= time)
        {
            transform.position = Utils.GetSineOffsetPosition(startPos, transform.up, intensity, speed, TorvaBexEasing.EaseOutQuad(1, 0, timer / time), 0);
            timer += 1 * Time.deltaTime;
            yield return 0;
        }
        // Callers can pass false to leave the boss frozen for a following step.
        if (unfreezeOnComplete)
        {
            _f.Unfreeze();
        }
    }
    #endregion

    #region DESTRUCTION
    public void SetDestroyed(bool destroyed)
    {
        // A destroyed boss keeps the damage shell at a steady 0.4 while the destruction particles
        // play.
        SetDamageShellAmount(destroyed ? 0.4f : 0);
        if (destroyed)
        {
            destructionParticles.Play();
        }
        else
        {
            destructionParticles.Stop();
        }
    }
    #endregion

    #region UPGRADE

    public void SetUpgraded(bool upgraded)
    {
        upgradeGear.SetActive(upgraded);
    }

    #endregion
}
