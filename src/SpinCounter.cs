using UnityEngine;

/// <summary>
/// Counts finished spins and shows an interstitial every PlayerPrefs[Player.AD_EVERY_SPIN] spins
/// (0: never), unless ads are disabled.
/// </summary>
public static class SpinCounter
{
    private const string SPINS_SINCE_AD = "spins_since_ad";

    /// <summary>
    /// Auto mode as it was before CustomAdsHandlar.ShowInterstitial stopped it; HideInterstitial
    /// restores it.
    /// </summary>
    public static bool saveAutoMode;

    public static void AddSpin()
    {
        int every = PlayerPrefs.GetInt(Player.AD_EVERY_SPIN, 0);
        if (every <= 0)
            return;

        // Kept in PlayerPrefs so a restart does not skip the next ad.
        int spins = PlayerPrefs.GetInt(SPINS_SINCE_AD, 0) + 1;
        if (spins < every)
        {
            PlayerPrefs.SetInt(SPINS_SINCE_AD, spins);
            return;
        }
        PlayerPrefs.SetInt(SPINS_SINCE_AD, 0);

        if (World.GetBool("disable ads"))
            return;

        if (CustomAdsHandlar.active)
            CustomAdsHandlar.ShowInterstitial();
        else
            GoogleAdsHandler.ShowInterstitial();
    }
}
