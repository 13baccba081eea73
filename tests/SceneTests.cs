using UnityEngine;
using Xunit;

// The scene and the game keep static state, as Unity's single scene does: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SceneTests
{
    [Fact]
    public void TheSceneStartsAndASpinTakesTheBet()
    {
        SlotScene.Build(1);
        Assert.Equal(100f, World.player.get_monets());
        Assert.True(SlotScene.Click("spin"));
        Assert.Equal(100f - 0.05f * 9, World.player.get_monets(), 3);
        Engine.Run(5f);
        Assert.False(UISlotController.isPlaying);
        Assert.DoesNotContain(UIBaraban.rolling_sprite, SlotScene.Screen());
    }
}
