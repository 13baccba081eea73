using UnityEngine;

/// <summary>
/// The custom promo interstitial: shows the image of the interstitial CustomAdsHandlar picked; a
/// click opens its link and the close button hides it.
/// </summary>
public class AnimatedGifDrawerInterstitial : AnimatedGifDrawerBanner
{
    private static AnimatedGifDrawerInterstitial instance;

    protected override void Awake()
    {
        instance = this;
        CustomAdsHandlar.adInterstitial = gameObject;
        // Hidden until CustomAdsHandlar.ShowInterstitial activates it.
        gameObject.SetActive(false);
    }

    public static void OnLoadInterstitial(string url)
    {
        if (instance != null)
            instance.Load((string)CustomAdsHandlar.interstitialUrls[url]);
    }

    protected override void OnClick()
    {
        Application.OpenURL(CustomAdsHandlar.interstitialUrl);
    }

    /// <summary>The close button's handler.</summary>
    public void on_button_close()
    {
        CustomAdsHandlar.HideInterstitial();
    }
}
