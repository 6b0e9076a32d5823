/*
 * Static facade over a single IGlobalAdController. Init stores the controller and initialises it,
 * and every other member forwards to it unchanged. Nothing checks for a missing controller, so any
 * member used before Init throws a NullReferenceException. Calling Init again with another
 * controller replaces the stored one and initialises it; the old controller is not told.
 */
using System;
using AdsSystem;
using UnityEngine;

namespace GlobalAdsService
{
    public static class GlobalAds
    {
        private static IGlobalAdController _globalAdController;

        public static int Session
        {
            // With DefauldGlobalAdController, the first read in a process also increments the
            // stored session count.
            get { return _globalAdController.Session; }
        }

        public static AD_SOURCE CurrentInterstitialSource
        {
            get { return _globalAdController.CurrentInterstitialSource; }
        }

        public static AD_SOURCE CurrentRewardSource
        {
            get { return _globalAdController.CurrentRewardedSource; }
        }

        public static bool IsInterstitialAdLoaded
        {
            get { return _globalAdController.IsInterstitialAdLoaded; }
        }

        public static bool IsBannerAdLoaded
        {
            // With the default controller this is always false.
            get { return _globalAdController.IsBannerAdLoaded; }
        }

        public static bool IsRewardAdLoaded
        {
            get { return _globalAdController.IsRewardAdLoaded; }
        }

        public static bool IsInterstitialCrossPromoLoaded
        {
            get { return _globalAdController.IsInterstitialCrossPromoLoaded; }
        }

        public static bool IsVideoInCutCrossPromoLoaded
        {
            get { return _globalAdController.IsVideoInCutCrossPromoLoaded; }
        }

        public static bool IsInterstitialCrossPromoShown
        {
            get { return _globalAdController.IsInterstitialCrossPromoShown; }
        }

        public static bool IsVideoInCutCrossPromoShown
        {
            get { return _globalAdController.IsVideoInCutCrossPromoShown; }
        }


        public static void Init(IGlobalAdController globalAdController)
        {
            // The controller is stored before its Init runs, so it is in place even if Init
            // throws. Calling Init again with a default controller that is already initialised
            // returns at once.
            _globalAdController = globalAdController;
            _globalAdController.Init();
        }

        public static void RequestInterstitialAd(Action<bool> onLoaded = null)
        {
            _globalAdController.RequestInterstitialAd(onLoaded);
        }

        public static void RequestRewardAd(Action<bool> onLoaded = null)
        {
            _globalAdController.RequestRewardAd(onLoaded);
        }

        /// <summary>
        /// The defaults request a smart banner at the bottom, which matches what the default
        /// controller's Init asks for.
        /// </summary>
        public static void RequestBannerAd(BannerSize size = BannerSize.SMART_BANNER,
            BannerPosition position = BannerPosition.BOTTOM,
            Action<bool> loadedCallback = null)
        {
            _globalAdController.RequestBannerAd(size, position, loadedCallback);
        }

        public static void ShowInterstitialAd(Action onShow = null, Action onClose = null)
        {
            _globalAdController.ShowInterstitialAd(onShow, onClose);
        }

        public static void ShowRewardAd(Action onShow = null, Action onRewarded = null, Action onClosed = null)
        {
            // The order here is show, rewarded, closed; the default controller reorders them for
            // Ads.ShowRewarded.
            _globalAdController.ShowRewardAd(onShow, onRewarded, onClosed);
        }

        public static void ShowBannerAd(
            Action onShow = null,
            Action onClose = null)
        {
            _globalAdController.ShowBannerAd(onShow, onClose);
        }

        public static void RequestVideoInCutCrossPromo(Action<bool> onLoaded = null)
        {
            // With the default controller, a successful load is reported first and then the video
            // is prepared.
            _globalAdController.RequestVideoInCutCrossPromo(onLoaded);
        }

        public static void RequestInterstitialCrossPromo(Action<bool> onLoaded = null)
        {
            _globalAdController.RequestInterstitialCrossPromo(onLoaded);
        }

        public static void ShowInterstitialCrossPromo(Action onShow = null, Action onClose = null)
        {
            _globalAdController.ShowInterstitialCrossPromo(onShow, onClose);
        }

        public static void ShowVideoInCutCrossPromo(Action onShow = null, Action onClose = null)
        {
            _globalAdController.ShowVideoInCutCrossPromo(onShow, onClose);
        }

        public static void HideBannerAd()
        {
            _globalAdController.HideBannerAd();
        }

        /// <summary>
        /// Prepare calls pass straight to the request helper. The default controller already
        /// prepares after a successful cross-promo request, so an extra call here repeats that
        /// step.
        /// </summary>
        public static void PrepareVideoInCut(Action onPrepared = null)
        {
            _globalAdController.PrepareVideoInCut(onPrepared);
        }

        public static void PrepareInterstitial(Action onPrepared = null)
        {
            _globalAdController.PrepareInterstitial(onPrepared);
        }

        public static void CloseInterstitialCrossPromo()
        {
            // Close only asks CrossPromo to hide. The close callback given to the matching Show
            // fires only if CrossPromo raises its close event.
            _globalAdController.CloseInterstitialCrossPromo();
        }

        public static void CloseVideoInCutCrossPromo()
        {
            _globalAdController.CloseVideoInCutCrossPromo();
        }

        public static void SetVideoInCutCrossPromoPosition(
            Vector2 position,
            Vector2 size,
            Vector2 anchorMin,
            Vector2 anchorMax
        )
        {
            _globalAdController.SetVideoInCutCrossPromoPosition(position, size, anchorMin, anchorMax);
        }
    }
}
