using GoogleMobileAds.Api;

/// <summary>
/// The ads shown when the custom promo ads are off: an AdMob banner, and interstitials through
/// AdsManager's pick among the ready networks.
/// </summary>
public static class GoogleAdsHandler
{
    private static BannerView bannerView;

    public static void ShowBanner()
    {
        if (bannerView == null)
            bannerView = new BannerView(GameConfData.Instance.m_AndroidAdMobBanner);
        bannerView.Show();
    }

    public static void HideBanner()
    {
        if (bannerView != null)
            bannerView.Hide();
    }

    public static void ShowInterstitial()
    {
        AdsManager.ShowStatic();
    }
}
