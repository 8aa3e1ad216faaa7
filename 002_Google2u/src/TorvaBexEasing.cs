/*
 * The float curves share one path: each clamps t, maps it to a fraction (0 at t = 0, 1 at t = 1,
 * possibly outside that range in between) and hands it to Mix. Ease picks a curve from the enum,
 * and Evaluate uses it with 0 and 1 to get the bare fraction. The transform eases capture their
 * from and to values and wrap a setter in a lambda. Run attaches it to a per-object helper, where
 * EaseRoutine feeds it one Evaluate fraction per frame. EaseInCubic, EaseInOutExpo, EaseInCirc,
 * EaseInOutSine and EaseOutSine have no enum value, so they are reached only by direct calls.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Easing helper. The float functions ease from start to end as t runs from 0 to 1 (t is clamped
/// to that range); the curves are the standard Penner ones. The transform eases run as coroutines
/// on a TorvaBexEaseHelper added to the eased object, so they need it active, stop with it and
/// are stopped with StopEase. Each sets the start value at once, reaches the exact target after
/// time seconds (scaled time, or unscaled with useUnscaledTime), then calls onComplete.
/// </summary>
public static class TorvaBexEasing
{
    public enum EaseType
    {
        Linear,
        EaseInQuad,
        EaseOutQuad,
        EaseInOutQuad,
        EaseInExpo,
        EaseOutExpo,
        EaseInBack,
        EaseOutBack,
        EaseOutElastic
    }

    /// <summary>
    /// Back-curve strength: with this value EaseOutBack peaks near 110% of the distance and
    /// EaseInBack dips near 10% below start.
    /// </summary>
    private const float BackOvershoot = 1.70158f;

    public static float Ease(float start, float end, float t, EaseType easeType)
    {
        // Linear and any value not listed here (such as an integer cast to EaseType) fall through
        // to the default linear case.
        switch (easeType)
        {
            case EaseType.EaseInQuad: return EaseInQuad(start, end, t);
            case EaseType.EaseOutQuad: return EaseOutQuad(start, end, t);
            case EaseType.EaseInOutQuad: return EaseInOutQuad(start, end, t);
            case EaseType.EaseInExpo: return EaseInExpo(start, end, t);
            case EaseType.EaseOutExpo: return EaseOutExpo(start, end, t);
            case EaseType.EaseInBack: return EaseInBack(start, end, t);
            case EaseType.EaseOutBack: return EaseOutBack(start, end, t);
            case EaseType.EaseOutElastic: return EaseOutElastic(start, end, t);
            default: return Linear(start, end, t);
        }
    }

    /// <summary>The eased fraction (0 at t = 0, 1 at t = 1) of the given curve.</summary>
    public static float Evaluate(EaseType easeType, float t)
    {
        // With start 0 and end 1, Mix returns the curve's fraction unchanged, so EaseRoutine can
        // reuse it for any value type.
        return Ease(0f, 1f, t, easeType);
    }

    public static float Linear(float start, float end, float t)
    {
        return Mix(start, end, Mathf.Clamp01(t));
    }

    public static float EaseInQuad(float start, float end, float t)
    {
        t = Mathf.Clamp01(t);
        return Mix(start, end, t * t);
    }

    public static float EaseOutQuad(float start, float end, float t)
    {
        // Mirrors EaseInQuad: at t = 0.5 the flipped t is 0.5, giving 1 - 0.25 = 0.75.
        t = 1f - Mathf.Clamp01(t);
        return Mix(start, end, 1f - t * t);
    }

    public static float EaseInOutQuad(float start, float end, float t)
    {
        t = Mathf.Clamp01(t);
        // u is the mirrored distance for the second half: t = 0.25 gives 2 * 0.0625 = 0.125, and t
        // = 0.75 gives u = 0.5 and 1 - 0.25 * 0.5 = 0.875. Both halves meet at 0.5.
        float u = 2f - 2f * t;
        return Mix(start, end, t < 0.5f ? 2f * t * t : 1f - u * u * 0.5f);
    }

    public static float EaseInCubic(float start, float end, float t)
    {
        t = Mathf.Clamp01(t);
        return Mix(start, end, t * t * t);
    }

    public static float EaseInExpo(float start, float end, float t)
    {
        t = Mathf.Clamp01(t);
        // Without the guard, t = 0 would give 2^-10 ≈ 0.001 instead of exactly start.
        return Mix(start, end, t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f)));
    }

    public static float EaseOutExpo(float start, float end, float t)
    {
        t = Mathf.Clamp01(t);
        // The guard makes t = 1 land exactly on end; the formula alone gives 1 - 2^-10.
        return Mix(start, end, t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t));
    }

    public static float EaseInOutExpo(float start, float end, float t)
    {
        t = Mathf.Clamp01(t);
        float f;
        // The ends are passed through so the result is exact at 0 and 1. At t = 0.5 the else
        // branch gives 1 - 1 * 0.5 = 0.5, matching the first half's limit.
        if (t <= 0f || t >= 1f)
        {
            f = t;
        }
        else if (t < 0.5f)
        {
            f = Mathf.Pow(2f, 20f * t - 10f) * 0.5f;
        }
        else
        {
            f = 1f - Mathf.Pow(2f, -20f * t + 10f) * 0.5f;
        }
        return Mix(start, end, f);
    }

    public static float EaseInCirc(float start, float end, float t)
    {
        t = Mathf.Clamp01(t);
        return Mix(start, end, 1f - Mathf.Sqrt(1f - t * t));
    }

    public static float EaseInOutSine(float start, float end, float t)
    {
        t = Mathf.Clamp01(t);
        return Mix(start, end, (1f - Mathf.Cos(Mathf.PI * t)) * 0.5f);
    }

    public static float EaseOutSine(float start, float end, float t)
    {
        t = Mathf.Clamp01(t);
        return Mix(start, end, Mathf.Sin(t * Mathf.PI * 0.5f));
    }

    /// <summary>Backs away below start before heading to end.</summary>
    public static float EaseInBack(float start, float end, float t)
    {
        t = Mathf.Clamp01(t);
        // The fraction goes negative first: at t = 0.5 it is 0.25 * (2.70158 * 0.5 - 1.70158) ≈
        // -0.088, so the value sits below start.
        return Mix(start, end, t * t * ((BackOvershoot + 1f) * t - BackOvershoot));
    }

    /// <summary>Overshoots end by about 10% before settling on it.</summary>
    public static float EaseOutBack(float start, float end, float t)
    {
        t = Mathf.Clamp01(t) - 1f;
        // t is shifted to run from -1 to 0, which gives 0 at the start and 1 at the end. At t =
        // 0.6 (shifted -0.4): 1 + 0.16 * (-1.0806 + 1.70158) ≈ 1.099.
        return Mix(start, end, 1f + t * t * ((BackOvershoot + 1f) * t + BackOvershoot));
    }

    /// <summary>Springs past end and wobbles onto it.</summary>
    public static float EaseOutElastic(float start, float end, float t)
    {
        t = Mathf.Clamp01(t);
        // The ends are passed through so the result is exact. At t = 0.1: 2^-1 * sin(0.25 * 2π/3)
        // + 1 = 0.5 * 0.5 + 1 = 1.25, already 25% past end.
        float f = (t <= 0f || t >= 1f) ? t : Mathf.Pow(2f, -10f * t) * Mathf.Sin((10f * t - 0.75f) * (2f * Mathf.PI / 3f)) + 1f;
        return Mix(start, end, f);
    }

    public static Coroutine EaseLocalPositionTo(Transform target, Vector3 to, float time, EaseType easeType, Action onComplete = null, bool useUnscaledTime = false)
    {
        return EaseLocalPosition(target, target.localPosition, to, time, easeType, onComplete, useUnscaledTime);
    }

    public static Coroutine EaseLocalPositionFrom(Transform target, Vector3 from, float time, EaseType easeType, Action onComplete = null, bool useUnscaledTime = false)
    {
        return EaseLocalPosition(target, from, target.localPosition, time, easeType, onComplete, useUnscaledTime);
    }

    public static Coroutine EaseLocalPosition(Transform target, Vector3 from, Vector3 to, float time, EaseType easeType, Action onComplete = null, bool useUnscaledTime = false)
    {
        // The lerp is written out unclamped, so Back and Elastic fractions outside 0..1 overshoot
        // the position as well.
        return Run(target, f => target.localPosition = from + (to - from) * f, time, easeType, onComplete, useUnscaledTime);
    }

    public static Coroutine EasePositionTo(Transform target, Vector3 to, float time, EaseType easeType, Action onComplete = null, bool useUnscaledTime = false)
    {
        // from is read when the call is made, not when the first frame runs.
        Vector3 from = target.position;
        return Run(target, f => target.position = from + (to - from) * f, time, easeType, onComplete, useUnscaledTime);
    }

    public static Coroutine EasePositionFrom(Transform target, Vector3 from, float time, EaseType easeType, Action onComplete = null, bool useUnscaledTime = false)
    {
        Vector3 to = target.position;
        return Run(target, f => target.position = from + (to - from) * f, time, easeType, onComplete, useUnscaledTime);
    }

    public static Coroutine EaseLocalScaleTo(Transform target, Vector3 to, float time, EaseType easeType, Action onComplete = null, bool useUnscaledTime = false)
    {
        return EaseLocalScale(target, target.localScale, to, time, easeType, onComplete, useUnscaledTime);
    }

    public static Coroutine EaseLocalScaleFrom(Transform target, Vector3 from, float time, EaseType easeType, Action onComplete = null, bool useUnscaledTime = false)
    {
        return EaseLocalScale(target, from, target.localScale, time, easeType, onComplete, useUnscaledTime);
    }

    public static Coroutine EaseLocalScale(Transform target, Vector3 from, Vector3 to, float time, EaseType easeType, Action onComplete = null, bool useUnscaledTime = false)
    {
        return Run(target, f => target.localScale = from + (to - from) * f, time, easeType, onComplete, useUnscaledTime);
    }

    public static Coroutine EaseLocalRotationTo(Transform target, Quaternion to, float time, EaseType easeType, Action onComplete = null, bool useUnscaledTime = false)
    {
        return EaseLocalRotation(target, target.localRotation, to, time, easeType, onComplete, useUnscaledTime);
    }

    public static Coroutine EaseLocalRotation(Transform target, Quaternion from, Quaternion to, float time, EaseType easeType, Action onComplete = null, bool useUnscaledTime = false)
    {
        // SlerpUnclamped, rather than Slerp, lets overshooting curves rotate past the target.
        return Run(target, f => target.localRotation = Quaternion.SlerpUnclamped(from, to, f), time, easeType, onComplete, useUnscaledTime);
    }

    /// <summary>Stops an ease started on target by one of the transform eases.</summary>
    public static void StopEase(Transform target, Coroutine ease)
    {
        TorvaBexEaseHelper helper = target.GetComponent<TorvaBexEaseHelper>();
        if (helper != null && ease != null)
        {
            // The stopped coroutine never reaches its final apply or onComplete, so the transform
            // keeps whatever value its last frame set.
            helper.StopCoroutine(ease);
        }
    }

    private static float Mix(float start, float end, float f)
    {
        // f is not clamped, so fractions below 0 or above 1 extrapolate beyond start or end.
        return start + (end - start) * f;
    }

    private static Coroutine Run(Transform target, Action<float> apply, float time, EaseType easeType, Action onComplete, bool useUnscaledTime)
    {
        // All eases on one GameObject share a single helper. Two eases on the same property both
        // write to it each frame.
        TorvaBexEaseHelper helper = target.GetComponent<TorvaBexEaseHelper>();
        if (helper == null)
        {
            helper = target.gameObject.AddComponent<TorvaBexEaseHelper>();
        }
        // StartCoroutine runs EaseRoutine up to its first yield before returning. With time ≤ 0
        // the loop is skipped, so the final value and onComplete are applied before this call
        // returns.
        return helper.StartCoroutine(EaseRoutine(apply, time, easeType, onComplete, useUnscaledTime));
    }

    private static IEnumerator EaseRoutine(Action<float> apply, float time, EaseType easeType, Action onComplete, bool useUnscaledTime)
    {
        float timer = 0f;
        while (timer < time)
        {
            apply(Evaluate(easeType, timer / time));
            yield return null;
            // The timer advances after the yield, so each frame's delta counts from the frame just
            // shown. The last pass can overshoot time, which is why the final step is applied
            // separately.
            timer += useUnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
        }
        // The raw 1 is safe because every curve's fraction at t = 1 is exactly 1.
        apply(1f);
        if (onComplete != null)
        {
            onComplete();
        }
    }
}
