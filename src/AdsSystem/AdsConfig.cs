/*
 * Holds one static AdIds set per ad source. The fields are mutable statics, so any assignment
 * changes what later readers see.
 */
namespace AdsSystem
{
    public static class AdsConfig
    {
        public static AdIds Facebook = new AdIds(new Id("", ""), new Id("", ""), new Id("", ""), new Id("", ""), false, false, false, false);
        public static AdIds AdMob = new AdIds(new Id("", ""), new Id("", ""), new Id("", ""), new Id("", ""), false, false, false, false);
        public static AdIds Unity = new AdIds(new Id("", ""), new Id("rewardedVideo"), new Id("banner"), new Id("video"), false, false, false, true);
    }
}
