/*
 * Two cross-promo contracts: one requests and prepares, the other shows and closes, each for the
 * interstitial and video in-cut kinds; request callbacks take a bool.
 */
using System;

namespace GlobalAdsService
{
    public interface ICrossPromoRequestController
    {
        void RequestVideoInCut(Action<bool> onLoaded);
        void RequestInterstitial(Action<bool> onLoaded);
        void PrepareVideoInCut(Action onPrepared);
        void PrepareInterstitial(Action onPrepared);
    }

    public interface ICrossPromoShowController
    {
        void ShowInterstitial(Action onShow, Action onClose);
        void ShowVideoInCut(Action onShow, Action onClose);
        void CloseInterstitial();
        void CloseVideoInCut();
    }
}
