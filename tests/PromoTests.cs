/*
 * Checks CustomAdsHandlar, which fetches a promo list at scene start and keeps static tables that
 * map a target URL to its banner or interstitial image URL, along with an active flag and a
 * play-for-real URL. The tests cover what the start loads, how readJson treats an inactive list
 * and a list with no links, the random banner shown on a listed window, and the interstitial that
 * stops auto spin and restores it when closed.
 */
using UnityEngine;
using Xunit;

public class PromoTests
{
    const string Banner1 = "https://www.ads-config.example/images/banner1.png";

    [Fact]
    public void TheStartFetchesThePromoList()
    {
        SlotScene.Build(1);
        Assert.True(CustomAdsHandlar.active);
        Assert.Equal("https://promo.example/play", CustomAdsHandlar.playForRealUrl);
        // The fetched list gives two banners and two interstitials, each keyed by the URL that a
        // click opens.
        Assert.Equal(2, CustomAdsHandlar.bannerUrls.Count);
        Assert.Equal(Banner1, CustomAdsHandlar.bannerUrls["https://promo.example/app1"]);
        Assert.Equal(2, CustomAdsHandlar.interstitialUrls.Count);
        Assert.Equal("https://www.ads-config.example/images/interstitial2.png", CustomAdsHandlar.interstitialUrls["https://promo.example/app4"]);
    }

    [Theory]
    [InlineData(false, "https://promo.example/play", 2)]
    [InlineData(true, "", 3)]
    public void ReadJsonLeavesTheTablesWhenInactiveAndTheUrlEmptyWithNoLinks(bool active, string playForRealUrl, int banners)
    {
        SlotScene.Build(1);
        // The list has no links and one new banner. When it is active, readJson returns true, adds
        // the banner to the two already loaded (making 3) and sets the play URL to empty. When it
        // is inactive, readJson returns false and leaves the tables and the URL as they were.
        string text = "{\"active\":" + (active ? "true" : "false") + ",\"links\":[],"
            + "\"banners\":[{\"banner\":{\"url\":\"https://promo.example/app9\",\"image\":\"" + Banner1 + "\"}}]}";
        Assert.Equal(active, CustomAdsHandlar.readJson(text));
        Assert.Equal(active, CustomAdsHandlar.active);
        Assert.Equal(playForRealUrl, CustomAdsHandlar.playForRealUrl);
        Assert.Equal(banners, CustomAdsHandlar.bannerUrls.Count);
        // The list holds no interstitials, so that table keeps its two entries in both cases.
        Assert.Equal(2, CustomAdsHandlar.interstitialUrls.Count);
    }

    [Fact]
    public void AListedWindowShowsARandomPromoBannerThatOpensItsUrl()
    {
        SlotScene.Build(1);
        // The level-up window shows the promo banner. After 1 s the banner's texture name equals
        // the image URL stored for the chosen target, which ties the image to the key that was
        // picked.
        WindowManager.show_window(EGameWindow.wnd_level_up, null, null);
        Engine.Run(1f);
        Assert.True(CustomAdsHandlar.adBanner.activeInHierarchy);
        Assert.True(CustomAdsHandlar.bannerUrls.ContainsKey(CustomAdsHandlar.bannerUrl));
        Assert.Equal(CustomAdsHandlar.bannerUrls[CustomAdsHandlar.bannerUrl], CustomAdsHandlar.adBanner.GetComponent<UITexture>().mainTexture.name);

        // Clicking the banner opens the chosen target URL, and the banner hides together with its
        // window.
        Assert.True(SlotScene.Click("promo_banner"));
        Assert.Equal(CustomAdsHandlar.bannerUrl, Application.lastOpenedURL);
        Assert.True(SlotScene.Click("close"));
        Engine.Run(1f);
        Assert.Null(WindowManager.current_window);
        Assert.False(CustomAdsHandlar.adBanner.activeInHierarchy);
    }

    [Fact]
    public void ThePromoInterstitialStopsAutoSpinAndItsCloseRestoresIt()
    {
        SlotScene.Build(1);
        Engine.Run(1f);
        GameObject interstitial = CustomAdsHandlar.adInterstitial;
        Assert.True(SlotScene.Click("auto"));
        // Clicks on auto and then runs single frames, up to 2000, until the interstitial appears
        // after some spin. While it is up, auto is off and no spin runs. Closing it turns auto
        // back on and starts a spin.
        for (int i = 0; i < 2000 && !interstitial.activeSelf; i++) Engine.Frame();
        Assert.True(interstitial.activeSelf);
        Assert.True(CustomAdsHandlar.interstitialUrls.ContainsKey(CustomAdsHandlar.interstitialUrl));
        Engine.Run(3f);
        Assert.False(UISpinButton.AutoMode);
        Assert.False(UISlotController.isPlaying);
        Assert.Equal(CustomAdsHandlar.interstitialUrls[CustomAdsHandlar.interstitialUrl], interstitial.GetComponent<UITexture>().mainTexture.name);

        Assert.True(SlotScene.Click("close"));
        Assert.False(interstitial.activeSelf);
        Assert.True(UISpinButton.AutoMode);
        Assert.True(UISlotController.isPlaying);

        // The time bonus window's close with auto spin off: the close of its ad leaves it off.
        UISpinButton.AutoMode = false;
        Engine.Run(10f);
        WindowManager.show_window(EGameWindow.wnd_bonus_by_timer, null, null);
        Engine.Run(1f);
        Assert.True(SlotScene.Click("close"));
        Engine.Run(1f);
        Assert.True(interstitial.activeSelf);
        Assert.True(SlotScene.Click("close"));
        Assert.False(UISpinButton.AutoMode);
        Assert.False(UISlotController.isPlaying);
    }
}
