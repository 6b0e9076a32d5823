/*
 * Serializable set of ad settings: disabled flags for the reward, banner and interstitial formats,
 * a test-mode flag, and one Id for the app and one per format. The parameterless constructor
 * leaves every field at its default, and the other constructor assigns all eight fields from its
 * arguments.
 */
using System;
using UnityEngine;

namespace AdsSystem
{
    [Serializable]
    public class AdIds
    {
        public bool RewardDisabled;
        public bool BannerDisabled;
        public bool InterstitialDisabled;
        public bool TestMode;

        public Id AppPlatformID;
        public Id RewardPlatformID;
        public Id BannerPlatformID;
        public Id InterstitialPlatformID;

        public AdIds() {}

        public AdIds(Id appPlatformIdId,
            Id rewardPlatformId,
            Id bannerPlatformId,
            Id interstitialPlatformId,
            bool rewardDisabled,
            bool bannerDisabled,
            bool interstitialDisabled,
            bool testMode
        )
        {
            TestMode = testMode;

            AppPlatformID = appPlatformIdId;
            RewardPlatformID = rewardPlatformId;
            BannerPlatformID = bannerPlatformId;
            InterstitialPlatformID = interstitialPlatformId;

            RewardDisabled = rewardDisabled;
            BannerDisabled = bannerDisabled;
            InterstitialDisabled = interstitialDisabled;
        }

        /// <summary>
        /// Each of these four properties reads CurrentPlatformId from its matching Id field at call
        /// time. Nothing is cached, so a reassigned field takes effect on the next read.
        /// </summary>
        public string CurrentAppID => AppPlatformID.CurrentPlatformId;
        public string CurrentRewardID => RewardPlatformID.CurrentPlatformId;
        public string CurrentBannerID => BannerPlatformID.CurrentPlatformId;
        public string CurrentInterstitialID => InterstitialPlatformID.CurrentPlatformId;
    }
}
