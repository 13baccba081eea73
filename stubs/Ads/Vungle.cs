// Stand-in for the Vungle SDK: not the real SDK, a plain network that caches an ad at init and after each play, played to the end unless a test skips it.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AdFinishedEventArgs : EventArgs
{
    public bool IsCompletedView { get; set; }
}

public static class Vungle
{
    public static event Action<bool> adPlayableEvent;
    public static event Action<AdFinishedEventArgs> onAdFinishedEvent;

    /// <summary>Test knob: the user closes the next ad before its end (IsCompletedView false).</summary>
    public static bool skipNextVideo;

    private static bool playable;
    private static bool soundEnabled = true;

    public static void init(string androidAppId, string iosAppId, string windowsAppId)
    {
        Engine.NextFrame(() =>
        {
            playable = true;
            if (adPlayableEvent != null)
                adPlayableEvent(true);
        });
    }

    public static void setSoundEnabled(bool enabled)
    {
        soundEnabled = enabled;
    }

    // The played ad is used up: the network reports it is no longer playable, then that it finished.
    public static void playAdWithOptions(Dictionary<string, object> options)
    {
        if (!playable)
            return;
        playable = false;
        bool skipped = skipNextVideo;
        skipNextVideo = false;
        object incentivized;
        bool rewarded = options != null && options.TryGetValue("incentivized", out incentivized) && incentivized is bool && (bool)incentivized;
        Console.WriteLine("[ad] Vungle " + (rewarded ? "rewarded video" : "video") + (skipped ? " (skipped)" : "") + (soundEnabled ? "" : " (muted)"));
        Engine.NextFrame(() =>
        {
            if (adPlayableEvent != null)
                adPlayableEvent(false);
            if (onAdFinishedEvent != null)
                onAdFinishedEvent(new AdFinishedEventArgs { IsCompletedView = !skipped });
            // The SDK caches its next ad by itself.
            init(null, null, null);
        });
    }
}
