/*
 * Picks which ad controller supplies the interstitial, using the ordered array from SetSequences,
 * and exposes the pick as CurrentController and CurrentInterstitial for the parameterless Show.
 * The parameterless Request re-requests on any interstitial already loaded or loading. Otherwise
 * it asks the first controller and falls back to the second on failure. The overloads that take a
 * controller bypass the array and leave the current pick untouched.
 */
using System;

namespace AdsSystem
{
    public class DefauldInterstitialRequester : IInterstitialRequester
    {
        private IAdController[] _adControllers;

        public IAdInterstitial CurrentInterstitial { get; private set; }

        public IAdController CurrentController { get; private set; }

        public void SetSequences(IAdController[] adControllers)
        {
            _adControllers = adControllers;
        }

        public void Show(Action shownCalback = null, Action hidedCalback = null)
        {
            // Does nothing until SetSequences has run and a Request has picked an interstitial.
            if (CurrentInterstitial == null || _adControllers == null) return;
            
            CurrentInterstitial.Show(shownCalback,hidedCalback);
        }

        /// <summary>
        /// Requests with the given id rather than the controller's own interstitial id, and does
        /// not change CurrentController. The parameterless Show therefore reaches this ad only if
        /// Request picked the same controller.
        /// </summary>
        public void Request(string id, IAdController adController , Action<bool> loadedCallback = null)
        {
            if (adController == null) return;
            
            adController.Interstitial.Request(id,loadedCallback );
        }
        
        public void Show(IAdController adController, Action shownCalback = null, Action hidedCalback = null)
        {
            if (adController == null) return;
            
            adController.Interstitial.Show(shownCalback,hidedCalback);
        }

        public void Request(Action<bool> loadedCallback = null)
        {
            if (_adControllers == null) return;

            var requesting = false;

            foreach (var _adController in _adControllers)
            {
                // Each interstitial that is loaded or loading is requested again with the caller's
                // callback. If several match, the last one in the array ends up current.
                if (_adController.Interstitial.IsLoaded || _adController.Interstitial.InRequesting)
                {
                    requesting = true;
                    
                    CurrentController = _adController;

                    CurrentInterstitial = _adController.Interstitial;
                    _adController.Interstitial.Request(_adController.Ids.CurrentInterstitialID, loadedCallback);
                }
            }

            if (!requesting)
            {
                // Only one or two controllers are handled here; any other length requests nothing
                // and never calls loadedCallback.
                if (_adControllers.Length == 1)
                {
                    CurrentController = _adControllers[0];

                    CurrentInterstitial = _adControllers[0].Interstitial;
                    _adControllers[0].Interstitial.Request(
                        _adControllers[0].Ids.CurrentInterstitialID, 
                        loadedCallback);
                }
                else if (_adControllers.Length == 2)
                {
                    CurrentController = _adControllers[0];

                    CurrentInterstitial = _adControllers[0].Interstitial;
                    _adControllers[0].Interstitial.Request(
                        _adControllers[0].Ids.CurrentInterstitialID, 
                        (result) =>
                        {
                            // The second controller is tried only when the first reports false.
                            if (result)
                            {
                                if (loadedCallback != null) loadedCallback(true);
                            }
                            else
                            {
                                CurrentController = _adControllers[1];

                                CurrentInterstitial = _adControllers[1].Interstitial;
                                _adControllers[1].Interstitial.Request(
                                    _adControllers[1].Ids.CurrentInterstitialID,
                                    loadedCallback);
                            }
                        });
                }
            }
        }
    }
}
