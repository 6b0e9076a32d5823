// Stand-in for the Audience Network plug-in (AudienceNetwork): plain replacement with no network; not a rebuild.
using System;
using System.Collections;
using UnityEngine;

namespace AudienceNetwork
{
    public enum AdSize
    {
        BANNER_HEIGHT_50
    }

    public enum AdPosition
    {
        CUSTOM, TOP, BOTTOM
    }

    public class RewardData
    {
        public string UserId;
        public string Currency;
    }

    /// <summary>
    /// Banner view: LoadAd loads at once and calls AdViewDidLoad before it returns; the first Show
    /// logs the impression. A disposed view does nothing more.
    /// </summary>
    public class AdView
    {
        public Action AdViewDidLoad;
        public Action<string> AdViewDidFailWithError;
        public Action AdViewWillLogImpression;
        public Action AdViewDidClick;

        bool _loaded, _shown, _disposed;

        public AdView(string placementId, AdSize size) { }

        public void Register(GameObject gameObject)
        {
        }

        public void LoadAd()
        {
            if (_disposed) return;
            _loaded = true;
            AdViewDidLoad?.Invoke();
        }

        public void Show(AdPosition position)
        {
            Show();
        }

        public void Show(double y)
        {
            Show();
        }

        void Show()
        {
            if (_disposed || !_loaded || _shown) return;
            _shown = true;
            AdViewWillLogImpression?.Invoke();
        }

        public void Dispose()
        {
            _disposed = true;
        }
    }

    /// <summary>
    /// Full-screen ad: LoadAd loads at once; Show spends it and, on the next frame, reports what a
    /// shown ad reports, through the object given to Register. A disposed ad does nothing.
    /// </summary>
    public abstract class FullScreenAd
    {
        GameObject _owner;
        bool _loaded, _disposed;

        public void Register(GameObject gameObject)
        {
            _owner = gameObject;
        }

        public void LoadAd()
        {
            if (_disposed) return;
            _loaded = true;
            Loaded();
        }

        public void Show()
        {
            if (_disposed) Debug.Log("AudienceNetwork: Show on a disposed ad, nothing shown");
            if (_disposed || !_loaded) return;
            _loaded = false;
            // Runs on the registered object, so its events stop if that object goes.
            _owner.GetComponent<MonoBehaviour>().StartCoroutine(Play());
        }

        IEnumerator Play()
        {
            yield return null;
            if (!_disposed) Shown();
        }

        public void Dispose()
        {
            _disposed = true;
        }

        protected abstract void Loaded();
        protected abstract void Shown();
    }

    /// <summary>A shown interstitial logs its impression and closes.</summary>
    public class InterstitialAd : FullScreenAd
    {
        public Action InterstitialAdDidLoad;
        public Action<string> InterstitialAdDidFailWithError;
        public Action InterstitialAdWillLogImpression;
        public Action InterstitialAdDidClick;
        public Action interstitialAdDidClose;
        public Action interstitialAdActivityDestroyed;

        public InterstitialAd(string placementId) { }

        protected override void Loaded() => InterstitialAdDidLoad?.Invoke();

        protected override void Shown()
        {
            InterstitialAdWillLogImpression?.Invoke();
            interstitialAdDidClose?.Invoke();
        }
    }

    /// <summary>A shown rewarded video logs its impression, succeeds (the reward) and closes.</summary>
    public class RewardedVideoAd : FullScreenAd
    {
        public Action RewardedVideoAdDidLoad;
        public Action<string> RewardedVideoAdDidFailWithError;
        public Action RewardedVideoAdWillLogImpression;
        public Action RewardedVideoAdDidClick;
        public Action RewardedVideoAdDidSucceed;
        public Action RewardedVideoAdDidFail;
        public Action RewardedVideoAdDidClose;
        public Action rewardedVideoAdActivityDestroyed;

        public RewardedVideoAd(string placementId) { }

        public RewardedVideoAd(string placementId, RewardData rewardData) { }

        protected override void Loaded() => RewardedVideoAdDidLoad?.Invoke();

        protected override void Shown()
        {
            RewardedVideoAdWillLogImpression?.Invoke();
            RewardedVideoAdDidSucceed?.Invoke();
            RewardedVideoAdDidClose?.Invoke();
        }
    }
}

namespace AudienceNetwork.Utility
{
    public static class AdUtility
    {
        public static double height()
        {
            return UnityEngine.Screen.height;
        }
    }
}
