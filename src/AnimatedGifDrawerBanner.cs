using System.Collections;
using UnityEngine;

/// <summary>
/// The custom promo banner: shows the image of the banner CustomAdsHandlar picked; a click opens
/// its link. AnimatedGifDrawerInterstitial shares its image loading.
/// </summary>
public class AnimatedGifDrawerBanner : MonoBehaviour
{
    private static AnimatedGifDrawerBanner instance;

    public UITexture texture;

    protected virtual void Awake()
    {
        instance = this;
        CustomAdsHandlar.adBanner = gameObject;
        // Hidden until CustomAdsHandlar.ShowBanner activates it.
        gameObject.SetActive(false);
    }

    public static void OnLoadBanner(string url)
    {
        if (instance != null)
            instance.Load((string)CustomAdsHandlar.bannerUrls[url]);
    }

    protected void Load(string imageUrl)
    {
        StopAllCoroutines();
        StartCoroutine(LoadImage(imageUrl));
    }

    private IEnumerator LoadImage(string imageUrl)
    {
        WWW www = new WWW(imageUrl);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogWarning(www.error);
            yield break;
        }
        texture.mainTexture = www.texture;
    }

    protected virtual void OnClick()
    {
        Application.OpenURL(CustomAdsHandlar.bannerUrl);
    }
}
