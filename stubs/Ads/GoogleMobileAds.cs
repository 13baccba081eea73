// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api): not the real SDK, a plain network that loads at once and closes right after a show.
using System;
using UnityEngine;

namespace GoogleMobileAds.Common
{
}

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class InterstitialAd
    {
        public event EventHandler<EventArgs> AdLoaded;
        public event EventHandler<EventArgs> AdClosed;

        private readonly string unitId;
        private bool loaded;

        public InterstitialAd(string unitId)
        {
            this.unitId = unitId;
        }

        // Reported in the next frame, as the SDK does, so handlers added after LoadAd still hear it.
        public void LoadAd(AdRequest request)
        {
            Engine.NextFrame(() =>
            {
                loaded = true;
                if (AdLoaded != null)
                    AdLoaded(this, EventArgs.Empty);
            });
        }

        // A shown interstitial cannot be shown again; it closes in the next frame.
        public void Show()
        {
            if (!loaded)
                return;
            loaded = false;
            Console.WriteLine("[ad] AdMob interstitial");
            Engine.NextFrame(() =>
            {
                if (AdClosed != null)
                    AdClosed(this, EventArgs.Empty);
            });
        }

        // Releases the ad: it shows and reports nothing more.
        public void Destroy()
        {
            loaded = false;
            AdLoaded = null;
            AdClosed = null;
        }
    }

    public class BannerView
    {
        private readonly string unitId;
        private bool shown;

        public BannerView(string unitId)
        {
            this.unitId = unitId;
        }

        public void Show()
        {
            if (!shown)
                Console.WriteLine("[ad] AdMob banner");
            shown = true;
        }

        public void Hide()
        {
            shown = false;
        }
    }
}
