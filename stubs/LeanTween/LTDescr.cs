// Stand-in for LeanTween's LTDescr: one tween, of a GameObject's position along a bezier path or of its scale.
using System;
using UnityEngine;

public class LTDescr
{
    readonly GameObject go;
    readonly float time;
    readonly Vector3[] path;
    readonly Vector3 to;
    readonly int born = Time.frameCount;
    Vector3 from;
    double passed;
    bool started;
    LeanTweenType ease = LeanTweenType.linear;
    Action onComplete;
    internal bool done;

    public LTDescr() { }

    internal LTDescr(GameObject go, float time, Vector3[] path, Vector3 to)
    {
        this.go = go;
        this.time = time;
        this.path = path;
        this.to = to;
    }

    public LTDescr setEase(LeanTweenType type) { ease = type; return this; }

    public LTDescr setOnComplete(Action action) { onComplete = action; return this; }

    // One frame; a tween waits for the frame after the one it was made in. A destroyed object ends it quietly.
    internal void Step(float dt)
    {
        if (done || born == Time.frameCount) return;
        if (go == null) { done = true; return; }
        if (!started) { started = true; from = go.transform.localScale; }
        passed += dt;
        float p = time > 0 ? (float)Math.Min(1, passed / time) : 1f, q = 1f - p;
        float e = ease == LeanTweenType.easeOutCubic ? 1f - q * q * q
            : ease == LeanTweenType.easeOutExpo ? (p >= 1f ? 1f : 1f - MathF.Pow(2f, -10f * p)) : p;
        if (path != null) go.transform.position = OnPath(e);
        else go.transform.localScale = from + (to - from) * e;
        if (p < 1f) return;
        done = true;
        try { onComplete?.Invoke(); }
        catch (Exception x) { Debug.LogError(x.ToString()); }
    }

    // Groups of four points: start, control beside the end, control beside the start, end; the time is spread evenly over the groups.
    Vector3 OnPath(float e)
    {
        int n = path.Length / 4, g = Math.Clamp((int)(e * n), 0, n - 1);
        float u = e * n - g, v = 1f - u;
        return path[4 * g] * (v * v * v) + path[4 * g + 2] * (3f * v * v * u) + path[4 * g + 1] * (3f * v * u * u) + path[4 * g + 3] * (u * u * u);
    }
}
