// Stand-in for the Chartboost SDK (ChartboostSDK): not the real SDK, a plain network whose cache requests succeed and whose videos play to the end unless a test skips one.
using System;
using UnityEngine;

namespace ChartboostSDK
{
    public sealed class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation("Default");

        private readonly string name;

        private CBLocation(string name)
        {
            this.name = name;
        }

        public override string ToString()
        {
            return name;
        }
    }

    public class Chartboost : MonoBehaviour
    {
        public static event Action<CBLocation> didCacheRewardedVideo;
        public static event Action<CBLocation> didCacheInterstitial;
        public static event Action<CBLocation, int> didCompleteRewardedVideo;
        public static event Action<CBLocation> didDismissRewardedVideo;
        public static event Action<CBLocation> didDismissInterstitial;

        /// <summary>Test knob: the user closes the next rewarded video before its end.</summary>
        public static bool skipNextVideo;

        private static bool rewardedCached;
        private static bool interstitialCached;

        public static void cacheRewardedVideo(CBLocation location)
        {
            Engine.NextFrame(() =>
            {
                rewardedCached = true;
                if (didCacheRewardedVideo != null)
                    didCacheRewardedVideo(location);
            });
        }

        public static void cacheInterstitial(CBLocation location)
        {
            Engine.NextFrame(() =>
            {
                interstitialCached = true;
                if (didCacheInterstitial != null)
                    didCacheInterstitial(location);
            });
        }

        public static void showRewardedVideo(CBLocation location)
        {
            if (!rewardedCached)
                return;
            rewardedCached = false;
            bool skipped = skipNextVideo;
            skipNextVideo = false;
            Console.WriteLine("[ad] Chartboost rewarded video" + (skipped ? " (skipped)" : ""));
            Engine.NextFrame(() =>
            {
                // This stub always reports a reward of 0, while the Chartboost SDK passes the
                // reward amount set for the location; a skipped video gets only the dismiss event.
                if (!skipped && didCompleteRewardedVideo != null)
                    didCompleteRewardedVideo(location, 0);
                if (didDismissRewardedVideo != null)
                    didDismissRewardedVideo(location);
            });
        }

        public static void showInterstitial(CBLocation location)
        {
            if (!interstitialCached)
                return;
            interstitialCached = false;
            Console.WriteLine("[ad] Chartboost interstitial");
            Engine.NextFrame(() =>
            {
                if (didDismissInterstitial != null)
                    didDismissInterstitial(location);
            });
        }
    }
}
