/*
 * Chooses the Audience Network singletons for banner, interstitial and reward. If Disabled is set
 * before Init, it uses the do-nothing types instead. It then applies the ids' per-type disabled
 * flags to whichever objects it chose. Disabling a banner or interstitial detaches its callbacks
 * and puts a do-nothing object in its slot.
 */
using UnityEngine;

namespace AdsSystem
{
    public class FacebookController : IAdController
    {
        AdIds _ids;

        public AD_SOURCE Source
        {
            get
            {
                return AD_SOURCE.FB;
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
            get
            {
                return _ids;
            }
            // The setter writes onto the current ad objects, so it must run only after Init has
            // filled all three slots.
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
            if (Disabled)
            {
                Banner = new AdDisableBanner();
                Interstitial = new AdDisableInterstitial();
                Reward = new AdDisableReward();
            }
            else
            {
                Debug.Log("Init Facebook Ads");
                Banner = FacebookBanner.Instance;
                Interstitial = FacebookInterstitial.Instance;
                Reward = FacebookRewarded.Instance;
            }
            // Assigned last because the Ids setter writes to the slots filled just above.
            Ids = ids;
        }

        public void DisableBannerAd()
        {
            // The banner is unsubscribed first so that hiding it in Dispose does not run a
            // caller's hidden callback. The new object starts with Disabled false, whatever the
            // ids said.
            Banner.Unsubscribe();
            Banner.Dispose();
            Banner = new AdDisableBanner();
        }

        public void DisableInterstitialAd()
        {
            // Only the callbacks are detached; the old interstitial object keeps any ad it had
            // loaded.
            Interstitial.Unsubscribe();
            Interstitial = new AdDisableInterstitial();
        }
    }
}
