/*
 * Default IGlobalAdController. Most members forward to the static Ads class for banner,
 * interstitial and rewarded ads, and to the cross-promo request and show helpers for interstitial
 * and video in-cut promos. Init must run before the cross-promo members, because the helpers are
 * created there. Init also starts a banner request that shows the banner from its callback, plus
 * interstitial and rewarded requests. A session counter is kept in PlayerPrefs and increased once
 * per process.
 */
using System;
using AdsSystem;
using UnityEngine;

namespace GlobalAdsService
{
    public class DefauldGlobalAdController : IGlobalAdController
    {
        protected ICrossPromoRequestController _crossPromoRequest;
        protected ICrossPromoShowController _crossPromoShow;

        protected bool _inited;

        /// <summary>
        /// This flag is static, so the counter goes up only once per process, however many
        /// controllers are created and however often Session is read.
        /// </summary>
        private static bool _incresedSession;

        protected bool _isFirstStart
        {
            // Defaults to true when the key has never been written; the setter stores 1 or 0.
            get { return PlayerPrefs.GetInt("IS_FIRST_START", 1) == 1 ? true : false; }
            set { PlayerPrefs.SetInt("IS_FIRST_START", value ? 1 : 0); }
        }

        public virtual int Session
        {
            get
            {
                // The first read in a process adds one to the stored count. On a fresh install it
                // returns 1 and on the next launch 2; later reads in the same process keep
                // returning the same value.
                if (!_incresedSession)
                {
                    _incresedSession = true;
                    PlayerPrefs.SetInt("SESSION",PlayerPrefs.GetInt("SESSION", 0) + 1);
                }

                return PlayerPrefs.GetInt("SESSION");
            }
        }

        public virtual AD_SOURCE CurrentInterstitialSource => Ads.CurrentInterstitialController.Source;
        public virtual AD_SOURCE CurrentRewardedSource => Ads.CurrentRewardedController.Source;
        /// <summary>
        /// Always false here; nothing in this class tracks whether the banner has loaded.
        /// </summary>
        public virtual bool IsBannerAdLoaded => false;
        public virtual bool IsInterstitialAdLoaded => Ads.IsInterstitialLoaded;
        public virtual bool IsRewardAdLoaded => Ads.IsRewardLoaded;
        public bool IsInterstitialCrossPromoLoaded => CrossPromoSystem.CrossPromo.InterstitialLoaded;
        public bool IsVideoInCutCrossPromoLoaded => CrossPromoSystem.CrossPromo.VideoIncutLoaded;
        public bool IsInterstitialCrossPromoShown => CrossPromoSystem.CrossPromo.InterstitiaIsShown;
        public bool IsVideoInCutCrossPromoShown => CrossPromoSystem.CrossPromo.VideoIncutIsShown;

        public virtual void Init()
        {
            // Guarded per instance, so a second Init on the same object does nothing.
            if (_inited) return;

            SydaRo.Galrotor.Init();
            AdsSystem.Ads.Init();
            _crossPromoRequest = new BaseCrossPromoRequestController();
            _crossPromoShow = new BaseCrossPromoShowController();

            // The banner is shown when the request callback fires, whatever the result.
            AdsSystem.Ads.RequestBanner(
                AdsSystem.BannerSize.SMART_BANNER,
                AdsSystem.BannerPosition.BOTTOM,
                res => { AdsSystem.Ads.ShowBanner();});

            AdsSystem.Ads.RequestInterstitial();
            AdsSystem.Ads.RequestRewarded();

            _inited = true;
        }

        public virtual void RequestInterstitialAd(Action<bool> onLoaded)
        {
            Ads.RequestInterstitial(onLoaded);
        }

        public virtual void RequestRewardAd(Action<bool> onLoaded)
        {
            Ads.RequestRewarded(onLoaded);
        }

        public virtual void RequestBannerAd(BannerSize size, BannerPosition position, Action<bool> loadedCallback)
        {
            Ads.RequestBanner(size, position, loadedCallback);
        }

        public virtual void ShowInterstitialAd(
            Action onShow,
            Action onClose)
        {
            Ads.ShowInterstitial(onShow, onClose);
        }

        public virtual void ShowRewardAd(
            Action onShow,
            Action onRewarded,
            Action onClosed)
        {
            // Ads.ShowRewarded receives onClosed before onRewarded, the reverse of this method's
            // parameter order.
            Ads.ShowRewarded(onShow, onClosed, onRewarded);
        }

        public virtual void ShowBannerAd(Action onShow, Action onClose)
        {
            Ads.ShowBanner(onShow, onClose);
        }

        public virtual void HideBannerAd()
        {
            Ads.HideBanner();
        }

        public virtual void RequestVideoInCutCrossPromo(Action<bool> onLoaded)
        {
            // The caller is told first; only after a successful load does it then prepare the
            // video, with no callback.
            _crossPromoRequest.RequestVideoInCut((res) =>
            {
                if (onLoaded != null) onLoaded(res);
                if (res) PrepareVideoInCut(null);
            });
        }

        public virtual void ShowRewardOrInterAd(Action onShow, Action onRewarded, Action onClosed)
        {
        }

        public virtual void RequestInterstitialCrossPromo(Action<bool> onLoaded)
        {
            _crossPromoRequest.RequestInterstitial((res) =>
            {
                if (onLoaded != null) onLoaded(res);

                if (res)
                {
                    PrepareInterstitial(null);
                }
            });
        }
        
        public virtual void PrepareVideoInCut(Action onPrepared)
        {
            _crossPromoRequest.PrepareVideoInCut(onPrepared);
        }

        public virtual void PrepareInterstitial(Action onPrepared)
        {
            _crossPromoRequest.PrepareInterstitial(onPrepared);
        }

        public virtual void ShowInterstitialCrossPromo(Action onShow, Action onClose)
        {
            _crossPromoShow.ShowInterstitial(onShow, onClose);
        }

        public virtual void ShowVideoInCutCrossPromo(Action onShow, Action onClose)
        {
            _crossPromoShow.ShowVideoInCut(onShow, onClose);
        }

        public virtual void CloseInterstitialCrossPromo()
        {
            _crossPromoShow.CloseInterstitial();
        }

        public virtual void CloseVideoInCutCrossPromo()
        {
            _crossPromoShow.CloseVideoInCut();
        }

        /// <summary>
        /// Goes straight to CrossPromo rather than through the show helper.
        /// </summary>
        public virtual void SetVideoInCutCrossPromoPosition(
            Vector2 position,
            Vector2 size,
            Vector2 anchorMin,
            Vector2 anchorMax
        )
        {
            CrossPromoSystem.CrossPromo.SetVideoInСutPosition(position, size, anchorMin, anchorMax);
        }
    }
}
