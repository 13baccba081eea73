/*
 * Checks what happens after a spin ends: free spins from scatters, the bonus game that loads the
 * match3 scene, extra mark counters, big and mega win windows, level-up, the boost and free spin
 * multipliers, and the double game. Most tests use SpinTests.SpinUntil to search seeds for a draw
 * of the wanted kind, and set player counters in its before action so they apply to that spin.
 * They then run the engine and read coins, labels and the current window. The expected balances
 * start from 100 coins, with 0.45 taken for each paid spin.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SpinEndTests
{
    /// <summary>
    /// GetValueOrDefault gives 0 for a mark type that does not appear in the result.
    /// </summary>
    static int Count(SpinResult r, EExtraMarkType type) { return r.CheckExtraMark().GetValueOrDefault(type); }
    /// <summary>
    /// A plain spin has fewer than 3 scatters and fewer than 2 bonus marks, so only its line win
    /// decides how the spin ends.
    /// </summary>
    static bool Plain(SpinResult r) { return Count(r, EExtraMarkType.scatter) < 3 && Count(r, EExtraMarkType.bonus) < 2; }

    [Fact]
    public void ThreeScattersGiveFreeSpinsThatTakeNoCoins()
    {
        // The before action sets the extra scatter count, and the draw itself must still hold at
        // least 3 scatters.
        SpinTests.SpinUntil(r => Count(r, EExtraMarkType.scatter) >= 3 && Count(r, EExtraMarkType.bonus) < 2,
            () => World.player.update_extra_scatter_count(3));
        Engine.Run(2.4f);
        Assert.Equal(EGameWindow.wnd_free_spin_animation, WindowManager.current_window.type);
        Assert.All(SlotScene.Model().GetSpinResult().GetMarksByType(EExtraMarkType.scatter, SlotScene.slot), s => Assert.NotNull(s.GetComponent<TweenMark>()));
        Engine.Run(0.6f);
        SlotScene.Click("close");
        Engine.Run(1f);
        // After the intro window closes, the hold label shows the 10 free spins and the panel has
        // moved to y 75.
        Assert.Equal(("free:10", 75f), (ControlsTests.Text("hold_spin_label"), SlotScene.Find("free_spins_panel").transform.localPosition.y));
        Assert.Equal(SoundManager.FREE_SPINS_MUSIC, SoundManager.music);
        float coins = World.player.get_monets();
        // Leaves one free spin, so this click uses the last one. It costs no coins, and when it
        // ends the count is 0 and the label, the panel and the music are back to normal.
        World.player.set_free_spins_count(1);
        SlotScene.Click("spin");
        Assert.Equal(coins, World.player.get_monets());
        Engine.Run(6f);
        Assert.Equal((0, "SPIN", 0f), (World.player.get_free_spins_count(), ControlsTests.Text("hold_spin_label"), SlotScene.Find("free_spins_panel").transform.localPosition.y));
        Assert.Equal(SoundManager.MAIN_MUSIC, SoundManager.music);
    }

    [Fact]
    public void ThreeBonusMarksStopAutoSpinAndTheBonusGameLoadsMatch3()
    {
        SpinTests.SpinUntil(r => Count(r, EExtraMarkType.bonus) >= 3 && Count(r, EExtraMarkType.scatter) < 3,
            () => { World.player.update_extra_bonus_count(3); UISpinButton.AutoMode = true; });
        Engine.Run(6f);
        Assert.Equal(EGameWindow.wnd_bonus_game, WindowManager.current_window.type);
        Assert.False(UISpinButton.AutoMode);
        SlotScene.Click("start");
        Engine.Run(1f);
        Assert.Null(WindowManager.current_window);
        Assert.Equal("match3", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ExtraMarkCountsPutTheirMarksOnTheReelsAndDropEachSpin()
    {
        SlotScene.Build(5);
        // Gives five spins with extra wilds. Each spin is stopped early by a second click after
        // 0.3 s, any window is closed, and the wilds on the reels are counted. The counter drops
        // by one per spin down to 0, and at least 8 wilds appear across the five spins.
        World.player.update_extra_wild_count(5);
        int wilds = 0;
        for (int spin = 0; spin < 5; spin++)
        {
            SlotScene.Click("spin");
            Engine.Run(0.3f);
            SlotScene.Click("spin");
            Engine.Run(7f);
            SlotScene.Click("close");
            Engine.Run(1f);
            wilds += SlotScene.Model().GetSpinResult().GetMarksByType(EExtraMarkType.wild, SlotScene.slot).Count;
        }
        Assert.Equal(0, World.player.get_extra_wild_count());
        Assert.True(wilds >= 8, "wilds " + wilds);
    }

    [Theory]
    [InlineData(0.5f, 1f, EGameWindow.wnd_big_win)]
    [InlineData(1f, 100f, EGameWindow.wnd_mega_win)]
    public void BigAndMegaWinsGoByTheRatioAfterTheMultipliers(float lowest, float below, EGameWindow window)
    {
        // With set_boost_counter(10) the win is multiplied before it is compared with the
        // thresholds. Raw ratios to the 0.45 bet in [0.5, 1) open the big win window, and ratios
        // from 1 up to 100 open the mega win window.
        SpinTests.SpinUntil(r => Plain(r) && r.CalculateWonResult() / 0.45f >= lowest && r.CalculateWonResult() / 0.45f < below,
            () => World.player.set_boost_counter(10));
        Engine.Run(3f);
        Assert.Equal(window, WindowManager.current_window.type);
    }

    [Fact]
    public void LevelUpResetsTheCountersRaisesTheBetAndAtLevelFiveAsksForARating()
    {
        // Three update_level calls and experience 0.1 short of GameData.experience_for_levelup(4)
        // mean the losing spin's experience reaches level 5.
        SpinTests.SpinUntil(r => Plain(r) && r.CalculateWonResult() == 0, () =>
        {
            for (int i = 0; i < 3; i++) World.player.update_level();
            World.player.update_monets(-0.5f);
            World.player.update_experience(GameData.experience_for_levelup(4) - 0.1f);
        });
        Engine.Run(3f);
        // The level-up clears experience and num_bets, and the balance ends at 80.
        Assert.Equal((5, 0f, 0, 80f), (World.player.get_level(), World.player.get_experience(), World.player.num_bets(), World.player.get_monets()));
        // The bet and the lines jump to level 5's maxima, which the labels show as 2 and 20/20.
        Assert.Equal((GameData.max_bet(5), GameData.max_lines(5)), (World.player.get_last_bet(), World.player.get_last_bet_lines()));
        Assert.Equal(("2", "20/20"), (ControlsTests.Text("bet_label"), ControlsTests.Text("lines_label")));
        Assert.Equal(EGameWindow.wnd_level_up, WindowManager.current_window.type);
        SlotScene.Click("close");
        Engine.Run(1f);
        // At level 5, closing the level-up window brings up the rating window.
        Assert.Equal(EGameWindow.wnd_rate_us, WindowManager.current_window.type);
    }

    [Fact]
    public void TheBoostMultipliesOneWinAndItsLabelAnimatesAway()
    {
        // The X2 label appears as soon as the click is made. The win is paid twice, so the balance
        // is 100 − 0.45 + 2 × win, and the boost is used up and its label cleared.
        SpinTests.SpinUntil(r => Plain(r) && r.CalculateWonResult() > 0, () => World.player.set_boost_counter(2));
        Assert.Equal("X2", ControlsTests.Text("boost_label"));
        float win = SlotScene.Model().GetSpinResult().CalculateWonResult();
        Engine.Run(4f);
        Assert.Equal(100f - 0.45f + 2 * win, World.player.get_monets(), 3);
        Assert.Equal(0, World.player.get_boost_counter());
        Assert.Equal("", ControlsTests.Text("boost_label"));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void AFreeSpinTriplesTheWinBeforeTheBoostWhichOnlyAWinUses(bool won)
    {
        // The free spin takes no coins and triples the win, and the boost then doubles it, giving
        // 100 + win × 3 × 2. For example, a win of 0.5 ends at 103. A losing free spin leaves the
        // boost counter at 2 for a later win.
        SpinTests.SpinUntil(r => Plain(r) && (r.CalculateWonResult() > 0) == won,
            () => { World.player.set_free_spins_count(1); World.player.set_boost_counter(2); });
        float win = SlotScene.Model().GetSpinResult().CalculateWonResult();
        Engine.Run(3f);
        Assert.Equal(100f + win * 3 * 2, World.player.get_monets(), 3);
        Assert.Equal((0, won ? 0 : 2), (World.player.get_free_spins_count(), World.player.get_boost_counter()));
    }

    /// <summary>A seed under which the double game's next roll wins or loses.</summary>
    static int Roll(bool win) { return Enumerable.Range(1, 100).First(s => new System.Random(s).Next(0, 100) < 50 == win); }

    [Fact]
    public void TheDoubleGameDoublesUpToThreeTimesAndALossTakesTheWin()
    {
        SpinTests.SpinUntil(r => Plain(r) && r.CalculateWonResult() > 0);
        float win = SlotScene.Model().GetSpinResult().CalculateWonResult();
        Engine.Run(3f);
        // Before each click, UnityEngine.Random is seeded with a winning seed. After i doubles the
        // balance is 100 − 0.45 + win × 2^i; for example, a win of 1 reaches 99.55 + 8 = 107.55
        // after three doubles. The label shows the doubled win with at most two decimals.
        for (int i = 1; i <= 3; i++)
        {
            UnityEngine.Random.InitState(Roll(true));
            Assert.True(SlotScene.Click("double"));
            Engine.Run(0.7f);
            Assert.Equal(100f - 0.45f + win * (1 << i), World.player.get_monets(), 3);
            Assert.Equal(string.Format("{0:0.##}", win * (1 << i)), ControlsTests.Text("win_label"));
        }
        // After three doubles the double button no longer takes a click.
        Assert.False(SlotScene.Click("double"));
    }

    [Fact]
    public void ALostDoubleTakesTheWinAndStopsTheWonLines()
    {
        SpinTests.SpinUntil(r => Plain(r) && r.CalculateWonResult() > 0);
        Engine.Run(3f);
        // A lost double takes the whole win: the balance is back to 99.55, the label reads 0, no
        // won line is shown during the next second, and the double button takes no further click.
        UnityEngine.Random.InitState(Roll(false));
        Assert.True(SlotScene.Click("double"));
        Engine.Run(0.7f);
        Assert.Equal(100f - 0.45f, World.player.get_monets(), 3);
        Assert.Equal("0", ControlsTests.Text("win_label"));
        Assert.Empty(SpinTests.LinesInView(1f));
        Assert.False(SlotScene.Click("double"));
    }
}
