/*
 * A banner singleton component that never loads. Request replaces the stored callback and calls it
 * with false at once, IsLoaded always reads false, and Show and Dispose do nothing. Nothing here
 * sets InRequesting or InShowing, so they stay false.
 */
using UnityEngine;
using System;

namespace AdsSystem
{
    public class UnityAdsBanner : CrossSceneSingelton<UnityAdsBanner>, IAdBunner
    {
        string _id;
        Action<bool> OnLoaded;
        Action OnShown;
        Action OnHided;
        BannerPosition _bannerPosition;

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

        public void Request(string id, BannerSize size = BannerSize.SMART_BANNER, BannerPosition position = BannerPosition.BOTTOM, Action<bool> loadedCallback = null)
        {
            OnLoaded = null;
            OnLoaded += loadedCallback;
            // The callback runs before Request returns, so code after the Request call runs after
            // it.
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

        public void Show(Action shownCalback = null, Action hidedCalback = null)
        {

        }

        public void Dispose()
        {

        }

        /// <summary>
        /// Clears the stored callbacks. Only OnLoaded can hold one, because Show stores nothing.
        /// </summary>
        public void Unsubscribe()
        {
            OnLoaded = null;
            OnHided = null;
            OnShown = null;
        }
    }
}
