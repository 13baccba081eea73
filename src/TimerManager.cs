using System;
using UnityEngine;

/// <summary>
/// Raises OnTimerExpire(ETimer.bonus) once when the clock reaches the player's next bonus time
/// (once for each distinct next bonus time).
/// </summary>
public class TimerManager : MonoBehaviour
{
    public delegate void EventTimer(ETimer timer);
    public static event EventTimer OnTimerExpire;

    DateTime? raised_for;

    void Update()
    {
        DateTime next = World.player.get_next_bonus_time();
        if (next == raised_for)
            return;

        if (DateTime.Now >= next)
        {
            raised_for = next;
            if (OnTimerExpire != null)
                OnTimerExpire(ETimer.bonus);
        }
    }
}
