using UnityEngine;

/// <summary>
/// One pay line: the row it takes on each reel. Shown, it stays in view for the length of the win animation.
/// </summary>
public class LineInfo
{
    public int id;
    public int[] rows;
    public float shown_at = -1f;

    /// <summary>
    /// Shows the line. With a won line its marks play TweenMark, and the line's own animation sends
    /// OnEndLineAnimation to the receiver when it ends.
    /// </summary>
    public void ShowLine(UISlotController controller, SpinResult.WonLineInfo won_line, GameObject receiver)
    {
        shown_at = Time.time;
        if (won_line == null)
            return;

        for (int reel = 0; reel < won_line.count; reel++)
            TweenMark.Begin(controller.barabans[reel].GetSpritesResult()[rows[reel]].gameObject, Vector3.one);

        SlotTweenScale tween = SlotTweenScale.Begin(controller.m_lines_manager.gameObject, ETweenType.elemet_win, Vector3.one);
        tween.eventReciever = receiver;
        tween.functionName = "OnEndLineAnimation";
    }
}
