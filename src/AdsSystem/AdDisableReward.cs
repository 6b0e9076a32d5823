/*
 * Implements a rewarded ad that never loads. Request calls back false at once, and Show calls none
 * of its three callbacks, so neither the closed nor the watched path ever runs for a caller.
 */
using UnityEngine;
using System;

namespace AdsSystem
{
    public class AdDisableReward : IAdReward
    {
        public bool IsLoaded
        {
            get
            {
                return false;
            }
        }

        public bool InRequesting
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

        public void Show(Action shownCallback = null, Action closedCallback = null, Action watchedCallback = null)
        {
        }

        public void Request(string id, Action<bool> loadedCallback = null)
        {
            if (loadedCallback != null)
            {
                loadedCallback(false);
            }
        }

        public void Unsubscribe()
        {
        }
    }
}
