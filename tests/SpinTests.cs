/*
 * Covers the spin itself and provides SpinUntil and LinesInView to the other test classes. The
 * tests cover taking the bet and the order in which the reels stop, stopping early, refusing a
 * spin the coins do not cover, how won lines animate in manual and auto mode, two bonus marks
 * prolonging the reels, and the feedback label. Line pay rules are checked on hand-built grids
 * through Pay, without running the reels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class SpinTests
{
    /// <summary>Builds the scene with seed after seed and clicks spin until the drawn result fits.</summary>
    internal static void SpinUntil(Func<SpinResult, bool> fits, Action before = null)
    {
        // Each seed rebuilds the scene, so before runs after the build and affects only that spin.
        // fits sees the result right after the click, before the reels stop. Seeds 1 to 499 are
        // tried, and the method throws if none of them fits.
        for (int seed = 1; seed < 500; seed++)
        {
            SlotScene.Build(seed);
            if (before != null) before();
            SlotScene.Click("spin");
            if (fits(SlotScene.Model().GetSpinResult()))
                return;
        }
        throw new Exception("no seed fits");
    }

    static float Win(SpinResult result) { return result.CalculateWonResult(); }

    [Fact]
    public void ASpinTakesTheBetStopsTheReelsInOrderAndPaysTheWin()
    {
        SpinUntil(r => Win(r) > 0);
        float win = Win(SlotScene.Model().GetSpinResult());
        var stops = new List<int>();
        // The handler is attached to the static stop event only for this run and removed
        // afterwards, so spins in later tests do not add to the list. The reels stop left to
        // right, by id 0 to 4.
        UIBaraban.EventBaraban record = b => stops.Add(b.id);
        UIBaraban.OnBarababanStop += record;
        Engine.Run(4f);
        UIBaraban.OnBarababanStop -= record;
        Assert.Equal(new[] { 0, 1, 2, 3, 4 }, stops);
        Assert.False(UISlotController.isPlaying);
        Assert.Equal(100f - 0.45f + win, World.player.get_monets(), 3);
    }

    [Fact]
    public void ASecondClickOnceStoppingIsAllowedStopsTheReelsAtOnce()
    {
        SlotScene.Build(3);
        SlotScene.Click("spin");
        // A second click straight after the start is refused. After 0.25 s it is taken, the reels
        // stop within one frame, well before 0.5 s, and no rolling sprite is left on screen.
        Assert.False(SlotScene.Click("spin"));
        Engine.Run(0.25f);
        Assert.True(SlotScene.Click("spin"));
        Engine.Frame();
        Assert.False(UISlotController.isPlaying);
        Assert.True(Time.time < 0.5f);
        Assert.DoesNotContain(UIBaraban.rolling_sprite, SlotScene.Screen());
    }

    [Fact]
    public void ASpinTheCoinsDoNotCoverIsRefused()
    {
        SlotScene.Build(3);
        // Sets the balance to 0.3, which is below the 0.45 total bet. The auto click is taken but
        // auto stays off, no coins are taken and the add-funds window opens. A spin click also
        // starts nothing, and the button stays unlocked.
        World.player.update_monets(0.3f - World.player.get_monets());
        Assert.True(SlotScene.Click("auto"));
        Assert.False(UISpinButton.AutoMode);
        Assert.Equal(0.3f, World.player.get_monets(), 3);
        Assert.Equal(EGameWindow.wnd_add_found, WindowManager.current_window.type);
        Assert.True(SlotScene.Click("spin"));
        Assert.False(UISlotController.isPlaying);
        Assert.True(SlotScene.Find("spin").GetComponent<Collider>().enabled);
    }

    /// <summary>
    /// Runs frame by frame for the given time and collects the ids of lines whose shown_at equals
    /// the current time, which are the lines shown in that frame. Index 0 is skipped, and a line
    /// shown several times is listed each time.
    /// </summary>
    internal static List<int> LinesInView(float seconds)
    {
        var seen = new List<int>();
        for (float t = 0; t < seconds; t += Engine.FrameTime)
        {
            Engine.Frame();
            foreach (LineInfo line in SlotScene.Model().lines_info.Skip(1).Where(l => l.shown_at == Time.time))
                seen.Add(line.id);
        }
        return seen;
    }

    [Fact]
    public void WonLinesAnimateOneAtATimeAndLoopInManualMode()
    {
        // Needs at least two won lines and fewer than two bonus marks, so the reels are not
        // prolonged. In manual mode each won line is shown alone in order and the sequence
        // repeats. The 0.6 × n × 2 + 0.6 s window covers two rounds; for example, with 3 lines it
        // runs 4.2 s and the first six ids are the list twice.
        SpinUntil(r => Win(r) > 0 && r.GetWonLines().Count >= 2 && r.CheckExtraMark().GetValueOrDefault(EExtraMarkType.bonus) < 2);
        List<int> won = SlotScene.Model().GetSpinResult().GetWonLines().Select(w => w.line_id).ToList();
        Engine.Run(2f);
        List<int> seen = LinesInView(0.6f * won.Count * 2 + 0.6f);
        Assert.Equal(won.Concat(won), seen.Take(won.Count * 2));
        SpinResult.WonLineInfo first = SlotScene.Model().GetSpinResult().GetWonLines()[0];
        // rows[0] gives the row that the first won line crosses on reel 0, and the sprite at that
        // row carries the TweenMark animation.
        Assert.NotNull(SlotScene.slot.barabans[0].GetSpritesResult()[SlotScene.Model().lines_info[first.line_id].rows[0]].GetComponent<TweenMark>());
    }

    [Fact]
    public void WonLinesShowAllAtOnceAndClearInAutoMode()
    {
        // In auto mode every won line appears within the 0.4 s that follow 2.15 s. By 0.2 s later,
        // the private won_lines list of UILinesManager, read by reflection, is empty.
        SpinUntil(r => Win(r) > 0 && r.GetWonLines().Count >= 2 && r.CheckExtraMark().GetValueOrDefault(EExtraMarkType.bonus) < 2,
            () => UISpinButton.AutoMode = true);
        List<int> won = SlotScene.Model().GetSpinResult().GetWonLines().Select(w => w.line_id).ToList();
        Engine.Run(2.15f);
        Assert.Equal(won, LinesInView(0.4f));
        Engine.Run(0.2f);
        FieldInfo lines = typeof(UILinesManager).GetField("won_lines", BindingFlags.NonPublic | BindingFlags.Instance);
        Assert.Empty((List<SpinResult.WonLineInfo>)lines.GetValue(SlotScene.slot.m_lines_manager));
    }

    [Fact]
    public void TwoBonusMarksProlongTheLaterReelsAndAnimateAsTheyStop()
    {
        // Exactly two bonus marks with none on the last reel make the remaining reels spin longer.
        // The spin is still playing at 2.5 s and is done by 5 s, and both bonus sprites carry
        // TweenMark when their reels stop.
        SpinUntil(r => r.CheckExtraMark().GetValueOrDefault(EExtraMarkType.bonus) == 2
            && SlotScene.slot.barabans[4].GetMarksResult().All(m => m.markType != EExtraMarkType.bonus));
        var animated = new List<bool>();
        UIBaraban.EventBaraban record = b => animated.AddRange(b.GetSpritesResult()
            .Where(s => s.markInfo.markType == EExtraMarkType.bonus).Select(s => s.GetComponent<TweenMark>() != null));
        UIBaraban.OnBarababanStop += record;
        Engine.Run(2.5f);
        Assert.True(UISlotController.isPlaying);
        Engine.Run(2.5f);
        UIBaraban.OnBarababanStop -= record;
        Assert.False(UISlotController.isPlaying);
        Assert.Equal(new[] { true, true }, animated);
    }

    [Fact]
    public void AWinAtTheFeedbackRatioShowsAClipNameThatRisesHoldsAndFades()
    {
        // The win ratio to the 0.45 bet lies between the model's feedback and bigwin values. By
        // 2.3 s the label is visible with one of the clip names, compared in lower case. It has
        // risen 90 units by 2.9 s, and by 4.5 s it is hidden and back at its start position.
        SpinUntil(r => Win(r) / 0.45f >= SlotScene.Model().feedback && Win(r) / 0.45f < SlotScene.Model().bigwin);
        GameObject label = SlotScene.slot.feedbackLabel.gameObject;
        Vector3 start = label.transform.localPosition;
        Engine.Run(2.3f);
        Assert.True(label.activeSelf);
        Assert.Contains(SlotScene.slot.feedbackLabel.text.ToLower(), UISlotController.feedbackClipNames);
        Engine.Run(0.6f);
        Assert.Equal(start.y + 90f, label.transform.localPosition.y, 1);
        Engine.Run(1.6f);
        Assert.False(label.activeSelf);
        Assert.Equal(start.y, label.transform.localPosition.y, 1);
    }

    /// <summary>
    /// The three pays are for runs of 3, 4 and 5 marks, multiplied by the bet. For example, a run
    /// of 3 A at a 0.5 bet pays 2 × 0.5 = 1.
    /// </summary>
    static readonly MarkInfo A = new MarkInfo { markType = EExtraMarkType.mark, pays = new[] { 2f, 8f, 20f } };
    static readonly MarkInfo B = new MarkInfo { markType = EExtraMarkType.mark, pays = new[] { 3f, 12f, 30f } };
    static readonly MarkInfo W = new MarkInfo { markType = EExtraMarkType.wild, pays = new[] { 9f, 36f, 90f } };
    static readonly MarkInfo S = new MarkInfo { markType = EExtraMarkType.scatter, pays = new[] { 0f, 0f, 0f } };

    /// <summary>The middle row is played on line 1, the top row on line 2.</summary>
    static float Pay(string middle, string top, int lines)
    {
        SlotScene.Build(1);
        var marks = new Dictionary<char, MarkInfo> { { 'A', A }, { 'B', B }, { 'W', W }, { 'S', S } };
        var grid = new MarkInfo[5, 3];
        for (int reel = 0; reel < 5; reel++)
        {
            grid[reel, 0] = marks[top[reel]];
            grid[reel, 1] = marks[middle[reel]];
            grid[reel, 2] = S;
        }
        return new SpinResult(SlotScene.Model(), grid, 0.5f, lines).CalculateWonResult();
    }

    [Theory]
    [InlineData("AABAA", "SSSSS", 9, 0f)]
    [InlineData("AAABA", "SSSSS", 9, 1f)]
    [InlineData("AASAA", "SSSSS", 9, 0f)]
    [InlineData("WAWAB", "SSSSS", 9, 4f)]
    [InlineData("WWWWW", "SSSSS", 9, 45f)]
    [InlineData("WWBAA", "SSSSS", 9, 1.5f)]
    [InlineData("SSSSS", "BBBBB", 1, 0f)]
    [InlineData("SSSSS", "BBBBB", 2, 15f)]
    public void LinesPayTheirRunFromTheFirstReelWithWildsStandingIn(string middle, string top, int lines, float pay)
    {
        // Worked cases at a 0.5 bet. AABAA is a run of 2 and pays 0, and an S breaks AASAA. In
        // WAWAB the wilds extend the A run to 4, paying 8 × 0.5 = 4. WWWWW pays 90 × 0.5 = 45. In
        // WWBAA the wilds join the B run of 3, paying 3 × 0.5 = 1.5. The top row of B pays 30 ×
        // 0.5 = 15 only with 2 lines.
        Assert.Equal(pay, Pay(middle, top, lines), 3);
    }
}
