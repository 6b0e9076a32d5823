/*
 * Contracts for requesters that work over an array of IAdController given through SetSequences, so
 * callers request and show each ad type without naming a network. Banner requests take a size and
 * position, defaulting to SMART_BANNER at BOTTOM, and only the banner requester has Hide.
 * Interstitial Show is handed the controller to show from, and the reward requester also exposes
 * the current IAdReward.
 */
using System;

namespace AdsSystem
{
    /// <summary>
    /// The requesters pick, from the sequence of controllers set by RequestTypeController, which
    /// network serves the next ad.
    /// </summary>
    public interface IBannerRequester
    {
        void SetSequences(IAdController[] adControllers);
        void Request(BannerSize size = BannerSize.SMART_BANNER, BannerPosition position = BannerPosition.BOTTOM, Action<bool> loadedCallback = null);
        void Show(Action shownCalback = null, Action hidedCalback = null);
        void Hide();
    }

    public interface IInterstitialRequester
    {
        IAdController CurrentController { get; }

        void SetSequences(IAdController[] adControllers);
        void Request(Action<bool> loadedCallback = null);
        void Show(IAdController adController, Action shownCalback = null, Action hidedCalback = null);
    }

    public interface IRewardRequester
    {
        IAdReward CurrentReward { get; }
        IAdController CurrentController { get; }

        void SetSequences(IAdController[] adControllers);
        void Request(Action<bool> loadedCallback = null);
        void Show(Action shownCallback = null, Action closedCallback = null, Action watchedCallback = null);
    }
}
