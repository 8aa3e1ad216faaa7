/*
 * Runs a hot-air balloon that inflates while heat is applied and breaks free once it has stayed
 * near full inflation. Each frame, BalloonManager.Update decides whether the flame is on, eases a
 * 0..1 heat level and moves an inflation timer up or down. The normalized timer t then drives the
 * inflation clip, a bobbing spring target, the camera pull-back, the rope audio and the shaking of
 * each HookPanel. Holding t at 0.9 or more for breakTime seconds starts OnBreak. OnBreak sets
 * _isBreaking so Update only cools and follows the spring, starts FlyAway to steer the spring
 * along a spline, and releases the panels one by one. Start caches positions, materials and audio
 * handles and calls Setup on every panel, so it must run before Update.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

///<Summary> Hook panel holding a rope of the hot air balloon </Summary>
[System.Serializable]
public class HookPanel
{
    public SimpleRope rope;
    public ParticleSystem dustParticles;
    public ParticleSystem sparkParticles;
    public Transform hookPanel;
    public float heightOffsetFactor = 0.1f;
    public float omegaY = 4;
    /// <summary>
    /// Rest local position captured in Setup; UpdatePanel rebuilds the offset from it each frame,
    /// so offsets never pile up.
    /// </summary>
    private Vector3 startPos;
    public GameObject[] debrisObjects;
    private float panelDislodgeForce = 5;
    private float panelDislodgeTorque = 10;
    public Collider attachedCollider;

    public void Setup()
    {
        startPos = hookPanel.localPosition;
        sparkParticles.SetLoop(false);

        for (int i = 0; i < debrisObjects.Length; i++)
        {
            // Debris is unparented at setup, so it keeps its world placement instead of following
            // the panel's per-frame offset.
            debrisObjects[i].transform.SetParent(null);
        }
    }

    public void UpdatePanel(float t)
    {
        // Frequency grows with t, so at t = 0 the sine stays at 0. Example: t = 0.5, omegaY = 4,
        // Time.time = 1 gives 0.1 * |sin(2)| ≈ 0.091.
        float intensity = heightOffsetFactor * Mathf.Abs(Mathf.Sin(omegaY * t * Time.time));

        Vector3 pos = startPos;
        // The ease-in on t keeps the shake small until inflation is high.
        pos += hookPanel.up * intensity * TorvaBexEasing.EaseInExpo(0, 1, t);

        hookPanel.localPosition = pos;

        // Dust shows only above the same 0.9 level at which BalloonManager starts its break
        // countdown; the isPlaying checks stop it restarting every frame.
        if (t > 0.9f) 
        {
            if (!dustParticles.isPlaying) dustParticles.Play();
        }
        else
        {
            if (dustParticles.isPlaying) dustParticles.Stop();
        }
    }

    public void OnBreakStart()
    {
        dustParticles.Stop();
        sparkParticles.Play();
    }
     
    public void OnBreakEnd()
    {
        rope.gameObject.SetActive(false);
        dustParticles.Emit(10);

        Rigidbody rb = hookPanel.GetComponent<Rigidbody>();
        FallState fs = hookPanel.GetComponent<FallState>();

        fs.freezeUntilCamera = 0;

        // Kinematic is cleared before the impulses, because forces on a kinematic body have no
        // effect; VelocityChange adds the speed directly, whatever the mass.
        rb.isKinematic = false;
        rb.AddForce(hookPanel.up * panelDislodgeForce, ForceMode.VelocityChange);
        rb.AddTorque(Random.onUnitSphere * panelDislodgeTorque, ForceMode.VelocityChange);
        
        for (int i = 0; i < debrisObjects.Length; i++)
        {
            Rigidbody rb2 = debrisObjects[i].GetComponent<Rigidbody>();
            FallState fs2 = debrisObjects[i].GetComponent<FallState>();
            Collider col = debrisObjects[i].GetComponent<Collider>();

            // Debris stops colliding with attachedCollider, so it can fall away from the part it
            // was resting on.
            Physics.IgnoreCollision(col, attachedCollider);

            fs2.freezeUntilCamera = 0;

            rb2.isKinematic = false;
            rb2.AddForce(hookPanel.up * panelDislodgeForce, ForceMode.VelocityChange);
            rb2.AddTorque(Random.onUnitSphere * panelDislodgeTorque, ForceMode.VelocityChange);
        }
    }
}


///<Summary> Manager for heating and releasing the hot air balloon </Summary>
public class BalloonManager : MonoBehaviour
{
    public Transform balloonHolder;
    public SpringVector3 balloonHolderSpring;

    private Vector3 balloonHolderStartPos;

    /// <summary>
    /// Clip that is scrubbed by inflation rather than played; its speed is set to 0 in Start.
    /// </summary>
    public string inflationAnimName = string.Empty;
    public Animation inflationAnim;
    /// <summary>
    /// Seconds of full heat needed to reach t = 1; inflationTimer is clamped to 0..inflationTime.
    /// </summary>
    public float inflationTime = 10;
    /// <summary>
    /// A Lerp rate, not a duration; a larger value makes the heat level follow the flame faster.
    /// </summary>
    public float rampUpTime = 1;
    /// <summary>
    /// Seconds t must stay at or above 0.9 before the break starts.
    /// </summary>
    public float breakTime = 3;

    public ParticleSystem balloonFlameParticles;
    public ParticleSystem balloonFlameSparkParticles;

    public HookPanel[] panels;

    public float camMoveAmount = 6;

    private float inflationTimer;
    /// <summary>
    /// Used as the 0..1 heat level: flame emission, flame volume, basket _HeatAmount and inflation
    /// speed.
    /// </summary>
    private float rampUpTimer;
    private float breakTimer;
    public AnimationCurve heightOffsetApplicationCurve;

    public Renderer basketRenderer;
    private Material[] basketMats;
    public Camera cam;
    private Vector3 camStartPos;
    public Spline balloonFlyPath;
    public GameObject pup;
    public float balloonFlyAwaySpeed = 2;
    public float balloonFlyAwayRotation = 1;

    private AudioObject ropeTensionAudio;
    private AudioObject flameLoopAudio;

    public float minHoleDistForFlame = 2;

    public float balloonFlyTime = 4;

    /// <summary>
    /// x is used while Mathf.Round(t) is 0 (t up to 0.5) and y above that, so the bobbing switches
    /// style halfway through inflation.
    /// </summary>
    public Vector2 heightOffsetFactor;
    public Vector2 omegaY;

    /// <summary>
    /// Running time fed to the bobbing sine.
    /// </summary>
    private float index;

    private bool _heatOn;
    private bool _isBreaking;

    ///<Summary> Balloon start; hook functions to corresponding items </Summary>
    void Start()
    {
        pup.SetActive(false);
        
        camStartPos = cam.transform.position;

        balloonHolderStartPos = balloonHolder.localPosition;
        balloonHolderSpring.CurrentPos = balloonHolderStartPos;
        balloonHolderSpring.TargetValue = balloonHolderStartPos;

        balloonFlameParticles.Play();

        // With speed 0 the clip never advances on its own; Update sets its normalizedTime each
        // frame.
        inflationAnim[inflationAnimName].speed = 0;
        inflationAnim.Play(inflationAnimName);

        balloonFlameSparkParticles.SetLoop(false);

        // Renderer.materials gives this renderer its own instances, so _HeatAmount changes affect
        // only this basket.
        basketMats = basketRenderer.materials;

        for (int i = 0; i < panels.Length; i++)
        {
            panels[i].Setup();
        }

        // Both loops start silent; Update sets their volume from t and the heat level.
        ropeTensionAudio = AudioController.Play("Rope Tension Loop", 0, 0, 0);
        flameLoopAudio = AudioController.Play("Stovetop Loop", 0, 0, 0);
    }

    ///<Summary> Set the balloon height and add ripple effect </Summary>
    void Update()
    {
        // While breaking, the heat target is 0 so the glow fades, and the spring, whose target
        // FlyAway sets, moves the holder in world space.
        if (_isBreaking)
        {
            float heat = 0.0f;

            // Each frame moves rampUpTime * deltaTime of the gap; with rampUpTime 1 at 50 fps that
            // is 2% per frame.
            rampUpTimer = Mathf.Lerp(rampUpTimer, heat, rampUpTime * Time.deltaTime);

            for (int i = 0; i < basketMats.Length; i++)
            {
                basketMats[i].SetFloat("_HeatAmount", rampUpTimer);
            }

            balloonHolderSpring.Update();
            balloonHolder.position = balloonHolderSpring.CurrentPos;

            balloonHolder.Rotate(0, balloonFlyAwayRotation * Time.deltaTime, 0);
        }
        else
        {
            Vector3 pos = balloonHolder.transform.position;
            // The balloon's height is dropped before measuring its distance to RM.holePos.
            pos.y = 0;

            float d = Vector3.Distance(RM.holePos, pos);

            if ((RM.holeContents.GetFire() && d <= minHoleDistForFlame) || DebugControls.KeyHeld(KeyCode.Space))
            {
                // Sparks and the on sound play only on the frame the heat switches on.
                if (!_heatOn)
                {
                    balloonFlameSparkParticles.Play();
                    AudioController.Play("Lighter On");
                }

                _heatOn = true;
            }
            else
            {
                if (_heatOn)
                    AudioController.Play("Lighter Off");

                _heatOn = false;
            }

            float heat = 0.0f;

            if (_heatOn) heat = 1;

            rampUpTimer = Mathf.Lerp(rampUpTimer, heat, rampUpTime * Time.deltaTime);

            balloonFlameParticles.SetEmissionRate(Mathf.Lerp(0, 20, rampUpTimer));

            if (_heatOn)
            {
                // Inflation gain scales with the heat level, so a fresh flame inflates slowly,
                // while cooling drains 2 per second. Example: inflationTime 10 empties from full
                // in 5 s.
                inflationTimer += 1 * Time.deltaTime * rampUpTimer;
            }
            else
            {
                inflationTimer -= 2 * Time.deltaTime;
            }

            flameLoopAudio.volume = rampUpTimer;

            inflationTimer = Mathf.Clamp(inflationTimer, 0.0f, inflationTime);

            float t = inflationTimer / inflationTime;

            inflationAnim[inflationAnimName].normalizedTime = t;

            float curFactor = heightOffsetApplicationCurve.Evaluate(t);
            // Example: curve value 1, omegaY (2, 6), t 0.7 rounds to 1 and gives omega 6.
            float omega = curFactor * Mathf.Lerp(omegaY.x, omegaY.y, Mathf.Round(t));
            float offsetFactor = curFactor * Mathf.Lerp(heightOffsetFactor.x, heightOffsetFactor.y, Mathf.Round(t));


            index += Time.deltaTime;
            float height = offsetFactor * Mathf.Sin(omega * index);

            balloonHolderSpring.TargetValue.Set(balloonHolderStartPos.x, balloonHolderStartPos.y + height, balloonHolderStartPos.z);

            balloonHolderSpring.Update();
            balloonHolder.localPosition = balloonHolderSpring.CurrentPos;

            for (int i = 0; i < basketMats.Length; i++)
            {
                basketMats[i].SetFloat("_HeatAmount", rampUpTimer);
            }

            for (int i = 0; i < panels.Length; i++)
            {
                panels[i].UpdatePanel(t);
            }

            // The countdown needs continuous time at or above 0.9; dropping below resets it.
            if (t >= 0.9f)
            {
                breakTimer += 1 * Time.deltaTime;

                if (breakTimer >= breakTime)
                {
                    // StartCoroutine runs OnBreak up to its first yield at once, which sets
                    // _isBreaking, so this branch never starts it twice.
                    StartCoroutine(OnBreak());
                }
            }
            else
            {
                breakTimer = 0;
            }

            ropeTensionAudio.volume = t;

            Vector3 camPos = camStartPos;
            // The camera backs away along its forward axis from its start, up to camMoveAmount at
            // t = 1.
            camPos -= cam.transform.forward * TorvaBexEasing.EaseInCirc(0, camMoveAmount, t);
            cam.transform.position = camPos;
        }
    }

    ///<Summary> Fly the air balloon away in a spline </Summary>
    IEnumerator FlyAway()
    {
        // Counts down so that t runs from 0 to 1. Example: balloonFlyTime 4 after 1 s gives t =
        // 0.25.
        float flyAwayTimer = balloonFlyTime;
        // Seeds the spring at the current world position so the holder does not jump when Update
        // starts using world coordinates.
        balloonHolderSpring.CurrentPos = balloonHolder.transform.position;

        while (flyAwayTimer >= 0)
        {
            float t = (1 - (flyAwayTimer / balloonFlyTime));
            
            balloonHolderSpring.TargetValue = balloonFlyPath.GetPositionOnSpline(t);
            flyAwayTimer -= 1 * Time.deltaTime;

            yield return 0;
        }
        
        Debug.Log("path complete");
    }

    ///<Summary> Happens when the balloon breaks </Summary>
    IEnumerator OnBreak()
    {
        // Set first so Update drops the heat logic and the break countdown at once.
        _isBreaking = true;
        
        StartCoroutine(FlyAway());
        
        RM.cameraManager.Shake();
        AudioController.Play("Panel Break");
        
        ropeTensionAudio.Stop();
        flameLoopAudio.Stop();
        
        // Sparks start on each panel 0.1 s apart; the panels are released later, 0.2 s apart.
        for (int i = 0; i < panels.Length; i++)
        {
            panels[i].OnBreakStart();

            yield return new WaitForSeconds(0.1f);
            AudioController.Play("Metal Break");
        }

        CameraFade.StartAlphaFade(Color.white, true, 0.3f);

        RM.cameraManager.Shake();
        RM.cameraManager.NextCamera();

        
        RM.musicManager.StartMusic();
        RM.os1RumbleManager.Rumble_ImpactHuge();

        for (int i = 0; i < panels.Length; i++)
        {
            panels[i].OnBreakEnd();

            yield return new WaitForSeconds(0.2f);
        }

        OS1Achievements.UpdateAchievement("RELEASE_HOT_AIR_BALLOON");

        yield return 0;
    }
}
