/*
 * A rewarded-ad singleton component that never loads. Request calls any callback with false at
 * once, IsLoaded always reads false, and Show runs none of its three callbacks, so neither the
 * closed nor the watched path ever runs. InRequesting and InShowing stay false.
 */
using System;

namespace AdsSystem
{
    public class UnityAdsRewarded : CrossSceneSingelton<UnityAdsRewarded>, IAdReward
    {
        string _id;

        Action<bool> OnLoaded;
        Action OnShown;
        Action OnClosed;
        Action OnWatched;

        public bool Disabled
        {
            get; set;
        }

        public bool InRequesting
        {
            get; private set;
        }

        public bool InShowing
        {
            get; private set;
        }

        public void Request(string id, Action<bool> loadedCallback = null)
        {
            OnLoaded = null;
            OnLoaded += loadedCallback;

            // The callback runs synchronously, before Request returns.
            if (OnLoaded != null)
            {
                OnLoaded(false);
            }
        }

        public bool IsLoaded
        {
            get
            {
                return false;
            }
        }

        public void Show(Action shownCallback = null, Action closedCallback = null, Action watchedCallback = null)
        {

        }

        /// <summary>
        /// Only OnLoaded can hold a delegate here, because Show never stores its callbacks.
        /// </summary>
        public void Unsubscribe()
        {
            OnLoaded = null;
            OnClosed = null;
            OnShown = null;
            OnWatched = null;
        }
    }
}
