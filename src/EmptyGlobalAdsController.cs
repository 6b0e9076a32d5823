/*
 * Provides an ad controller that fulfils IGlobalAdController while doing nothing. Every loaded and
 * shown query returns false, both ad sources return NONE and Session is 0. The request, show,
 * hide, prepare and cross-promo methods have empty bodies, so this class never invokes the
 * callbacks passed to them. Most members are virtual so a subclass can replace one behaviour at a
 * time, but the four cross-promo state properties are not virtual and stay false in any subclass.
 */
using System;
using GlobalAdsService;
using UnityEngine;

    public class EmptyGlobalAdsController : GlobalAdsService.IGlobalAdController
    {
        /// <summary>
        /// Neither cross-promo field is assigned anywhere in this class, so both stay null unless a
        /// subclass sets them.
        /// </summary>
        protected GlobalAdsService.ICrossPromoRequestController _crossPromoRequest;

        protected GlobalAdsService.ICrossPromoShowController _crossPromoShow;

        /// <summary>
        /// Init sets this flag, and the flag makes any later Init call return early.
        /// </summary>
        protected bool _inited;


        public virtual int Session
        {
            get { return 0; }
        }

        public virtual AdsSystem.AD_SOURCE CurrentInterstitialSource
        {
            get { return AdsSystem.AD_SOURCE.NONE; }
        }

        public virtual AdsSystem.AD_SOURCE CurrentRewardedSource
        {
            get { return AdsSystem.AD_SOURCE.NONE; }
        }


        public virtual bool IsBannerAdLoaded
        {
            get { return false; }
        }

        public virtual bool IsInterstitialAdLoaded
        {
            get { return false; }
        }

        public virtual bool IsRewardAdLoaded
        {
            get { return false;}
        }

        /// <summary>
        /// Unlike the ad-loaded properties, these are not virtual, so a subclass cannot change
        /// their answer.
        /// </summary>
        public bool IsInterstitialCrossPromoLoaded { get { return false;} }
        public bool IsVideoInCutCrossPromoLoaded { get { return false;} }

        public bool IsInterstitialCrossPromoShown
        {
            get { return false; }
        }

        public bool IsVideoInCutCrossPromoShown
        {
            get { return false; }
        }

        protected bool _isFirstStart
        {
            get
            {
                // GetInt falls back to 1 when the key was never saved, so a fresh install reads as
                // a first start until something stores false.
                if (PlayerPrefs.GetInt("IS_FIRST_START", 1) == 1)
                    return true;
                else
                    return false;
            }
            set { PlayerPrefs.SetInt("IS_FIRST_START", value ? 1 : 0); }
        }


        public virtual void Init()
        {
            if (_inited)
                return;
            
            _inited = true;
        }

        /// <summary>
        /// onLoaded is never called here, so a caller that waits for it to request again or show
        /// gets no answer.
        /// </summary>
        public virtual void RequestInterstitialAd(Action < bool > onLoaded)
        {


        }

        public virtual void RequestRewardAd(Action < bool > onLoaded)
        {

        }

        public virtual void RequestBannerAd(AdsSystem.BannerSize size, AdsSystem.BannerPosition position,
            Action < bool > loadedCallback)
        {

        }

        public virtual void ShowInterstitialAd(Action onShow, Action onClose)
        {

        }

        public virtual void ShowRewardAd(Action onShow, Action onRewarded, Action onClosed)
        {

        }

        public virtual void ShowBannerAd(Action onShow, Action onClose)
        {
           
        }

        public virtual void HideBannerAd()
        {
           
        }

        /// <summary>
        /// None of the three callbacks run, so a reward granted inside onRewarded never happens
        /// with this controller.
        /// </summary>
        public virtual void ShowRewardOrInterAd(Action onShow, Action onRewarded, Action onClosed)
        {
            
        }

        public virtual void RequestVideoInCutCrossPromo(Action <bool> onLoaded)
        {

        }

        public virtual void RequestInterstitialCrossPromo(Action <bool> onLoaded)
        {

        }

        public virtual void PrepareVideoInCut(Action onPrepared)
        {
           
        }

        public virtual void PrepareInterstitial(Action onPrepared)
        {
         
        }

        public virtual void ShowInterstitialCrossPromo(Action onShow, Action onClose)
        {
           
        }

        public virtual void ShowVideoInCutCrossPromo(Action onShow, Action onClose)
        {
           
        }

        public virtual void CloseInterstitialCrossPromo()
        {
            
        }

        public virtual void CloseVideoInCutCrossPromo()
        {
           
        }
        
        /// <summary>
        /// All four vectors are ignored; only an override can use them.
        /// </summary>
        public virtual void SetVideoInCutCrossPromoPosition(Vector2 position, Vector2 size, Vector2 anchorMin, Vector2 anchorMax)
        {

        }
    }
