/*
 * Turns an AdsRequestType into the controller sequences given to the banner, interstitial and
 * rewarded requesters, so all three share the same order of networks. With a two-network sequence,
 * each requester tries the first network and falls back to the second; a one-network sequence has
 * no fallback. RANDOM is resolved through RandomProvider, which draws a network once and stores it
 * in PlayerPrefs, so later reads in this and later sessions return the same one.
 */
using UnityEngine;

namespace AdsSystem
{
    public static class RequestTypeController
    {
        private const string RANDOM_PROVIDER_KEY = "MainAd";

        public static AD_SOURCE RandomProvider
        {
            get
            {
                if (!PlayerPrefs.HasKey(RANDOM_PROVIDER_KEY))
                {
                    // The draw is a float from 0 to 100 split into three bands: below 33.3 gives
                    // ADMOB, below 66.6 gives FB, and the rest gives UNITY. A draw of 50.2, for
                    // example, stores FB.
                    var rand = Random.Range(0f, 100f);

                    if (rand < 33.3)
                    {
                        PlayerPrefs.SetString(RANDOM_PROVIDER_KEY, AD_SOURCE.ADMOB.ToString());
                    }
                    else if (rand < 66.6)
                    {
                        PlayerPrefs.SetString(RANDOM_PROVIDER_KEY, AD_SOURCE.FB.ToString());
                    }
                    else
                    {
                        PlayerPrefs.SetString(RANDOM_PROVIDER_KEY, AD_SOURCE.UNITY.ToString());
                    }
                }

                // The stored text is matched against the enum names. Anything other than the ADMOB
                // or FB name, including a value written elsewhere under this key, is read as
                // UNITY.
                var provider = PlayerPrefs.GetString(RANDOM_PROVIDER_KEY);

                if (provider.Equals(AD_SOURCE.ADMOB.ToString()))
                {
                    return AD_SOURCE.ADMOB;
                }

                if (provider.Equals(AD_SOURCE.FB.ToString()))
                {
                    return AD_SOURCE.FB;
                }

                return AD_SOURCE.UNITY;
            }
        }

        public static void SetRequest(
            AdsRequestType requestType,
            IBannerRequester _bannerRequester,
            IInterstitialRequester _interstitialRequester,
            IRewardRequester _rewardRequester)
        {
            // RandomProvider is read up to three times here, but after the first read the key
            // exists, so every read returns the stored value. ADMOB leads to ADMOB_FACEBOOK, FB to
            // FACEBOOK_ADMOB, and anything else to UNITY_FACEBOOK.
            if (requestType == AdsRequestType.RANDOM)
            {
                if (RandomProvider == AD_SOURCE.ADMOB)
                {
                    requestType = AdsRequestType.ADMOB_FACEBOOK;
                }
                else if (RandomProvider == AD_SOURCE.FB)
                {
                    requestType = AdsRequestType.FACEBOOK_ADMOB;
                }
                else
                {
                    requestType = AdsRequestType.UNITY_FACEBOOK;
                }
                
                Debug.Log("Ad random provider: " + RandomProvider);
            }

            if (requestType == AdsRequestType.ADMOB)
            {
                // Each requester gets its own new array, so a later SetSequences call on one
                // requester does not affect the others.
                _bannerRequester.SetSequences(new IAdController[] {Ads.AdMob});
                _interstitialRequester.SetSequences(new IAdController[] {Ads.AdMob});
                _rewardRequester.SetSequences(new IAdController[] {Ads.AdMob});
                return;
            }

            if (requestType == AdsRequestType.FACEBOOK)
            {
                _bannerRequester.SetSequences(new IAdController[] {Ads.Facebook});
                _interstitialRequester.SetSequences(new IAdController[] {Ads.Facebook});
                _rewardRequester.SetSequences(new IAdController[] {Ads.Facebook});
                return;
            }

            // Ads holds no Unity controller, so a type that includes UNITY gets its other network
            // alone, and UNITY alone sets no sequence: the requesters keep whatever they had, or none.
            if (requestType == AdsRequestType.UNITY)
            {
                return;
            }

            if (requestType == AdsRequestType.ADMOB_FACEBOOK)
            {
                // Order matters: AdMob is asked first, and Facebook only after AdMob reports a
                // failed load.
                _bannerRequester.SetSequences(new IAdController[] {Ads.AdMob, Ads.Facebook});
                _interstitialRequester.SetSequences(new IAdController[] {Ads.AdMob, Ads.Facebook});
                _rewardRequester.SetSequences(new IAdController[] {Ads.AdMob, Ads.Facebook});
                return;
            }

            if (requestType == AdsRequestType.ADMOB_UNITY)
            {
                _bannerRequester.SetSequences(new IAdController[] {Ads.AdMob});
                _interstitialRequester.SetSequences(new IAdController[] {Ads.AdMob});
                _rewardRequester.SetSequences(new IAdController[] {Ads.AdMob});
                return;
            }

            if (requestType == AdsRequestType.FACEBOOK_ADMOB)
            {
                _bannerRequester.SetSequences(new IAdController[] {Ads.Facebook, Ads.AdMob});
                _interstitialRequester.SetSequences(new IAdController[] {Ads.Facebook, Ads.AdMob});
                _rewardRequester.SetSequences(new IAdController[] {Ads.Facebook, Ads.AdMob});
                return;
            }

            // Both Unity pairings reduce to Facebook alone, with no fallback.
            if (requestType == AdsRequestType.FACEBOOK_UNITY || requestType == AdsRequestType.UNITY_FACEBOOK)
            {
                _bannerRequester.SetSequences(new IAdController[] {Ads.Facebook});
                _interstitialRequester.SetSequences(new IAdController[] {Ads.Facebook});
                _rewardRequester.SetSequences(new IAdController[] {Ads.Facebook});
                return;
            }

            // UNITY_ADMOB reduces to AdMob alone. A request type that matches none of these
            // branches leaves the requesters' sequences unchanged.
            if (requestType == AdsRequestType.UNITY_ADMOB)
            {
                _bannerRequester.SetSequences(new IAdController[] {Ads.AdMob});
                _interstitialRequester.SetSequences(new IAdController[] {Ads.AdMob});
                _rewardRequester.SetSequences(new IAdController[] {Ads.AdMob});
                return;
            }
        }
    }
}
