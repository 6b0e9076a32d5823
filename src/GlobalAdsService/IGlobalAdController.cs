/*
 * A single surface over ad networks and cross-promo that GlobalAds forwards to. It exposes a
 * Session count, the current interstitial and rewarded sources, and loaded and shown flags to
 * read. Network ads cover the banner, interstitial and rewarded types. Cross-promo covers the
 * interstitial and video in-cut kinds, each with request, prepare, show and close calls. Only the
 * video in-cut can also be placed, through SetVideoInCutCrossPromoPosition.
 */
using System;
using AdsSystem;
using UnityEngine;

namespace GlobalAdsService
{
    /// <summary>
    /// What GlobalAds forwards to: ad networks and cross-promo behind one controller.
    /// </summary>
    public interface IGlobalAdController
    {
        int Session { get; }
        AD_SOURCE CurrentInterstitialSource { get; }
        AD_SOURCE CurrentRewardedSource { get; }
        bool IsBannerAdLoaded { get; }
        bool IsInterstitialAdLoaded { get; }
        bool IsRewardAdLoaded { get; }
        bool IsInterstitialCrossPromoLoaded { get; }
        bool IsVideoInCutCrossPromoLoaded { get; }
        bool IsInterstitialCrossPromoShown { get; }
        bool IsVideoInCutCrossPromoShown { get; }

        void Init();
        void RequestInterstitialAd(Action<bool> onLoaded);
        void RequestRewardAd(Action<bool> onLoaded);
        void RequestBannerAd(BannerSize size, BannerPosition position, Action<bool> loadedCallback);
        void ShowInterstitialAd(Action onShow, Action onClose);
        /// <summary>
        /// The rewarded show reports three moments: shown, rewarded and closed.
        /// </summary>
        void ShowRewardAd(Action onShow, Action onRewarded, Action onClosed);
        void ShowBannerAd(Action onShow, Action onClose);
        void HideBannerAd();
        void RequestVideoInCutCrossPromo(Action<bool> onLoaded);
        void RequestInterstitialCrossPromo(Action<bool> onLoaded);
        void PrepareVideoInCut(Action onPrepared);
        void PrepareInterstitial(Action onPrepared);
        void ShowInterstitialCrossPromo(Action onShow, Action onClose);
        void ShowVideoInCutCrossPromo(Action onShow, Action onClose);
        void CloseInterstitialCrossPromo();
        void CloseVideoInCutCrossPromo();
        void SetVideoInCutCrossPromoPosition(Vector2 position, Vector2 size, Vector2 anchorMin, Vector2 anchorMax);
    }
}
