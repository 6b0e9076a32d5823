/*
 * Wraps the Google Mobile Ads rewarded-video singleton. The constructor subscribes handlers to the
 * SDK's events. Request stores a load callback and starts a load unless an ad is already loaded or
 * a load is in flight. Show stores the shown, closed and watched callbacks, then displays the ad.
 * SDK events then drive the state: load and failure clear InRequesting and answer the load
 * callback, and the rewarded event sets a flag that decides whether closing reports watched or
 * closed. Request, Show and Unsubscribe reset the callback fields, so only the latest caller's
 * delegates are kept.
 */
using System;
using UnityEngine;
using GoogleMobileAds.Api;

namespace AdsSystem
{
    [Serializable]
    public class AdMobReward : IAdReward
    {
        /// <summary>
        /// Set by the rewarded event, then read and cleared on close. It picks which of OnWatched
        /// or OnClosed runs.
        /// </summary>
        bool _whatched;
        string _id;
        RewardBasedVideoAd rewardVideo;

        /// <summary>
        /// Guards Show against a second call while an ad is on screen. It is cleared on close and
        /// when a new load request starts.
        /// </summary>
        bool _isShown;        

        /// <summary>
        /// Each callback slot is cleared before it is filled, so it holds at most the delegate
        /// passed by the most recent Request or Show.
        /// </summary>
        Action<bool> OnLoaded;
        Action OnShown;
        Action OnClosed;
        Action OnWatched;

        /// <summary>
        /// The handlers are added to the shared SDK instance. Each constructed AdMobReward adds its
        /// own set, so every instance reacts to every event the singleton raises.
        /// </summary>
        public AdMobReward()
        {
            // Get singleton reward based video ad reference.
            rewardVideo = RewardBasedVideoAd.Instance;

            // RewardBasedVideoAd is a singleton, so handlers should only be registered once.
            this.rewardVideo.OnAdLoaded += this.HandleRewardVideoLoaded;
            this.rewardVideo.OnAdFailedToLoad += this.HandleRewardVideoFailedToLoad;
            this.rewardVideo.OnAdOpening += this.HandleRewardVideoOpened;
            this.rewardVideo.OnAdStarted += this.HandleRewardVideoStarted;
            this.rewardVideo.OnAdRewarded += this.HandleRewardVideoRewarded;
            this.rewardVideo.OnAdClosed += this.HandleRewardVideoClosed;
            this.rewardVideo.OnAdLeavingApplication += this.OnLeaveApplication;
        }

        public bool Disabled
        {
            get; set;
        }

        public bool InRequesting
        {
            get;
            private set;
        }

        public bool IsLoaded
        {
            get
            {
                if(rewardVideo==null)
                {
                    return false;
                }
                // Asks the SDK on each read instead of keeping its own flag, as the Facebook
                // wrappers do.
                return rewardVideo.IsLoaded();
            }
        }

        public void Show(Action shownCallback = null, Action closedCallback = null, Action watchedCallback = null)
        {
            // Nothing happens, and no callback runs, unless an ad is loaded and none is currently
            // shown.
            if (IsLoaded)
            {
                if (!_isShown)
                {
                    _isShown = true;

                    // Clearing before adding drops delegates left from an earlier Show, so only
                    // this call's callbacks fire.
                    OnClosed = null;
                    OnShown = null;
                    OnWatched = null;

                    OnClosed += closedCallback;
                    OnShown += shownCallback;
                    OnWatched += watchedCallback;
                    AdsLogger.LogEvent(AD_SOURCE.ADMOB, AD_TYPE.REWARDED, AD_EVENT.SHOW, _id);
                    rewardVideo.Show();
                    // OnShown fires right after the SDK Show call returns, not on the SDK's
                    // opening event.
                    if (OnShown != null)
                    {
                        OnShown();
                    }
                }
            }
        }

        public void Request(string id, Action<bool> loadedCallback = null)
        {
            // The callback is stored before the Disabled check so the disabled path can answer it
            // too.
            OnLoaded = null;
            OnLoaded += loadedCallback;

            if (Disabled)
            {
                AdsLogger.LogEvent(AD_SOURCE.ADMOB, AD_TYPE.REWARDED, AD_EVENT.DISABLE);
                if (OnLoaded != null)
                {
                    OnLoaded(false);
                }
                return;
            }

            // There are three outcomes. If an ad is already loaded, the callback gets true at
            // once. If a load is in flight, only the callback is replaced, and it receives that
            // load's result. Otherwise a new load starts. For example, with two Requests before
            // the first load ends, only the second callback is kept and gets the single result.
            if (!IsLoaded)
            {
                if(!InRequesting)
                {
                    InRequesting = true;
                    // Resetting the shown flag here lets the next loaded ad be shown even if no
                    // close event cleared it.
                    _isShown = false;
                    _id = id;
                    AdsLogger.LogEvent(AD_SOURCE.ADMOB, AD_TYPE.REWARDED, AD_EVENT.REQUEST, _id);
                    AdRequest request = new AdRequest.Builder().Build();
                    rewardVideo.LoadAd(request, id);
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

        #region HandleRewardBasedVideo Callback event handlers

        void HandleRewardVideoLoaded(object sender, EventArgs args)
        {
            // InRequesting is cleared before the callback runs, so a Request made inside the
            // callback is not held back by the in-flight guard.
            InRequesting = false;

            AdsLogger.LogEvent(AD_SOURCE.ADMOB, AD_TYPE.REWARDED, AD_EVENT.LOADED, _id);
            if (OnLoaded != null)
            {
                OnLoaded(true);
            }
        }

        void HandleRewardVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
        {
            InRequesting = false;

            AdsLogger.LogEvent(AD_SOURCE.ADMOB, AD_TYPE.REWARDED, AD_EVENT.FAILED, args.Message, _id);
            if (OnLoaded != null)
            {
                OnLoaded(false);
            }
        }

        void HandleRewardVideoOpened(object sender, EventArgs args)
        {
            AdsLogger.LogEvent(AD_SOURCE.ADMOB, AD_TYPE.REWARDED, AD_EVENT.IMPRESSION, _id);
        }

        void HandleRewardVideoStarted(object sender, EventArgs args)
        {

        }

        void HandleRewardVideoClosed(object sender, EventArgs args)
        {
            // Exactly one outcome is reported per show: a reward before close logs COMPLETED and
            // runs OnWatched, and no reward logs CLOSED and runs OnClosed.
            if (!_whatched)
            {
                _isShown = false;
                AdsLogger.LogEvent(AD_SOURCE.ADMOB, AD_TYPE.REWARDED, AD_EVENT.CLOSED, _id);
                if (OnClosed != null)
                {
                    OnClosed();
                }
            }
            else
            {
                _isShown = false;
                AdsLogger.LogEvent(AD_SOURCE.ADMOB, AD_TYPE.REWARDED, AD_EVENT.COMPLETED, _id);
                if (OnWatched != null)
                {
                    OnWatched();
                }
            }
            // Cleared so that the next show starts unrewarded.
            _whatched = false;
        }

        void HandleRewardVideoRewarded(object sender, Reward args)
        {
            // Only records the reward; the watched callback waits for the close event.
            _whatched = true;
        }

        private void OnLeaveApplication(object sender, EventArgs args)
        {
            // Leaving the application during an ad is logged as a click.
            AdsLogger.LogEvent(AD_SOURCE.ADMOB, AD_TYPE.REWARDED, AD_EVENT.CLICKED, _id);
        }
        #endregion
    }
}
