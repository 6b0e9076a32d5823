/*
 * Chooses which ad controller supplies the banner from the ordered array given to SetSequences. It
 * keeps the chosen controller and its banner in shared fields that Show, Hide and UpdateBanner act
 * on. Request first re-requests on any banner already loaded or loading; only if none is does it
 * request from the first controller, trying the second when the first reports failure. Until
 * SetSequences has run, every method returns without doing anything.
 */
using System;

namespace AdsSystem
{
    public class DefauldBannerRequester : IBannerRequester
    {
        private IAdController[] _adControllers;

        /// <summary>
        /// Banner of the controller most recently picked by Request. Show and Hide act on it, and
        /// Hide leaves the reference in place.
        /// </summary>
        public IAdBunner CurrentBanner;

        /// <summary>
        /// Controller picked by Request; UpdateBanner compares its Source with the provider it is
        /// given.
        /// </summary>
        private IAdController _currentController;

        public void SetSequences(IAdController[] adControllers)
        {
            _adControllers = adControllers;
        }

        public void Show(Action shownCalback = null, Action hidedCalback = null)
        {
            if (CurrentBanner == null || _adControllers == null) return;
            CurrentBanner.Show(shownCalback,hidedCalback);
        }

        public void Hide()
        {
            if (CurrentBanner == null || _adControllers == null) return;
            CurrentBanner.Dispose();
        }

        public void UpdateBanner(AD_SOURCE provider)
        {
            if (_adControllers == null || provider == AD_SOURCE.NONE) return;

            // When the provider matches the current one, every banner is disposed and a fresh
            // request is made. The banner is shown when the callback fires, whether the load
            // succeeded or not.
            if (_currentController != null && _currentController.Source == provider)
            {
                foreach (var adController in _adControllers)
                {
                    adController.Banner.Dispose();
                }

                Request(BannerSize.SMART_BANNER, BannerPosition.BOTTOM, result => { Show(); });
            }
            else
            {
                // needRequest ends true when any banner is already loaded or loading, and then no
                // request is made. Only when all banners are idle does it request and show.
                var needRequest = false;

                foreach (var adController in _adControllers)
                {
                    if (adController.Banner.IsLoaded || adController.Banner.InRequesting)
                    {
                        needRequest = true;
                    }
                }

                if (!needRequest)
                {
                    Request(BannerSize.SMART_BANNER, BannerPosition.BOTTOM, result =>
                    {
                        Show();
                    });
                }
            }
        }

        public void Request(
            BannerSize size = BannerSize.SMART_BANNER,
            BannerPosition position = BannerPosition.BOTTOM,
            Action<bool> loadedCallback = null)
        {
            if (_adControllers == null) return;

            var requesting = false;

            foreach (var _adController in _adControllers)
            {
                // Every controller whose banner is loaded or loading is re-requested, not only the
                // first. If AdMob's banner is loaded and Facebook's is loading, both request, and
                // the one later in the array becomes current.
                if (_adController.Banner.IsLoaded || _adController.Banner.InRequesting)
                {
                    requesting = true;
                    
                    _currentController = _adController;

                    CurrentBanner = _adController.Banner;
                    _adController.Banner.Request(_adController.Ids.CurrentBannerID, size, position, loadedCallback);
                }
            }

            if (!requesting)
            {
                // The fallback only covers arrays of one or two controllers. An empty array, or
                // one with three or more, leaves nothing requested and the callback uncalled.
                if (_adControllers.Length == 1)
                {
                    _currentController = _adControllers[0];

                    CurrentBanner = _adControllers[0].Banner;
                    _adControllers[0].Banner.Request(
                        _adControllers[0].Ids.CurrentBannerID,
                        size, 
                        position,
                        loadedCallback);
                }
                else if (_adControllers.Length == 2)
                {
                    _currentController = _adControllers[0];

                    CurrentBanner = _adControllers[0].Banner;
                    _adControllers[0].Banner.Request(
                        _adControllers[0].Ids.CurrentBannerID,
                        size, 
                        position,
                        (result) =>
                        {
                            // The caller hears true from the first controller, or otherwise
                            // whatever the second reports; a failure of the first alone is never
                            // passed on.
                            if (result)
                            {
                                if (loadedCallback != null) loadedCallback(true);
                            }
                            else
                            {
                                _currentController = _adControllers[1];

                                CurrentBanner = _adControllers[1].Banner;
                                _adControllers[1].Banner.Request(
                                    _adControllers[1].Ids.CurrentBannerID,
                                    size, 
                                    position,
                                    loadedCallback);
                            }
                        });
                }
            }
        }
    }
}
