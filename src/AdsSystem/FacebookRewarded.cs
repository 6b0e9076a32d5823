/*
 * Wraps an Audience Network rewarded video on a singleton component. It follows the same request,
 * load and show flow as the interstitial, with one addition: a watched flag. The impression and
 * success events set that flag, and the fail event clears it. On close the flag decides whether
 * OnWatched or OnClosed runs, and it is then reset. Closing or a failure clears IsLoaded, so the
 * next Request builds a new ad object.
 */
using UnityEngine;
using AudienceNetwork;
using System;

namespace AdsSystem
{
    public class FacebookRewarded : CrossSceneSingelton<FacebookRewarded>, IAdReward
    {
        string _id;

        RewardedVideoAd rewardedVideoAd;

        bool didClose = false;

        /// <summary>
        /// True once an impression is logged or the reward succeeds, false after a reward failure
        /// and after each close. The last of these events before close decides the outcome, so an
        /// ad whose impression was logged counts as watched unless the fail event follows.
        /// </summary>
        bool _isWhatched;

        Action<bool> OnLoaded;
        Action OnShown;
        Action OnClosed;
        Action OnWatched;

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
            get; private set;
        }

        public bool IsShowing
        {
            get; private set;
        }

        public void Request(string id, Action<bool> loadedCallback = null)
        {
            OnLoaded = null;
            // Stored before the Disabled check so a disabled ad can still answer false.
            OnLoaded += loadedCallback;

            if (Disabled)
            {
                AdsLogger.LogEvent(AD_SOURCE.FB, AD_TYPE.REWARDED, AD_EVENT.DISABLE);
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
                    AdsLogger.LogEvent(AD_SOURCE.FB, AD_TYPE.REWARDED, AD_EVENT.REQUEST, _id);
                    // A previous ad object, whether failed or already closed, is disposed before
                    // the field takes a new one.
                    if (rewardedVideoAd != null)
                    {
                        rewardedVideoAd.Dispose();
                    }
                    rewardedVideoAd = new RewardedVideoAd(id);

                    RewardData rewardData = new RewardData();
                    // This provides a configured RewardData for the RewardID ID.
                    rewardData.UserId = "USER_ID";
                    rewardData.Currency = "REWARD_ID";

                    // Create ad with server side verification; never loaded, so released at once
                    var serverRewardedVideo = new RewardedVideoAd(id, rewardData);
                    serverRewardedVideo.Dispose();
                    rewardedVideoAd.Register(this.gameObject);
                    rewardedVideoAd.RewardedVideoAdDidLoad = () =>
                    {
                        // IsLoaded is set before the callback runs, so a Show from inside the
                        // callback finds the ad ready.
                        IsLoaded = true;
                        didClose = false;
                        InRequesting = false;
                        AdsLogger.LogEvent(AD_SOURCE.FB, AD_TYPE.REWARDED, AD_EVENT.LOADED, _id);
                        if (OnLoaded != null)
                        {                            
                            OnLoaded(true);
                        }
                    };
                    // A failure clears IsLoaded; one while showing then ends the show as closed,
                    // not watched, so the next Show can serve a fresh ad.
                    rewardedVideoAd.RewardedVideoAdDidFailWithError = (string error) =>
                    {
                        InRequesting = false;
                        IsLoaded = false;
                        if (!IsShowing)
                        {
                            AdsLogger.LogEvent(AD_SOURCE.FB, AD_TYPE.REWARDED, AD_EVENT.FAILED, error, _id);
                        }
                        else
                        {
                            AdsLogger.LogEvent(AD_SOURCE.FB, AD_TYPE.REWARDED, AD_EVENT.FAILEDONWATCH, error, _id);
                        } 
                        
                        if (OnLoaded != null)
                        {                            
                            OnLoaded(false);
                        }

                        if (IsShowing)
                        {
                            IsShowing = false;
                            _isWhatched = false;
                            if (OnClosed != null)
                            {
                                OnClosed();
                            }
                        }
                    };
                    rewardedVideoAd.RewardedVideoAdWillLogImpression = () =>
                    {
                        AdsLogger.LogEvent(AD_SOURCE.FB, AD_TYPE.REWARDED, AD_EVENT.IMPRESSION, _id);
                        // Counting the impression as watched means a close with no later success
                        // or fail event still reports COMPLETED.
                        _isWhatched = true;
                    };
                    rewardedVideoAd.RewardedVideoAdDidClick = () =>
                    {
                        AdsLogger.LogEvent(AD_SOURCE.FB, AD_TYPE.REWARDED, AD_EVENT.CLICKED, _id);
                    };
                    rewardedVideoAd.RewardedVideoAdDidSucceed = () =>
                    {
                        _isWhatched = true;
                    };
                    rewardedVideoAd.RewardedVideoAdDidFail = () =>
                    {
                        _isWhatched = false;
                    };
                    rewardedVideoAd.RewardedVideoAdDidClose = () =>
                    {
                        // Disposed before the callbacks, which may request the next ad into this field.
                        if (rewardedVideoAd != null)
                        {
                            rewardedVideoAd.Dispose();
                        }
                        didClose = true;
                        IsLoaded = false;
                        // Exactly one of OnClosed or OnWatched runs per close, and IsShowing is
                        // cleared first on both paths.
                        if (!_isWhatched)
                        {
                            IsShowing = false;
                            AdsLogger.LogEvent(AD_SOURCE.FB, AD_TYPE.REWARDED, AD_EVENT.CLOSED, _id);
                            if (OnClosed != null)
                            {
                                OnClosed();
                            }
                        }
                        else
                        {
                            IsShowing = false;
                            AdsLogger.LogEvent(AD_SOURCE.FB, AD_TYPE.REWARDED, AD_EVENT.COMPLETED, _id);
                            if (OnWatched != null)
                            {
                                OnWatched();                              
                            }
                        }
                        // Reset so the next ad starts unwatched.
                        _isWhatched = false;
                    };
                    rewardedVideoAd.rewardedVideoAdActivityDestroyed = () =>
                    {
                    };
                    rewardedVideoAd.LoadAd();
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
            OnShown = null;
            OnWatched = null;
        }

        #region Callbacks
        public void Show(Action shownCallback = null, Action closedCallback = null, Action watchedCallback = null)
        {
            // Nothing happens unless an ad is loaded and none is showing. A second call during a
            // show keeps the first call's callbacks.
            if (IsLoaded)
            {
                if (!IsShowing)
                {
                    AdsLogger.LogEvent(AD_SOURCE.FB, AD_TYPE.REWARDED, AD_EVENT.SHOW, _id);
                    IsShowing = true;

                    // Clearing before adding keeps only this call's delegates.
                    OnClosed = null;
                    OnShown = null;
                    OnWatched = null;

                    OnClosed += closedCallback;
                    OnShown += shownCallback;
                    OnWatched += watchedCallback;
                    rewardedVideoAd.Show();
                    // OnShown runs right after the SDK Show call, not on an SDK event.
                    if (OnShown != null)
                    {
                        OnShown();
                    }
                }
            }
        }

        void OnDestroy()
        {
            // Dispose of rewardedVideoAd ad when the scene is destroyed
            if (rewardedVideoAd != null)
            {
                rewardedVideoAd.Dispose();
            }
        }
        #endregion

        void OnApplicationPause(bool pauseStatus)
        {

        }
    }
}
