/*
 * Wraps an Audience Network interstitial on a singleton component. Request stores a load callback.
 * If no ad is loaded or loading, it replaces the ad object, wires its handlers and starts a load.
 * Those handlers flip IsLoaded, InRequesting and IsShowing and answer the stored callbacks. Show
 * displays a loaded ad and stores the opened and closed callbacks. Closing, or a failure while
 * showing, clears IsLoaded, so the next Request builds a fresh ad.
 */
using UnityEngine;
using AudienceNetwork;
using System;

namespace AdsSystem
{
    public class FacebookInterstitial : CrossSceneSingelton<FacebookInterstitial>, IAdInterstitial
    {
        string _id;
        InterstitialAd interstitialAd;

        bool didClose = false;

        Action<bool> OnLoaded;
        Action OnOpened;
        Action OnClosed;        
        
        public bool Disabled
        {
            get; set;
        }

        public bool IsLoaded
        {
            get; private set;
        }

        public bool InRequesting
        {
            get;private set;
        }

        public bool IsShowing
        {
            get; private set;
        }

        public void Request(string id, Action<bool> loadedCallback = null)
        {
            OnLoaded = null;
            // Stored before the Disabled check so a disabled interstitial can still answer false.
            OnLoaded += loadedCallback;

            if (Disabled)
            {
                AdsLogger.LogEvent(AD_SOURCE.FB, AD_TYPE.INTER, AD_EVENT.DISABLE);
                if (OnLoaded != null)
                {
                    OnLoaded(false);
                }
                return;
            }

            // If an ad is already loaded, the callback gets true at once. If a load is in flight,
            // only the callback is replaced, and it receives that load's result.
            if (!IsLoaded)
            {
                if (!InRequesting)
                {
                    InRequesting = true;
                    IsShowing = false;
                    _id = id;
                    AdsLogger.LogEvent(AD_SOURCE.FB, AD_TYPE.INTER, AD_EVENT.REQUEST, _id);
                    // The previous ad object, failed or spent, is disposed before it is replaced.
                    if (interstitialAd != null)
                    {
                        interstitialAd.Dispose();
                    }
                    interstitialAd = new InterstitialAd(id);
                    interstitialAd.Register(this.gameObject);
                    interstitialAd.InterstitialAdDidLoad = () =>
                    {
                        // IsLoaded is set before the callback runs, so a Show called from inside
                        // the loaded callback finds the ad ready.
                        IsLoaded = true;
                        didClose = false;
                        InRequesting = false;
                        AdsLogger.LogEvent(AD_SOURCE.FB, AD_TYPE.INTER, AD_EVENT.LOADED, _id);
                        if (OnLoaded != null)
                        {
                            OnLoaded(true);
                        }
                    };
                    // A failure while showing is logged apart from a load failure, yet both send
                    // false to the loaded callback; one while showing then ends the show as closed.
                    interstitialAd.InterstitialAdDidFailWithError = (string error) =>
                    {
                        IsLoaded = false;
                        InRequesting = false;
                        if (!IsShowing)
                        {
                            AdsLogger.LogEvent(AD_SOURCE.FB, AD_TYPE.INTER, AD_EVENT.FAILED, error, _id);
                        }
                        else
                        {
                            AdsLogger.LogEvent(AD_SOURCE.FB, AD_TYPE.INTER, AD_EVENT.FAILEDONWATCH, error, _id);
                        }

                        if (OnLoaded != null)
                        {
                            OnLoaded(false);
                        }

                        if (IsShowing)
                        {
                            IsShowing = false;
                            if (OnClosed != null)
                            {
                                OnClosed();
                            }
                        }
                    };
                    interstitialAd.InterstitialAdWillLogImpression = () =>
                    {
                        AdsLogger.LogEvent(AD_SOURCE.FB, AD_TYPE.INTER, AD_EVENT.IMPRESSION, _id);
                    };
                    interstitialAd.InterstitialAdDidClick = () =>
                    {
                        AdsLogger.LogEvent(AD_SOURCE.FB, AD_TYPE.INTER, AD_EVENT.CLICKED, _id);
                    };
                    interstitialAd.interstitialAdDidClose = () =>
                    {
                        // All state is cleared before OnClosed runs. A Request made from OnClosed
                        // therefore sees nothing loaded or in flight and starts a new load.
                        didClose = true;
                        if (interstitialAd != null)
                        {
                            interstitialAd.Dispose();
                        }
                        IsShowing = false;
                        IsLoaded = false;
                        AdsLogger.LogEvent(AD_SOURCE.FB, AD_TYPE.INTER, AD_EVENT.CLOSED, _id);
                        if (OnClosed != null)
                        {
                            OnClosed();
                        }
                    };
                    interstitialAd.interstitialAdActivityDestroyed = () =>
                    {
                    };
                    interstitialAd.LoadAd();
                }                
            }
            else
            {
                if (OnLoaded != null)
                {
                    OnLoaded(true);
                }
            }
        }

        public void Unsubscribe()
        {
            OnLoaded = null;
            OnClosed = null;
            OnOpened = null;
        }

        #region Callbacks
        public void Show(Action shownCalback = null, Action hidedCalback = null)
        {
            // Only IsLoaded is checked. A call made while IsShowing is true still reaches the SDK
            // and replaces both callbacks.
            if (IsLoaded)
            {
                AdsLogger.LogEvent(AD_SOURCE.FB, AD_TYPE.INTER, AD_EVENT.SHOW, _id);
                interstitialAd.Show();

                OnOpened = null;
                OnClosed = null;

                OnOpened += shownCalback;
                OnClosed += hidedCalback;

                IsShowing = true;
                // OnOpened runs right after the SDK Show call; no SDK handler raises it.
                if (OnOpened != null)
                {
                    OnOpened();
                }
            }
        }

        /// <summary>
        /// Unity calls this when the component's object is destroyed. It disposes the ad without
        /// changing the state flags.
        /// </summary>
        void OnDestroy()
        {
            // Dispose of interstitial ad when the scene is destroyed
            if (interstitialAd != null)
            {
                interstitialAd.Dispose();
            }
        }
        #endregion

        void OnApplicationPause(bool pauseStatus)
        {

        }
    }
}
