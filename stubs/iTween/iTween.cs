// Stand-in for the iTween asset (not the asset's code). Each tween is an iTween component on its target
// that advances in Update by Time.deltaTime (or unscaled time with "ignoretimescale"), applies the eased
// value, sends its callbacks with SendMessage and removes itself when done (loops restart).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        linear,
        easeInQuad,
        easeOutQuad,
        easeInOutQuad,
        easeOutCubic,
        easeInOutCubic,
        easeOutQuart,
        easeOutQuint,
        easeInOutSine,
        easeOutExpo,
        easeOutBack,
        easeOutBounce,
        easeOutElastic,
        easeInOutElastic,
    }

    public enum LoopType
    {
        none,
        loop,
        pingPong,
    }

    private enum Channel
    {
        None,
        Position,
        Rotation,
        Scale,
    }

    private static readonly List<iTween> live = new List<iTween>();

    private Hashtable args;
    private string tweenName;
    private Channel channel;
    private Func<Action<float>> setup;
    private Action<float> apply;
    private float span;
    private EaseType easeType;
    private LoopType loopType;
    private float delay;
    private float duration;
    private float running;
    private bool begun;
    private bool reverse;
    private bool stopped;
    private bool unscaled;
    private bool valueTween;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable(args.Length / 2);
        // An odd argument count silently drops the last key in this stub, whereas iTween logs an
        // error that Hash needs an even number of arguments and returns null.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Channel.Position, tw =>
        {
            Hashtable a = tw.args;
            Transform t = target.transform;
            bool local = Flag(a, "islocal");
            if (a["path"] is Vector3[] path)
            {
                List<Vector3> points = new List<Vector3>(path);
                if (!a.Contains("movetopath") || Flag(a, "movetopath"))
                {
                    points.Insert(0, local ? t.localPosition : t.position);
                }
                for (int i = 1; i < points.Count; i++)
                {
                    tw.span += Vector3.Distance(points[i - 1], points[i]);
                }
                return p => SetPosition(t, local, PathPoint(points, p));
            }
            Vector3 from = local ? t.localPosition : t.position;
            Vector3 to = Vec(a, "position", from, local);
            tw.span = Vector3.Distance(from, to);
            return p => SetPosition(t, local, from + (to - from) * p);
        });
    }

    public static void MoveFrom(GameObject target, Hashtable args)
    {
        // With a delay, the object stays where it is until the delay ends, because apply(0) first
        // runs in TweenBegin. iTween's MoveFrom moves the object to the start position as soon as
        // it is called.
        Launch(target, args, Channel.Position, tw =>
        {
            Hashtable a = tw.args;
            Transform t = target.transform;
            bool local = Flag(a, "islocal");
            Vector3 to = local ? t.localPosition : t.position;
            Vector3 from = Vec(a, "position", to, local);
            tw.span = Vector3.Distance(from, to);
            return p => SetPosition(t, local, from + (to - from) * p);
        });
    }

    public static void MoveAdd(GameObject target, Hashtable args)
    {
        Launch(target, args, Channel.None, tw =>
        {
            Hashtable a = tw.args;
            Transform t = target.transform;
            Space space = a["space"] is Space s ? s : Space.Self;
            return Delta(tw, Vec(a, "amount", Vector3.zero, false), d => t.Translate(d, space));
        });
    }

    public static void RotateTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Channel.Rotation, tw =>
        {
            Hashtable a = tw.args;
            Transform t = target.transform;
            bool local = Flag(a, "islocal");
            Vector3 from = local ? t.localEulerAngles : t.eulerAngles;
            return Turn(tw, t, local, from, Vec(a, "rotation", from, false));
        });
    }

    public static void RotateAdd(GameObject target, Hashtable args)
    {
        Launch(target, args, Channel.None, tw =>
        {
            Hashtable a = tw.args;
            Transform t = target.transform;
            Space space = a["space"] is Space s ? s : Space.Self;
            return Delta(tw, Vec(a, "amount", Vector3.zero, false), d => t.Rotate(d, space));
        });
    }

    /// <summary>Turns the object to face "looktarget" (a Vector3 or Transform) over the tween.</summary>
    public static void LookTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Channel.Rotation, tw =>
        {
            Hashtable a = tw.args;
            Transform t = target.transform;
            Vector3 look = a["looktarget"] is Transform lt ? lt.position : (Vector3)a["looktarget"];
            Vector3 from = t.eulerAngles;
            Vector3 direction = look - t.position;
            Vector3 to = direction.sqrMagnitude > 0f ? Quaternion.LookRotation(direction).eulerAngles : from;
            return Turn(tw, t, false, from, to);
        });
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Channel.Scale, tw =>
        {
            Hashtable a = tw.args;
            Transform t = target.transform;
            Vector3 from = t.localScale;
            Vector3 to = Vec(a, "scale", from, true);
            tw.span = Vector3.Distance(from, to);
            return p => t.localScale = from + (to - from) * p;
        });
    }

    public static void ScaleFrom(GameObject target, Hashtable args)
    {
        // As with MoveFrom, the scale keeps its current value until any delay ends, whereas
        // iTween's ScaleFrom sets the start scale at once.
        Launch(target, args, Channel.Scale, tw =>
        {
            Hashtable a = tw.args;
            Transform t = target.transform;
            Vector3 to = t.localScale;
            Vector3 from = Vec(a, "scale", to, true);
            tw.span = Vector3.Distance(from, to);
            return p => t.localScale = from + (to - from) * p;
        });
    }

    public static void ScaleAdd(GameObject target, Hashtable args)
    {
        Launch(target, args, Channel.None, tw =>
        {
            Hashtable a = tw.args;
            Transform t = target.transform;
            return Delta(tw, Vec(a, "amount", Vector3.zero, false), d => t.localScale += d);
        });
    }

    /// <summary>Called every frame: moves the scale one frame's share of "time" toward the target at once.</summary>
    public static void ScaleUpdate(GameObject target, Hashtable args)
    {
        Hashtable a = Clean(args);
        Transform t = target.transform;
        float time = Num(a, "time", 1f);
        float step = time > 0f ? Mathf.Clamp01((Flag(a, "ignoretimescale") ? Time.unscaledDeltaTime : Time.deltaTime) / time) : 1f;
        t.localScale = Vector3.Lerp(t.localScale, Vec(a, "scale", t.localScale, true), step);
    }

    /// <summary>Random offsets within ±amount, shrinking to none at the end (ease type not used).</summary>
    public static void ShakePosition(GameObject target, Hashtable args)
    {
        Launch(target, args, Channel.None, tw =>
        {
            Hashtable a = tw.args;
            Transform t = target.transform;
            bool local = Flag(a, "islocal");
            Vector3 amount = Vec(a, "amount", Vector3.zero, false);
            tw.span = amount.magnitude;
            Vector3 last = Vector3.zero;
            return p =>
            {
                Vector3 offset = Vector3.Scale(amount, Jitter(p)) * (1f - p);
                SetPosition(t, local, (local ? t.localPosition : t.position) + offset - last);
                last = offset;
            };
        }, false);
    }

    public static void ShakeRotation(GameObject target, Hashtable args)
    {
        Launch(target, args, Channel.None, tw =>
        {
            Hashtable a = tw.args;
            Transform t = target.transform;
            Vector3 amount = Vec(a, "amount", Vector3.zero, false);
            tw.span = amount.magnitude;
            Vector3 last = Vector3.zero;
            return p =>
            {
                Vector3 offset = Vector3.Scale(amount, Jitter(p)) * (1f - p);
                t.localRotation = t.localRotation * Quaternion.Inverse(Quaternion.Euler(last)) * Quaternion.Euler(offset);
                last = offset;
            };
        }, false);
    }

    /// <summary>Pushes the scale by amount and lets it spring back in a decaying oscillation.</summary>
    public static void PunchScale(GameObject target, Hashtable args)
    {
        Launch(target, args, Channel.None, tw =>
        {
            Hashtable a = tw.args;
            Transform t = target.transform;
            Vector3 amount = Vec(a, "amount", Vector3.zero, false);
            tw.span = amount.magnitude;
            Vector3 last = Vector3.zero;
            return p =>
            {
                Vector3 offset = amount * (Mathf.Sin(p * Mathf.PI * 5f) * (1f - p));
                t.localScale += offset - last;
                last = offset;
            };
        }, false);
    }

    /// <summary>Tweens a float from "from" to "to", sending each value to "onupdate".</summary>
    public static void ValueTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Channel.None, tw =>
        {
            Hashtable a = tw.args;
            // Only numbers are read, and Convert.ToSingle throws InvalidCastException for values
            // such as a Vector3. iTween's ValueTo also tweens Vector2, Vector3, Color and Rect
            // values.
            float from = Num(a, "from", 0f);
            float to = Num(a, "to", 0f);
            tw.span = Mathf.Abs(to - from);
            tw.valueTween = true;
            return p => tw.Callback("onupdate", from + (to - from) * p);
        });
    }

    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
        {
            tween.Kill();
        }
    }

    public static void StopByName(string name)
    {
        foreach (iTween tween in live.ToArray())
        {
            if (tween != null && tween.tweenName == name)
            {
                tween.Kill();
            }
        }
    }

    private static void Launch(GameObject target, Hashtable args, Channel channel, Func<iTween, Action<float>> build, bool eased = true)
    {
        Hashtable a = Clean(args);
        live.RemoveAll(t => t == null);
        if (channel != Channel.None)
        {
            foreach (iTween other in target.GetComponents<iTween>())
            {
                if (other.channel == channel)
                {
                    other.Kill();
                }
            }
        }
        iTween tween = target.AddComponent<iTween>();
        tween.args = a;
        tween.channel = channel;
        tween.tweenName = a["name"] as string;
        tween.easeType = !eased ? EaseType.linear : a["easetype"] is EaseType e ? e
            : a["easetype"] is string es && Enum.TryParse(es, true, out EaseType pe) ? pe : EaseType.easeOutExpo;
        tween.loopType = a["looptype"] is LoopType l ? l
            : a["looptype"] is string ls && Enum.TryParse(ls, true, out LoopType pl) ? pl : LoopType.none;
        tween.delay = Num(a, "delay", 0f);
        tween.unscaled = Flag(a, "ignoretimescale");
        tween.setup = () => build(tween);
        live.Add(tween);
        if (tween.delay <= 0f)
        {
            tween.TweenBegin();
        }
    }

    private void TweenBegin()
    {
        begun = true;
        span = 0f;
        Action<float> raw = setup();
        apply = p => raw(Ease(easeType, p));
        duration = args.Contains("speed") && Num(args, "speed", 0f) > 0f ? span / Num(args, "speed", 1f) : Num(args, "time", 1f);
        Callback("onstart", null);
        apply(0f);
    }

    private void Update()
    {
        if (stopped)
        {
            return;
        }
        float dt = unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
        if (!begun)
        {
            delay -= dt;
            if (delay > 0f)
            {
                return;
            }
            TweenBegin();
            return;
        }
        running += dt;
        float p = duration > 0f ? Mathf.Clamp01(running / duration) : 1f;
        apply(reverse ? 1f - p : p);
        if (!valueTween)
        {
            Callback("onupdate", null);
        }
        if (p < 1f)
        {
            return;
        }
        // With loop or pingPong, oncomplete is never sent in this stub, because the tween just
        // restarts. iTween sends oncomplete at the end of every cycle.
        if (loopType == LoopType.none)
        {
            Callback("oncomplete", null);
            Kill();
            return;
        }
        running = 0f;
        if (loopType == LoopType.pingPong)
        {
            reverse = !reverse;
        }
    }

    private void OnDestroy()
    {
        live.Remove(this);
    }

    private void Kill()
    {
        stopped = true;
        live.Remove(this);
        Destroy(this);
    }

    /// <summary>Sends the named callback to its "...target" GameObject (default: the tweened one).</summary>
    private void Callback(string kind, object value)
    {
        if (!(args[kind] is string method))
        {
            return;
        }
        GameObject receiver = args[kind + "target"] as GameObject ?? gameObject;
        object parameter = value ?? args[kind + "params"];
        if (parameter != null)
        {
            receiver.SendMessage(method, parameter, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            receiver.SendMessage(method, SendMessageOptions.DontRequireReceiver);
        }
    }

    private static Hashtable Clean(Hashtable args)
    {
        Hashtable clean = new Hashtable(args.Count);
        foreach (DictionaryEntry entry in args)
        {
            clean[entry.Key.ToString().ToLowerInvariant()] = entry.Value;
        }
        return clean;
    }

    private static bool Flag(Hashtable a, string key)
    {
        return a[key] is bool b && b;
    }

    private static float Num(Hashtable a, string key, float fallback)
    {
        return a.Contains(key) ? Convert.ToSingle(a[key]) : fallback;
    }

    /// <summary>The Vector3 (or Transform) under key, else fallback with any "x"/"y"/"z" given replacing its parts.</summary>
    private static Vector3 Vec(Hashtable a, string key, Vector3 fallback, bool localTransform)
    {
        if (a[key] is Vector3 v)
        {
            return v;
        }
        if (a[key] is Transform t)
        {
            return key == "scale" ? t.localScale : key == "rotation" ? t.eulerAngles : localTransform ? t.localPosition : t.position;
        }
        return new Vector3(Num(a, "x", fallback.x), Num(a, "y", fallback.y), Num(a, "z", fallback.z));
    }

    private static void SetPosition(Transform t, bool local, Vector3 position)
    {
        if (local)
        {
            t.localPosition = position;
        }
        else
        {
            t.position = position;
        }
    }

    /// <summary>Euler tween along the shortest way round on each axis.</summary>
    private static Action<float> Turn(iTween tw, Transform t, bool local, Vector3 from, Vector3 to)
    {
        to = new Vector3(from.x + Mathf.DeltaAngle(from.x, to.x), from.y + Mathf.DeltaAngle(from.y, to.y), from.z + Mathf.DeltaAngle(from.z, to.z));
        tw.span = (to - from).magnitude;
        return p =>
        {
            Vector3 euler = from + (to - from) * p;
            if (local)
            {
                t.localEulerAngles = euler;
            }
            else
            {
                t.eulerAngles = euler;
            }
        };
    }

    /// <summary>Applies the change of amount × eased value since the last frame, so added tweens stack.</summary>
    private static Action<float> Delta(iTween tw, Vector3 amount, Action<Vector3> step)
    {
        tw.span = amount.magnitude;
        float last = 0f;
        return p =>
        {
            step(amount * (p - last));
            last = p;
        };
    }

    private static Vector3 Jitter(float p)
    {
        return p <= 0f ? Vector3.one : new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f));
    }

    /// <summary>Catmull-Rom through the points, with mirrored end controls, p = 0..1 over all sections.</summary>
    private static Vector3 PathPoint(List<Vector3> points, float p)
    {
        int n = points.Count;
        if (n < 2)
        {
            return n == 1 ? points[0] : Vector3.zero;
        }
        int sections = n - 1;
        int i = Mathf.Clamp(Mathf.FloorToInt(p * sections), 0, sections - 1);
        float u = p * sections - i;
        Vector3 a = i == 0 ? points[0] * 2f - points[1] : points[i - 1];
        Vector3 b = points[i];
        Vector3 c = points[i + 1];
        Vector3 d = i + 2 < n ? points[i + 2] : points[n - 1] * 2f - points[n - 2];
        return 0.5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (-a + c) * u + 2f * b);
    }

    private static float Ease(EaseType type, float t)
    {
        const float Back = 1.70158f;
        switch (type)
        {
            case EaseType.easeInQuad:
                return t * t;
            case EaseType.easeOutQuad:
                return -t * (t - 2f);
            case EaseType.easeInOutQuad:
                return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
            case EaseType.easeOutCubic:
                return 1f + Mathf.Pow(t - 1f, 3f);
            case EaseType.easeInOutCubic:
                return t < 0.5f ? 4f * t * t * t : 1f + 4f * Mathf.Pow(t - 1f, 3f);
            case EaseType.easeOutQuart:
                return 1f - Mathf.Pow(t - 1f, 4f);
            case EaseType.easeOutQuint:
                return 1f + Mathf.Pow(t - 1f, 5f);
            case EaseType.easeInOutSine:
                return -0.5f * (Mathf.Cos(Mathf.PI * t) - 1f);
            case EaseType.easeOutExpo:
                return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
            case EaseType.easeOutBack:
                return 1f + (t - 1f) * (t - 1f) * ((Back + 1f) * (t - 1f) + Back);
            case EaseType.easeOutBounce:
                return Bounce(t);
            case EaseType.easeOutElastic:
                return t <= 0f || t >= 1f ? t : Mathf.Pow(2f, -10f * t) * Mathf.Sin((t - 0.075f) * 2f * Mathf.PI / 0.3f) + 1f;
            case EaseType.easeInOutElastic:
                if (t <= 0f || t >= 1f)
                {
                    return t;
                }
                float s = 2f * t - 1f;
                float wave = Mathf.Sin((s - 0.1125f) * 2f * Mathf.PI / 0.45f);
                return s < 0f ? -0.5f * Mathf.Pow(2f, 10f * s) * wave : 0.5f * Mathf.Pow(2f, -10f * s) * wave + 1f;
            default:
                return t;
        }
    }

    private static float Bounce(float t)
    {
        if (t < 1f / 2.75f)
        {
            return 7.5625f * t * t;
        }
        if (t < 2f / 2.75f)
        {
            t -= 1.5f / 2.75f;
            return 7.5625f * t * t + 0.75f;
        }
        if (t < 2.5f / 2.75f)
        {
            t -= 2.25f / 2.75f;
            return 7.5625f * t * t + 0.9375f;
        }
        t -= 2.625f / 2.75f;
        return 7.5625f * t * t + 0.984375f;
    }
}
