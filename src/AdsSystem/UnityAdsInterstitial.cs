/*
 * An interstitial singleton component that never loads. Request replaces the stored callback and
 * calls it with false synchronously, IsLoaded always reads false, and Show does nothing.
 * InRequesting and InShowing are never set, so they read false.
 */
using System;
using UnityEngine;

namespace AdsSystem
{
    public class UnityAdsInterstitial : CrossSceneSingelton<UnityAdsInterstitial>, IAdInterstitial
    {
        string _id;

        Action<bool> OnLoaded;
        Action OnOpened;
        Action OnClosed;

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

            // A null callback is skipped. Otherwise the callback runs before Request returns.
            if(OnLoaded!=null)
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

        /// <summary>
        /// Only OnLoaded can hold a delegate, since Show stores none.
        /// </summary>
        public void Unsubscribe()
        {
            OnLoaded = null;
            OnClosed = null;
            OnOpened = null;
        }
    }
}
