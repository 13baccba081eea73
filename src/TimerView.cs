using System;
using UnityEngine;

/// <summary>
/// While played, shows the time left until the player's next bonus as hh:mm:ss.
/// </summary>
public class TimerView : MonoBehaviour
{
    public UILabel labelTimer;

    bool playing;

    public void Play()
    {
        playing = true;
        UpdateLabel();
    }

    public void Stop()
    {
        playing = false;
    }

    void Update()
    {
        if (playing)
            UpdateLabel();
    }

    void UpdateLabel()
    {
        TimeSpan left = World.player.get_next_bonus_time() - DateTime.Now;
        if (left < TimeSpan.Zero)
            left = TimeSpan.Zero;
        labelTimer.text = string.Format("{0:00}:{1:00}:{2:00}", (int)left.TotalHours, left.Minutes, left.Seconds);
    }
}
