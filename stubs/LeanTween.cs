// Stand-in for the LeanTween tweening plug-in: each tween brings a transform value (one axis, or
// all three) to its target over its time on the engine loop, then calls onComplete. Ease curves
// are not modelled: every tween moves linearly.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum LeanTweenType
{
    linear,
    easeOutBounce,
    easeOutBack,
    easeInBack,
    easeSpring
}

public class LTDescr
{
    internal GameObject target;
    internal float time, elapsed, delay;
    internal bool begun, pingPong;
    internal Vector3 from, to;
    internal Func<Transform, Vector3> get;
    internal Action<Transform, Vector3> set;
    internal Func<Vector3, Vector3> end;
    public Action onComplete;

    public LTDescr setEase(LeanTweenType ease)
    {
        return this;
    }

    public LTDescr setLoopPingPong()
    {
        pingPong = true;
        return this;
    }

    public LTDescr setDelay(float seconds)
    {
        delay = seconds;
        return this;
    }
}

public static class LeanTween
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();

    public static LTDescr rotateX(GameObject go, float to, float time)
    {
        return Add(go, time, t => t.localEulerAngles, (t, v) => t.localEulerAngles = new Vector3(v.x, t.localEulerAngles.y, t.localEulerAngles.z), v => new Vector3(to, v.y, v.z));
    }

    public static LTDescr rotateY(GameObject go, float to, float time)
    {
        return Add(go, time, t => t.localEulerAngles, (t, v) => t.localEulerAngles = new Vector3(t.localEulerAngles.x, v.y, t.localEulerAngles.z), v => new Vector3(v.x, to, v.z));
    }

    public static LTDescr rotateZ(GameObject go, float to, float time)
    {
        return Add(go, time, t => t.localEulerAngles, (t, v) => t.localEulerAngles = new Vector3(t.localEulerAngles.x, t.localEulerAngles.y, v.z), v => new Vector3(v.x, v.y, to));
    }

    public static LTDescr moveLocalY(GameObject go, float to, float time)
    {
        return Add(go, time, t => t.localPosition, (t, v) => t.localPosition = new Vector3(t.localPosition.x, v.y, t.localPosition.z), v => new Vector3(v.x, to, v.z));
    }

    public static LTDescr moveLocal(GameObject go, Vector3 to, float time)
    {
        return Add(go, time, t => t.localPosition, (t, v) => t.localPosition = v, v => to);
    }

    public static LTDescr scale(GameObject go, Vector3 to, float time)
    {
        return Add(go, time, t => t.localScale, (t, v) => t.localScale = v, v => to);
    }

    static LTDescr Add(GameObject go, float time, Func<Transform, Vector3> get, Action<Transform, Vector3> set, Func<Vector3, Vector3> end)
    {
        LTDescr d = new LTDescr { target = go, time = time, get = get, set = set, end = end };
        tweens.Add(d);
        return d;
    }

    internal static void Update(float deltaTime)
    {
        foreach (LTDescr d in tweens.ToList())
        {
            if (d.target.destroyed)
            {
                tweens.Remove(d);
                continue;
            }
            if (d.delay > 0)
            {
                d.delay -= deltaTime;
                continue;
            }
            if (!d.begun)
            {
                d.begun = true;
                d.from = d.get(d.target.transform);
                d.to = d.end(d.from);
            }
            d.elapsed += deltaTime;
            float k = d.time <= 0 ? 1 : Math.Min(1, d.elapsed / d.time);
            d.set(d.target.transform, d.from + (d.to - d.from) * k);
            if (k < 1)
            {
                continue;
            }
            if (d.pingPong)
            {
                Vector3 back = d.from;
                d.from = d.to;
                d.to = back;
                d.elapsed = 0;
                continue;
            }
            tweens.Remove(d);
            if (d.onComplete != null)
            {
                d.onComplete();
            }
        }
    }
}
