/*
 * Implements an interstitial that never loads. IsLoaded and InRequesting always read false, and
 * Show, Unsubscribe and Destroy do nothing. Request answers any callback with false synchronously,
 * before it returns.
 */
using System;
using UnityEngine;

namespace AdsSystem
{
    public class AdDisableInterstitial : IAdInterstitial
    {
        public bool IsLoaded
        {
            get
            {
                return false;
            }
        }
        public bool Disabled
        {
            get; set;
        }

        public void Show(Action shownCalback = null, Action hidedCalback = null)
        {

        }

        public bool InRequesting
        {
            get
            {
                return false;
            }
        }

        public void Request(string id = "", Action<bool> loadedCallback = null)
        {
            // A null callback is skipped, so nothing happens.
            if(loadedCallback!=null)
            {
                loadedCallback(false);
            }
        }

        public void Unsubscribe()
        {
            
        }

        public void Destroy()
        {
            
        }
    }
}
