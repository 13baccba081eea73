/// <summary>
/// The build's ad settings: placeholder ids, not real keys.
/// </summary>
public class GameConfData
{
    // Made at once, as AdsManager reads it from its static field initializers.
    public static readonly GameConfData Instance = new GameConfData();

    public string m_AppLovingKey = "applovin-sdk-key-placeholder";
    public string m_AndroidAdMobInter = "admob-interstitial-unit-placeholder";
    public string m_AndroidAdMobBanner = "admob-banner-unit-placeholder";
    public string m_VungleAppId = "vungle-app-id-placeholder";
    public string m_BundleAndroid = "com.example.slots";
}
