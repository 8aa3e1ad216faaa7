using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Extension and helper methods shared by the game's scripts.
/// </summary>
public static class Extensions
{
    public static float GetPositionX(this Transform t)
    {
        return t.position.x;
    }

    public static float GetPositionY(this Transform t)
    {
        return t.position.y;
    }

    /// <summary>Moves t to world height y, keeping x and z.</summary>
    public static void SetPositionY(this Transform t, float y)
    {
        Vector3 p = t.position;
        p.y = y;
        t.position = p;
    }

    /// <summary>Sets the local Euler angle about x in degrees, keeping the other two.</summary>
    public static void SetRotationX(this Transform t, float x)
    {
        Vector3 e = t.localEulerAngles;
        e.x = x;
        t.localEulerAngles = e;
    }

    /// <summary>Sets the local Euler angle about y in degrees, keeping the other two.</summary>
    public static void SetRotationY(this Transform t, float y)
    {
        Vector3 e = t.localEulerAngles;
        e.y = y;
        t.localEulerAngles = e;
    }

    /// <summary>Puts t exactly on its parent: local position zero, local rotation identity.</summary>
    public static void Zero(this Transform t)
    {
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
    }

    /// <summary>Gives t the world position and rotation of source.</summary>
    public static void Copy(this Transform t, Transform source)
    {
        t.position = source.position;
        t.rotation = source.rotation;
    }

    /// <summary>Sets the layer of g, and of all its descendants when includeChildren is set.</summary>
    public static void SetLayer(this GameObject g, int layer, bool includeChildren = false)
    {
        g.layer = layer;
        if (includeChildren)
        {
            foreach (Transform child in g.transform)
            {
                child.gameObject.SetLayer(layer, true);
            }
        }
    }

    /// <summary>A random value between range.x and range.y.</summary>
    public static float Random(this Vector2 range)
    {
        return UnityEngine.Random.Range(range.x, range.y);
    }

    /// <summary>The value at t (clamped to 0..1) between range.x and range.y.</summary>
    public static float Lerp(this Vector2 range, float t)
    {
        return Mathf.Lerp(range.x, range.y, t);
    }

    public static bool IsOdd(this int value)
    {
        return Utils.IsOdd(value);
    }

    /// <summary>Invokes e unless it is null.</summary>
    public static void SafeInvoke(this UnityEvent e)
    {
        if (e != null)
        {
            e.Invoke();
        }
    }

    /// <summary>Stops routine on mb unless it is null.</summary>
    public static void StopCoroutineSafe(this MonoBehaviour mb, Coroutine routine)
    {
        if (routine != null)
        {
            mb.StopCoroutine(routine);
        }
    }

    /// <summary>Whether r's bounds lie at least partly inside the view frustum of camera.</summary>
    public static bool IsVisibleFrom(this Renderer r, Camera camera)
    {
        Plane[] planes = GeometryUtility.CalculateFrustumPlanes(camera);
        return GeometryUtility.TestPlanesAABB(planes, r.bounds);
    }

    /// <summary>Clamps each channel of c into 0..1, turning NaN into 0.</summary>
    public static void ClampColorFix(ref this Color c)
    {
        c.r = ClampChannel(c.r);
        c.g = ClampChannel(c.g);
        c.b = ClampChannel(c.b);
        c.a = ClampChannel(c.a);
    }

    /// <summary>The OS1LocalizedText beside text, added if there is none yet.</summary>
    public static OS1LocalizedText GetLocComponent(this SuperTextMesh text)
    {
        OS1LocalizedText loc = text.GetComponent<OS1LocalizedText>();
        if (loc == null)
        {
            loc = text.gameObject.AddComponent<OS1LocalizedText>();
        }
        return loc;
    }

    public static void SetLoop(this ParticleSystem ps, bool loop)
    {
        ParticleSystem.MainModule main = ps.main;
        main.loop = loop;
    }

    public static void SetEmissionRate(this ParticleSystem ps, float rate)
    {
        ParticleSystem.EmissionModule emission = ps.emission;
        emission.rateOverTimeMultiplier = rate;
    }

    public static void SetStartLifetime(this ParticleSystem ps, float lifetime)
    {
        ParticleSystem.MainModule main = ps.main;
        main.startLifetimeMultiplier = lifetime;
    }

    public static void SetStartSize(this ParticleSystem ps, float size)
    {
        ParticleSystem.MainModule main = ps.main;
        main.startSizeMultiplier = size;
    }

    public static Coroutine EaseLocalScaleTo(this Transform t, Vector3 to, float time, TorvaBexEasing.EaseType easeType, Action onComplete = null, bool useUnscaledTime = false)
    {
        return TorvaBexEasing.EaseLocalScaleTo(t, to, time, easeType, onComplete, useUnscaledTime);
    }

    public static Coroutine EaseLocalScaleFrom(this Transform t, Vector3 from, float time, TorvaBexEasing.EaseType easeType, Action onComplete = null, bool useUnscaledTime = false)
    {
        return TorvaBexEasing.EaseLocalScaleFrom(t, from, time, easeType, onComplete, useUnscaledTime);
    }

    public static Coroutine EaseLocalPositionTo(this Transform t, Vector3 to, float time, TorvaBexEasing.EaseType easeType, Action onComplete = null, bool useUnscaledTime = false)
    {
        return TorvaBexEasing.EaseLocalPositionTo(t, to, time, easeType, onComplete, useUnscaledTime);
    }

    public static Coroutine EasePositionTo(this Transform t, Vector3 to, float time, TorvaBexEasing.EaseType easeType, Action onComplete = null, bool useUnscaledTime = false)
    {
        return TorvaBexEasing.EasePositionTo(t, to, time, easeType, onComplete, useUnscaledTime);
    }

    public static Coroutine EaseLocalRotationTo(this Transform t, Quaternion to, float time, TorvaBexEasing.EaseType easeType, Action onComplete = null, bool useUnscaledTime = false)
    {
        return TorvaBexEasing.EaseLocalRotationTo(t, to, time, easeType, onComplete, useUnscaledTime);
    }

    public static Coroutine EaseLocalRotation(this Transform t, Quaternion from, Quaternion to, float time, TorvaBexEasing.EaseType easeType, Action onComplete = null, bool useUnscaledTime = false)
    {
        return TorvaBexEasing.EaseLocalRotation(t, from, to, time, easeType, onComplete, useUnscaledTime);
    }

    /// <summary>
    /// Damps a collapsed fractured object: every chunk's rigidbody gets the given drag at once,
    /// which eases back to the chunk's own drag over time seconds, so the pile slumps in place
    /// before its pieces move freely.
    /// </summary>
    public static IEnumerator ChunkDragSequence(FracturedObject fractured, float drag, float time)
    {
        List<Rigidbody> bodies = new List<Rigidbody>();
        List<float> ownDrags = new List<float>();
        foreach (var chunk in fractured.ListFracturedChunks)
        {
            Rigidbody body = chunk != null ? chunk.GetComponent<Rigidbody>() : null;
            if (body != null)
            {
                bodies.Add(body);
                ownDrags.Add(body.drag);
                body.drag = drag;
            }
        }
        float timer = 0f;
        while (timer < time)
        {
            yield return null;
            timer += Time.deltaTime;
            for (int i = 0; i < bodies.Count; i++)
            {
                if (bodies[i] != null)
                {
                    bodies[i].drag = Mathf.Lerp(drag, ownDrags[i], timer / time);
                }
            }
        }
    }

    private static float ClampChannel(float v)
    {
        return float.IsNaN(v) ? 0f : Mathf.Clamp01(v);
    }
}
