/*
 * Startup variant of the default controller's Init. It also initialises CrossPromo before building
 * the cross-promo helpers, and starts a video in-cut load at launch.
 */
namespace GlobalAdsService
{
    public class CrossVideoInCutAndAds : DefauldGlobalAdController
    {
        public override void Init()
        {
            if (_inited) return;

            SydaRo.Galrotor.Init();
            AdsSystem.Ads.Init();

            CrossPromoSystem.CrossPromo.Init();

            _crossPromoRequest = new BaseCrossPromoRequestController();
            _crossPromoShow = new BaseCrossPromoShowController();

            AdsSystem.Ads.RequestBanner(
                AdsSystem.BannerSize.SMART_BANNER,
                AdsSystem.BannerPosition.BOTTOM,
                res => { AdsSystem.Ads.ShowBanner();});

            AdsSystem.Ads.RequestInterstitial();
            AdsSystem.Ads.RequestRewarded();

            // This is called on CrossPromo directly, so no caller callback is stored and no
            // PrepareVideoInCut follows the load.
            CrossPromoSystem.CrossPromo.RequestVideoInCut();

            _inited = true;
        }
    }
}
