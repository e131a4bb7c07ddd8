// Stand-in for the Lorvizo ads plugin (Chartboost and AdMob): banners and interstitials log,
// no rewarded video is cached. Test hook (tests only; never called by the game or the host):
// AdsManager.CacheRewardedVideo() caches one rewarded video, which the next ChartboostShowRewardedVideo plays.
using System;
using UnityEngine;

namespace Lorvizo.Ads
{
    public static class AdsManager
    {
        static bool videoCached;

        public static void CacheRewardedVideo()
        {
            videoCached = true;
        }

        public static void InitChartboost()
        {
            Debug.Log("Ads: Chartboost ready");
        }

        public static void AdMobInit()
        {
            Debug.Log("Ads: AdMob ready");
        }

        public static void AdMobInterstisialLoad()
        {
            Debug.Log("Ads: AdMob interstitial loaded");
        }

        public static void AdMobBannerShow(TextAnchor anchor)
        {
            Debug.Log("Ads: banner shown at " + anchor);
        }

        public static void AdMobBannerHide()
        {
        }

        public static void ChartboostShowInterstitial(string location)
        {
            Debug.Log("Ads: interstitial at " + location);
        }

        public static bool ChartboostHasCachedRewardedVideo
        {
            get { return videoCached; }
        }

        public static void ChartboostShowRewardedVideo(string location, Action<string, string> closed, Action<int> watched)
        {
            if (!videoCached)
            {
                Debug.Log("Ads: no rewarded video at " + location);
                return;
            }
            videoCached = false;
            Debug.Log("Ads: rewarded video watched at " + location);
            watched(1);
            closed(location, "watched");
        }
    }
}
