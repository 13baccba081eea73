using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ChartboostSDK;
using UnityEngine;
using Xunit;
using A = AdsRate.Advertisers;

public class AdsTests
{
    /// <summary>What the ad networks print while the action runs (each shown ad is a "[ad] ..." line).</summary>
    static string Shown(Action action)
    {
        var text = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(text);
        // Console.Out is restored in finally, so a failing assertion inside the action does not
        // leave later test output captured.
        try { action(); } finally { Console.SetOut(console); }
        return text.ToString();
    }

    static void SpinToEnd()
    {
        Assert.True(SlotScene.Click("spin"));
        // Frames are stepped one at a time while the slot is playing, capped at 400 frames (20
        // seconds at 0.05 s each) so a stuck spin cannot hang the test. A further 20 frames then
        // run before the caller checks anything.
        for (int i = 0; i < 400 && UISlotController.isPlaying; i++) Engine.Frame();
        Engine.Run(1f);
    }

    static void OpenAddFunds()
    {
        // Subtracting the whole balance brings the coins to exactly zero, so the next spin attempt
        // is expected to open the add-funds window instead of spinning.
        World.player.update_monets(-World.player.get_monets());
        Assert.True(SlotScene.Click("spin"));
        Assert.Equal(EGameWindow.wnd_add_found, WindowManager.current_window.type);
    }

    [Fact]
    public void AStartRestoresTheCachedSettingsAndEachNetworkReportsReady()
    {
        SlotScene.Build(1);
        Assert.Equal(new[] { A.Chartboost, A.Applovin, A.Vungle }, AdsManager.remainingRewardedVideoAdvertisers.OrderBy(a => a));

        // The next start on the same day: no fetch, the cached values apply.
        PlayerPrefs.SetInt("daily_rewarded_limit", 7);
        PlayerPrefs.SetInt("lobby_interstitial", 2);
        PlayerPrefs.SetString("rewarded_video_ads", "{\"vungle_rate\":100}");
        // Destroy only takes effect at the end of a frame, so one Frame runs first and the old
        // manager is gone before the new one awakes.
        UnityEngine.Object.Destroy(SlotScene.Find("AdsManager"));
        Engine.Frame();
        new GameObject("AdsManager").AddComponent<AdsManager>();
        Engine.Run(0.5f);
        Assert.Equal((7, 2), (AdsManager.limitPerDay, AdsManager.lobbyInterstitial));
        Assert.Contains("[ad] Vungle rewarded video", Shown(AdsManager.ShowRewardedVideo));
    }

    [Fact]
    public void TheSettingsAreFetchedOnTheFirstFrameAndAgainOnceTheDayHasPassed()
    {
        SlotScene.Build(1);
        Assert.Equal(3, AdsManager.limitPerDay);
        Assert.Equal(3, PlayerPrefs.GetInt("daily_rewarded_limit"));
        Assert.Equal(1500, PlayerPrefs.GetInt("rewarded_prize"));
        Assert.Equal(5, PlayerPrefs.GetInt(Player.AD_EVERY_SPIN));
        Assert.Contains("\"vungle_rate\":33", PlayerPrefs.GetString("rewarded_video_ads"));

        PlayerPrefs.SetInt(AdsManager.TIMES_VIEW, 2);
        PlayerPrefs.SetInt("rewarded_prize", 0);
        Engine.Run(1f);
        Assert.Equal(2, PlayerPrefs.GetInt(AdsManager.TIMES_VIEW));
        Assert.Equal(0, PlayerPrefs.GetInt("rewarded_prize"));

        // Setting the stored time a minute in the past makes the next two frames treat the day as
        // over. The view count is expected to reset, the prize to be fetched again, and the new
        // time to lie more than 23 hours ahead.
        PlayerPrefs.SetString("avalible_rewarded_time", DateTime.Now.AddMinutes(-1).ToBinary().ToString());
        Engine.Run(0.1f);
        Assert.Equal(0, PlayerPrefs.GetInt(AdsManager.TIMES_VIEW));
        Assert.Equal(1500, PlayerPrefs.GetInt("rewarded_prize"));
        Assert.True(DateTime.FromBinary(long.Parse(PlayerPrefs.GetString("avalible_rewarded_time"))) > DateTime.Now.AddHours(23));
    }

    [Fact]
    public void WatchVideoPaysThePrizeAndIsLockedWithNoNetworkOrAtTheDailyLimit()
    {
        SlotScene.Build(1);
        AdsManager.remainingRewardedVideoAdvertisers.Clear();
        OpenAddFunds();
        Assert.False(SlotScene.Click("watch_video"));
        ChartboostSDK.Chartboost.cacheRewardedVideo(ChartboostSDK.CBLocation.Default);
        Engine.Run(1f);
        for (int view = 1; view <= 3; view++)
        {
            Assert.True(SlotScene.Click("watch_video"));
            Engine.Run(1f);
            // Each view adds 1500 coins to a zero balance, so the player holds 1500, 3000 and then
            // 4500. The click after the third view fails because the daily limit is 3.
            Assert.Equal(1500f * view, World.player.get_monets());
            Assert.Equal(view, PlayerPrefs.GetInt(AdsManager.TIMES_VIEW));
        }
        Assert.False(SlotScene.Click("watch_video"));
    }

    [Fact]
    public void ASkippedRewardedVideoPaysNothing()
    {
        SlotScene.Build(6);
        Engine.Run(1f);
        OpenAddFunds();
        Engine.Run(1f);
        string shown = Shown(() =>
        {
            for (int view = 0; view < 3; view++)
            {
                AppLovin.skipNextVideo = Chartboost.skipNextVideo = Vungle.skipNextVideo = true;
                Assert.True(SlotScene.Click("watch_video"));
                Engine.Run(1f);
            }
        });
        AppLovin.skipNextVideo = Chartboost.skipNextVideo = Vungle.skipNextVideo = false;
        // The roll of this seed picks each network once.
        Assert.Equal(3, shown.Split('\n').Where(l => l.StartsWith("[ad]") && l.EndsWith("rewarded video (skipped)")).Distinct().Count());
        Assert.Equal(0f, World.player.get_monets());
    }

    [Fact]
    public void ShowStaticAndShowVideoShowAReadyNetworkAndAdMobIsMadeAnewAfterEachClose()
    {
        SlotScene.Build(3);
        Engine.Run(1f);
        string[] statics = Shown(() =>
        {
            // Each call is followed by 20 frames. AdMob has to appear at least twice among the
            // eight interstitials, so it must be shown again after an earlier one closed.
            for (int i = 0; i < 8; i++) { GoogleAdsHandler.ShowInterstitial(); Engine.Run(1f); }
        }).Split('\n').Where(l => l.StartsWith("[ad]")).ToArray();
        Assert.Equal(8, statics.Length);
        Assert.All(statics, l => Assert.EndsWith("interstitial", l));
        Assert.True(statics.Count(l => l == "[ad] AdMob interstitial") >= 2);

        string[] videos = Shown(() =>
        {
            for (int i = 0; i < 8; i++) { AdsManager.ShowVideo(); Engine.Run(1f); }
        }).Split('\n').Where(l => l.StartsWith("[ad]")).ToArray();
        Assert.Equal(8, videos.Length);
        Assert.DoesNotContain(videos, l => l.Contains("AdMob") || l.Contains("rewarded"));
        Assert.Contains("[ad] Vungle video", videos);
        Assert.Equal(100f, World.player.get_monets());
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void AnInterstitialEverySpinAdSpinsUnlessAdsAreDisabled(bool disabled)
    {
        SlotScene.Build(4);
        CustomAdsHandlar.active = false;
        PlayerPrefs.SetInt("disable ads", disabled ? 1 : 0);
        Engine.Run(1f);
        // With CustomAdsHandlar.active cleared, the first four spins must print no ad and the
        // fifth must print an interstitial, which fits the AD_EVERY_SPIN value of 5 from the
        // fetch. A "disable ads" value of 1 suppresses that fifth ad.
        Assert.DoesNotContain("[ad]", Shown(() => { for (int i = 0; i < 4; i++) SpinToEnd(); }));
        Assert.Equal(!disabled, Shown(SpinToEnd).Contains(" interstitial\n"));
    }

    [Theory]
    [InlineData(false, 667, 0, 333)]
    [InlineData(true, 400, 400, 200)]
    public void AdsRatePicksByTheSharesWithTheMissingOnesSpreadOverTheReady(bool applovinReady, int admob, int applovin, int chartboost)
    {
        UnityEngine.Random.InitState(5);
        // The expected counts are per thousand picks; 3000 picks triple them, with 120 allowed
        // either side. They fit shares of 40 for Admob, 40 for Applovin and 20 for Chartboost.
        // When Applovin is not ready, its 40 is spread over the ready networks in proportion to
        // their shares, so 40 and 20 out of 60 become 667 and 333. Vungle is ready but has no
        // share, so no pick falls outside the three.
        var rate = new AdsRate(40, 40, 20, 0, 0, 0, 0, 0, 0);
        var ready = new List<A> { A.Admob, A.Chartboost, A.Vungle };
        if (applovinReady) ready.Add(A.Applovin);
        rate.CulculatePresenetByRemaining(ready);
        A[] picks = Enumerable.Range(0, 3000).Select(_ => rate.GetRandomAdvertiser()).ToArray();
        Assert.InRange(picks.Count(a => a == A.Admob), admob * 3 - 120, admob * 3 + 120);
        Assert.InRange(picks.Count(a => a == A.Applovin), applovin * 3 - 120, applovin * 3 + 120);
        Assert.InRange(picks.Count(a => a == A.Chartboost), chartboost * 3 - 120, chartboost * 3 + 120);
        Assert.Equal(3000, picks.Count(a => a == A.Admob || a == A.Applovin || a == A.Chartboost));
    }

    [Fact]
    public void AFetchErrorLeavesTheCachedSettings()
    {
        SlotScene.Build(1);
        string served = Path.Combine(AppContext.BaseDirectory, "servers", "otherapps.adserver.example");
        // Moving the served folder aside makes the settings fetch fail, and finally moves it back
        // so later tests can fetch again.
        Directory.Move(served, served + ".down");
        try
        {
            PlayerPrefs.SetInt("daily_rewarded_limit", 7);
            PlayerPrefs.SetString("avalible_rewarded_time", DateTime.Now.AddMinutes(-1).ToBinary().ToString());
            Engine.Run(0.2f);
            // After the failed fetch, the stored limit of 7 is kept, while the running manager
            // keeps the 3 it fetched at the start.
            Assert.Equal((7, 3), (PlayerPrefs.GetInt("daily_rewarded_limit"), AdsManager.limitPerDay));
        }
        finally { Directory.Move(served + ".down", served); }
    }
}
