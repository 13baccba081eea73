using System.Collections;
using UnityEngine;

/// <summary>
/// The custom promo interstitial: shows the image of the interstitial CustomAdsHandlar picked; a
/// click opens its link and the close button hides it.
/// </summary>
public class AnimatedGifDrawerInterstitial : MonoBehaviour
{
    private static AnimatedGifDrawerInterstitial instance;

    public UITexture texture;

    private void Awake()
    {
        instance = this;
        CustomAdsHandlar.adInterstitial = gameObject;
        // Hidden until CustomAdsHandlar.ShowInterstitial activates it.
        gameObject.SetActive(false);
    }

    public static void OnLoadInterstitial(string url)
    {
        if (instance == null)
            return;
        string imageUrl = (string)CustomAdsHandlar.interstitialUrls[url];
        instance.StopAllCoroutines();
        instance.StartCoroutine(instance.LoadImage(imageUrl));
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

    private void OnClick()
    {
        Application.OpenURL(CustomAdsHandlar.interstitialUrl);
    }

    /// <summary>The close button's handler.</summary>
    public void on_button_close()
    {
        CustomAdsHandlar.HideInterstitial();
    }
}
