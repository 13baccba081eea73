// Stand-in for NGUI's tweens (not the real NGUI): a tweener moves a value over its duration after its delay, once,
// looped or ping-pong, and when a Once tween ends it sends callWhenFinished, with itself, to its eventReceiver.
using System;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Method { Linear, EaseIn, EaseOut, EaseInOut }
    public enum Style { Once, Loop, PingPong }

    public Method method = Method.Linear;
    public Style style = Style.Once;
    public float delay;
    public float duration = 1f;
    public GameObject eventReceiver;
    public string callWhenFinished;

    float factor;
    float direction = 1f;
    bool started;
    float startTime;

    public float tweenFactor { get { return factor; } }

    void Update()
    {
        if (!started) { started = true; startTime = Time.time + delay; }
        if (Time.time < startTime) return;
        // This stub always advances by Time.deltaTime, unlike NGUI's tweener, which ignores the
        // time scale by default and advances by real time.
        factor += (duration > 0f ? Time.deltaTime / duration : 1f) * direction;
        if (style == Style.Loop && factor > 1f) factor -= (float)Math.Floor(factor);
        else if (style == Style.PingPong && factor > 1f) { factor = 2f - factor; direction = -1f; }
        else if (style == Style.PingPong && factor < 0f) { factor = -factor; direction = 1f; }

        if (style == Style.Once && factor >= 1f)
        {
            factor = 1f;
            Sample(1f, true);
            // Disabled before the callback, so a callback that begins this tween again keeps it running.
            enabled = false;
            if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
                eventReceiver.SendMessage(callWhenFinished, this);
        }
        else Sample(factor, false);
    }

    public void Sample(float f, bool isFinished)
    {
        float eased = f;
        if (method == Method.EaseIn) eased = 1f - (float)Math.Sin(0.5 * Math.PI * (1f - f));
        else if (method == Method.EaseOut) eased = (float)Math.Sin(0.5 * Math.PI * f);
        else if (method == Method.EaseInOut) eased = f - (float)(Math.Sin(2 * Math.PI * f) / (2 * Math.PI));
        OnUpdate(eased, isFinished);
    }

    protected abstract void OnUpdate(float factor, bool isFinished);

    /// <summary>Reuses the object's tweener of that kind, or adds one, and restarts it as a Once tween.</summary>
    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null) comp = go.AddComponent<T>();
        comp.started = false;
        comp.factor = 0f;
        comp.direction = 1f;
        comp.delay = 0f;
        comp.duration = duration;
        comp.style = Style.Once;
        comp.method = Method.Linear;
        comp.eventReceiver = null;
        comp.callWhenFinished = null;
        comp.enabled = true;
        return comp;
    }
}

public class TweenAlpha : UITweener
{
    public float from = 1f, to = 1f;
    public float value
    {
        get { UIRect rect = GetComponent<UIRect>(); return rect != null ? rect.alpha : 1f; }
        set { UIRect rect = GetComponent<UIRect>(); if (rect != null) rect.alpha = value; }
    }
    protected override void OnUpdate(float f, bool isFinished) { value = from + (to - from) * f; }
    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha comp = Begin<TweenAlpha>(go, duration);
        comp.from = comp.value;
        comp.to = alpha;
        return comp;
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;
    protected override void OnUpdate(float f, bool isFinished) { transform.localPosition = Vector3.Lerp(from, to, f); }
    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition comp = Begin<TweenPosition>(go, duration);
        comp.from = go.transform.localPosition;
        comp.to = pos;
        return comp;
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one, to = Vector3.one;
    protected override void OnUpdate(float f, bool isFinished) { transform.localScale = Vector3.Lerp(from, to, f); }
    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale comp = Begin<TweenScale>(go, duration);
        comp.from = go.transform.localScale;
        comp.to = scale;
        return comp;
    }
}

public class TweenColor : UITweener
{
    public Color from = Color.white, to = Color.white;
    protected override void OnUpdate(float f, bool isFinished)
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null) widget.color = Color.Lerp(from, to, f);
    }
    public static TweenColor Begin(GameObject go, float duration, Color color)
    {
        TweenColor comp = Begin<TweenColor>(go, duration);
        UIWidget widget = go.GetComponent<UIWidget>();
        comp.from = widget != null ? widget.color : Color.white;
        comp.to = color;
        return comp;
    }
}

/// <summary>Measures time apart from the game's time scale, as NGUI's base of time-scale-free animations does.</summary>
public class IgnoreTimeScale : MonoBehaviour
{
    float lastTime = -1f;
    protected float UpdateRealTimeDelta()
    {
        float now = Time.realtimeSinceStartup;
        float delta = lastTime < 0f ? 0f : now - lastTime;
        lastTime = now;
        return delta;
    }
}
