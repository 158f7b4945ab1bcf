// Stand-in for the GoKit tween library: a tween moves, scales or turns its target from where it is to the
// end value over its duration, eased; a TimeScaleIndependentUpdate tween also runs while time is stopped.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

/// <summary>
/// Only eight of GoKit's ease types exist here; others, such as the Quad, Back and Bounce families,
/// are missing.
/// </summary>
public enum GoEaseType { Linear, SineIn, SineOut, SineInOut, CircIn, CircOut, CircInOut, ElasticOut }

public enum GoUpdateType { Update, TimeScaleIndependentUpdate }

/// <summary>
/// This config has no delay, loop count or completion handler, all of which GoKit's config offers.
/// </summary>
public class GoTweenConfig
{
    internal readonly List<Action<Transform, float, bool>> properties = new List<Action<Transform, float, bool>>();
    internal GoEaseType easeType = GoEaseType.Linear;
    internal GoUpdateType updateType = GoUpdateType.Update;

    GoTweenConfig Add(Func<Transform, Vector3> get, Action<Transform, Vector3> set, Vector3 end, bool isRelative, bool angles = false)
    {
        Vector3 start = Vector3.zero;
        properties.Add((target, t, first) =>
        {
            if (first) start = get(target);
            Vector3 to = isRelative ? start + end : end;
            set(target, angles ? new Vector3(Mathf.LerpAngle(start.x, to.x, t), Mathf.LerpAngle(start.y, to.y, t), Mathf.LerpAngle(start.z, to.z, t))
                : start + (to - start) * t);
        });
        return this;
    }

    public GoTweenConfig localPosition(Vector3 endValue, bool isRelative = false)
    {
        return Add(t => t.localPosition, (t, v) => t.localPosition = v, endValue, isRelative);
    }

    public GoTweenConfig anchoredPosition(Vector2 endValue, bool isRelative = false)
    {
        return Add(t => ((RectTransform)t).anchoredPosition, (t, v) => ((RectTransform)t).anchoredPosition = v, endValue, isRelative);
    }

    public GoTweenConfig scale(Vector3 endValue, bool isRelative = false)
    {
        return Add(t => t.localScale, (t, v) => t.localScale = v, endValue, isRelative);
    }

    public GoTweenConfig localRotation(Vector3 endValue, bool isRelative = false)
    {
        return Add(t => t.localEulerAngles, (t, v) => t.localEulerAngles = v, endValue, isRelative, true);
    }

    public GoTweenConfig setEaseType(GoEaseType easeType) { this.easeType = easeType; return this; }

    public GoTweenConfig setUpdateType(GoUpdateType updateType) { this.updateType = updateType; return this; }
}

/// <summary>
/// This tween has none of the controls of GoKit's tween, such as pause, play or complete; it only
/// runs to its end or until its target is destroyed.
/// </summary>
public class GoTween
{
    internal Transform target;
    internal float duration, elapsed;
    internal GoTweenConfig config;
}

public static class Go
{
    static readonly List<GoTween> tweens = new List<GoTween>();

    public static GoTween to(object target, float duration, GoTweenConfig config)
    {
        // Here the target must be a Transform or a Component, or the cast throws; GoKit also takes
        // other objects and tweens their properties by name.
        var tween = new GoTween { target = (target as Transform) ?? ((Component)target).transform, duration = duration, config = config };
        foreach (var p in config.properties) p(tween.target, 0f, true);
        if (tweens.Count == 0 && !Engine.tickers.Contains(Tick)) Engine.tickers.Add(Tick);
        tweens.Add(tween);
        return tween;
    }

    static void Tick()
    {
        foreach (var tween in tweens.ToArray())
        {
            if (tween.target == null) { tweens.Remove(tween); continue; }
            tween.elapsed += tween.config.updateType == GoUpdateType.TimeScaleIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime;
            float t = tween.elapsed >= tween.duration - 1e-5f ? 1f : tween.elapsed / tween.duration;
            foreach (var p in tween.config.properties) p(tween.target, Ease(tween.config.easeType, t), false);
            if (t >= 1f) tweens.Remove(tween);
        }
    }

    static float Ease(GoEaseType type, float t)
    {
        switch (type)
        {
            case GoEaseType.SineIn: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
            case GoEaseType.SineOut: return Mathf.Sin(t * Mathf.PI / 2f);
            case GoEaseType.SineInOut: return -(Mathf.Cos(Mathf.PI * t) - 1f) / 2f;
            case GoEaseType.CircIn: return 1f - Mathf.Sqrt(1f - t * t);
            case GoEaseType.CircOut: return Mathf.Sqrt(1f - (t - 1f) * (t - 1f));
            case GoEaseType.CircInOut:
                return t < 0.5f ? (1f - Mathf.Sqrt(1f - 4f * t * t)) / 2f : (Mathf.Sqrt(1f - (2f * t - 2f) * (2f * t - 2f)) + 1f) / 2f;
            case GoEaseType.ElasticOut:
                return t <= 0f || t >= 1f ? t : Mathf.Pow(2f, -10f * t) * Mathf.Sin((t * 10f - 0.75f) * (2f * Mathf.PI / 3f)) + 1f;
            default: return t;
        }
    }
}
