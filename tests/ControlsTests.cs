/*
 * Drives the slot screen through SlotScene and Engine and checks its controls by reading label
 * texts and collider states. It covers the spin button's lock and stop window, how auto spins
 * chain and how they end, the bet and line steppers that wrap at both ends, and auto spin going on
 * after queued windows close. Every test first builds the scene, either directly or through
 * SpinTests.SpinUntil, and then reads shared static state such as World.player,
 * UISpinButton.AutoMode and UISlotController.isPlaying.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ControlsTests
{
    /// <summary>
    /// Reads a UILabel when the object has one and otherwise falls back to TextMeshPro, so the
    /// other test classes can read either kind of label by object name.
    /// </summary>
    internal static string Text(string name)
    {
        GameObject go = SlotScene.Find(name);
        UILabel label = go.GetComponent<UILabel>();
        return label != null ? label.text : go.GetComponent<TMPro.TextMeshPro>().text;
    }

    /// <summary>
    /// Locked means the object's Collider is disabled; the object itself may still be visible.
    /// </summary>
    static bool Locked(string name) { return !SlotScene.Find(name).GetComponent<Collider>().enabled; }

    [Fact]
    public void TheSpinButtonIsLockedUntilStoppingIsAllowedAndThenReadsStop()
    {
        SlotScene.Build(3);
        Assert.Equal(("SPIN", "HOLD FOR AUTO"), (Text("spin_label"), Text("hold_label")));
        // Right after the click the button is locked. After 0.25 s it is unlocked again, so a
        // second click would now stop the reels, and the hold label shows the speed in place of
        // the auto hint.
        SlotScene.Click("spin");
        Assert.True(Locked("spin"));
        Engine.Run(0.25f);
        Assert.False(Locked("spin"));
        Assert.Equal(("STOP", "Speed: Normal"), (Text("spin_label"), Text("hold_label")));
        // By 3.25 s the spin has ended and both labels are back to their idle texts.
        Engine.Run(3f);
        Assert.Equal(("SPIN", "HOLD FOR AUTO"), (Text("spin_label"), Text("hold_label")));
    }

    static void SpinLostInAutoMode()
    {
        // Tries seed after seed with auto on until a draw wins nothing and no special mark type
        // appears twice or more, so no feature window can interrupt the auto chain.
        SpinTests.SpinUntil(r => r.CalculateWonResult() == 0 && r.CheckExtraMark().Where(p => p.Key != EExtraMarkType.mark).All(p => p.Value < 2),
            () => UISpinButton.AutoMode = true);
    }

    [Fact]
    public void AutoSpinsChainAndKeepTheBetAndLinesButtonsLocked()
    {
        SpinLostInAutoMode();
        float coins = World.player.get_monets();
        // At 2.5 s the lost spin has ended but the next auto spin has not yet started, and the bet
        // and lines buttons stay locked. By 3.1 s the next spin is running and has taken one total
        // bet of 0.45, that is 0.05 on each of 9 lines.
        Engine.Run(2.5f);
        Assert.False(UISlotController.isPlaying);
        Assert.True(Locked("bet_plus") && Locked("lines_min"));
        Engine.Run(0.6f);
        Assert.True(UISlotController.isPlaying);
        Assert.Equal(coins - 0.45f, World.player.get_monets(), 3);
    }

    [Fact]
    public void TurningAutoOffDuringTheWaitEndsTheChain()
    {
        SpinLostInAutoMode();
        Engine.Run(2.5f);
        // Press returns whether the hold button took the press. Pressing it during the wait
        // between auto spins clears AutoMode, and no new spin starts in the next 2 s.
        Assert.True(SlotScene.Press("spin_hold"));
        Assert.False(UISpinButton.AutoMode);
        SlotScene.Release("spin_hold");
        Engine.Run(2f);
        Assert.False(UISlotController.isPlaying);
    }

    [Fact]
    public void HoldingSpinTurnsAutoOnAndAStopClickTurnsItOff()
    {
        SlotScene.Build(3);
        SlotScene.Press("spin_hold");
        // Holding for 0.5 s is not enough to switch auto on. By 1.2 s auto is on and a spin has
        // started, so the hold threshold lies between those two times.
        Engine.Run(0.5f);
        Assert.False(UISpinButton.AutoMode);
        Engine.Run(0.7f);
        Assert.True(UISpinButton.AutoMode && UISlotController.isPlaying);
        Assert.Equal("AUTO", Text("hold_auto_label"));
        SlotScene.Release("spin_hold");
        Engine.Run(0.3f);
        // While auto is on, the spin button acts as stop: the click clears AutoMode, and the
        // running spin still ends within 1 s.
        SlotScene.Click("spin");
        Assert.False(UISpinButton.AutoMode);
        Engine.Run(1f);
        Assert.False(UISlotController.isPlaying);
    }

    [Fact]
    public void AutoSpinGoesOnAfterTheQueuedWindowsClose()
    {
        SlotScene.Build(3);
        // Leaves the player 0.1 below GameData.experience_for_levelup(1), so the first auto spin's
        // experience queues the level-up window. Auto spin pauses while that window is open and
        // starts again within 0.5 s of its close.
        World.player.update_experience(GameData.experience_for_levelup(1) - 0.1f);
        SlotScene.Click("auto");
        Engine.Run(5f);
        Assert.Equal(EGameWindow.wnd_level_up, WindowManager.current_window.type);
        Assert.False(UISlotController.isPlaying);
        SlotScene.Click("close");
        Engine.Run(0.5f);
        Assert.True(UISlotController.isPlaying);
    }

    [Fact]
    public void BetButtonsStepThroughTheLevelsBetsAndWrap()
    {
        SlotScene.Build(3);
        // The starting total is the bet times the lines: 0.05 × 9 = 0.45.
        Assert.Equal(("0.05", "0.45"), (Text("bet_label"), Text("total_bet_label")));
        // Minus from the lowest bet wraps to the highest, 0.25, and plus from there wraps back to
        // 0.05.
        SlotScene.Click("bet_minus");
        Assert.Equal("0.25", Text("bet_label"));
        SlotScene.Click("bet_plus");
        Assert.Equal("0.05", Text("bet_label"));
        SlotScene.Click("bet_plus");
        Assert.Equal("0.1", Text("bet_label"));
        // lines_min drops the lines to 1. bet_max then raises both the bet and the lines to their
        // maxima, giving 0.25 × 9 = 2.25.
        SlotScene.Click("lines_min");
        SlotScene.Click("bet_max");
        Assert.Equal(("0.25", "2.25", "9/9"), (Text("bet_label"), Text("total_bet_label"), Text("lines_label")));
        // bet_min also stores the lowest bet as the player's last bet.
        SlotScene.Click("bet_min");
        Assert.Equal(0.05f, World.player.get_last_bet());
    }

    [Fact]
    public void LinesButtonsWrapBetweenOneAndTheMostLinesAndShowTheLines()
    {
        SlotScene.Build(3);
        // From 9 lines, plus wraps to 1 line, whose total is 0.05 × 1. Minus from 1 line wraps
        // back to 9.
        SlotScene.Click("lines_plus");
        Assert.Equal(("1/9", "0.05"), (Text("lines_label"), Text("total_bet_label")));
        SlotScene.Click("lines_minus");
        Assert.Equal("9/9", Text("lines_label"));
        SlotScene.Click("lines_min");
        SlotScene.Click("lines_minus");
        Assert.Equal("9/9", Text("lines_label"));
        Assert.All(SlotScene.Model().lines_info.Skip(1).Take(9), l => Assert.Equal(Time.time, l.shown_at));
        Assert.True(SlotScene.Model().lines_info[10].shown_at < 0f);
        SlotScene.Click("lines_min");
        Assert.Equal("1/9", Text("lines_label"));

        // The screen starts again after a level-up: the label shows the stored lines.
        World.player.update_level();
        SlotScene.Click("lines_min");
        GameObject lines_go = SlotScene.Find("lines_count");
        // Destroying the component and adding a fresh one stands in for the screen starting again.
        // Unity destroys objects at the end of the frame, so a frame has to run before the new
        // component is added. The new component needs its label wired before its next frame runs.
        UnityEngine.Object.Destroy(lines_go.GetComponent<LinesCountManager>());
        Engine.Frame();
        lines_go.AddComponent<LinesCountManager>().labelLinesCount = SlotScene.Find("lines_label").GetComponent<UILabel>();
        Engine.Frame();
        Assert.Equal("1/" + GameData.max_lines(2), Text("lines_label"));
    }
}
