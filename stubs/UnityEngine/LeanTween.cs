// Stand-in for LeanTween: moves values (scale, local position, image alpha) over time in the frame loop.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class LTDescr
{
    internal GameObject target;
    internal Func<Vector3> get;
    internal Action<Vector3> set;
    internal Vector3 from, to;
    internal float time, delay, passed;
    internal bool started, pingPong, done;
    internal int loops = 1;
    internal Action onComplete;

    public LTDescr setOnComplete(Action a) { onComplete = a; return this; }
    public LTDescr setLoopPingPong(int count) { pingPong = true; loops = count <= 0 ? -1 : count; return this; }
    public LTDescr setLoopClamp(int count) { pingPong = false; loops = count <= 0 ? -1 : count; return this; }
    public LTDescr setLoopCount(int count) { loops = count <= 0 ? -1 : count; return this; }
    public LTDescr setDelay(float d) { delay = d; return this; }
    /// <summary>
    /// The ease is ignored here, so every tween moves linearly, unlike LeanTween, which applies the
    /// easeInOutBack curve with its overshoot.
    /// </summary>
    public LTDescr setEaseInOutBack() { return this; }

    internal void Step(float dt)
    {
        if (delay > 0) { delay -= dt; return; }
        if (!started) { started = true; from = get(); }
        passed += dt;
        float t = time <= 0 ? 1 : Math.Min(passed / time, 1);
        set(from + (to - from) * t);
        if (t < 1) return;
        // onComplete fires at the end of every loop here, unlike LeanTween, which by default calls
        // it only once, when the last loop ends.
        onComplete?.Invoke();
        if (loops > 0) loops--;
        if (loops == 0) { done = true; return; }
        passed = 0;
        if (pingPong) { Vector3 f = from; from = to; to = f; }
        else set(from);
    }
}

public static class LeanTween
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();

    static LTDescr Add(GameObject go, Func<Vector3> get, Action<Vector3> set, Vector3 to, float time)
    {
        var d = new LTDescr { target = go, get = get, set = set, to = to, time = time };
        tweens.Add(d);
        return d;
    }

    public static LTDescr scale(GameObject go, Vector3 to, float time)
    {
        return Add(go, () => go.transform.localScale, v => go.transform.localScale = v, to, time);
    }

    public static LTDescr scale(RectTransform rt, Vector3 to, float time) { return scale(rt.gameObject, to, time); }

    public static LTDescr moveLocal(GameObject go, Vector3 to, float time)
    {
        return Add(go, () => go.transform.localPosition, v => go.transform.localPosition = v, to, time);
    }

    public static LTDescr moveLocalX(GameObject go, float x, float time)
    {
        Vector3 p = go.transform.localPosition;
        return Add(go, () => go.transform.localPosition, v => go.transform.localPosition = new Vector3(v.x, go.transform.localPosition.y, go.transform.localPosition.z), new Vector3(x, p.y, p.z), time);
    }

    public static LTDescr alpha(RectTransform rt, float to, float time)
    {
        GameObject go = rt.gameObject;
        Func<Vector3> get = () => { Image i = go.GetComponent<Image>(); return new Vector3(i != null ? i.color.a : 1, 0, 0); };
        Action<Vector3> set = v => { Image i = go.GetComponent<Image>(); if (i != null) { Color c = i.color; c.a = v.x; i.color = c; } };
        return Add(go, get, set, new Vector3(to, 0, 0), time);
    }

    public static void cancel(GameObject go) { tweens.RemoveAll(t => t.target == (object)go); }
    public static void cancel(RectTransform rt) { if (rt != null) cancel(rt.gameObject); }

    internal static void Update(float dt)
    {
        foreach (LTDescr t in tweens.ToList())
        {
            if (!tweens.Contains(t)) continue;
            if (!t.target) { tweens.Remove(t); continue; }
            try { t.Step(dt); } catch (Exception e) { Debug.LogException(e); t.done = true; }
            if (t.done) tweens.Remove(t);
        }
    }

    internal static void ForgetDestroyed() { tweens.RemoveAll(t => !t.target); }
    internal static void Clear() { tweens.Clear(); }
}
