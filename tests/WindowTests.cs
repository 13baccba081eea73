/*
 * Checks WindowManager and the windows that ads and the timed bonus depend on. The tests cover
 * open and close animations and sounds, ignoring a close while the window is still opening, queued
 * windows followed by a single callback, the banner window, which ad the timed bonus window's
 * close brings up, and the timed bonus button with its counters, scratch cards and wheel. Start
 * builds the scene, lets its first 0.5 s run, then sets the active flag and adds one banner and
 * one interstitial entry, so the ad branch does not depend on the fetched list.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class WindowTests
{
    // The scene after its first frames (ad networks and the promo list loaded), with the ads branch chosen.
    static void Start(bool custom_ads)
    {
        SlotScene.Build(3);
        Engine.Run(0.5f);
        CustomAdsHandlar.active = custom_ads;
        CustomAdsHandlar.bannerUrls["https://promo.example/b"] = "https://www.ads-config.example/images/banner1.png";
        CustomAdsHandlar.interstitialUrls["https://promo.example/i"] = "https://www.ads-config.example/images/interstitial1.png";
    }

    [Fact]
    public void AWindowOpensIgnoresAnEarlyCloseAndClosesWithItsBanner()
    {
        Start(true);
        WindowData closed = null;
        // The window opens at scale 0.01 and plays the open sound. A close during the growth is
        // accepted but ignored; by 0.5 s the window is full size with its banner showing.
        WindowData data = WindowManager.show_window(EGameWindow.wnd_level_up, null, d => closed = d);
        Assert.Equal("window-open", SoundManager.last_fx);
        Assert.Equal(0.01f, data.windowBase.window.localScale.x, 3);
        Assert.True(SlotScene.Click("close"));
        Engine.Run(0.5f);
        Assert.Same(data, WindowManager.current_window);
        Assert.Equal(1f, data.windowBase.window.localScale.x, 3);
        Assert.True(CustomAdsHandlar.adBanner.activeSelf);

        // The second close plays the close sound. After 0.5 s the callback has received the same
        // data, no window is current, and the window object is destroyed.
        Assert.True(SlotScene.Click("close"));
        Assert.Equal("window-close", SoundManager.last_fx);
        Engine.Run(0.5f);
        Assert.Same(data, closed);
        Assert.Null(WindowManager.current_window);
        // Unity's == compares a destroyed object equal to null, and that is what this checks.
        Assert.True(data.windowBase == null);
        Assert.False(CustomAdsHandlar.adBanner.activeSelf);
    }

    [Fact]
    public void QueuedWindowsShowOneAfterAnotherThenCallBack()
    {
        Start(false);
        int called = 0;
        WindowManager.add_window_to_show_list(EGameWindow.wnd_level_up);
        WindowManager.add_window_to_show_list(EGameWindow.wnd_rate_us);
        // Both queued windows stay counted until the list runs out. Each window appears within 1
        // s, and the callback runs once, only after the last one has closed.
        WindowManager.show_windows_list(() => called++);
        Assert.Equal(2, WindowManager.WindowsCountInList);
        foreach (EGameWindow type in new[] { EGameWindow.wnd_level_up, EGameWindow.wnd_rate_us })
        {
            Engine.Run(1f);
            Assert.Equal(type, WindowManager.current_window.type);
            Assert.Equal(0, called);
            SlotScene.Click("close");
        }
        Engine.Run(0.5f);
        Assert.Equal(1, called);
        Assert.Null(WindowManager.current_window);
        Assert.Equal(0, WindowManager.WindowsCountInList);
    }

    [Fact]
    public void TheBannerWindowShowsItsImageAndAClickOpensItsUrl()
    {
        Start(false);
        Texture2D texture = new Texture2D(400, 300);
        WindowData data = WindowManager.show_window(EGameWindow.wnd_banner, new Banner { texture = texture, url = "https://promo.example/x" }, null);
        Window_Banner window = (Window_Banner)data.windowBase;
        Material material = window.bannerTexture.material;
        Assert.Same(texture, material.mainTexture);
        // The close button sits at half the texture size, (400/2, 300/2), which places it at the
        // image's top right corner relative to its centre.
        Assert.Equal(new Vector3(200f, 150f), window.buttonClose.transform.localPosition);
        Engine.Run(0.5f);
        // Cleared so that the assertion sees only the URL opened by the banner click.
        Application.lastOpenedURL = null;
        Assert.True(SlotScene.Click("banner"));
        Assert.Equal("https://promo.example/x", Application.lastOpenedURL);
        Engine.Run(0.5f);
        Assert.Null(WindowManager.current_window);
        // When the window closes, it destroys its texture and material.
        Assert.True(texture == null && material == null);
    }

    [Theory]
    [InlineData(false, false)]
    [InlineData(true, false)]
    [InlineData(false, true)]
    [InlineData(true, true)]
    public void ClosingTheTimedBonusWindowShowsAnInterstitialUnlessAdsAreDisabled(bool custom_ads, bool disable_ads)
    {
        Start(custom_ads);
        // A value of 1 for the pref turns off both ad branches. The console is captured around the
        // close because the non-custom branch shows up only as console output.
        PlayerPrefs.SetInt("disable ads", disable_ads ? 1 : 0);
        WindowManager.show_window(EGameWindow.wnd_bonus_by_timer, null, null);
        Assert.Contains("bonus_label: 50", SlotScene.Screen());
        Engine.Run(0.5f);
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        SlotScene.Click("close");
        Engine.Run(0.5f);
        Console.SetOut(console);
        Assert.Null(WindowManager.current_window);
        Assert.Equal(custom_ads && !disable_ads, CustomAdsHandlar.adInterstitial.activeSelf);
        Assert.Equal(!custom_ads && !disable_ads, output.ToString().Contains("Call Advertisers"));
    }

    static GameObject Obj(string name) { return SlotScene.Find(name); }
    static bool Enabled(string name) { return Obj(name).GetComponent<Collider>().enabled; }
    static string Counter(int i) { return Obj("counter_" + i).GetComponent<UISprite>().spriteName; }
    static string Counters() { return string.Join(" ", Counter(1), Counter(2), Counter(3), Counter(4)); }

    [Fact]
    public void TheTimedBonusPaysDoubleLightsACounterAndWaitsForTheTimer()
    {
        Start(false);
        // While the bonus is ready, the button is enabled, the timer reads READY and the clock
        // pulses.
        Assert.True(Enabled("bonus"));
        Assert.Contains("timer_label: READY", SlotScene.Screen());
        Assert.Equal(UITweener.Style.PingPong, Obj("clock").GetComponent<TweenScale>().style);

        // After the claim the button is disabled, the amount 100 appears by 2.5 s, and by 6 s the
        // coins have gone from 100 to 200 and the first counter is lit. The timer is counting down
        // from two hours, and the clock pulse has been removed.
        Assert.True(SlotScene.Click("bonus"));
        Assert.False(Enabled("bonus"));
        Engine.Run(2.5f);
        Assert.Contains("bonus_amount_label: 100", SlotScene.Screen());
        Engine.Run(3.5f);
        Assert.Equal(200f, World.player.get_monets());
        Assert.Equal("counter_on counter counter counter", Counters());
        Assert.Contains("timer_label: 01:59:5", SlotScene.Screen());
        Assert.False(Enabled("bonus"));
        Assert.Null(Obj("clock").GetComponent<TweenScale>());

        // Passing true makes the bonus due, and one frame later the button is ready again.
        World.player.reset_next_bonus_time(true);
        Engine.Frame();
        Assert.True(Enabled("bonus"));
        Assert.Contains("timer_label: READY", SlotScene.Screen());
    }

    [Fact]
    public void TheCounterOpensScratchCardsAndTheWheelAndWrapsAfterFourClaims()
    {
        Start(false);
        PlayerPrefs.SetInt("SCRATCH CARDS", 1);
        // Scratch cards are enabled from the second claim on, and they pulse after the second and
        // fourth claims. After the fourth claim the wheel panel opens, and the next bonus time is
        // already due while the button stays disabled.
        bool[] pulse = { false, true, false, true };
        for (int i = 1; i <= 4; i++)
        {
            Assert.Null(Obj("wheel_panel"));
            Assert.True(SlotScene.Click("bonus"));
            Engine.Run(6f);
            Assert.Equal("counter_on", Counter(i));
            Assert.Equal(i >= 2, Enabled("scratch_cards"));
            Assert.Equal(pulse[i - 1], Obj("scratch_cards").GetComponent<TweenScale>() != null);
            if (i < 4)
            {
                World.player.reset_next_bonus_time(true);
                Engine.Frame();
            }
        }
        Assert.NotNull(Obj("wheel_panel"));
        Assert.True(World.player.get_next_bonus_time() <= DateTime.Now);
        Assert.False(Enabled("bonus"));

        // resetCounter turns all four counters off, and the next claim lights the first one again.
        BonusByTimerButton.resetCounter();
        Assert.Equal("counter counter counter counter", Counters());
        World.player.reset_next_bonus_time(true);
        Engine.Frame();
        Assert.True(SlotScene.Click("bonus"));
        Engine.Run(6f);
        Assert.Equal("counter_on counter counter counter", Counters());
    }
}
