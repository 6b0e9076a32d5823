using System;

namespace AdsSystem
{
    /// <summary>
    /// Entry point over the AdMob and Facebook controllers; the three requesters choose which
    /// network serves each ad type. Init must run before any other member.
    /// </summary>
    public static class Ads
    {
        static bool _inited;
        static IBannerRequester _bannerRequester;
        static IInterstitialRequester _interstitialRequester;
        static IRewardRequester _rewardRequester;

        public static IAdController AdMob { get; private set; }
        public static IAdController Facebook { get; private set; }

        /// <summary>
        /// Null until an interstitial has been requested from a sequence.
        /// </summary>
        public static IAdController CurrentInterstitialController => _interstitialRequester.CurrentController;
        public static IAdController CurrentRewardedController => _rewardRequester.CurrentController;

        /// <summary>
        /// Read through the controller's slot, so after DisableAds a loaded interstitial no longer
        /// counts.
        /// </summary>
        public static bool IsInterstitialLoaded => CurrentInterstitialController != null && CurrentInterstitialController.Interstitial.IsLoaded;
        public static bool IsRewardLoaded => _rewardRequester.CurrentReward != null && _rewardRequester.CurrentReward.IsLoaded;

        public static void Init()
        {
            if (_inited) return;

            AdMob = new AdMobController();
            Facebook = new FacebookController();
            AdMob.Init(AdsConfig.AdMob);
            Facebook.Init(AdsConfig.Facebook);

            _bannerRequester = new DefauldBannerRequester();
            _interstitialRequester = new DefauldInterstitialRequester();
            _rewardRequester = new DefauldRewardRequester();
            RequestTypeController.SetRequest(SydaRo.Utils.GetAdRequestType(), _bannerRequester, _interstitialRequester, _rewardRequester);

            _inited = true;
        }

        public static void RequestBanner(BannerSize size = BannerSize.SMART_BANNER, BannerPosition position = BannerPosition.BOTTOM, Action<bool> loadedCallback = null)
        {
            _bannerRequester.Request(size, position, loadedCallback);
        }

        public static void ShowBanner(Action onShow = null, Action onClose = null)
        {
            _bannerRequester.Show(onShow, onClose);
        }

        public static void HideBanner()
        {
            _bannerRequester.Hide();
        }

        public static void RequestInterstitial(Action<bool> onLoaded = null)
        {
            _interstitialRequester.Request(onLoaded);
        }

        public static void RequestRewarded(Action<bool> onLoaded = null)
        {
            _rewardRequester.Request(onLoaded);
        }

        /// <summary>
        /// Shows through the current controller's slot, which DisableAds empties.
        /// </summary>
        public static void ShowInterstitial(Action onShow = null, Action onClose = null)
        {
            _interstitialRequester.Show(CurrentInterstitialController, onShow, onClose);
        }

        /// <summary>
        /// Callbacks in the reward requester's order: shown, closed, watched.
        /// </summary>
        public static void ShowRewarded(Action onShow = null, Action onClosed = null, Action onWatched = null)
        {
            _rewardRequester.Show(onShow, onClosed, onWatched);
        }

        /// <summary>
        /// Remove-ads: banners and interstitials of both networks go; rewarded videos stay.
        /// </summary>
        public static void DisableAds()
        {
            AdMob.DisableBannerAd();
            AdMob.DisableInterstitialAd();
            Facebook.DisableBannerAd();
            Facebook.DisableInterstitialAd();
        }
    }
}
