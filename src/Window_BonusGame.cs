/*
 * Popup announcing the bonus game; starting or going back closes it, and the match-3 screen loads
 * once the close animation has finished.
 */
using UnityEngine;

public class Window_BonusGame : WindowBase
{
    public override EGameWindow GetWindowType()
    {
        return EGameWindow.wnd_bonus_game;
    }

    internal override bool CanShowBanner()
    {
        return true;
    }

    void on_button_start()
    {
        hide();
    }

    public override void OnWindowClose()
    {
        // Called from OnEndHide, so the screen change waits for the hide tween.
        ScreenManager.load_screen(EScreen.match3);
    }

    public override void OnBack()
    {
        on_button_start();
    }
}
