/*
 * Popup for the timed bonus that shows the bonus coin amount and shows an interstitial ad as it
 * closes unless ads are disabled.
 */
using UnityEngine;

public class Window_BonusByTimer : WindowBase
{
    public UILabel labelBonus;

    public override EGameWindow GetWindowType()
    {
        return EGameWindow.wnd_bonus_by_timer;
    }

    public override void Init(object init_params)
    {
        // init_params is ignored; the amount comes from the player.
        labelBonus.text = World.player.get_bonus_coins().ToString();
    }

    internal override bool CanShowBanner()
    {
        return true;
    }

    public override void hide()
    {
        // With the custom handler the window starts hiding before the interstitial; with Google
        // the interstitial is requested first. When "disable ads" is set, the window only hides.
        if (CustomAdsHandlar.active && !World.GetBool("disable ads"))
        {
            base.hide();
            CustomAdsHandlar.ShowInterstitial();
            return;
        }
        else
        {
            if (!World.GetBool("disable ads"))
                GoogleAdsHandler.ShowInterstitial();

            base.hide();
        }
    }
}
