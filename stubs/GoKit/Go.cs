// Stand-in for the GoKit tween library: Go.to tweens named float properties or fields by reflection,
// one step a frame, on a behaviour that the host updates like any other.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Only Linear and BackOut exist here, while GoKit's EaseType has many more curves.
/// </summary>
public enum EaseType
{
    Linear,
    BackOut
}

public class TweenConfig
{
    internal readonly List<KeyValuePair<string, float>> properties = new List<KeyValuePair<string, float>>();
    internal float delay;
    internal EaseType easeType = EaseType.Linear;
    internal bool removeNodeWhenComplete;

    public TweenConfig floatProp(string propertyName, float endValue)
    {
        properties.Add(new KeyValuePair<string, float>(propertyName, endValue));
        return this;
    }

    public TweenConfig setDelay(float seconds)
    {
        delay = seconds;
        return this;
    }

    public TweenConfig setEaseType(EaseType type)
    {
        easeType = type;
        return this;
    }

    // At its end the tween takes its FNode out of its container.
    public TweenConfig removeWhenComplete()
    {
        removeNodeWhenComplete = true;
        return this;
    }
}

/// <summary>
/// Nothing on this GoTween is public, so a caller can't pause, play, complete or destroy a tween it
/// got from Go.to, unlike GoKit's tweens, which offer these.
/// </summary>
public class GoTween
{
    internal object target;
    internal float duration;
    internal TweenConfig config;
    internal float elapsed;
    internal float[] startValues;

    // Returns false once the tween is over.
    internal bool Step(float deltaTime)
    {
        elapsed += deltaTime;
        if (elapsed < config.delay) return true;
        if (startValues == null)
        {
            startValues = config.properties.ConvertAll(p => GetValue(target, p.Key)).ToArray();
        }
        float t = duration <= 0 ? 1f : Mathf.Clamp01((elapsed - config.delay) / duration);
        float eased = config.easeType == EaseType.BackOut ? 1f + 2.70158f * Mathf.Pow(t - 1f, 3) + 1.70158f * Mathf.Pow(t - 1f, 2) : t;
        for (int i = 0; i < startValues.Length; i++)
        {
            SetValue(target, config.properties[i].Key, startValues[i] + (config.properties[i].Value - startValues[i]) * eased);
        }
        if (t < 1f) return true;
        if (config.removeNodeWhenComplete && target is FNode) ((FNode)target).RemoveFromContainer();
        return false;
    }

    private static float GetValue(object target, string name)
    {
        PropertyInfo property = target.GetType().GetProperty(name);
        return Convert.ToSingle(property != null ? property.GetValue(target) : target.GetType().GetField(name).GetValue(target));
    }

    private static void SetValue(object target, string name, float value)
    {
        PropertyInfo property = target.GetType().GetProperty(name);
        if (property != null) property.SetValue(target, value);
        else target.GetType().GetField(name).SetValue(target, value);
    }
}

public class Go : MonoBehaviour
{
    private static Go _instance;
    private readonly List<GoTween> _tweens = new List<GoTween>();

    public static GoTween to(object target, float duration, TweenConfig config)
    {
        if (_instance == null) _instance = new GameObject("GoKit").AddComponent<Go>();
        GoTween tween = new GoTween { target = target, duration = duration, config = config };
        _instance._tweens.Add(tween);
        return tween;
    }

    private void Update()
    {
        foreach (GoTween tween in _tweens.ToArray())
        {
            if (!tween.Step(Time.deltaTime)) _tweens.Remove(tween);
        }
    }
}
