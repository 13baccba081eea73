/*
 * Scales an object to a multiple of m_scale taken from a SlotTweenManager curve, with the duration
 * set to the time of the curve's last key. OnUpdate evaluates the curve at factor * duration,
 * which is the elapsed time.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// Scales an object along one of SlotTweenManager's curves, like TweenMark, then sends functionName to eventReciever.
/// </summary>
public class SlotTweenScale : UITweener
{
    AnimationCurve curve;
    Vector3 m_scale = Vector3.one;

    public GameObject eventReciever { get { return eventReceiver; } set { eventReceiver = value; } }
    public string functionName { get { return callWhenFinished; } set { callWhenFinished = value; } }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        transform.localScale = m_scale * curve.Evaluate(factor * duration);
    }

    public static SlotTweenScale Begin(GameObject go, ETweenType type, Vector3 scale)
    {
        AnimationCurve curve = SlotTweenManager.get_curve(type);
        // Keys at 0, 0.2 and 0.5 give a 0.5 s tween that samples the curve at 0.2 when halfway; a
        // curve with no keys gives a zero duration.
        SlotTweenScale tween = Begin<SlotTweenScale>(go, curve.length > 0 ? curve.keys.Max(k => k.time) : 0f);
        tween.curve = curve;
        tween.m_scale = scale;
        return tween;
    }
}
