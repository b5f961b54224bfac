// Stand-in for LeanTween: move, rotate and moveSpline tweens, advanced each frame by a LeanTween
// behaviour on an object of its own that survives scene loads, and LTSpline with its gizmo.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum LeanTweenType { linear }

public class LTDescr
{
    internal GameObject target;
    internal float duration, elapsed;
    internal Action<float> apply;
    internal Action onComplete;

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }

    /// <summary>
    /// The ease type is ignored, so every tween runs linearly; LeanTween applies the chosen easing.
    /// </summary>
    public LTDescr setEase(LeanTweenType easeType) => this;
}

public class LeanTween : MonoBehaviour
{
    static readonly List<LTDescr> tweens = new();
    static GameObject runner;

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        var from = gameObject.transform.position;
        return Add(gameObject, time, ratio => gameObject.transform.position = ratio < 1 ? from + (to - from) * ratio : to);
    }

    public static LTDescr rotate(GameObject gameObject, Vector3 to, float time)
    {
        var from = gameObject.transform.rotation.eulerAngles;
        return Add(gameObject, time, ratio => gameObject.transform.rotation = new Quaternion { eulerAngles = ratio < 1 ? from + (to - from) * ratio : to });
    }

    public static LTDescr moveSpline(GameObject gameObject, Vector3[] to, float time)
    {
        var spline = new LTSpline(to);
        return Add(gameObject, time, ratio => gameObject.transform.position = spline.Point(ratio));
    }

    static LTDescr Add(GameObject target, float time, Action<float> apply)
    {
        if (runner == null)
        {
            runner = new GameObject("~LeanTween");
            DontDestroyOnLoad(runner);
            runner.AddComponent<LeanTween>();
        }
        var tween = new LTDescr { target = target, duration = time, apply = apply };
        tweens.Add(tween);
        return tween;
    }

    void Update()
    {
        foreach (var tween in tweens.ToList())
        {
            if (tween.target.destroyed)
            {
                tweens.Remove(tween);
                continue;
            }
            tween.elapsed += Time.deltaTime;
            float ratio = tween.duration > 0 ? Math.Min(1, tween.elapsed / tween.duration) : 1;
            tween.apply(ratio);
            if (ratio < 1) continue;
            tweens.Remove(tween);
            tween.onComplete?.Invoke();
        }
    }
}

/// <summary>A Catmull-Rom path through pts[1]..pts[n-2], kept as a line of short pieces.</summary>
public class LTSpline
{
    const int PiecesPerSegment = 4;
    public Vector3[] pts;
    public float pathLength;
    readonly List<Vector3> line = new();
    readonly List<float> lengthAt = new() { 0 };

    public LTSpline(Vector3[] pts)
    {
        this.pts = pts;
        line.Add(pts[1]);
        for (int i = 1; i < pts.Length - 2; i++)
        {
            for (int piece = 1; piece < PiecesPerSegment; piece++)
                line.Add(CatmullRom(pts[i - 1], pts[i], pts[i + 1], pts[i + 2], piece / (float)PiecesPerSegment));
            line.Add(pts[i + 1]);
        }
        for (int i = 1; i < line.Count; i++)
            lengthAt.Add(pathLength += Vector3.Distance(line[i - 1], line[i]));
    }

    static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t) =>
        (p1 * 2 + (p2 - p0) * t + (p0 * 2 - p1 * 5 + p2 * 4 - p3) * (t * t) + (p1 * 3 - p0 - p2 * 3 + p3) * (t * t * t)) * 0.5f;

    internal Vector3 Point(float ratio)
    {
        float distance = ratio * pathLength;
        for (int i = 1; i < line.Count && ratio < 1; i++)
        {
            if (lengthAt[i] < distance) continue;
            float piece = lengthAt[i] - lengthAt[i - 1];
            return piece > 0 ? line[i - 1] + (line[i] - line[i - 1]) * ((distance - lengthAt[i - 1]) / piece) : line[i];
        }
        return line[^1];
    }

    public void gizmoDraw(float t = -1)
    {
        for (int i = 1; i < line.Count; i++) Gizmos.DrawLine(line[i - 1], line[i]);
    }
}
