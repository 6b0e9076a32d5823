/*
 * Gives a test scene for the GlobalAds facade. Awake registers a DefauldGlobalAdController and
 * wires six buttons so each requests or shows a rewarded, banner or interstitial ad. Update tints
 * the show buttons each frame to tell whether an ad is ready.
 */
using AdsSystem;
using GlobalAdsService;
using UnityEngine;
using UnityEngine.UI;

public class Test : MonoBehaviour
{
    public Button _loadReward;
    public Button _showReward;

    public Button _loadBanner;
    public Button _showBanner;

    public Button _loadInterstitial;
    public Button _showInterstitial;


    private void Awake()
    {
        // GlobalAds gets its controller before any listener is added, so no click and no Update
        // query reaches GlobalAds before Init.
        GlobalAds.Init(new DefauldGlobalAdController());
        _loadReward.onClick.AddListener(LoadReward);
        _showReward.onClick.AddListener(ShowRewarded);
        
        _loadBanner.onClick.AddListener(LoadBanner);
        _showBanner.onClick.AddListener(ShowBanner);
        
        _loadInterstitial.onClick.AddListener(LoadInterstitial);
        _showInterstitial.onClick.AddListener(ShowInterstitial);
    }

    void Update()
    {
        // A loaded ad turns the show button grey (0.5, 0.5, 0.5) and an unloaded one leaves it
        // white. The check runs every frame, so the tint follows the load state with at most one
        // frame of lag.
        if (GlobalAds.IsRewardAdLoaded)
        {
            _showReward.image.color = new Color(0.5f, 0.5f, 0.5f, 1f);
        }
        else
        {
            _showReward.image.color = new Color(1f, 1f, 1f, 1f);
        }
        
        if (GlobalAds.IsInterstitialAdLoaded)
        {
            _showInterstitial.image.color = new Color(0.5f, 0.5f, 0.5f, 1f);
        }
        else
        {
            _showInterstitial.image.color = new Color(1f, 1f, 1f, 1f);
        }

    }

    public void LoadReward()
    {
        // No callbacks are passed here, so readiness shows only through the colour change in
        // Update.
        GlobalAds.RequestRewardAd();
    }
    public void ShowRewarded()
    {
        GlobalAds.ShowRewardAd();
    }

    public void LoadBanner()
    {
        // The banner is requested as a smart banner at the bottom. Showing it is a separate button
        // press.
        GlobalAds.RequestBannerAd(BannerSize.SMART_BANNER, BannerPosition.BOTTOM);
    }
    public void ShowBanner()
    {
        GlobalAds.ShowBannerAd();
    }
    
    public void LoadInterstitial()
    {
        GlobalAds.RequestInterstitialAd();
    }
    
    public void ShowInterstitial()
    {
        GlobalAds.ShowInterstitialAd();
    }
}
