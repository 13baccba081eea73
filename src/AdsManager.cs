/*
 * Chooses and shows interstitial, video and rewarded-video ads across the AdMob, Chartboost,
 * AppLovin and Vungle SDKs, and pays coins when a rewarded view earns its reward. SDK load
 * callbacks add an advertiser to one of three static pools. Each Show method takes its pick from a
 * pool, weighted by AdsRate when a server rate table is stored and uniform otherwise. Once a day
 * Update resets the rewarded view count and starts loadJson, which refreshes the limits and rate
 * tables and saves them to PlayerPrefs for Awake to reload.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GoogleMobileAds.Api;
using GoogleMobileAds.Common;
using System;
using ChartboostSDK;
using OnePF;
using System.Xml.Serialization;


public class AdsManager : MonoBehaviour {
	/// <summary>
	/// Read once, when the class is first used, so GameConfData.Instance must exist by then.
	/// </summary>
	static readonly string ApplovinKey = GameConfData.Instance.m_AppLovingKey;
	static readonly string admobUnitId = GameConfData.Instance.m_AndroidAdMobInter;
	static readonly string vungleAppId = GameConfData.Instance.m_VungleAppId;
	/// <summary>
	/// PlayerPrefs key for today's rewarded view count. Availability callbacks enable the watch
	/// button only while it is below limitPerDay, and Update sets it to zero at each daily reset.
	/// </summary>
	public const string TIMES_VIEW = "timesview";
	/// <summary>
	/// Holds DateTime.ToBinary of the next daily reset as a string, since PlayerPrefs has no long
	/// setter.
	/// </summary>
	private const string AVALIBLE_REWARDED_TIME = "avalible_rewarded_time";
	private const string REWARDED_VIDEO_ADS = "rewarded_video_ads";
	private const string STATIC_ADS = "static_ads";
	private const string VIDEO_ADS = "video_ads";
	private const string LOBBY_INTERSTITIAL_CHANCE = "lobby_interstitial_chance";
	private const string LOBBY_INTERSTITIAL = "lobby_interstitial";
	private const string INTERSTITIAL_ON_OPEN = "interstitial_on_open";
	private const string DAILY_REWARDED_LIMIT = "daily_rewarded_limit";
	/// <summary>
	/// Replaced by RequestInterstitial after each close; ShowStatic shows whichever instance is
	/// current.
	/// </summary>
	private static InterstitialAd adMobInterstitial;
	
	public static int lobbyInterstitialChance;
	
	public static int lobbyInterstitial;
	
	public static bool interstitialOnOpen;
	
	public static int limitPerDay;
	
	/// <summary>
	/// True when the last Vungle play came from ShowRewardedVideo; adFinished pays only then.
	/// </summary>
	private static bool incentivizedVungle;
	
	private DateTime nextRewoardAvalibleTime;

	/// <summary>
	/// A serialized value of {} means no server table has arrived yet, and the matching Show method
	/// then picks uniformly.
	/// </summary>
	private static JSON rewardedVideoAds;
	private static JSON videoAds;
	private static JSON staticAds;

	/// <summary>
	/// Advertisers with a loaded ad, one pool per ad kind. Adds skip duplicates and shows remove
	/// the pick, except Vungle, which leaves only when adPlayableEvent reports no ad.
	/// </summary>
	private static List<AdsRate.Advertisers> remainingVideoAdvertisers = new List<AdsRate.Advertisers>();
	public static List<AdsRate.Advertisers> remainingRewardedVideoAdvertisers = new List<AdsRate.Advertisers>();
	private static List<AdsRate.Advertisers> remainingStaticAdvertisers = new List<AdsRate.Advertisers>();

	/// <summary>
	/// Set in Awake; the static Show methods run coroutines and lock the button through it.
	/// </summary>
	public static AdsManager Instance;
	
	public static bool isOpen = false;
	
	/// <summary>
	/// Set by the completion callback and cleared on dismiss, so a Chartboost reward is paid once
	/// and only for completed views.
	/// </summary>
	private bool rewardedChartboost;



	/// <summary>
	/// Restores the last server settings. Before any fetch the defaults are lobbyInterstitial 0,
	/// lobbyInterstitialChance 100, limitPerDay 10 and empty rate tables.
	/// </summary>
	private void Awake(){
		Instance = this; 
		
		interstitialOnOpen = PlayerPrefs.GetInt (INTERSTITIAL_ON_OPEN, 0) == 1;
		lobbyInterstitial = PlayerPrefs.GetInt (LOBBY_INTERSTITIAL, 0);
		lobbyInterstitialChance = PlayerPrefs.GetInt (LOBBY_INTERSTITIAL_CHANCE, 100);
		limitPerDay = PlayerPrefs.GetInt (DAILY_REWARDED_LIMIT, 10);

		rewardedVideoAds = new JSON(PlayerPrefs.GetString (REWARDED_VIDEO_ADS, "{}"));
		videoAds = new JSON(PlayerPrefs.GetString (VIDEO_ADS, "{}"));
		staticAds = new JSON(PlayerPrefs.GetString (STATIC_ADS, "{}"));
	}
	
	private void Start(){
		// Chartboost gets its own GameObject that survives scene loads.
		var chartboostParent = new GameObject("Chartboost");
		chartboostParent.AddComponent<Chartboost>();
		DontDestroyOnLoad(chartboostParent);
		
		// Applovin init
		AppLovin.SetSdkKey(ApplovinKey);
		AppLovin.InitializeSdk();
		
		InitListeners ();
	}

	/// <summary>
	/// Starts the first AdMob, Chartboost and AppLovin loads and wires the callbacks that fill the
	/// pools. Chartboost handlers are attached before its cache calls so the results reach the
	/// pools.
	/// </summary>
	private void InitListeners(){
		RequestInterstitial ();
		
		Chartboost.didDismissRewardedVideo += onDismissRewardedVideo;
		Chartboost.didCompleteRewardedVideo += onCompleteRewardedVideo;
		Chartboost.didCacheRewardedVideo += onCacheRewardedVideo;
		Chartboost.didCacheInterstitial += onCacheInterstitial;
		Chartboost.didDismissInterstitial +=	onDismissInterstitial;
		
		Chartboost.cacheRewardedVideo (CBLocation.Default);
		Chartboost.cacheInterstitial (CBLocation.Default);

		// AppLovin events arrive by GameObject name and land in onAppLovinEventReceived.
		AppLovin.SetUnityAdListener( gameObject.name );
		AppLovin.PreloadInterstitial();
		AppLovin.LoadRewardedInterstitial();

		Vungle.init(vungleAppId, vungleAppId, string.Empty);
		// Vungle joins or leaves the video and rewarded pools together. A playable ad also enables
		// the buy-coins watch button while the count is under the daily limit.
		Vungle.adPlayableEvent += isAdAvailable =>
		{
			if (isAdAvailable) {
				if (PlayerPrefs.GetInt (TIMES_VIEW,0) < limitPerDay) {
					var win = WindowManager.current_window;
					if (win != null && win.windowBase is Window_BuyCoins) {
						Window_BuyCoins buyCoins = (Window_BuyCoins)win.windowBase;
						buyCoins.IsWatchForVideo = true;
					}
				}
				Debug.Log("Vungle An ad is ready to show!");
				if (!remainingVideoAdvertisers.Contains(AdsRate.Advertisers.Vungle)) {
					remainingVideoAdvertisers.Add(AdsRate.Advertisers.Vungle);
				}
				if (!remainingRewardedVideoAdvertisers.Contains(AdsRate.Advertisers.Vungle)) {
					remainingRewardedVideoAdvertisers.Add(AdsRate.Advertisers.Vungle);
				}
			} else {
				Debug.Log("Vungle No ad is available at this moment.");
				if (remainingVideoAdvertisers.Contains(AdsRate.Advertisers.Vungle)) {
					remainingVideoAdvertisers.Remove(AdsRate.Advertisers.Vungle);
				}
				if (remainingRewardedVideoAdvertisers.Contains(AdsRate.Advertisers.Vungle)) {
					remainingRewardedVideoAdvertisers.Remove(AdsRate.Advertisers.Vungle);
				}
			}
		};
		
		Vungle.onAdFinishedEvent += adFinished;
	}

	void OnDestroy() {
		// Detaches from the SDKs' static events so they stop calling this destroyed instance.
		Vungle.onAdFinishedEvent -= adFinished;
		Chartboost.didDismissRewardedVideo -= onDismissRewardedVideo;
		Chartboost.didCompleteRewardedVideo -= onCompleteRewardedVideo;
		Chartboost.didCacheRewardedVideo -= onCacheRewardedVideo;
		Chartboost.didCacheInterstitial -= onCacheInterstitial;
		Chartboost.didDismissInterstitial -= onDismissInterstitial;
		
		// Only the latest interstitial's handlers are removed; earlier instances are destroyed in
		// HandleAdClosed.
		adMobInterstitial.AdClosed -= HandleAdClosed;
		adMobInterstitial.AdLoaded -= HandleAdLoaded;
	}
	
	/// <summary>
	/// Changes nothing unless the buy-coins window is the current one.
	/// </summary>
	private void lockRewardedButton(){
		var win = WindowManager.current_window;
		if (win != null && win.windowBase is Window_BuyCoins) {
			Window_BuyCoins buyCoins = (Window_BuyCoins)win.windowBase;
			buyCoins.IsWatchForVideo = false;
		}
	}
	


	/// <summary>
	/// The amount comes from the rewarded_prize pref that loadJson writes; it is 2000 before any
	/// fetch.
	/// </summary>
	static void RewardPlayer() {
		World.player.update_monets (PlayerPrefs.GetInt ("rewarded_prize", 2000));
		SoundManager.PlayFX ("sfx_alchemy_game_over");
	}

	/// <summary>
	/// Handlers are attached to each new instance, so only the current one reports loads and
	/// closes.
	/// </summary>
	private void RequestInterstitial()
	{
		adMobInterstitial = new InterstitialAd(admobUnitId);
		AdRequest request = new AdRequest.Builder().Build();
		adMobInterstitial.LoadAd(request);
		adMobInterstitial.AdClosed += HandleAdClosed;
		adMobInterstitial.AdLoaded += HandleAdLoaded;
	}
	
	
	/// <summary>
	/// The AdMob interstitial is shown only from the static pool.
	/// </summary>
	public void HandleAdLoaded(object sender, EventArgs args)
	{
		print("HandleAdLoaded event received.");
		if (!remainingStaticAdvertisers.Contains (AdsRate.Advertisers.Admob)) {
			remainingStaticAdvertisers.Add (AdsRate.Advertisers.Admob);
		}
	}
	
	public void HandleAdClosed(object sender, EventArgs args)
	{
		print("HandleAdClosed event received");
		// Destroy runs before RequestInterstitial overwrites the field; after that, this class can
		// no longer reach the closed instance.
		adMobInterstitial.Destroy();
		RequestInterstitial();
	}
	
	/// <summary>
	/// Same button rule as the Vungle callback; here Chartboost joins only the rewarded pool.
	/// </summary>
	private void onCacheRewardedVideo(CBLocation loc){
		if (PlayerPrefs.GetInt (TIMES_VIEW,0) < limitPerDay) {
			var win = WindowManager.current_window;
			if (win != null && win.windowBase is Window_BuyCoins) {
				Window_BuyCoins buyCoins = (Window_BuyCoins)win.windowBase;
				buyCoins.IsWatchForVideo = true;
			}
		}
		Debug.Log ("############### ChartBoost onCacheRewardedVideo");
		if (!remainingRewardedVideoAdvertisers.Contains (AdsRate.Advertisers.Chartboost)) {
			remainingRewardedVideoAdvertisers.Add (AdsRate.Advertisers.Chartboost);
		}
	}
	private void onCacheInterstitial(CBLocation loc){
		// One cached interstitial is offered in both the video and static pools; showing it from
		// one pool leaves it in the other.
		if (!remainingVideoAdvertisers.Contains (AdsRate.Advertisers.Chartboost)) {
			remainingVideoAdvertisers.Add (AdsRate.Advertisers.Chartboost);
		}
		if (!remainingStaticAdvertisers.Contains (AdsRate.Advertisers.Chartboost)) {
			remainingStaticAdvertisers.Add (AdsRate.Advertisers.Chartboost);
		}
	}
	
	private void onCompleteRewardedVideo(CBLocation loc, int rew){
		rewardedChartboost = true;
	}
	
	/// <summary>
	/// Pays only if completion was reported first and restores the volume muted before the show. It
	/// then caches the next video, whose cache callback returns Chartboost to the rewarded pool.
	/// </summary>
	private void onDismissRewardedVideo(CBLocation loc){
		if (rewardedChartboost) {
			RewardPlayer ();    
			rewardedChartboost = false;
		}
		SoundManager.SetBgMusicVolume (ScreenManager.get_current_screen().GetBackGroungVolume());
		
		Chartboost.cacheRewardedVideo (loc);
	}
	
	private void onDismissInterstitial(CBLocation loc){
		SoundManager.SetBgMusicVolume (ScreenManager.get_current_screen().GetBackGroungVolume());
		// Pre-fetch the next interstitial so it's ready when needed...
		Chartboost.cacheInterstitial (loc);
	}
	
	/// <summary>
	/// Pays only for completed views of incentivized plays.
	/// </summary>
	private void adFinished(AdFinishedEventArgs args){
		if (args.IsCompletedView) {
			if (incentivizedVungle) {
				RewardPlayer ();
			}
		}
	}
	
	/// <summary>
	/// REWARDAPPROVED pays coins, and LOADEDINTER adds AppLovin to the video and static pools.
	/// LOADEDREWARDED adds it to the rewarded pool and enables the watch button under the daily
	/// limit. The HIDDEN events load the next ad of the same kind, and other strings are only
	/// logged.
	/// </summary>
	private void onAppLovinEventReceived( string ev ){
		Debug.Log ("Applovin " + ev);
		if( ev.Equals( "REWARDAPPROVED" ) ){
			RewardPlayer();       
		}else if( string.Equals( ev, "LOADEDINTER" )){
			if (!remainingVideoAdvertisers.Contains (AdsRate.Advertisers.Applovin)) {
				remainingVideoAdvertisers.Add (AdsRate.Advertisers.Applovin);
			}
			if (!remainingStaticAdvertisers.Contains (AdsRate.Advertisers.Applovin)) {
				remainingStaticAdvertisers.Add (AdsRate.Advertisers.Applovin);
			}
		}else if( string.Equals( ev, "LOADEDREWARDED" ) ){
			if (!remainingRewardedVideoAdvertisers.Contains (AdsRate.Advertisers.Applovin)) {
				remainingRewardedVideoAdvertisers.Add (AdsRate.Advertisers.Applovin);
			}
			if (PlayerPrefs.GetInt (TIMES_VIEW,0) < limitPerDay) {
				var win = WindowManager.current_window;
				if (win != null && win.windowBase is Window_BuyCoins) {
					Window_BuyCoins buyCoins = (Window_BuyCoins)win.windowBase;
					buyCoins.IsWatchForVideo = true;
				}
			}
		}else if( string.Equals( ev, "HIDDENINTER" ) || string.Equals( ev, "HIDDENREWARDED" )){
			if( string.Equals( ev, "HIDDENREWARDED" )){
				AppLovin.LoadRewardedInterstitial();
			}else{
				AppLovin.PreloadInterstitial();
			}
		}
	}

	/// <summary>
	/// Runs each frame, and a missing reset time defaults to now, so the first frame after install
	/// resets at once. Example: with a reset stored for 10:00, the first frame at or after 10:00
	/// zeroes the count, stores a reset one day after that frame and refetches settings.
	/// </summary>
	private void Update(){
		long rewardAllowed = Convert.ToInt64(PlayerPrefs.GetString(AVALIBLE_REWARDED_TIME, DateTime.Now.ToBinary().ToString()));
		nextRewoardAvalibleTime = DateTime.FromBinary(rewardAllowed);
		if (nextRewoardAvalibleTime <= DateTime.Now) {
			PlayerPrefs.SetInt(TIMES_VIEW,0);
			PlayerPrefs.SetString(AVALIBLE_REWARDED_TIME, DateTime.Now.AddDays(1).ToBinary().ToString());
			StartCoroutine(loadJson());
		}
	}

	/// <summary>
	/// Locks the watch button instead when today's count has reached limitPerDay or no rewarded ad
	/// is loaded.
	/// </summary>
	public static void ShowRewardedVideo () {
		if (PlayerPrefs.GetInt (TIMES_VIEW,0) >= limitPerDay || remainingRewardedVideoAdvertisers.Count == 0) {
			Instance.lockRewardedButton();
		} else {
			String advertisers = string.Empty;
			foreach (AdsRate.Advertisers adv in remainingRewardedVideoAdvertisers) {
				advertisers += adv.ToString()+",";
			}
			Debug.Log("Avalible Advertisers:"+advertisers);
			AdsRate.Advertisers designedAdvertiser;
			// Weights of advertisers missing from the pool are shared out among those present
			// before the draw.
			if (rewardedVideoAds.serialized != "{}") {
				AdsRate adsRate = new AdsRate(rewardedVideoAds.ToInt ("admob_rate"),
			                              rewardedVideoAds.ToInt ("applovin_rate"),
			                              rewardedVideoAds.ToInt ("chartboost_rate"),
			                              rewardedVideoAds.ToInt ("unityads_rate"),
			                              rewardedVideoAds.ToInt ("adcolony_rate"),
			                              rewardedVideoAds.ToInt ("vungle_rate"),
			                              rewardedVideoAds.ToInt ("supersonic_rate"),
			                              rewardedVideoAds.ToInt ("other_games_rate"),
			                              rewardedVideoAds.ToInt ("direct_ads_rate"));
				adsRate.CulculatePresenetByRemaining (remainingRewardedVideoAdvertisers);
				designedAdvertiser = adsRate.GetRandomAdvertiser ();
			} else {
				designedAdvertiser = remainingRewardedVideoAdvertisers [UnityEngine.Random.Range (0, remainingRewardedVideoAdvertisers.Count)];
			}
			Debug.Log("Call Advertisers:"+designedAdvertiser);
			// Applovin and Chartboost leave the pool before showing (Chartboost inside its
			// coroutine), so neither is chosen again before its next load callback. A DirectAds
			// pick only locks the button.
			switch (designedAdvertiser) {
			case AdsRate.Advertisers.Applovin:
				remainingRewardedVideoAdvertisers.Remove (AdsRate.Advertisers.Applovin);
				AppLovin.ShowRewardedInterstitial ();
				break;
			case AdsRate.Advertisers.Vungle:
				incentivizedVungle = true;
				Dictionary<string, object> options = new Dictionary<string, object> ();
				options.Add ("incentivized", true);
				// Sound is off only when both the musicvul and audiovul prefs are zero.
				if (PlayerPrefs.GetFloat ("musicvul", 0.8f) == 0 && PlayerPrefs.GetFloat ("audiovul", 1) == 0)
					Vungle.setSoundEnabled (false);
				else
					Vungle.setSoundEnabled (true);
				Vungle.playAdWithOptions (options);
				break;
			case AdsRate.Advertisers.Chartboost:
				Instance.StartCoroutine(Instance.openChartboostRewardedVideo());
				break;
			case AdsRate.Advertisers.DirectAds:
				Instance.lockRewardedButton ();
				break;
			}
		}
	}

	/// <summary>
	/// Chartboost leaves the pool before the 0.2-second wait, so a call during the wait cannot pick
	/// it; the music stays muted until the dismiss callback.
	/// </summary>
	IEnumerator openChartboostRewardedVideo() {
		remainingRewardedVideoAdvertisers.Remove (AdsRate.Advertisers.Chartboost);
		SoundManager.SetBgMusicVolume (0);
		yield return new WaitForSeconds(0.2f);
		Chartboost.showRewardedVideo (CBLocation.Default);
	}

	/// <summary>
	/// Same pick flow as ShowRewardedVideo without the daily limit, and an empty pool shows
	/// nothing. The static pool holds Admob, Chartboost and Applovin.
	/// </summary>
	public static void ShowStatic() {
		if (remainingStaticAdvertisers.Count != 0) {
			String advertisers = string.Empty;
			foreach (AdsRate.Advertisers adv in remainingStaticAdvertisers) {
				advertisers += adv.ToString()+",";
			}
			Debug.Log("Avalible Advertisers:"+advertisers);
			AdsRate.Advertisers designedAdvertiser;
			if (staticAds.serialized != "{}") {
				AdsRate adsRate = new AdsRate(staticAds.ToInt ("admob_rate"),
			                              staticAds.ToInt ("applovin_rate"),
			                              staticAds.ToInt ("chartboost_rate"),
			                              staticAds.ToInt ("unityads_rate"),
			                              staticAds.ToInt ("adcolony_rate"),
			                              staticAds.ToInt ("vungle_rate"),
			                              staticAds.ToInt ("supersonic_rate"),
			                              staticAds.ToInt ("other_games_rate"),
			                              staticAds.ToInt ("direct_ads_rate"));
				adsRate.CulculatePresenetByRemaining (remainingStaticAdvertisers);
				designedAdvertiser = adsRate.GetRandomAdvertiser ();
			} else {
				designedAdvertiser = remainingStaticAdvertisers [UnityEngine.Random.Range (0, remainingStaticAdvertisers.Count)];
			}
			Debug.Log ("Call Advertisers: " + designedAdvertiser.ToString());
			switch (designedAdvertiser) {
			case AdsRate.Advertisers.Admob:
				remainingStaticAdvertisers.Remove (AdsRate.Advertisers.Admob);
				adMobInterstitial.Show();
				break;
			case AdsRate.Advertisers.Chartboost:
				Instance.StartCoroutine(Instance.openChartboostStatic());
				break;
			case AdsRate.Advertisers.Applovin:
				remainingStaticAdvertisers.Remove (AdsRate.Advertisers.Applovin);
				AppLovin.ShowInterstitial ();
				break;
			}
		}
	}

	/// <summary>
	/// Same pattern as openChartboostRewardedVideo; onDismissInterstitial restores the volume.
	/// </summary>
	IEnumerator openChartboostStatic() {
		remainingStaticAdvertisers.Remove (AdsRate.Advertisers.Chartboost);
		SoundManager.SetBgMusicVolume (0);
		yield return new WaitForSeconds(0.2f);
		Chartboost.showInterstitial (CBLocation.Default);
	}

	/// <summary>
	/// Non-rewarded video: AppLovin shows its plain interstitial and Vungle plays with incentivized
	/// false, so adFinished pays nothing.
	/// </summary>
	public static void ShowVideo() {
		if (remainingVideoAdvertisers.Count != 0) {
			AdsRate.Advertisers designedAdvertiser;
			if (videoAds.serialized != "{}") {
				AdsRate adsRate = new AdsRate(videoAds.ToInt ("admob_rate"),
				                              videoAds.ToInt ("applovin_rate"),
				                              videoAds.ToInt ("chartboost_rate"),
				                              videoAds.ToInt ("unityads_rate"),
				                              videoAds.ToInt ("adcolony_rate"),
				                              videoAds.ToInt ("vungle_rate"),
				                              videoAds.ToInt ("supersonic_rate"),
				                              videoAds.ToInt ("other_games_rate"),
				                              videoAds.ToInt ("direct_ads_rate"));
				adsRate.CulculatePresenetByRemaining (remainingVideoAdvertisers);
				designedAdvertiser = adsRate.GetRandomAdvertiser ();
			} else {
				designedAdvertiser = remainingVideoAdvertisers [UnityEngine.Random.Range (0, remainingVideoAdvertisers.Count)];
			}
			switch (designedAdvertiser) {
			case AdsRate.Advertisers.Applovin:
				remainingVideoAdvertisers.Remove (AdsRate.Advertisers.Applovin);
				AppLovin.ShowInterstitial ();
				break;
			case AdsRate.Advertisers.Vungle:
				incentivizedVungle = false;
				Dictionary<string, object> options = new Dictionary<string, object> ();
				options.Add ("incentivized", false);
				if (PlayerPrefs.GetFloat ("musicvul", 0.8f) == 0 && PlayerPrefs.GetFloat ("audiovul", 1) == 0)
					Vungle.setSoundEnabled (false);
				else
					Vungle.setSoundEnabled (true);
				Vungle.playAdWithOptions (options);
				break;
			case AdsRate.Advertisers.Chartboost:
				Instance.StartCoroutine(Instance.openChartboostVideo());
				break;
			}
		}
	}

	IEnumerator openChartboostVideo() {
		remainingVideoAdvertisers.Remove (AdsRate.Advertisers.Chartboost);
		SoundManager.SetBgMusicVolume (0);
		yield return new WaitForSeconds(0.2f);
		Chartboost.showInterstitial (CBLocation.Default);
	}

	/// <summary>
	/// On a request error the current values stay, and because Update has already moved the reset a
	/// day ahead, no retry comes before then. On success each value replaces its static field and
	/// is saved to PlayerPrefs for Awake.
	/// </summary>
	IEnumerator loadJson() {
		string platform = "Android";
		string package = GameConfData.Instance.m_BundleAndroid;
		string url = "https://otherapps.adserver.example/ads2.json?platform="+platform+"&package="+package+"&ad_type=apps_list";
		WWW www = new WWW(url);
		yield return www;
		if(!string.IsNullOrEmpty(www.error)){
			Debug.Log(www.error);
			yield break;
		}
		JSON json = new JSON(www.text);
		var preferences = json.ToJSON ("preferences");

		//get values
		lobbyInterstitial = preferences.ToInt(LOBBY_INTERSTITIAL);
		interstitialOnOpen = preferences.ToBoolean(INTERSTITIAL_ON_OPEN);
		lobbyInterstitialChance = preferences.ToInt(LOBBY_INTERSTITIAL_CHANCE);
		staticAds = preferences.ToJSON(STATIC_ADS);
		videoAds = preferences.ToJSON(VIDEO_ADS);
		rewardedVideoAds = preferences.ToJSON(REWARDED_VIDEO_ADS);
		limitPerDay = preferences.ToInt(DAILY_REWARDED_LIMIT);
		
		//write values to local prefs
		PlayerPrefs.SetInt ("rewarded_prize", preferences.ToInt("rewarded_prize"));
		PlayerPrefs.SetInt (Player.AD_EVERY_SPIN, preferences.ToInt("spin_ad"));
		PlayerPrefs.SetInt(DAILY_REWARDED_LIMIT, limitPerDay);
		PlayerPrefs.SetInt (INTERSTITIAL_ON_OPEN, interstitialOnOpen?1:0);
		PlayerPrefs.SetInt (LOBBY_INTERSTITIAL, lobbyInterstitial);
		PlayerPrefs.SetInt (LOBBY_INTERSTITIAL_CHANCE, lobbyInterstitialChance);
		PlayerPrefs.SetString (STATIC_ADS, staticAds.serialized);
		PlayerPrefs.SetString (VIDEO_ADS, videoAds.serialized);
		PlayerPrefs.SetString (REWARDED_VIDEO_ADS, rewardedVideoAds.serialized);
	}
}
