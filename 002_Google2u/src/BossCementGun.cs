/*
 * Runs a boss attack in three stages: cement blocks are slammed down from a randomly chosen
 * template set, then a crosshair chases a delayed trail of the hole position, then a beam fires at
 * that spot for a fixed hold time and turns the hole's substance to cement if it lands close
 * enough. Update keeps a short newest-first history of RM.holePos in holeWaypoints, and the
 * crosshair and beam read it at fixed lag indices so they trail the player. Every coroutine
 * records _cancelVersion when it starts and stops acting once CancelCementGun increments it.
 * CancelCementGun then hides the beam, hit marker and crosshair and melts the blocks. The routines
 * rely on the scales, materials and block pool that Start caches and creates.
 */
using System.Collections;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;
using Object = UnityEngine.Object;

[System.Serializable]
public class BossCementBlockTemplateSet
{
    public Transform cementBlockTemplateHolder;
    BossCementBlockTemplate[] cementBlockTemplates;
    /// <summary>
    /// Matched exactly against GetDifficultyLevel, which is the number of times the boss has been
    /// hit, so sets for the first phase use 0.
    /// </summary>
    public int difficulty = 1;

    /// <summary>
    /// The first call collects the BossCementBlockTemplate components under
    /// cementBlockTemplateHolder (including the holder itself) and caches the array, so children
    /// added or removed later are not picked up.
    /// </summary>
    public BossCementBlockTemplate[] GetCementBlockTemplates()
    {
        if (cementBlockTemplates != null)
        {
            return cementBlockTemplates;
        }
        else
        {
            cementBlockTemplates = cementBlockTemplateHolder.GetComponentsInChildren<BossCementBlockTemplate>();
            return cementBlockTemplates;
        }
    }
}

public class BossCementGun : MonoBehaviour
{
    public QuadcopterBehavior quadcopter;
    BossQuadcopter _bossQ;

    /// <summary>
    /// Only x and y are zeroed, so the beam and hit marker collapse in width while keeping their
    /// depth scale.
    /// </summary>
    Vector3 _beamHiddenScale = new Vector3(0, 0, 1);
    public Transform beam;
    Vector3 _beamStartScale;
    public ParticleSystem beamParticles;

    public Transform hit;
    Vector3 _hitStartScale;
    public ParticleSystem hitParticles;
    public LayerMask hitLayerMask;

    public Rotate cementMixerRotator;
    public Vector2 cementMixerRotateSpeed = new Vector2(60f, 220f);

    public Transform crosshair;
    Vector3 _crosshairStartPosition;
    Vector3 _crosshairStartScale;
    /// <summary>
    /// Holds the crosshair's own material and its first child's material, both set together by
    /// SetCrosshairAmount.
    /// </summary>
    Material[] _crosshairMats = new Material[2];

    public GameObject cementBlockPrefab;
    public BossCementBlockTemplateSet[] cementBlockTemplates;
    List<BossCementBlock> cementBlocks;

    [HeaderAttribute("Gameplay")] 
    public float holeHitRadius = 2f;
    public float gunHoldTime = 3f;
    [BoxGroup("Crosshair")] public float crosshairSeekTime = 5f;
    [BoxGroup("Crosshair")] public AnimationCurve crosshairFollowCurve;
    [BoxGroup("Crosshair")] public float crosshairBaseSeekSpeed = 5f;
    [BoxGroup("Crosshair")] public float crosshairBaseSeekSpeedGamepad = 5f;
    [BoxGroup("Crosshair")] public float crosshairBaseSeekSpeedTouch = 5f;
    [BoxGroup("Crosshair")] public SpringVector3 crosshairMovementSpring;
    [BoxGroup("Crosshair")] public float crosshairDriftAmount = 2;
    [BoxGroup("Crosshair")] public float crosshairDriftSpeed = 2;
    [BoxGroup("Crosshair")] public float crosshairMoveAfterShotSpeed;
    [BoxGroup("Crosshair")] public Transform laserBeam;
    Material _laserMat;
    int _laserMatID = Shader.PropertyToID("_Amount");
    float _laserBeamStartScale;

    /// <summary>
    /// Newest position sits at index 0, so a higher index means an older and more lagging position.
    /// </summary>
    List<Vector3> holeWaypoints = new List<Vector3>();
    int maxWaypoints = 10;
    float timeBetweenWaypoints = 0.005f;
    /// <summary>
    /// Starts large so the very first Update records a waypoint immediately.
    /// </summary>
    float waypointTimer = 9999;

    int _numShotsTaken;
    /// <summary>
    /// Incremented by CancelCementGun; each coroutine compares it with the value it captured to
    /// know whether it has been cancelled.
    /// </summary>
    int _cancelVersion;

    public float cementBeamCamShakeAmount = 30;
    public float cementBeamCamShakeFrequency = 5;
    
    void Start()
    {
        _bossQ = quadcopter.GetComponent<BossQuadcopter>();

        _crosshairStartScale = crosshair.localScale;
        _crosshairStartPosition = crosshair.transform.position;
        _crosshairMats[0] = crosshair.GetComponent<Renderer>().material;
        _crosshairMats[1] = crosshair.GetChild(0).GetComponent<Renderer>().material;

        _beamStartScale = beam.localScale;
        _hitStartScale = hit.localScale;

        _laserBeamStartScale = laserBeam.localScale.x;
        _laserMat = laserBeam.GetComponent<Renderer>().material;
        SetLaserAmount(0);

        SetupCementBlocks();

        StartCoroutine(SetBeam(false, false));
        StartCoroutine(SetHit(false, false));
        StartCoroutine(SetCrosshair(false, false));
    }

    /// <summary>
    /// Sizes the block pool to the largest template set so that any chosen set can index
    /// cementBlocks[i] directly. An empty cementBlockTemplates array leaves biggestSize at -1 and
    /// the pool empty.
    /// </summary>
    void SetupCementBlocks()
    {
        var biggest = -1;
        var biggestSize = -1;
        for (int i = 0; i < cementBlockTemplates.Length; i++)
        {
            if (cementBlockTemplates[i].GetCementBlockTemplates().Length > biggestSize)
            {
                biggest = i;
                biggestSize = cementBlockTemplates[i].GetCementBlockTemplates().Length;
            }
        }
        
        cementBlocks = new List<BossCementBlock>();
        for (int i = 0; i < biggestSize; i++)
        {
            var go = Instantiate(cementBlockPrefab);
            cementBlocks.Add(go.GetComponent<BossCementBlock>());
        }
    }

    List<BossCementBlockTemplateSet> GetTemplateSetsOfDifficulty(int difficulty)
    {
        var list = new List<BossCementBlockTemplateSet>();
        
        for (int i = 0; i < cementBlockTemplates.Length; i++)
        {
            if (cementBlockTemplates[i].difficulty == difficulty)
            {
                list.Add(cementBlockTemplates[i]);
            }
        }

        return list;
    }

    /// <summary>
    /// Picks one random set of exactly this difficulty and spreads its slams evenly over maxTime,
    /// for example 2 seconds over 4 blocks gives 0.5 seconds between slams. If no set matches, it
    /// ends at once without slamming anything.
    /// </summary>
    public IEnumerator SlamCementBlocks(int difficulty, float maxTime)
    {
        var version = _cancelVersion;
        var sets = GetTemplateSetsOfDifficulty(difficulty);
        if (sets.Count > 0)
        {
            var randomIndex = Random.Range(0, sets.Count);
            var template = sets[randomIndex];
            var timePerBlock = maxTime / template.GetCementBlockTemplates().Length;
            for (int i = 0; i < template.GetCementBlockTemplates().Length; i++)
            {
                cementBlocks[i].Slam(template.GetCementBlockTemplates()[i].transform);
                yield return new WaitForSeconds(timePerBlock);
                // Checked after each wait so that a cancel stops further slams within one
                // interval.
                if (version != _cancelVersion) yield break;
            }
        }
    }

    /// <summary>
    /// Melts every pooled block, one per frame, including any that the chosen set did not slam.
    /// </summary>
    public IEnumerator CleanupCementBlocks()
    {
        for (int i = 0; i < cementBlocks.Count; i++)
        {
            cementBlocks[i].Melt();

            yield return 0;
        }
    }
    
    [Button]
    public void DebugGunRoutine()
    {
        StartCoroutine(GunRoutine(RM.holePos));
    }

    [Button]
    public void DebugCrosshairRoutine()
    {
        StartCoroutine(CrosshairRoutine());
    }

    int GetDifficultyLevel()
    {
        var bossLev = _bossQ.GetBossFight().GetTimesBossHit();

        return bossLev;
    }
    
    /// <summary>
    /// Any scheme other than Gamepad or Mouse falls through to the touch speed.
    /// </summary>
    float GetSeekSpeedByControlMethod()
    {
        if (RM.raycast.GetScheme() == HolePositionRaycast.ControlScheme.Gamepad)
        {
            return crosshairBaseSeekSpeedGamepad;
        } 
        else if (RM.raycast.GetScheme() == HolePositionRaycast.ControlScheme.Mouse)
        {
            return crosshairBaseSeekSpeed;
        }
        return crosshairBaseSeekSpeedTouch;
    }
    /// <summary>
    /// Slams blocks over 40% of the seek time (2 seconds when crosshairSeekTime is 5), then shows
    /// the crosshair and snaps its spring onto the hole. It then lets the crosshair chase the hole
    /// for the seek time, which is 2 seconds longer once the boss has been hit, and finally fires
    /// GunRoutine at wherever the crosshair ended up.
    /// </summary>
    public IEnumerator CrosshairRoutine(System.Action afterSlamBlocks = null)
    {
        var version = _cancelVersion;
        yield return StartCoroutine(SlamCementBlocks(GetDifficultyLevel(), crosshairSeekTime * 0.4f));
        if (version != _cancelVersion) yield break;
        
        StartCoroutine(SetCrosshair(true, true));
        
        // Setting both spring values removes any leftover velocity or offset from an earlier run
        // before the crosshair starts following.
        crosshairMovementSpring.CurrentPos = RM.holePos;
        crosshairMovementSpring.TargetValue = RM.holePos;
        
        UpdateCrosshairPosition(RM.holePos, true);
        
        Vector3 targetPos = RM.holePos;
        float timer = 0;
        float beepTimer = 100;
        Vector2 beepRange = new Vector2(0.6f, 0.04f);

        float crosshairModifiedSeekSpeed = GetSeekSpeedByControlMethod();
        
        float crosshairModifiedSeekTime = crosshairSeekTime;
        if (GetDifficultyLevel() > 0)
        {
            crosshairModifiedSeekTime += 2;
        }

        if (afterSlamBlocks != null)
        {
            afterSlamBlocks();
        }
        
        while (timer <= crosshairModifiedSeekTime && version == _cancelVersion)
        {
            float t = timer / crosshairModifiedSeekTime;
            // Follows the fourth-newest waypoint, so at least four waypoints must already exist.
            // Each Perlin term is shifted into roughly -1..1 and scaled by (1 - t), so the drift
            // fades to zero. With crosshairDriftAmount 2 at t = 0.5, the offset is at most about 1
            // unit on each axis.
            var newTargetPos = holeWaypoints[3] + new Vector3((1f - t) * (Mathf.PerlinNoise(Time.time * crosshairDriftSpeed, 100) - .5f) * 2,
                                                             0, 
                                                              (1f - t) * (Mathf.PerlinNoise(Time.time * crosshairDriftSpeed, 0) - .5f) * 2) * crosshairDriftAmount;
            // The lerp factor grows with crosshairFollowCurve and with frame time, so the
            // crosshair tracks the target more tightly as the seek goes on if the curve rises.
            targetPos = Vector3.Lerp(targetPos, newTargetPos, crosshairFollowCurve.Evaluate(t) *  crosshairModifiedSeekSpeed * Time.deltaTime);
            UpdateCrosshairPosition(targetPos, false);
            SetCementMixerSpeed(cementMixerRotateSpeed.Lerp(t));

            beepTimer += 1 * Time.deltaTime;
            // The beep interval eases from 0.6 s down to 0.04 s, so the beeps speed up toward the
            // shot. beepTimer starts at 100 so the first beep plays on the first frame.
            if (beepTimer > TorvaBexEasing.EaseInOutSine(beepRange.x, beepRange.y, t))
            {
                var beepAudio = AudioController.Play("Boss Crosshair Beep");
                if (beepAudio != null)
                {
                    beepAudio.pitch = TorvaBexEasing.EaseInOutSine(.7f, 1.5f, t);
                }
                crosshair.EaseLocalScaleFrom(_crosshairStartScale * 1.2f, .15f, TorvaBexEasing.EaseType.EaseOutElastic);
                beepTimer = 0;
            }
            
            timer += 1 * Time.deltaTime;
            yield return 0;
        }

        // After a cancel the gun must not fire, so the routine leaves before hiding the crosshair
        // or starting GunRoutine.
        if (version != _cancelVersion) yield break;
        StartCoroutine(SetCrosshair(false, true));
        
        yield return GunRoutine(targetPos);
    }

    /// <summary>
    /// Keeps the crosshair at its starting height. The immediate path places it straight on the
    /// target, and the other path advances the spring one step toward it. In both paths the laser
    /// is aimed at the crosshair and its z scale is set to 0.35 times the distance.
    /// </summary>
    void UpdateCrosshairPosition(Vector3 pos, bool immediate)
    {
        if (immediate)
        {
            pos.y = _crosshairStartPosition.y;
            crosshairMovementSpring.TargetValue = pos;
            crosshair.position = crosshairMovementSpring.TargetValue;
            
            laserBeam.LookAt(crosshair.position, Vector3.up);
            laserBeam.localScale = new Vector3(_laserBeamStartScale, _laserBeamStartScale, Vector3.Distance(laserBeam.position, crosshair.position) * .35f);
        }
        else
        {
            pos.y = _crosshairStartPosition.y;
            crosshairMovementSpring.TargetValue = pos;
            crosshairMovementSpring.Update();
            crosshair.position = crosshairMovementSpring.CurrentPos;

            laserBeam.LookAt(crosshair.position, Vector3.up);
            laserBeam.localScale = new Vector3(_laserBeamStartScale, _laserBeamStartScale, Vector3.Distance(laserBeam.position, crosshair.position) * .35f);
        }
    }

    void Update()
    {
        UpdateHoleWaypoints();
    }

    void UpdateHoleWaypoints()
    {
        // A waypoint is recorded only when the timer exceeds 0.005 s, and the reset to 0 means the
        // next frame only adds time. At about 60 fps a waypoint is therefore stored every other
        // frame.
        if (waypointTimer > timeBetweenWaypoints)
        {
            holeWaypoints.Insert(0, RM.holePos);
            if (holeWaypoints.Count > maxWaypoints)
            {
                // After the insert the list holds maxWaypoints + 1 entries, so this removes the
                // oldest.
                holeWaypoints.RemoveAt(maxWaypoints);
            }

            waypointTimer = 0;
        }
        else
        {
            waypointTimer += 1 * Time.deltaTime;
        }

        for (int i = 0; i < holeWaypoints.Count; i++)
        {
            // Draws debug rays that go from white for the newest waypoint to black for the oldest.
            Debug.DrawRay(holeWaypoints[i], Vector3.up, Color.Lerp(Color.white, Color.black, i / (float) holeWaypoints.Count));
        }
    }

    /// <summary>
    /// Freezes the boss's fall state, stops the mixer, starts the audio, beam, hit marker, boss
    /// shake, camera shake and rumble, and then steers the beam toward a lagging waypoint for
    /// gunHoldTime seconds.
    /// </summary>
    public IEnumerator GunRoutine(Vector3 target)
    {
        var version = _cancelVersion;
        quadcopter.GetComponent<FallState>().Freeze();
        
        SetCementMixerSpeed(0);
        
        AudioController.Play("Boss Cement Gun");
        StartCoroutine(SetHit(true, true));
        StartCoroutine(SetBeam(true, true));
        
        StartCoroutine(_bossQ.BossShakePosition(1.4f, 60, gunHoldTime, true));
        
        RM.cameraManager.ShakeSequenceStart(cementBeamCamShakeAmount, cementBeamCamShakeFrequency, 0.2f);

        var modifiedCrosshairMoveSpeed = GetSeekSpeedByControlMethod();
        RM.os1RumbleManager.RumbleStartPriority(0.3f);
        
        float timer = 0;
        while (timer <= gunHoldTime && version == _cancelVersion)
        {
            // The lag index is eased between 6 and 3 over the hold and truncated to int, so the
            // beam follows older positions early and catches up later. Index 6 needs seven stored
            // waypoints.
            int followIndex = (int) TorvaBexEasing.EaseInQuad(6f, 3f, Mathf.Clamp01(timer / gunHoldTime));
            target = Vector3.Lerp(target, holeWaypoints[followIndex], modifiedCrosshairMoveSpeed * Time.deltaTime);
            beam.LookAt(target, Vector3.up);

            // The ray reaches 100 units and ignores triggers. The hit marker jumps to any surface
            // it hits, but only a point within holeHitRadius of the hole counts as hitting it.
            if (Physics.Raycast(beam.position, beam.forward, out var raycastHit, 100f, hitLayerMask, QueryTriggerInteraction.Ignore))
            {
                hit.position = raycastHit.point;
                if (Vector3.Distance(raycastHit.point, RM.holePos) < holeHitRadius)
                {
                    OnBeamHitHole();
                }
            }

            timer += 1 * Time.deltaTime;
            yield return 0;
        }
        
        RM.os1RumbleManager.RumbleStopPriority();
        RM.cameraManager.ShakeSequenceEnd(1f);
        // Rumble and camera shake are already ended at this point, so a cancelled shot only stops
        // its audio and leaves hiding the beam and hit marker to CancelCementGun.
        if (version != _cancelVersion)
        {
            AudioController.Stop("Boss Cement Gun");
            yield break;
        }
        
        _numShotsTaken ++;
        
        AudioController.Stop("Boss Cement Gun");
        SetCementMixerSpeed(cementMixerRotateSpeed.x);
        StartCoroutine(SetHit(false, true));
        // Waits for the beam to finish shrinking before the blocks start melting.
        yield return SetBeam(false, true);

        StartCoroutine(CleanupCementBlocks());
    }

    /// <summary>
    /// Called every frame the beam stays near the hole, so the check keeps the substance from being
    /// set again once it is already cement.
    /// </summary>
    public void OnBeamHitHole()
    {
        if (RM.substanceManager.GetSubstance() != HoleSubstanceManager.Substance.Cement)
        {
            RM.substanceManager.SetSubstance(HoleSubstanceManager.Substance.Cement);
        }
    }

    IEnumerator SetBeam(bool on, bool animate)
    {
        var version = _cancelVersion;
        // The object is switched on first so the scale ease is visible even when hiding. It is
        // switched off only at the end, and only if no cancel happened meanwhile.
        beam.gameObject.SetActive(true);

        var goalScale = on ? _beamStartScale : _beamHiddenScale;
        if (on)
        {
            beamParticles.Play();
        }
        else
        {
            beamParticles.Stop();
        }

        if (animate)
        {
            yield return beam.EaseLocalScaleTo(goalScale, .3f, TorvaBexEasing.EaseType.EaseOutExpo);
        }
        else
        {
            beam.localScale = goalScale;
            // Even the instant path waits one frame before setting the final active state.
            yield return 0;
        }
        
        if (version != _cancelVersion) yield break;
        beam.gameObject.SetActive(on);
    }

    IEnumerator SetHit(bool on, bool animate)
    {
        var version = _cancelVersion;
        hit.gameObject.SetActive(true);

        var goalScale = on ? _hitStartScale : _beamHiddenScale;
        if (on)
        {
            hitParticles.Play();
        }
        else
        {
            hitParticles.Stop();
        }

        if (animate)
        {
            yield return hit.EaseLocalScaleTo(goalScale, .3f, TorvaBexEasing.EaseType.EaseOutExpo);
        }
        else
        {
            hit.localScale = goalScale;
            yield return 0;
        }
        
        if (version != _cancelVersion) yield break;
        hit.gameObject.SetActive(on);
    }

    IEnumerator SetCrosshair(bool on, bool animate)
    {        
        var version = _cancelVersion;
        crosshair.gameObject.SetActive(true);
        laserBeam.gameObject.SetActive(true);

        // A hidden crosshair is flattened to (0, 1, 0), unlike the beam's hidden scale.
        var goalScale = on ? _crosshairStartScale : new Vector3(0, 1, 0);
        if (animate)
        {
            var transitionTime = .3f;
            crosshair.EaseLocalScaleTo(goalScale, transitionTime, TorvaBexEasing.EaseType.EaseOutExpo);

            var timer = 0f;
            // Fading starts from the materials' current amounts, so reversing during a fade
            // continues from where it was instead of jumping.
            var startLaserAmount = GetLaserAmount();
            var startCrosshairAmount = GetCrosshairAmount();
            while (timer <= transitionTime && version == _cancelVersion)
            {
                var t = timer / transitionTime;
                SetCrosshairAmount(Mathf.Lerp(startCrosshairAmount, on ? 1 : 0, t));
                SetLaserAmount(Mathf.Lerp(startLaserAmount, on ? 1 : 0, t));
                timer += 1 * Time.deltaTime;
                yield return 0;
            }
        }
        else
        {
            crosshair.localScale = goalScale;
            yield return 0;
        }
        
        if (version != _cancelVersion) yield break;
        // The loop ends with t just under 1, so the exact final amounts are set here.
        SetCrosshairAmount(on ? 1 : 0);
        SetLaserAmount(on ? 1 : 0);

        laserBeam.gameObject.SetActive(on);
        crosshair.gameObject.SetActive(on);
    }

    /// <summary>
    /// Incrementing the version first makes routines that are already running leave at their next
    /// check. After one frame, the beam, hit marker and crosshair are hidden instantly, the mixer
    /// returns to its idle speed and the blocks melt.
    /// </summary>
    public IEnumerator CancelCementGun()
    {
        _cancelVersion++;
        StopCoroutine("CrosshairRoutine");
        StopCoroutine("GunRoutine");
        StopCoroutine("SetBeam");
        StopCoroutine("SetHit");
        StopCoroutine("SetCrosshair");
        
        yield return 0;
        
        StartCoroutine(SetBeam(false, false));
        StartCoroutine(SetHit(false, false));
        StartCoroutine(SetCrosshair(false, false));
        
        SetCementMixerSpeed(cementMixerRotateSpeed.x);

        StartCoroutine(CleanupCementBlocks());
    }

    void SetCrosshairAmount(float t)
    {
        for (int i = 0; i < _crosshairMats.Length; i++)
        {
            _crosshairMats[i].SetFloat("_Amount", t);
        }
    }

    float GetCrosshairAmount()
    {
        // Reads only the first material; SetCrosshairAmount writes the same value to both.
        return _crosshairMats[0].GetFloat("_Amount");
    }

    void SetLaserAmount(float t)
    {
        _laserMat.SetFloat(_laserMatID, t);
    }

    float GetLaserAmount()
    {
        return _laserMat.GetFloat(_laserMatID);
    }

    /// <summary>
    /// The routines use cementMixerRotateSpeed.x as the idle speed, 0 while firing and a value
    /// picked by t during the seek.
    /// </summary>
    void SetCementMixerSpeed(float speed)
    {
        cementMixerRotator.speed = speed;
    }
}
