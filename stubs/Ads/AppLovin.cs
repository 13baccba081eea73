// Stand-in for the AppLovin SDK: not the real SDK, a plain network that reports its events to the listener object by SendMessage("onAppLovinEventReceived", event name).
using System;
using UnityEngine;

/// <summary>
/// Loads finish one frame later and never fail, unlike the SDK, which loads over the network and
/// can fail.
/// </summary>
public static class AppLovin
{
    /// <summary>Test knob: the user closes the next rewarded video before its end (no REWARDAPPROVED).</summary>
    public static bool skipNextVideo;

    private static string sdkKey;
    private static string listenerName;
    private static bool interstitialLoaded;
    private static bool rewardedLoaded;

    public static void SetSdkKey(string key)
    {
        sdkKey = key;
    }

    /// <summary>
    /// An empty body here, unlike the SDK, which starts itself with the set key.
    /// </summary>
    public static void InitializeSdk()
    {
    }

    public static void SetUnityAdListener(string objectName)
    {
        listenerName = objectName;
    }

    public static void PreloadInterstitial()
    {
        Engine.NextFrame(() =>
        {
            interstitialLoaded = true;
            Send("LOADEDINTER");
        });
    }

    public static void LoadRewardedInterstitial()
    {
        Engine.NextFrame(() =>
        {
            rewardedLoaded = true;
            Send("LOADEDREWARDED");
        });
    }

    public static void ShowInterstitial()
    {
        if (!interstitialLoaded)
            return;
        interstitialLoaded = false;
        Console.WriteLine("[ad] AppLovin interstitial");
        Engine.NextFrame(() => Send("HIDDENINTER"));
    }

    public static void ShowRewardedInterstitial()
    {
        if (!rewardedLoaded)
            return;
        rewardedLoaded = false;
        bool skipped = skipNextVideo;
        skipNextVideo = false;
        Console.WriteLine("[ad] AppLovin rewarded video" + (skipped ? " (skipped)" : ""));
        Engine.NextFrame(() =>
        {
            if (!skipped)
                Send("REWARDAPPROVED");
            Send("HIDDENREWARDED");
        });
    }

    private static void Send(string ev)
    {
        if (listenerName == null)
            return;
        GameObject listener = GameObject.Find(listenerName);
        if (listener != null)
            listener.SendMessage("onAppLovinEventReceived", ev);
    }
}
