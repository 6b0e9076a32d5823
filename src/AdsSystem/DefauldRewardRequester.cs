/*
 * Picks which ad controller supplies the rewarded ad from the ordered array given to SetSequences,
 * and records the pick in CurrentController and CurrentReward for Show. Request re-requests on any
 * rewarded ad already loaded or loading. If none is, it asks the first controller and, when there
 * are two, falls back to the second if the first reports failure.
 */
using System;

namespace AdsSystem
{
    public class DefauldRewardRequester : IRewardRequester
    {
        private IAdController[] _adControllers;

        public IAdReward CurrentReward { get; private set; }

        public IAdController CurrentController { get; private set; }

        public void SetSequences(IAdController[] adControllers)
        {
            _adControllers = adControllers;
        }

        public void Show(Action shownCallback = null, Action closedCallback = null, Action watchedCallback = null)
        {
            if (CurrentReward == null || _adControllers == null) return;
            
            // Does nothing until SetSequences has run and Request has picked a rewarded ad. The
            // three callbacks go to that ad in shown, closed, watched order.
            CurrentReward.Show(shownCallback, closedCallback, watchedCallback);
        }

        public void Request(Action<bool> loadedCallback = null)
        {
            if (_adControllers == null) return;

            var requesting = false;

            foreach (var _adController in _adControllers)
            {
                // Every match is re-requested; with more than one, the last in the array becomes
                // current.
                if (_adController.Reward.IsLoaded || _adController.Reward.InRequesting)
                {
                    requesting = true;

                    CurrentController = _adController;

                    CurrentReward = _adController.Reward;
                    _adController.Reward.Request(_adController.Ids.CurrentRewardID, loadedCallback);
                }
            }

            if (!requesting)
            {
                // Handles arrays of one or two controllers only; other lengths request nothing and
                // leave loadedCallback uncalled.
                if (_adControllers.Length == 1)
                {
                    CurrentController = _adControllers[0];
                    
                    CurrentReward = _adControllers[0].Reward;
                    _adControllers[0].Reward.Request(_adControllers[0].Ids.CurrentRewardID, loadedCallback);
                }
                else if (_adControllers.Length == 2)
                {
                    CurrentController = _adControllers[0];
                    
                    CurrentReward = _adControllers[0].Reward;
                    _adControllers[0].Reward.Request(
                        _adControllers[0].Ids.CurrentRewardID,
                        (result) =>
                        {
                            // On success the caller gets true directly; on failure the second
                            // controller's result goes to the caller instead.
                            if (result)
                            {
                                if (loadedCallback != null) loadedCallback(true);
                            }
                            else
                            {
                                CurrentController = _adControllers[1];

                                CurrentReward = _adControllers[1].Reward;
                                _adControllers[1].Reward.Request(
                                    _adControllers[1].Ids.CurrentRewardID,
                                    loadedCallback);
                            }
                        });
                }
            }
        }
    }
}
