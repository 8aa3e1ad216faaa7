/*
 * Drives an office sequence. Start prepares the spotlights, office fog, blinds, the jail over the
 * hole and the monitors. StartLightSequence plays each spotlight in array order, each waiting
 * until its donut falls below y -4, then raises the jail, locks the UI and plays the reveal
 * cutscene. RevealRoom opens the blinds, starts music, fades the ambient light on and turns the
 * monitors on one after another. TKOfficeSpotlight and TKOfficeMonitor hold per-item state and
 * coroutines that this manager runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

public class TKOfficeManager : MonoBehaviour
{
    public LightManager _lightManager;

    public TKOfficeSpotlight[] spotlights;

    public Transform[] blindsHolders;

    public Transform holeJail;
    Vector3 _holeJailStartPos;

    public GameCutscene revealCutscene;

    public List<TKOfficeMonitor> monitors;

    [Header("Lights")]
    public Light lightDesk;
    public Light lightSecretDoor;
    public Light lightTrashPile;
    public Light lightBKConvo;
    public Light lightHoleJail;
    public float lightSequenceStartDelay = 1f;

    /// <summary>
    /// Every child of each blinds holder, gathered in Start; SetBlinds rotates only these, so
    /// blinds added later are not moved.
    /// </summary>
    List<Transform> blinds = new List<Transform>();
    /// <summary>
    /// Local X rotation in degrees for open blinds; closed is zero.
    /// </summary>
    public float blindsOpenAngle = 88f;

    // Start is called before the first frame update
    void Start()
    {
        for(int i=0; i<spotlights.Length; i++)
        {
            // Setup saves each light's range and turns it off, so it has to run before any
            // spotlight routine restores that range.
            spotlights[i].Setup();
        }

        _lightManager.SetFog(LightManager.FogType.Office, false);
        // LightManager.SetAmbientColor returns early for LightType.Off, so this call leaves the
        // ambient light as it is.
        _lightManager.SetAmbientColor(LightManager.LightType.Off, false);

        for(int i=0; i<blindsHolders.Length; i++)
        {
            for(int j=0; j<blindsHolders[i].childCount; j++)
            {
                blinds.Add(blindsHolders[i].GetChild(j));
            }
        }

        // The start position is where the jail sits when on; SetHoleJail places it 0.75 below that
        // and hides it when off.
        _holeJailStartPos = holeJail.position;
        SetHoleJail(false, false);

        for(int i=0; i<monitors.Count; i++)
        {
            monitors[i].Setup();
        }
    }

    public void SetLightBKConvo(bool on)
    {
        lightBKConvo.enabled = on;
    }

    public void SetLightDesk(bool on)
    {
        lightDesk.enabled = on;
    }

    public void SetLightSecretDoor(bool on)
    {
        lightSecretDoor.enabled = on;
    }

    public void SetLightTrashPile(bool on)
    {
        lightTrashPile.enabled = on;
    }

    public void SetLightHoleJail(bool on)
    {
        lightHoleJail.enabled = on;
    }

    public void StartLightSequence()
    {
        StartCoroutine(LightSequenceRoutine());
    }

    IEnumerator LightSequenceRoutine()
    {
        yield return new WaitForSeconds(lightSequenceStartDelay);
        Debug.Log("Light Sequence Start");
        for (int i = 0; i < spotlights.Length; i++)
        {
            // Yielding on the nested coroutine makes each spotlight finish before the next starts;
            // only the last gets finalSpotlight true, which fades ambient to Off and leaves that
            // light on.
            yield return StartCoroutine(spotlights[i].PlaySpotlightRoutine(_lightManager, this, i == spotlights.Length - 1));
        }
        Debug.Log("Light Sequence Complete");
        StartCoroutine(JailRoutine());
    }

    IEnumerator JailRoutine()
    {
        RM.holeMovement.DisableMovement(true);
        SetHoleJailAnimate(true);
        RM.gameUI.SetUIVisible(false);
        RM.gameUI.SetLockUI(true);
        //calm yourself...
        yield return new WaitForSeconds(2f);
        revealCutscene.OnPlay(); //also says, that'll be enough for you...
    }

    public void RevealRoom()
    {
        SetBlinds(true, true);
        RM.musicManager.SetMusic(MusicTrack.king_full);
        RM.musicManager.StartMusic();
        // Fades to LightType.On over 4 s instead of the one-second default.
        _lightManager.SetAmbientColor(LightManager.LightType.On, true, 4f); //We have a lot to discuss...
        StartCoroutine(MonitorRoutine());
    }

    IEnumerator MonitorRoutine()
    {
        for(int i=0; i<monitors.Count; i++)
        {
            // Each monitor's routine finishes before the next monitor starts.
            yield return StartCoroutine(monitors[i].TurnOnMonitorRoutine());
        }
    }

    public void SetBlinds(bool open, bool animate)
    {
        Vector3 rot = new Vector3(blindsOpenAngle, 0f, 0f);
        if (!open)
        {
            rot = Vector3.zero;
        }
        if (animate)
        {
            AudioController.Play("Blinds Open");
        }
        for (int i = 0; i < blinds.Count; i++)
        {
            if (animate)
            {
                // Each blind gets a random duration from 0.35 to 0.44 s, so they finish at
                // slightly different times; the sound plays once for all of them.
                TorvaBexEasing.EaseLocalRotationTo(blinds[i], Quaternion.Euler(rot), Random.Range(0.35f, 0.44f), TorvaBexEasing.EaseType.EaseOutExpo, null, false);
            }
            else
            {
                blinds[i].localRotation = Quaternion.Euler(rot);
            }
        }
    }


    public void SetHoleJailAnimate(bool on)
    {
        SetHoleJail(on, true);
    }

    void SetHoleJail(bool on, bool animate)
    {
        // The off position is 0.75 below the start; e.g. a start y of 1 puts it at 0.25.
        Vector3 downPos = _holeJailStartPos - Vector3.up * 0.75f;
        Vector3 pos = downPos;
        if(on)
        {
            pos = _holeJailStartPos;
        }

        if(animate)
        {
            holeJail.gameObject.SetActive(true);
            if(on)
            {
                AudioController.Play("Metal Break");
                AudioController.Play("Lab Door");
                RM.os1RumbleManager.Rumble_Impact();
                // Raising first snaps the jail to the lowered position, so it always rises the
                // full 0.75 into place.
                holeJail.position = downPos;
                TorvaBexEasing.EasePositionTo(holeJail, pos, 0.75f, TorvaBexEasing.EaseType.EaseOutExpo, null, false);
            }
            else
            {
                holeJail.position = _holeJailStartPos;
                // The callback hides the jail when the ease ends, where the immediate branch below
                // hides it at once.
                TorvaBexEasing.EaseLocalPositionTo(holeJail, pos, 0.75f, TorvaBexEasing.EaseType.EaseOutExpo, () => { holeJail.gameObject.SetActive(false); }, false);
            }
        }
        else
        {
            holeJail.position = pos;
            if(!on)
            {
                holeJail.gameObject.SetActive(false);
            }
        }
    }
}

/// <summary>
/// One spotlight and its donut. Setup saves the light's range and hides both; PlaySpotlightRoutine
/// turns the light on, changes the ambient light, shows the donut and keeps the light aimed at it
/// until the donut falls below y -4.
/// </summary>
[System.Serializable]
public class TKOfficeSpotlight
{
    public Light spotlight;

    public GameObject donut;

    public ButtonToCam onCompleteBTC;

    const float LIGHT_TIME_ANIMATE = 0.66f;
    /// <summary>
    /// Range saved in Setup; turning the light on restores it, and the animated routine scales
    /// range between zero and this value.
    /// </summary>
    float _lightStartRange;

    /// <summary>
    /// A donut counts as collected once its y is below this.
    /// </summary>
    const float DONUT_FALL_DISTANCE = -4f;

    const float ROUTINE_TIME_DELAY = 1f;

    public void Setup()
    {
        _lightStartRange = spotlight.range;
        SetLight(false, false);
        donut.SetActive(false);
    }

    public IEnumerator PlaySpotlightRoutine(LightManager _lightManager, MonoBehaviour caller, bool finalSpotlight)
    {
        // With animate false the light appears at full range at once; caller is used only on the
        // animated path.
        SetLight(true, false, caller);
        AudioController.Play("Spotlight On");
        if(!finalSpotlight)
        {
            _lightManager.SetAmbientColor(LightManager.LightType.Dim, true, 0.4f);
        }
        else
        {
            _lightManager.SetAmbientColor(LightManager.LightType.Off, true, 0.4f);
        }

        //spawn donut
        donut.SetActive(true);

        //get donut position
        Vector3 lookTarget = donut.transform.position;
        // Aims at the donut's point on the y 0 plane.
        lookTarget.y = 0f;

        SpringVector3 lookSpring = new SpringVector3(14f, 0.75f);
        // The spring starts on the donut's point, so the light does not swing in from elsewhere;
        // the light then looks at CurrentPos, which Update moves toward the target each frame, not
        // at the donut itself.
        lookSpring.CurrentPos = lookTarget;
        lookSpring.TargetValue = lookTarget;

        while(!DonutCollected())
        {
            lookSpring.TargetValue = donut.transform.position;
            lookSpring.TargetValue.y = 0f;
            spotlight.transform.LookAt(lookSpring.CurrentPos);
            yield return 0;
            lookSpring.Update();
        }

        if (onCompleteBTC != null)
        {
            onCompleteBTC.Do();
        }

        // The final spotlight skips this, so it stays on and no delay comes before the jail
        // routine.
        if (!finalSpotlight)
        {
            SetLight(false, false, caller);
            AudioController.Play("Spotlight Off");
            _lightManager.SetAmbientColor(LightManager.LightType.Off, true, 0.74f);
            yield return new WaitForSeconds(ROUTINE_TIME_DELAY);
        }
    }

    bool DonutCollected()
    {
        // e.g. a donut at y -4.1 counts as collected, one at -4 does not.
        return donut.transform.GetPositionY() < DONUT_FALL_DISTANCE;
    }

    void SetLight(bool on, bool animate, MonoBehaviour caller = null)
    {
        if (animate)
        {
            // Animated changes need a MonoBehaviour to run the coroutine, so the default null
            // caller only works with animate false.
            caller.StartCoroutine(SetLightRoutine(on));
        }
        else
        {
            if (on)
            {
                spotlight.range = _lightStartRange;
            }
            spotlight.enabled = on;
        }
    }

    IEnumerator SetLightRoutine(bool on)
    {
        AudioController.Play("Click");
        float timer = 0f;
        while(timer < LIGHT_TIME_ANIMATE)
        {
            float t = timer / LIGHT_TIME_ANIMATE;
            if(!on)
            {
                // Turning off runs t from 1 down toward 0, so the range shrinks.
                t = 1f - t;
            }
            spotlight.range = TorvaBexEasing.Linear(0f, _lightStartRange, t);
            yield return 0;
            timer += 1f * Time.deltaTime;
        }
        // Sets the final state; after turning off, the range stays near zero until the next
        // turn-on restores it.
        SetLight(on, false);
    }
}

/// <summary>
/// A main monitor with a glow and several extra monitors, lit by raising a _Amount shader float
/// from 0 to 1. TurnOnMonitorRoutine lights the main one over 0.05 s, then each extra in order
/// after a random pause of 0.01 to 0.04 s.
/// </summary>
[System.Serializable]
public class TKOfficeMonitor
{
    public Renderer mainMonitor;
    public Renderer[] extraMonitors;
    public Renderer glow;

    Material mainMonitorMat;
    Material[] extraMonitorMats;
    Material glowMat;

    const float TURN_ON_TIME = 0.05f;
    const float DELAY_MIN = 0.01f;
    const float DELAY_MAX = 0.04f;

    public void Setup()
    {
        // Uses the second material slot, so each monitor renderer needs at least two materials;
        // materials returns instances, so only this renderer is changed.
        mainMonitorMat = mainMonitor.materials[1];

        extraMonitorMats = new Material[extraMonitors.Length];
        for (int i = 0; i < extraMonitors.Length; i++)
        {
            extraMonitorMats[i] = extraMonitors[i].materials[1];
        }

        glowMat = glow.material;

        //Turn all off
        SetAllAmounts(0f);
    }

    public IEnumerator TurnOnMonitorRoutine()
    {
        AudioController.Play("Spotlight Off", Random.Range(0.6f, 0.8f));

        float timer = 0f;
        //turn on main
        while (timer < TURN_ON_TIME)
        {
            SetMonitorAmount(TorvaBexEasing.EaseOutExpo(0f, 1f, timer / TURN_ON_TIME));
            yield return 0;
            timer += 1f * Time.deltaTime;
        }

        //turn on extras
        for (int i = 0; i < extraMonitors.Length; i++)
        {
            yield return new WaitForSeconds(Random.Range(DELAY_MIN, DELAY_MAX));
            AudioController.Play("Spotlight Off", Random.Range(0.3f, 0.6f));
            timer = 0f;
            while (timer < TURN_ON_TIME)
            {
                SetExtraMonitorAmount(i, TorvaBexEasing.EaseOutExpo(0f, 1f, timer / TURN_ON_TIME));
                yield return 0;
                timer += 1f * Time.deltaTime;
            }
        }
    }


    /// <summary>
    /// Sets the main monitor, its glow alpha and every extra to the same amount; Setup uses 0 to
    /// start with all of them off.
    /// </summary>
    public void SetAllAmounts(float t)
    {
        SetMonitorAmount(t);
        for(int i=0; i<extraMonitors.Length; i++)
        {
            SetExtraMonitorAmount(i, t);
        }
    }

    void SetMonitorAmount(float t)
    {
        mainMonitorMat.SetFloat("_Amount", t);
        // The glow brightness follows the main monitor through the alpha of _TintColor; the extras
        // have no glow.
        Color c = glowMat.GetColor("_TintColor");
        c.a = t;
        glowMat.SetColor("_TintColor", c);
    }

    void SetExtraMonitorAmount(int index, float t)
    {
        extraMonitorMats[index].SetFloat("_Amount", t);
    }
}
