/*
 * Contracts for one ad network's controller and for its banner, interstitial and rewarded slots. A
 * controller is set up through Init with an AdIds value and exposes its source and the three
 * slots. Each slot has the same basic shape: IsLoaded, InRequesting and a settable Disabled flag,
 * then a Request that takes an id string and an optional bool-taking callback, a Show with
 * optional callbacks, and Unsubscribe.
 */
using System;

namespace AdsSystem
{
    /// <summary>
    /// One ad network, with a slot per ad type; a disabled slot holds an AdDisable... stand-in.
    /// </summary>
    public interface IAdController
    {
        AD_SOURCE Source { get; }
        IAdBunner Banner { get; }
        IAdInterstitial Interstitial { get; }
        IAdReward Reward { get; }
        AdIds Ids { get; }

        void Init(AdIds ids);
        void DisableBannerAd();
        void DisableInterstitialAd();
    }

    public interface IAdBunner
    {
        bool IsLoaded { get; }
        bool InRequesting { get; }
        bool Disabled { get; set; }

        /// <summary>
        /// Size and position default to SMART_BANNER at BOTTOM, so a caller may pass only the id.
        /// </summary>
        void Request(string id, BannerSize size = BannerSize.SMART_BANNER, BannerPosition position = BannerPosition.BOTTOM, Action<bool> loadedCallback = null);
        void Show(Action shownCalback = null, Action hidedCalback = null);
        /// <summary>
        /// Only the banner slot has Dispose; the interstitial and rewarded slots offer just
        /// Unsubscribe.
        /// </summary>
        void Dispose();
        void Unsubscribe();
    }

    public interface IAdInterstitial
    {
        bool IsLoaded { get; }
        bool InRequesting { get; }
        bool Disabled { get; set; }

        void Request(string id, Action<bool> loadedCallback = null);
        void Show(Action shownCalback = null, Action hidedCalback = null);
        void Unsubscribe();
    }

    public interface IAdReward
    {
        bool IsLoaded { get; }
        bool InRequesting { get; }
        bool Disabled { get; set; }

        void Request(string id, Action<bool> loadedCallback = null);
        /// <summary>
        /// The rewarded Show takes a third callback, watchedCallback, apart from the shown and
        /// closed ones.
        /// </summary>
        void Show(Action shownCallback = null, Action closedCallback = null, Action watchedCallback = null);
        void Unsubscribe();
    }
}
