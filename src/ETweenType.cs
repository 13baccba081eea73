/// <summary>
/// Tween kinds whose curves SlotTweenManager hands to SlotTweenScale.
/// </summary>
public enum ETweenType
{
    elemet_win,
    window_show,
    window_hide
}
