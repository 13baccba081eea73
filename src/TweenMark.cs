/*
 * Plays the win-symbol scale pulse on a GameObject: Begin attaches the component with the
 * elemet_win curve and its length, Update scales by the curve against unscaled time, and the
 * component removes itself when the curve ends.
 */
using UnityEngine;

public class TweenMark : IgnoreTimeScale
{
    private float startTime;
    private float playTime = 0f;
    private AnimationCurve curve;
    private Vector3 m_scale = Vector3.one;

    private void Update()
    {
        var dt = UpdateRealTimeDelta();
        // startTime holds the real seconds elapsed since Begin, so the curve is sampled the same
        // way whatever the time scale.
        startTime += dt;
        transform.localScale = m_scale * curve.Evaluate(startTime);

        if (startTime >= playTime)
        {
            // Only the component is destroyed; the object keeps the scale from the final sample.
            Destroy(this);
        }
    }

    public static TweenMark Begin(GameObject go, Vector3 scale)
    {
        var tween = go.AddComponent<TweenMark>();
        tween.curve = SlotTweenManager.get_curve(ETweenType.elemet_win);
        tween.m_scale = scale;
        // The length is the latest key time, e.g. keys at 0, 0.3 and 0.6 give 0.6 s; a curve with
        // no keys leaves 0 and the component goes on its first update.
        foreach (var item in tween.curve.keys)
        {
            if (item.time > tween.playTime)
                tween.playTime = item.time;
        }
        return tween;
    }

}
