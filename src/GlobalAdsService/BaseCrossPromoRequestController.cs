/*
 * Adapts CrossPromo's static loaded and failed events into one bool callback per format: true when
 * loaded, false when the load failed. Each Request call replaces the stored callback for its
 * format and then asks CrossPromo to load. The callback is not cleared after it fires, so any
 * later loaded or failed event for that format calls it again.
 */
using System;
using CrossPromoSystem;

namespace GlobalAdsService
{
    public class BaseCrossPromoRequestController : ICrossPromoRequestController
    {
        private Action<bool> OnVideoInCutLoaded;
        private Action<bool> OnInterstitialLoaded;

        public BaseCrossPromoRequestController()
        {
            // The constructor subscribes and nothing here unsubscribes, so each instance created
            // keeps receiving every event.
            CrossPromo.OnInterstitialLoaded += InterstitialLoaded;
            CrossPromo.OnInterstitialFailedLoad += InterstitialFailedLoaded;
            CrossPromo.OnVideoIncutLoaded += VideoInCutLoaded;
            CrossPromo.OnVideoInСutFailedLoad += VideoInCutFailedLoaded;
        }

        public void PrepareVideoInCut(Action onPrepared)
        {
            CrossPromo.PrepareVideoInCut(onPrepared);
        }

        public void PrepareInterstitial(Action onPrepared)
        {
            CrossPromo.PrepareInterstitial(onPrepared);
        }

        public void RequestVideoInCut(Action<bool> onLoaded)
        {
            // Setting the field to null first drops any callback still waiting from an earlier
            // request.
            OnVideoInCutLoaded = null;
            OnVideoInCutLoaded += onLoaded;
            CrossPromo.RequestVideoInCut();
        }

        public void RequestInterstitial(Action<bool> onLoaded)
        {
            OnInterstitialLoaded = null;
            OnInterstitialLoaded += onLoaded;
            CrossPromo.RequestInterstitial();
        }

        private void InterstitialLoaded()
        {
            if (OnInterstitialLoaded != null) OnInterstitialLoaded(true);
        }

        private void VideoInCutLoaded()
        {
            if (OnVideoInCutLoaded != null) OnVideoInCutLoaded(true);
        }

        private void InterstitialFailedLoaded()
        {
            if (OnInterstitialLoaded != null) OnInterstitialLoaded(false);
        }

        private void VideoInCutFailedLoaded()
        {
            if (OnVideoInCutLoaded != null) OnVideoInCutLoaded(false);
        }
    }
}
