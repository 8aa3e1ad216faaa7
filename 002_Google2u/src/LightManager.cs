/*
 * Sets the scene's ambient light, fog and sky material colour from profiles picked by enum type,
 * either at once or eased over time by coroutines. Start copies each sky renderer's material and
 * colour, registers itself as RM.lightManager and applies the start light and fog. The Off value
 * of either enum returns early and leaves the current settings. A type with no matching profile
 * leaves ambient light unchanged but turns fog off. AmbientLightProfile and FogProfile hold the
 * per-type values and can copy in the current RenderSettings.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

public class LightManager : MonoBehaviour
{
    public LightType startSetting;
    public FogType startFog;

    public Renderer[] skyRenderers;
    /// <summary>
    /// Per-renderer material instances taken in Start, parallel to skyRenderers; every sky colour
    /// change writes to these.
    /// </summary>
    Material[] _skyMaterials;
    /// <summary>
    /// Sky colours as they were at Start; only index 0 is read, as the sky colour for profiles that
    /// do not set their own.
    /// </summary>
    Color[] _skyStartColors;

    const float TIME_DEFAULT_ANIM = 1f;
    /// <summary>
    /// Night fades take 15 s; TIME_DEFAULT_ANIM is the one-second fade for the other ambient
    /// presets and also scales the fog timer.
    /// </summary>
    const float TIME_NIGHT_ANIM = 15f;

    public List<AmbientLightProfile> lightProfiles = new List<AmbientLightProfile>();
    public List<FogProfile> fogProfiles = new List<FogProfile>();

    public enum LightType
    {
        Off,
        Dim,
        On,
        Full,
        Sunset,
        Night,
        Overview,
    }

    public enum FogType
    {
        Off,
        Office,
        Tornado,
        TornadoAction,
        Night,
        Overview,
    }

    void Start()
    {
        _skyMaterials = new Material[skyRenderers.Length];
        _skyStartColors = new Color[skyRenderers.Length];
        for (int i = 0; i < _skyMaterials.Length; i++)
        {
            _skyMaterials[i] = skyRenderers[i].material;
            _skyStartColors[i] = skyRenderers[i].material.color;
        }

        RM.lightManager = this;

        // Both calls pass animate false, so the start settings are in place from the first frame
        // without fading.
        SetAmbientColor(startSetting, false);
        SetFog(startFog, false);
    }

    /// <summary>
    /// Switches fog on or off and keeps its current colour and distances.
    /// </summary>
    public void SetFog(bool on)
    {
        RenderSettings.fog = on;
    }

    public void SetFogOffice()
    {
        SetFog(FogType.Office, false);
    }

    public void SetFogTornado()
    {
        SetFog(FogType.Tornado, false);
    }

    public void SetFogTornadoAction()
    {
        SetFog(FogType.TornadoAction, false);
    }

    public void SetFogOverview()
    {
        SetFog(FogType.Overview, false);
    }

    /// <summary>
    /// The Odin [Button] attribute shows this as an inspector button; night is the only fog preset
    /// here that fades, over 15 s.
    /// </summary>
    [Button]
    public void SetFogNight()
    {
        SetFog(FogType.Night, true, TIME_NIGHT_ANIM);
    }

    public void SetFog(FogType t, bool animate, float time = 0f)
    {
        // Off leaves the fog as it is rather than disabling it; SetFog(false) is what turns it
        // off.
        if (t == FogType.Off)
        {
            return;
        }
        // A type with no entry in fogProfiles gives null, which SetFogProfile turns into fog off.
        SetFogProfile(GetFogByType(t), animate, time);
    }

    public void SetFogProfile(FogProfile profile, bool animate, float time = 0f)
    {
        if (profile == null)
        {
            // A missing profile becomes fog off, with the FogProfile defaults of white and
            // distances 18 to 64.
            profile = new FogProfile();
            profile.fogOn = false;
        }

        if (animate)
        {
            StartCoroutine(SetFogRoutine(profile, time));
        }
        else
        {
            SetFogProfileImmediate(profile);
        }
    }

    void SetFogProfileImmediate(FogProfile profile)
    {
        RenderSettings.fog = profile.fogOn;
        RenderSettings.fogColor = profile.fogBaseColor;
        RenderSettings.fogStartDistance = profile.fogDistance.x;
        RenderSettings.fogEndDistance = profile.fogDistance.y;
    }

    IEnumerator SetFogRoutine(FogProfile profile, float time)
    {
        bool startFog = RenderSettings.fog;
        Color startColor = RenderSettings.fogColor;
        Vector2 startFogDistance = new Vector2(RenderSettings.fogStartDistance, RenderSettings.fogEndDistance);

        // Fog is switched on or off before the fade, so fading to an off profile hides the fog at
        // once, and fading in shows it starting from the old colour and distances.
        RenderSettings.fog = profile.fogOn;

        float timer = 0f;
        float t = 0f;

        while (timer <= time)
        {
            // Eased fraction of the elapsed time; e.g. time 15 and timer 7.5 give timer / time 0.5
            // before easing.
            t = TorvaBexEasing.EaseOutQuad(0f, 1f, timer / time);
            RenderSettings.fogColor = Color.Lerp(startColor, profile.fogBaseColor, t);
            RenderSettings.fogStartDistance = Mathf.Lerp(startFogDistance.x, profile.fogDistance.x, t);
            RenderSettings.fogEndDistance = Mathf.Lerp(startFogDistance.y, profile.fogDistance.y, t);
            yield return 0;
            timer += TIME_DEFAULT_ANIM * Time.deltaTime;
        }

        // Sets the exact target, since the last loop pass usually ends with timer a little below
        // time.
        SetFogProfileImmediate(profile);
    }

    // ---------- fog profiles ---------------------------------------

    FogProfile GetFogByType(FogType t)
    {
        // Returns the first profile whose type matches, so later duplicates are never used; null
        // when none match.
        for(int i=0; i<fogProfiles.Count; i++)
        {
            if(fogProfiles[i].type == t)
            {
                return fogProfiles[i];
            }
        }
        return null;
    }

    // ---------- end fog profiles -----------------------------------

    // ---------- ambient light profiles -----------------------------

    AmbientLightProfile GetLightProfileByType(LightType t)
    {
        // Same first-match lookup as GetFogByType, over lightProfiles.
        for (int i = 0; i < lightProfiles.Count; i++)
        {
            if (lightProfiles[i].type == t)
            {
                return lightProfiles[i];
            }
        }
        return null;
    }

    // ---------- end ambient light profiles -------------------------

    //ON/OFF
    public void SetAmbientOff(bool animate)
    {
        SetAmbientColor(LightType.Off, animate, TIME_DEFAULT_ANIM);
    }
    public void SetAmbientDim(bool animate)
    {
        SetAmbientColor(LightType.Dim, animate, TIME_DEFAULT_ANIM);
    }
    public void SetAmbientOn(bool animate)
    {
        SetAmbientColor(LightType.On, animate, TIME_DEFAULT_ANIM);
    }
    public void SetAmbientFull(bool animate)
    {
        SetAmbientColor(LightType.Full, animate, TIME_DEFAULT_ANIM);
    }
    public void SetAmbientSunset(bool animate)
    {
        SetAmbientColor(LightType.Sunset, animate, TIME_DEFAULT_ANIM);
    }
    public void SetAmbientNight(bool animate)
    {
        SetAmbientColor(LightType.Night, animate, TIME_NIGHT_ANIM);
    }
    public void SetAmbientOverview(bool animate)
    {
        SetAmbientColor(LightType.Overview, animate, TIME_DEFAULT_ANIM);
    }

    public void SetAmbientColor(LightType s, bool animate, float time = 0f)
    {
        // Off returns before any lookup, so every call with Off, SetAmbientOff included, leaves
        // light and sky unchanged even if lightProfiles has an Off entry.
        if (s == LightType.Off)
        {
            return;
        }

        Color c = Color.black;
        AmbientLightProfile profile = GetLightProfileByType(s);
        // A type missing from lightProfiles gives a null profile and keeps the current light.
        if (profile == null)
        {
            return;
        }
        c = profile.lightColor;
        SetAmbientColor(c, animate, time);
        // A profile that does not change the sky restores the first sky colour recorded in Start,
        // using the same fade time.
        if(profile.changeSkyColor)
        {
            SetSkyColor(profile.skyColor, animate, time);
        }else if(skyRenderers != null && skyRenderers.Length > 0)
        {
            SetSkyColor(_skyStartColors[0], animate, time);
        }
    }

    void SetAmbientColor(Color c, bool animate, float time = 0f)
    {
        // A time of zero or less applies the colour at once even when animate is true; the ambient
        // presets pass 1 or 15 s.
        if (animate && time > 0f)
        {
            StartCoroutine(SetAmbientColorRoutine(c, time));
        }
        else
        {
            RenderSettings.ambientLight = c;
        }
    }

    void SetSkyColor(Color c, bool animate, float time = 0f)
    {
        if(animate && time > 0f)
        {
            StartCoroutine(SetSkyColorRoutine(c, time));
        }else
        {
            SetSkyColorImmediate(c);
        }
    }

    IEnumerator SetAmbientColorRoutine(Color c, float time)
    {
        // Fades from whatever ambient light is current when the routine starts.
        Color startColor = RenderSettings.ambientLight;

        float timer = 0f;
        while (timer <= time)
        {
            RenderSettings.ambientLight = Color.Lerp(startColor, c, TorvaBexEasing.EaseOutQuad(0f, 1f, timer / time));
            yield return 0;
            timer += 1f * Time.deltaTime;
        }
        RenderSettings.ambientLight = c;
    }

    IEnumerator SetSkyColorRoutine(Color c, float time)
    {
        // Starts from the first sky material's colour and writes each blended colour to every
        // material, so they all end on the same colour; at least one sky renderer is needed here.
        Color startColor = _skyMaterials[0].color;

        float timer = 0f;
        while (timer <= time)
        {
            SetSkyColorImmediate(Color.Lerp(startColor, c, TorvaBexEasing.EaseOutQuad(0f, 1f, timer / time)));
            yield return 0;
            timer += 1f * Time.deltaTime;
        }
        SetSkyColorImmediate(c);
    }

    void SetSkyColorImmediate(Color c)
    {
        for (int i = 0; i < _skyMaterials.Length; i++)
        {
            _skyMaterials[i].color = c;
        }
    }
}

/// <summary>
/// Ambient colour for one LightType, with an optional sky colour; Odin's ShowIf shows skyColor in
/// the inspector only when changeSkyColor is set.
/// </summary>
[System.Serializable]
public class AmbientLightProfile
{
    public LightManager.LightType type;
    public bool changeSkyColor;
    [ShowIf("changeSkyColor", true)]
    public Color skyColor;
    public Color lightColor = Color.white;

    [Button]
    public void UseSceneSettings()
    {
        // Copies the scene's current ambient light into lightColor and leaves the sky colour as it
        // is.
        lightColor = RenderSettings.ambientLight;
    }
}

/// <summary>
/// Fog settings for one FogType; fogDistance.x is the start distance and fogDistance.y the end
/// distance.
/// </summary>
[System.Serializable]
public class FogProfile
{
    public LightManager.FogType type;
    public bool fogOn = true;
    public Color fogBaseColor = Color.white;
    public Vector2 fogDistance = new Vector2(18, 64);

    [Button]
    public void UseSceneSettings()
    {
        // Copies the scene's current fog state, colour and distances into this profile.
        fogOn = RenderSettings.fog;
        fogBaseColor = RenderSettings.fogColor;
        fogDistance.x = RenderSettings.fogStartDistance;
        fogDistance.y = RenderSettings.fogEndDistance;
    }
}
