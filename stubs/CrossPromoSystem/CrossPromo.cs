// Stand-in for the maker's cross-promotion service (CrossPromoSystem): plain replacement with no network; not a rebuild.
using System;
using UnityEngine;

namespace CrossPromoSystem
{
    /// <summary>
    /// After Init a request loads at once and raises its loaded event before returning; before
    /// Init it raises the failed event. Show spends a loaded promo and raises the shown event, Hide
    /// takes a shown one down and raises the close event, both before returning.
    /// </summary>
    public static class CrossPromo
    {
        static bool _inited;

        public static event Action OnInterstitialLoaded;
        public static event Action OnInterstitialFailedLoad;
        public static event Action OnInterstitialShow;
        public static event Action OnInterstitialClose;
        public static event Action OnVideoIncutLoaded;
        public static event Action OnVideoInСutFailedLoad;
        public static event Action OnVideoInСutShow;
        public static event Action OnVideoInСutClose;

        public static bool InterstitialLoaded { get; private set; }
        public static bool InterstitiaIsShown { get; private set; }
        public static bool VideoIncutLoaded { get; private set; }
        public static bool VideoIncutIsShown { get; private set; }

        public static void Init()
        {
            _inited = true;
        }

        public static void RequestInterstitial()
        {
            InterstitialLoaded = _inited;
            (_inited ? OnInterstitialLoaded : OnInterstitialFailedLoad)?.Invoke();
        }

        public static void RequestVideoInCut()
        {
            VideoIncutLoaded = _inited;
            (_inited ? OnVideoIncutLoaded : OnVideoInСutFailedLoad)?.Invoke();
        }

        public static void PrepareInterstitial(Action onPrepared)
        {
            onPrepared?.Invoke();
        }

        public static void PrepareVideoInCut(Action onPrepared)
        {
            onPrepared?.Invoke();
        }

        public static void ShowInterstitial()
        {
            if (!InterstitialLoaded || InterstitiaIsShown) return;
            InterstitialLoaded = false;
            InterstitiaIsShown = true;
            OnInterstitialShow?.Invoke();
        }

        public static void ShowVideoInCut()
        {
            if (!VideoIncutLoaded || VideoIncutIsShown) return;
            VideoIncutLoaded = false;
            VideoIncutIsShown = true;
            OnVideoInСutShow?.Invoke();
        }

        public static void HideInterstitial()
        {
            if (!InterstitiaIsShown) return;
            InterstitiaIsShown = false;
            OnInterstitialClose?.Invoke();
        }

        public static void HideVideoInСut()
        {
            if (!VideoIncutIsShown) return;
            VideoIncutIsShown = false;
            OnVideoInСutClose?.Invoke();
        }

        /// <summary>
        /// Nothing is drawn here, so the place is not kept.
        /// </summary>
        public static void SetVideoInСutPosition(Vector2 position, Vector2 size, Vector2 anchorMin, Vector2 anchorMax)
        {
        }
    }
}
