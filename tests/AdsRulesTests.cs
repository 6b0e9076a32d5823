/*
 * Checks the ad and scene rules apart from the game: how RequestTypeController orders the networks
 * for each request type and keeps the drawn main network, how a requester moves on to its next
 * network, where the global rewarded-video callbacks land, and how ScenesLoader wraps a load in a
 * loading screen. Run advances engine time so pending ad loads and scene loads can finish.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using AdsSystem;
using GlobalAdsService;
using SceneSystem;
using UnityEngine;
using Xunit;

public class AdsRulesTests : EngineTest
{
    /// <summary>Records the sequence RequestTypeController hands the three requesters.</summary>
    class SequenceRecorder : IBannerRequester, IInterstitialRequester, IRewardRequester
    {
        public List<IAdController[]> Sequences = new List<IAdController[]>();
        public IAdController CurrentController => null;
        public IAdReward CurrentReward => null;
        public void SetSequences(IAdController[] adControllers) => Sequences.Add(adControllers);
        public void Request(BannerSize size, BannerPosition position, Action<bool> loadedCallback) { }
        public void Request(Action<bool> loadedCallback) { }
        public void Show(Action shownCalback, Action hidedCalback) { }
        public void Show(IAdController adController, Action shownCalback, Action hidedCalback) { }
        public void Show(Action shownCallback, Action closedCallback, Action watchedCallback) { }
        public void Hide() { }
    }

    /// <summary>
    /// The one recorder is handed over as banner, interstitial and reward requester alike, so all
    /// three sequences land in one list in the order they were set.
    /// </summary>
    static SequenceRecorder Request(AdsRequestType type)
    {
        var recorder = new SequenceRecorder();
        RequestTypeController.SetRequest(type, recorder, recorder, recorder);
        return recorder;
    }

    [Fact]
    public void RequestTypesOrderTheNetworks()
    {
        Ads.Init();
        var admobFirst = Request(AdsRequestType.ADMOB_FACEBOOK);
        Assert.Equal(3, admobFirst.Sequences.Count);
        Assert.All(admobFirst.Sequences, s => Assert.Equal(new[] { Ads.AdMob, Ads.Facebook }, s));
        Assert.Empty(Request(AdsRequestType.UNITY).Sequences);

        // Reading RandomProvider is expected to store the drawn network under the MainAd pref and
        // return that same value on every later read, so the draw happens only once.
        var drawn = RequestTypeController.RandomProvider;
        Assert.Equal(drawn.ToString(), PlayerPrefs.GetString("MainAd"));
        for (int i = 0; i < 5; i++)
            Assert.Equal(drawn, RequestTypeController.RandomProvider);

        // RANDOM follows the stored MainAd: FB puts Facebook before AdMob, while UNITY leaves
        // Facebook as the only network.
        PlayerPrefs.SetString("MainAd", AD_SOURCE.FB.ToString());
        Assert.Equal(new[] { Ads.Facebook, Ads.AdMob }, Request(AdsRequestType.RANDOM).Sequences[0]);
        PlayerPrefs.SetString("MainAd", AD_SOURCE.UNITY.ToString());
        Assert.Equal(new[] { Ads.Facebook }, Request(AdsRequestType.RANDOM).Sequences[0]);
    }

    [Fact]
    public void RequesterFallsBackToTheSecondNetworkWhenTheFirstFails()
    {
        Ads.Init();
        var disabled = new AdDisableController();
        disabled.Init(AdsConfig.AdMob);
        var requester = new DefauldInterstitialRequester();
        requester.SetSequences(new IAdController[] { disabled, Ads.Facebook });
        // Stays null until the callback runs, so a request that never answers fails the check
        // instead of passing as false.
        bool? loaded = null;
        requester.Request(result => loaded = result);
        Run(0.5f);
        Assert.True(loaded);
        Assert.Same(Ads.Facebook, requester.CurrentController);
        Assert.True(Ads.Facebook.Interstitial.IsLoaded);

        var banner = new DefauldBannerRequester();
        banner.SetSequences(new IAdController[] { Ads.Facebook });
        banner.UpdateBanner(AD_SOURCE.FB);
        Assert.True(Ads.Facebook.Banner.IsLoaded);
    }

    [Fact]
    public void GlobalRewardedCallbacksReachTheirPlaces()
    {
        PlayerPrefs.SetString("MainAd", AD_SOURCE.ADMOB.ToString());
        GlobalAds.Init(new DefauldGlobalAdController());
        Run(0.5f);
        Assert.True(GlobalAds.IsRewardAdLoaded);
        var calls = new List<string>();
        GlobalAds.ShowRewardAd(() => calls.Add("shown"), () => calls.Add("rewarded"), () => calls.Add("closed"));
        Run(0.5f);
        // Closed is not expected within the half second after the reward, and the used ad is not
        // replaced by itself, so IsRewardAdLoaded turns false.
        Assert.Equal(new[] { "shown", "rewarded" }, calls);
        Assert.False(GlobalAds.IsRewardAdLoaded);
    }

    [Fact]
    public void RewardedVideoServesAgainWhenItsCallbackAsksForTheNext()
    {
        PlayerPrefs.SetString("MainAd", AD_SOURCE.FB.ToString());
        GlobalAds.Init(new DefauldGlobalAdController());
        Run(0.5f);
        int rewards = 0;
        for (int i = 0; i < 2; i++)
        {
            Assert.True(GlobalAds.IsRewardAdLoaded);
            // The reward callback asks for the next ad; the IsRewardAdLoaded check at the top of
            // the second pass shows that request loaded within the half second.
            GlobalAds.ShowRewardAd(null, () => { rewards++; GlobalAds.RequestRewardAd(); });
            Run(0.5f);
        }
        Assert.Equal(2, rewards);

        // The SDK reports an error while the ad shows: the show ends as closed.
        bool closed = false;
        GlobalAds.ShowRewardAd(null, null, () => closed = true);
        // Reflection reaches the private rewardedVideoAd field so its failure callback can be
        // raised mid-show; the ad showing is the one requested by the last reward callback.
        var ad = (AudienceNetwork.RewardedVideoAd)typeof(FacebookRewarded)
            .GetField("rewardedVideoAd", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(FacebookRewarded.Instance);
        ad.RewardedVideoAdDidFailWithError("show failed");
        Assert.True(closed);
    }

    /// <summary>A loading screen that notes each call and answers at once.</summary>
    class LoadingScreenRecorder : ILoadingScreen
    {
        public List<string> Calls;
        public ScenesName Scene => ScenesName.Loading;
        public void Show(Action callback) { Calls.Add("show " + Loaded()); callback?.Invoke(); }
        public void Hide(Action callback) { Calls.Add("hide " + Loaded()); callback?.Invoke(); }
        public void AddProgress(AsyncOperation progress) => Calls.Add("progress " + (progress != null));
        public static string Loaded() => string.Join("+", EngineHost.LoadedScenes);
    }

    [Fact]
    public void ScenesLoaderShowsTheLoadingSceneAroundTheLoad()
    {
        EngineHost.RegisterScene(1, "Game", () => new GameObject("Level"));
        EngineHost.RegisterScene(2, "Loading", () => new GameObject("Spinner"));
        var calls = new List<string>();
        new ScenesLoader().LoadScene(ScenesName.Game, new LoadingScreenRecorder { Calls = calls },
            () => calls.Add("loaded " + LoadingScreenRecorder.Loaded()));
        // One second covers both loads, since each AsyncOperation reaches 0.9 at one end of frame
        // and completes at the next.
        Run(1f);
        // Expected order: only Loading is up when shown, a real load operation is handed in, Game
        // joins Loading before the callback and the hide, and Loading is gone afterwards.
        Assert.Equal(new[] { "show Loading", "progress True", "loaded Loading+Game", "hide Loading+Game" }, calls);
        Assert.Equal(new[] { "Game" }, EngineHost.LoadedScenes);
    }
}
