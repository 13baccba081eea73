/*
 * Downloads a promo config once at start and keeps its contents in static fields: banner and
 * interstitial tables keyed by click URL with image values, plus a play-for-real link. The show
 * methods turn on the shared ad object, pick a random key and pass it to a GIF drawer. readJson
 * must have filled a table before its show method runs, since indexing an empty key array throws.
 * ShowInterstitial pauses auto spin and HideInterstitial restores it through
 * SpinCounter.saveAutoMode.
 */
using System;
using UnityEngine;
using OnePF;
using System.Collections;

public class CustomAdsHandlar : MonoBehaviour {
	public static Hashtable interstitialUrls = new Hashtable ();
	public static Hashtable bannerUrls = new Hashtable ();

	public static GameObject adBanner;
	public static GameObject adInterstitial;
	public  static string playForRealUrl;
	public static string bannerUrl;
	public static string interstitialUrl;


	public static void ShowBanner(){
		print ("ShowBanner");
		ICollection keyColl = CustomAdsHandlar.bannerUrls.Keys;
		String[] urlKeys = new String[keyColl.Count];
		keyColl.CopyTo(urlKeys, 0);

		adBanner.SetActive (true);
		// The integer overload of Random.Range excludes its maximum, so with three keys the index
		// is 0, 1 or 2. The chosen value is the URL key, not the image.
		bannerUrl = urlKeys[UnityEngine.Random.Range(0,urlKeys.Length)];
		AnimatedGifDrawerBanner.OnLoadBanner (bannerUrl);
	
	}
	public static void HideBanner(){
		adBanner.SetActive (false);
	}


	public static void ShowInterstitial(){
		print ("ShowInterstitial");
		ICollection keyColl = CustomAdsHandlar.interstitialUrls.Keys;
		String[] urlKeys = new String[keyColl.Count];
		keyColl.CopyTo(urlKeys, 0);

		adInterstitial.SetActive (true);
		// Auto spin stops behind the ad on every path; HideInterstitial restores it.
		SpinCounter.saveAutoMode = UISpinButton.AutoMode;
		UISpinButton.AutoMode = false;
		interstitialUrl = urlKeys[UnityEngine.Random.Range(0,urlKeys.Length)];
		AnimatedGifDrawerInterstitial.OnLoadInterstitial (interstitialUrl);
	
	}

	/// <summary>
	/// If the restored mode is on, spinning resumes at once.
	/// </summary>
	public static void HideInterstitial(){
		adInterstitial.SetActive (false);
		UISpinButton.AutoMode = SpinCounter.saveAutoMode;
		if (UISpinButton.AutoMode){
			UISlotController.instance.Spin(false);
		}
	}




	public static string jsonUrl = "https://www.ads-config.example/promo.json";
	public static bool active;
	static bool startDownLoadGifs;

	// Fetches the promo list at start; on a network error nothing is read.
	IEnumerator Start(){
		WWW www = new WWW(jsonUrl);
		yield return www;
		if(!string.IsNullOrEmpty(www.error)){
			Debug.Log(www.error);
			yield break;
		}
		readJson(www.text);
	}

	/// <summary>
	/// Returns the active flag. When it is false, the tables and playForRealUrl are left untouched.
	/// </summary>
	public static bool readJson(string text){
		JSON jData = new JSON(text); 
		active = jData.ToBoolean("active");
		print (active+string.Empty);
		if (!active)return active;

		JSON[] linksArray = jData.ToArray<JSON>("links"); 
		try{
			// Only the first links entry is read. An empty array falls back to an empty string.
			playForRealUrl = linksArray[0].ToJSON("link").ToString("url"); 
		}catch (System.IndexOutOfRangeException) {
			Debug.LogWarning ("no play for real button");
			playForRealUrl = string.Empty;
		}

		linksArray = jData.ToArray<JSON>("banners"); 
		print ("banners "+linksArray.Length);
		foreach (JSON item in linksArray) {
			// A repeated URL makes Hashtable.Add throw, which ends reading before
			// startDownLoadGifs is set.
			bannerUrls.Add(item.ToJSON("banner").ToString("url"),item.ToJSON("banner").ToString("image"));
		}

		linksArray = jData.ToArray<JSON>("interstitials"); 
		print ("interstitials "+linksArray.Length);
		foreach (JSON item in linksArray) {
			interstitialUrls.Add(item.ToJSON("interstitial").ToString("url"), item.ToJSON("interstitial").ToString("image"));
		}


		startDownLoadGifs = true;
		return active;
	}

}
