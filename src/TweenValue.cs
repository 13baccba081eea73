using UnityEngine;

/// <summary>
/// Tweens a float and sends customFunction(value) to the event receiver on every step.
/// </summary>
public class TweenValue : UITweener
{
    public float from;
    public float to;
    public float value;
    public Transform target;
    public string customFunction;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = from + (to - from) * factor;
        if (eventReceiver != null && !string.IsNullOrEmpty(customFunction))
            eventReceiver.SendMessage(customFunction, value);
    }

    public static TweenValue Begin(GameObject go, float duration, float value)
    {
        TweenValue tween = Begin<TweenValue>(go, duration);
        tween.from = tween.value;
        tween.to = value;
        return tween;
    }
}
