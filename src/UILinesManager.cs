/*
 * Draws pay lines on the slot in three ways: all won lines at once, the first N selected lines, or
 * the won lines one after another in a loop. Init must be called with the model and controller
 * before any Show method, since each one reads m_slot.lines_info and the current spin result.
 * Spins, lost double-ups, bet changes and line-count changes all call ResetAnimation, which
 * empties the won-line list and so ends the loop.
 */
using UnityEngine;
using System.Collections.Generic;

public class UILinesManager : MonoBehaviour
{
    public Texture winLinesTex;

    /// <summary>
    /// Index into won_lines of the line being animated; AnimateNextWonLine wraps it to 0.
    /// </summary>
    int current_animationLine;
    List<SpinResult.WonLineInfo> won_lines = new List<SpinResult.WonLineInfo>();

    SlotModel m_slot;
    UISlotController m_slot_controller;

    void Awake()
    {
        WinDoubleManager.OnDoubleLoseEvent += ResetAnimation;
        UISlotController.OnSpinEvent += ResetAnimation;

        Player.onLinesCountUpdated += OnLinesCountChanged;
        Player.onPlayerBetChanged += OnBetChanged;
    }

    void OnLinesCountChanged( int lines_count )
    {
        ResetAnimation();
    }

    void OnBetChanged( float _old, float _new )
    {
        ResetAnimation();
    }

    public void Init( SlotModel model, UISlotController controller )
    {
        m_slot = model;
        m_slot_controller = controller;
    }

    internal void ResetAnimation()
    {
        won_lines = new List<SpinResult.WonLineInfo>();
    }

    internal void ShowAllLines()
    {
        won_lines = m_slot.GetSpinResult().GetWonLines();
        for (int i = 0; i < won_lines.Count; i++)
        {
            m_slot.lines_info[won_lines[i].line_id].ShowLine(m_slot_controller, null, null);
        }
    }

    internal void ShowWonLines()
    {
        current_animationLine = 0;
        won_lines = m_slot.GetSpinResult().GetWonLines();
        AnimateNextWonLine();
    }

    internal void ShowCurrentLines( int lines )
    {
        // Line ids start at 1 here, so this loop never draws lines_info[0].
        for (int i = 1; i <= lines; i++ )
        {
            m_slot.lines_info[i].ShowLine(m_slot_controller, null, null);
        }
    }

    void AnimateNextWonLine()
    {
        // An empty list ends the cycle: when OnEndLineAnimation calls in here after a reset,
        // nothing is shown.
        if (won_lines.Count > 0)
        {
            if (current_animationLine >= won_lines.Count)
                current_animationLine = 0;

            SoundManager.PlayFX("win_line");

            // Passes the won-line info and this GameObject, unlike the static displays, which pass
            // null for both.
            m_slot.lines_info[won_lines[current_animationLine].line_id].ShowLine(m_slot_controller, won_lines[current_animationLine], this.gameObject);
        }
    }

    void OnEndLineAnimation(UITweener sender)
    {
        // Moves to the next won line; after the last one the index wraps to 0, so the lines repeat
        // until a reset.
        current_animationLine++;
        AnimateNextWonLine();
    }

    void OnDestroy()
    {
        WinDoubleManager.OnDoubleLoseEvent -= ResetAnimation;
        UISlotController.OnSpinEvent -= ResetAnimation;
        Player.onLinesCountUpdated -= OnLinesCountChanged;
        Player.onPlayerBetChanged -= OnBetChanged;
    }
}
