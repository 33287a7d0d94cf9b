// Stand-ins for the services the framework hands work to: the ad networks (AY_AdMob, AY_AdsMgr,
// AY_ScreenAds, AY_RewardAds), billing (AY_IAPMgr), the web view, sign-in (AY_Facebook), sharing,
// notifications and analytics (AY_GTA). None of them can run here: each keeps the state its callers
// ask about in a public static field, which only a test's own call sets, and prints what it is asked
// to do.
using System;
using SimpleJSON;
using UnityEngine;

namespace RalbeVex.Private
{
    public class AY_AdMob
    {
        public const float bannerHeightPx = 168f;
        public static bool isBannerShow;
        public static bool isBannerLoaded;

        public static void ShowBanner(bool isSlience)
        {
            isBannerShow = true;
            Debug.Log("AY_AdMob ShowBanner isSlience: " + isSlience);
        }

        public static void HideBanner(bool isSlience)
        {
            isBannerShow = false;
            Debug.Log("AY_AdMob HideBanner isSlience: " + isSlience);
        }

        public static void ResetBanner()
        {
            isBannerShow = false;
            isBannerLoaded = false;
            Debug.Log("AY_AdMob ResetBanner");
        }

        public static bool IsBannerShow()
        {
            return isBannerShow;
        }

        /// <summary>
        /// No ad network answers here, so a shown banner stays loading.
        /// </summary>
        public static bool IsBannerLoading()
        {
            return isBannerShow;
        }

        public static bool IsBannerAlreadyShow()
        {
            return isBannerShow && isBannerLoaded;
        }

        public static float GetSmartAdBannerHeightPx()
        {
            return bannerHeightPx;
        }

        public static float GetSmartAdBannerHeightPx(RectTransform canvas)
        {
            return bannerHeightPx * canvas.sizeDelta.y / Screen.height;
        }
    }

    public class AY_AdsMgr
    {
        public static bool isInterstitialShow;

        public static void Init()
        {
            Debug.Log("AY_AdsMgr Init");
        }

        /// <summary>
        /// A shown interstitial closes at once: no one is here to look at it.
        /// </summary>
        public static bool IsInterstitialShow()
        {
            return isInterstitialShow;
        }

        public static void ShowInterstitial(JSONNode adData, string adTag)
        {
            PrintShow("AY_AdsMgr ShowInterstitial", adData, adTag);
        }

        public static void ShowInterstitial(JSONNode adData, char c, string adTag)
        {
            PrintShow("AY_AdsMgr ShowInterstitial '" + c + "'", adData, adTag);
        }

        internal static void PrintShow(string call, JSONNode adData, string adTag)
        {
            Debug.Log(call + " adid: " + adData["adid"].Value + " ad_method: " + adData["ad_method"].Value + " tag: " + adTag);
        }
    }

    public class AY_ScreenAds
    {
        public static void ShowInterstitial(JSONNode adData, string adTag)
        {
            AY_AdsMgr.PrintShow("AY_ScreenAds ShowInterstitial", adData, adTag);
        }
    }

    public class AY_RewardAds
    {
        /// <summary>
        /// The code handed back: 0, no ad watched.
        /// </summary>
        public static int rewardCode;

        public static void ShowRewardAd(Action<int> callback)
        {
            Debug.Log("AY_RewardAds ShowRewardAd: " + rewardCode);
            callback(rewardCode);
        }
    }

    public class AY_IAPMgr
    {
        public static bool isPurchaseBusying;

        public static bool IsPurchaseBusying()
        {
            return isPurchaseBusying;
        }
    }

    public class AY_WebView
    {
        public static bool isWebViewShown;

        public static bool IsWebViewShown()
        {
            return isWebViewShown;
        }
    }

    public class AY_Facebook
    {
        public static bool isBusying;

        public static bool IsBusying()
        {
            return isBusying;
        }
    }

    public class AY_Share
    {
        public static bool isBusying;

        public static bool IsBusying()
        {
            return isBusying;
        }
    }

    public class AY_Notification
    {
        public static bool isBusying;

        public static bool IsBusying()
        {
            return isBusying;
        }
    }

    public class AY_GTA
    {
        public static void TrackeventAdView(string type, string provider, string tag)
        {
            Debug.Log("AY_GTA TrackeventAdView " + type + " " + provider + " " + tag);
        }

        public static void TrackeventAdClick(string type, string provider, string tag)
        {
            Debug.Log("AY_GTA TrackeventAdClick " + type + " " + provider + " " + tag);
        }
    }
}
