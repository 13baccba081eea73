using UnityEngine;

/// <summary>
/// Shown when the coins do not cover the bet; its watch-video button plays a rewarded video while
/// today's views are under the daily limit and a rewarded network is ready.
/// </summary>
public class Window_BuyCoins : WindowBase
{
    public UIButton buttonWatchVideo;

    public bool IsWatchForVideo
    {
        get { return buttonWatchVideo.GetComponent<BoxCollider>().enabled; }
        set
        {
            buttonWatchVideo.GetComponent<BoxCollider>().enabled = value;
            buttonWatchVideo.SetState(value ? UIButtonColor.State.Normal : UIButtonColor.State.Disabled, true);
        }
    }

    public override EGameWindow GetWindowType()
    {
        return EGameWindow.wnd_add_found;
    }

    public override void Init(object init_params)
    {
        IsWatchForVideo = CanWatchVideo();
    }

    public void on_button_watch_video()
    {
        AdsManager.ShowRewardedVideo();
        PlayerPrefs.SetInt(AdsManager.TIMES_VIEW, PlayerPrefs.GetInt(AdsManager.TIMES_VIEW, 0) + 1);
        // The button stays usable only while another view is allowed and a network is ready.
        IsWatchForVideo = CanWatchVideo();
    }

    static bool CanWatchVideo()
    {
        return PlayerPrefs.GetInt(AdsManager.TIMES_VIEW, 0) < AdsManager.limitPerDay
            && AdsManager.remainingRewardedVideoAdvertisers.Count > 0;
    }
}
