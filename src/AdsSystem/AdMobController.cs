/*
 * Serves the AdMob network behind IAdController. Init fills the banner, interstitial and reward
 * slots, then applies the ids. If Disabled is true when Init runs, all three slots get disabled
 * objects; otherwise only the reward slot gets a working AdMobReward. The two Disable methods
 * unsubscribe a slot and replace it with a disabled object.
 */
using UnityEngine;

namespace AdsSystem
{
    /// <summary>
    /// AdMob serves only the rewarded video; its banner and interstitial slots hold the disabled
    /// stand-ins.
    /// </summary>
    public class AdMobController : IAdController
    {
        /// <summary>
        /// Backing field for Ids.
        /// </summary>
        AdIds _ids;

        public AD_SOURCE Source
        {
            get
            {
                return AD_SOURCE.ADMOB;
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

        public bool Disabled
        {
            get; set;
        }

        /// <summary>
        /// As in FacebookController, the setter writes through to the three slots, so Init fills
        /// them first.
        /// </summary>
        public AdIds Ids
        {
            get
            {
                return _ids;
            }
            set
            {
                _ids = value;
                Banner.Disabled = _ids.BannerDisabled;
                Reward.Disabled = _ids.RewardDisabled;
                Interstitial.Disabled = _ids.InterstitialDisabled;
            }
        }

        public void Init(AdIds ids)
        {
            // Disabled must be set before Init, because it is read only here.
            if (Disabled)
            {
                Banner = new AdDisableBanner();
                Interstitial = new AdDisableInterstitial();
                Reward = new AdDisableReward();
            }
            else
            {
                Debug.Log("Init AdMob Ads");
                Banner = new AdDisableBanner();
                Interstitial = new AdDisableInterstitial();
                Reward = new AdMobReward();
            }
            // Ids is assigned last, so the per-slot Disabled flags in the ids land on the objects
            // just created.
            Ids = ids;
        }

        public void DisableBannerAd()
        {
            Banner.Unsubscribe();
            // The banner is also disposed before it is replaced; the interstitial below is only
            // unsubscribed.
            Banner.Dispose();
            Banner = new AdDisableBanner();
        }

        public void DisableInterstitialAd()
        {
            Interstitial.Unsubscribe();
            Interstitial = new AdDisableInterstitial();
        }
    }
}
