using UnityEngine;

/// <summary>
/// The scale curves of the slot's animations: a won mark's pulse and a window's opening and closing.
/// </summary>
public static class SlotTweenManager
{
    public static AnimationCurve get_curve(ETweenType type)
    {
        switch (type)
        {
            case ETweenType.window_show:
                return new AnimationCurve(new Keyframe(0f, 0.01f), new Keyframe(0.25f, 1.1f), new Keyframe(0.35f, 1f));
            case ETweenType.window_hide:
                return new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(0.1f, 1.1f), new Keyframe(0.25f, 0.01f));
            default:
                return new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(0.3f, 1.2f), new Keyframe(0.6f, 1f));
        }
    }
}
