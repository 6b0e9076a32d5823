/*
 * Reports the UNITY source, but Init always fills its three slots with the do-nothing ad types and
 * then applies the ids' disabled flags to them. The disable methods detach callbacks and put fresh
 * do-nothing objects in the slots.
 */
using UnityEngine;
namespace AdsSystem
{
    public class UnityAdsController : IAdController
    {
        AdIds _ids;

        public AD_SOURCE Source
        {
            get
            {
                return AD_SOURCE.UNITY;
            }
        }

        public IAdBunner Banner
        {
            get; private set;
        }

        public IAdInterstitial Interstitial
        {
            get; private set;
        }

        public IAdReward Reward
        {
            get; private set;
        }

        public AdIds Ids
        {
            get
            {
                return _ids;
            }
            // The setter writes onto the current ad objects, so it must run after Init has filled
            // them. Init assigns it last for that reason.
            set
            {
                _ids = value;
                Banner.Disabled = _ids.BannerDisabled;
                Reward.Disabled = _ids.RewardDisabled;
                Interstitial.Disabled = _ids.InterstitialDisabled;
            }
        }

        public bool Disabled
        {
            get; set;
        }

        public void Init(AdIds ids)
        {
            // Logged on every Init, since no Unity Ads objects are ever created here.
            Debug.Log("Disabled Unity Ads");
            Banner = new AdDisableBanner();
            Interstitial = new AdDisableInterstitial();
            Reward = new AdDisableReward();
            Ids = ids;
        }

        public void DisableBannerAd()
        {
            Banner.Unsubscribe();
            Banner.Dispose();
            // The new object starts with Disabled false, whatever the ids said.
            Banner = new AdDisableBanner();
        }

        public void DisableInterstitialAd()
        {
            Interstitial.Unsubscribe();
            Interstitial = new AdDisableInterstitial();
        }
    }
}
