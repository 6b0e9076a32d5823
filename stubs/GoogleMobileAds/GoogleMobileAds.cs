// Stand-in for the Google Mobile Ads plug-in (GoogleMobileAds.Api): plain replacement with no network; not a rebuild.
using System;
using System.Collections;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class Reward : EventArgs
    {
    }

    /// <summary>
    /// The one rewarded video. LoadAd loads at once and raises OnAdLoaded before it returns. Show
    /// spends the loaded ad and plays it on the next frame: opening, started, rewarded, closed.
    /// </summary>
    public class RewardBasedVideoAd
    {
        static RewardBasedVideoAd _instance;
        bool _loaded;

        public static RewardBasedVideoAd Instance
        {
            get { return _instance ?? (_instance = new RewardBasedVideoAd()); }
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public bool IsLoaded()
        {
            return _loaded;
        }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            _loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public void Show()
        {
            if (!_loaded) return;
            _loaded = false;
            VideoPlayer.Play(Play());
        }

        IEnumerator Play()
        {
            yield return null;
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            OnAdStarted?.Invoke(this, EventArgs.Empty);
            OnAdRewarded?.Invoke(this, new Reward());
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Runs shown videos on a hidden object kept across scene loads, made when first needed.
    /// </summary>
    class VideoPlayer : MonoBehaviour
    {
        static VideoPlayer _player;

        public static void Play(IEnumerator video)
        {
            if (_player == null)
            {
                var holder = new GameObject("GoogleMobileAds");
                DontDestroyOnLoad(holder);
                _player = holder.AddComponent<VideoPlayer>();
            }
            _player.StartCoroutine(video);
        }
    }
}
