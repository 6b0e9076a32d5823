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
    /// Full-screen ad: LoadAd loads at once; Show spends it and, on the next frame, logs the
    /// impression and closes, through the object given to Register. A disposed ad does nothing.
    /// </summary>
    public class InterstitialAd
    {
        public Action InterstitialAdDidLoad;
        public Action<string> InterstitialAdDidFailWithError;
        public Action InterstitialAdWillLogImpression;
        public Action InterstitialAdDidClick;
        public Action interstitialAdDidClose;
        public Action interstitialAdActivityDestroyed;

        GameObject _owner;
        bool _loaded, _disposed;

        public InterstitialAd(string placementId) { }

        public void Register(GameObject gameObject)
        {
            _owner = gameObject;
        }

        public void LoadAd()
        {
            if (_disposed) return;
            _loaded = true;
            InterstitialAdDidLoad?.Invoke();
        }

        public void Show()
        {
            if (Playback.Refused(_disposed, _loaded)) return;
            _loaded = false;
            Playback.NextFrame(_owner, Play());
        }

        IEnumerator Play()
        {
            yield return null;
            if (_disposed) yield break;
            InterstitialAdWillLogImpression?.Invoke();
            interstitialAdDidClose?.Invoke();
        }

        public void Dispose()
        {
            _disposed = true;
        }
    }

    /// <summary>
    /// Rewarded video: as the interstitial, and a shown video logs its impression, succeeds (the
    /// reward) and closes.
    /// </summary>
    public class RewardedVideoAd
    {
        public Action RewardedVideoAdDidLoad;
        public Action<string> RewardedVideoAdDidFailWithError;
        public Action RewardedVideoAdWillLogImpression;
        public Action RewardedVideoAdDidClick;
        public Action RewardedVideoAdDidSucceed;
        public Action RewardedVideoAdDidFail;
        public Action RewardedVideoAdDidClose;
        public Action rewardedVideoAdActivityDestroyed;

        GameObject _owner;
        bool _loaded, _disposed;

        public RewardedVideoAd(string placementId) { }

        public RewardedVideoAd(string placementId, RewardData rewardData) { }

        public void Register(GameObject gameObject)
        {
            _owner = gameObject;
        }

        public void LoadAd()
        {
            if (_disposed) return;
            _loaded = true;
            RewardedVideoAdDidLoad?.Invoke();
        }

        public void Show()
        {
            if (Playback.Refused(_disposed, _loaded)) return;
            _loaded = false;
            Playback.NextFrame(_owner, Play());
        }

        IEnumerator Play()
        {
            yield return null;
            if (_disposed) yield break;
            RewardedVideoAdWillLogImpression?.Invoke();
            RewardedVideoAdDidSucceed?.Invoke();
            RewardedVideoAdDidClose?.Invoke();
        }

        public void Dispose()
        {
            _disposed = true;
        }
    }

    static class Playback
    {
        public static bool Refused(bool disposed, bool loaded)
        {
            if (disposed) Debug.Log("AudienceNetwork: Show on a disposed ad, nothing shown");
            return disposed || !loaded;
        }

        /// <summary>
        /// Runs the shown ad on the registered object, so its events stop if that object goes.
        /// </summary>
        public static void NextFrame(GameObject owner, IEnumerator play)
        {
            owner.GetComponent<MonoBehaviour>().StartCoroutine(play);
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
