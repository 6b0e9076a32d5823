/*
 * Implements the controller for the NONE source. Init fills the Banner, Interstitial and Reward
 * slots with the do-nothing ad types and stores the ids, and the enable and disable methods do
 * nothing. Until Init runs, all three slots are null.
 */
using UnityEngine;

namespace AdsSystem
{
    public class AdDisableController : IAdController
    {
        public AD_SOURCE Source
        {
            get
            {
                return AD_SOURCE.NONE;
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

        public AdIds Ids
        {
            get; set;
        }

        public void Init(AdIds ids)
        {
            Debug.Log("Init disable ad");
            IAdBunner banner = new AdDisableBanner();
            IAdInterstitial interstitial = new AdDisableInterstitial();
            IAdReward reward = new AdDisableReward();
            Banner = banner;
            Interstitial = interstitial;
            Reward = reward;
            // Here Ids is a plain auto-property. Unlike in the Facebook and Unity controllers,
            // assigning it does not copy the ids' disabled flags onto the three ad objects.
            Ids = ids;
        }

        public void DisableBannerAd()
        {

        }

        public void DisableInterstitialAd()
        {

        }

        public void EnableBannerAd()
        {
            
        }

        public void EnableInterstitialAd()
        {
            
        }
    }
}
