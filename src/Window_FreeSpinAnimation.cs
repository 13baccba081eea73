using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Queued on three or more scatters: animates the scatter sprites and, on close, gives the player
/// free spins.
/// </summary>
public class Window_FreeSpinAnimation : WindowBase
{
    public const int FREE_SPINS = 10;

    public override EGameWindow GetWindowType()
    {
        return EGameWindow.wnd_free_spin_animation;
    }

    public override void Init(object init_params)
    {
        List<UIBarabanSprite> sprites = init_params as List<UIBarabanSprite>;
        if (sprites == null)
            return;

        foreach (UIBarabanSprite sprite in sprites)
            sprite.AnimateExtra();
    }

    public override void OnWindowClose()
    {
        World.player.set_free_spins_count(World.player.get_free_spins_count() + FREE_SPINS);
    }
}
