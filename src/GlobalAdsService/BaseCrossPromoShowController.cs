/*
 * Adapts CrossPromo's static show and close events for the interstitial and the video in-cut into
 * callbacks supplied with each Show call. Each Show replaces both stored callbacks for its format
 * before asking CrossPromo to display, so only the latest caller is notified. The stored callbacks
 * stay in place for any later event of that format.
 */
using System;
using CrossPromoSystem;

namespace GlobalAdsService
{
    public class BaseCrossPromoShowController : ICrossPromoShowController
    {
        private Action OnInterstitialShown;
        private Action OnVideoInCutShown;
        private Action OnInterstitialClose;
        private Action OnVideoInCutClose;
        
        /// <summary>
        /// Handlers are subscribed once in the constructor and never removed here; every instance
        /// created adds its own handlers.
        /// </summary>
        public BaseCrossPromoShowController()
        {
            CrossPromo.OnInterstitialShow += InterstitialShown;
            CrossPromo.OnVideoInСutShow += VideoInCutShown;
            CrossPromo.OnInterstitialClose += InterstitialClose;
            CrossPromo.OnVideoInСutClose += VideoInCutClose;
        }

        public void ShowInterstitial(Action onShow, Action onClose)
        {
            OnInterstitialShown = null;
            OnInterstitialClose = null;

            OnInterstitialShown += onShow;
            OnInterstitialClose += onClose;

            CrossPromo.ShowInterstitial();
        }

        public void ShowVideoInCut(Action onShow, Action onClose)
        {
            OnVideoInCutShown = null;
            OnVideoInCutClose = null;
            
            OnVideoInCutShown += onShow;
            OnVideoInCutClose += onClose;
            
            CrossPromo.ShowVideoInCut();
        }

        /// <summary>
        /// Both Close methods only ask CrossPromo to hide. Any close callback runs through the
        /// close event handler below, if CrossPromo raises that event.
        /// </summary>
        public void CloseVideoInCut()
        {
            CrossPromo.HideVideoInСut();
        }

        public void CloseInterstitial()
        {
            CrossPromo.HideInterstitial();
        }

        private void InterstitialShown()
        {
            if (OnInterstitialShown != null) OnInterstitialShown();
        }

        private void VideoInCutShown()
        {
            if (OnVideoInCutShown != null) OnVideoInCutShown();
        }

        private void InterstitialClose()
        {
            if (OnInterstitialClose != null) OnInterstitialClose();
        }

        private void VideoInCutClose()
        {
            if (OnVideoInCutClose != null) OnVideoInCutClose();
        }
    }
}
