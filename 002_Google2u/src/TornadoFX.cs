/*
 * Shows or hides a tornado effect made of a holder object, ring materials driven by a shader
 * _Amount value, and a particle system. Start copies each ring's material, zeroes them and hides
 * everything. SetEffects either switches state at once or runs an eased fade; in both cases the
 * particles start or stop immediately.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TornadoFX : MonoBehaviour
{
    public GameObject fxHolder;
    public Renderer[] ringRenderers;
    Material[] _ringMats;
    Coroutine _effectsRoutine;
    public ParticleSystem particles;
    public float animateInTime = 3f;
    public float animateOutTime = 5f;

    void Start()
    {
        _ringMats = new Material[ringRenderers.Length];
        for (int i = 0; i < ringRenderers.Length; i++)
        {
            // Reading .material gives each renderer its own material instance, so setting _Amount
            // affects only these rings.
            _ringMats[i] = ringRenderers[i].material;
        }
        SetRingAmount(0);
        particles.Stop();
        fxHolder.SetActive(false);
    }

    public void SetEffectsOn(bool animate)
    {
        SetEffects(true, animate);
    }
    public void SetEffectsOff(bool animate)
    {
        SetEffects(false, animate);
    }

    public void SetEffects(bool on, bool animate)
    {
        if (animate)
        {
            // A running fade is stopped first, so only one routine drives _Amount at a time.
            if (_effectsRoutine != null)
                StopCoroutine(_effectsRoutine);
            _effectsRoutine = StartCoroutine(SetEffectsRoutine(on));
        }
        else
        {
            fxHolder.SetActive(on);
            SetRingAmount(on ? 1 : 0);
        }

        if (on)
            particles.Play();
        else
            particles.Stop();
    }

    IEnumerator SetEffectsRoutine(bool on)
    {
        // The holder is shown even for a fade-out so the rings can be seen fading; it is hidden
        // only after an out fade ends.
        fxHolder.SetActive(true);
        var timer = 0f;
        var time = on ? animateInTime : animateOutTime;
        // Each fade restarts from its full start value, not from the current amount.
        SetRingAmount(on ? 0 : 1);

        while (timer <= time)
        {
            var t = timer / time;
            SetRingAmount(TorvaBexEasing.EaseOutExpo(on ? 0 : 1, on ? 1 : 0, t));

            yield return 0;
            timer += 1 * Time.deltaTime;
        }

        SetRingAmount(on ? 1 : 0);
        if (!on)
            fxHolder.SetActive(false);
    }

    void SetRingAmount(float t)
    {
        for (int i = 0; i < ringRenderers.Length; i++)
        {
            _ringMats[i].SetFloat("_Amount", t);
        }
    }
}
