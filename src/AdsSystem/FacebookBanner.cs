/*
 * Manages an Audience Network banner on a singleton component. Request stores a load callback.
 * Unless a banner is loaded or loading, it disposes any old view, creates a new one, wires the
 * load, failure, impression and click handlers, and starts the load. Those handlers set IsLoaded
 * and answer the callback. Show places a loaded banner once, using the position saved by the last
 * non-disabled Request. Dispose removes a shown banner and reports it hidden through the callback
 * stored by Show.
 */
using UnityEngine;
using System;
using AudienceNetwork;
using AudienceNetwork.Utility;

namespace AdsSystem
{
    public class FacebookBanner : CrossSceneSingelton<FacebookBanner>, IAdBunner
    {
        /// <summary>
        /// The current banner view. It is replaced on each fresh load and set to null only when
        /// Dispose hides a shown banner.
        /// </summary>
        AdView adView;
        string _id;

        Action<bool> OnLoaded;
        Action OnShown;
        Action OnHided;
        BannerSize _bannerSize;
        BannerPosition _bannerPosition;

        public bool Disabled
        {
            get; set;
        }
        public bool IsLoaded
        {
            get; private set;
        }
        public bool IsShown
        {
            get; private set;
        }
        public bool InRequesting
        {
            get; private set;
        }

        public void Request(string id, BannerSize size = BannerSize.SMART_BANNER, BannerPosition position = BannerPosition.BOTTOM, Action<bool> loadedCallback = null)
        {
            OnLoaded = null;
            // Stored before the Disabled check so a disabled banner can still answer false.
            OnLoaded += loadedCallback;

            if (Disabled)
            {
                AdsLogger.LogEvent(AD_SOURCE.FB, AD_TYPE.BANNER, AD_EVENT.DISABLE);
                if (OnLoaded != null)
                {
                    OnLoaded(false);
                }
                return;
            }

            // The position saved here is the one a later Show uses. A disabled Request returns
            // before this line and keeps the old position.
            _bannerPosition = position;
            _bannerSize = size;

            // If a banner is already loaded, the callback gets true without reloading. If a load
            // is in flight, only the callback is replaced, and it receives that load's result.
            if (!IsLoaded)
            {
                if (!InRequesting)
                {
                    InRequesting = true;
                    IsShown = false;
                    _id = id;
                    AdsLogger.LogEvent(AD_SOURCE.FB, AD_TYPE.BANNER, AD_EVENT.REQUEST, _id);
                    // A view left from an earlier failed load, or one never shown, is disposed
                    // before the field is replaced.
                    if (adView != null)
                    {
                        adView.Dispose();
                    }
                    // The 50 subtracted from the screen height in ShowBannerAtPosition matches
                    // this view's fixed 50-unit height.
                    adView = new AdView(id, AdSize.BANNER_HEIGHT_50);
                    adView.Register(this.gameObject);
                    adView.AdViewDidLoad = () =>
                    {
                        // The handlers read the fields when they fire, so they report with
                        // whatever _id and OnLoaded hold at that moment, not at request time.
                        InRequesting = false;
                        IsLoaded = true;
                        AdsLogger.LogEvent(AD_SOURCE.FB, AD_TYPE.BANNER, AD_EVENT.LOADED, _id);
                        if (OnLoaded != null)
                        {
                            OnLoaded(true);
                        }
                    };
                    adView.AdViewDidFailWithError = (string error) =>
                    {
                        InRequesting = false;
                        IsLoaded = false;
                        AdsLogger.LogEvent(AD_SOURCE.FB, AD_TYPE.BANNER, AD_EVENT.FAILED, error, _id);
                        if (OnLoaded != null)
                        {
                            OnLoaded(false);
                        }
                    };
                    adView.AdViewWillLogImpression = () =>
                    {
                        AdsLogger.LogEvent(AD_SOURCE.FB, AD_TYPE.BANNER, AD_EVENT.IMPRESSION, _id);
                    };
                    adView.AdViewDidClick = () =>
                    {
                        AdsLogger.LogEvent(AD_SOURCE.FB, AD_TYPE.BANNER, AD_EVENT.CLICKED, _id);
                    };
                    adView.LoadAd();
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

        public void Show(Action shownCalback = null, Action hidedCalback = null)
        {
            // Does nothing unless the banner is loaded and not yet shown. A second call while
            // shown leaves the stored callbacks as they were.
            if (IsLoaded)
            {
                if (!IsShown)
                {
                    AdsLogger.LogEvent(AD_SOURCE.FB, AD_TYPE.BANNER, AD_EVENT.SHOW, _id);

                    IsShown = true;
                    OnShown = null;
                    OnHided = null;

                    OnShown += shownCalback;
                    OnHided += hidedCalback;
                    // The saved BannerPosition is collapsed to one of three placements before the
                    // view is shown.
                    ShowBannerAtPosition(GetBannerPosition(_bannerPosition));
                    if (OnShown != null)
                    {
                        OnShown();
                    }
                }

            }
        }

        public void Dispose()
        {
            // Acts only on a shown banner. A loaded but unshown view is kept with IsLoaded still
            // true, so a later Show can still display it. After a shown banner is hidden, IsLoaded
            // is false, so the next Request loads a new view.
            if (adView != null)
            {
                if (IsShown)
                {
                    AdsLogger.LogEvent(AD_SOURCE.FB, AD_TYPE.BANNER, AD_EVENT.CLOSED);

                    IsShown = false;
                    IsLoaded = false;

                    adView.Dispose();
                    adView = null;
                    if (OnHided != null)
                    {
                        OnHided();
                    }
                }
            }
        }

        public void Unsubscribe()
        {
            OnLoaded = null;
            OnHided = null;
            OnShown = null;
        }
        #region Callbacks

        /// <summary>
        /// TOP uses the SDK's top placement, while BOTTOM and CUSTOM place the view at a y offset
        /// from AdUtility.height(). For example, with a height of 800, BOTTOM gives 800 when
        /// SydaRo.Utils.IsVirtualBtn() is true and 750 otherwise, and CUSTOM always gives 750.
        /// </summary>
        void ShowBannerAtPosition(AdPosition adPosition)
        {
            switch (adPosition)
            {
                case AdPosition.TOP:
                    adView.Show(AdPosition.TOP);
                    break;
                case AdPosition.BOTTOM:
                    if (SydaRo.Utils.IsVirtualBtn())
                    {
                        adView.Show(AdUtility.height());
                    }
                    else
                    {
                        adView.Show(AdUtility.height() - 50);
                    }
                    break;
                case AdPosition.CUSTOM:
                    adView.Show(AdUtility.height() - 50);
                    break;
            }
        }

        AdPosition GetBannerPosition(BannerPosition position)
        {
            // Left and right variants fall to the same vertical placement, so the horizontal part
            // is lost. Any BannerPosition not listed here becomes CUSTOM.
            if (position == BannerPosition.TOP
                || position == BannerPosition.TOP_LEFT
                || position == BannerPosition.TOP_RIGHT)
            {
                return AdPosition.TOP;
            }

            if (position == BannerPosition.BOTTOM
                || position == BannerPosition.BOTTOM_LEFT
                || position == BannerPosition.BOTTOM_RIGHT)
            {
                return AdPosition.BOTTOM;
            }

            return AdPosition.CUSTOM;
        }

        /// <summary>
        /// Unity calls this when the component's object is destroyed. It disposes the view but
        /// leaves the state flags as they were.
        /// </summary>
        void OnDestroy()
        {
            // Dispose of banner ad when the scene is destroyed
            if (adView != null)
            {
                adView.Dispose();
            }
        }

        void OnApplicationPause(bool pauseStatus)
        {

        }
        #endregion
    }
}
