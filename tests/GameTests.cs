/*
 * Plays the real game scripts through the host's text commands, as a user would from the start.
 * Start writes the prefs the game reads, seeds Random so the level layout repeats, registers the
 * game's scenes and launches HostCommands; Do then feeds commands such as click, type, aim, tap
 * and wait. The lookup helpers find the live GameController, hero and UI objects again on each
 * use, because restarts and menu returns rebuild the scene. Every log message is collected for
 * assertions, and Dispose unhooks the collector and restores the static AdsConfig ids that ads:
 * false overwrites.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using AdsSystem;
using GlobalAdsService;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The game as the start plays it: the host's scenes and commands, on the game's own code.
/// </summary>
public class GameTests : EngineTest, IDisposable
{
    readonly List<string> logs = new List<string>();
    readonly Application.LogCallback onLog;
    HostCommands host;

    public GameTests()
    {
        onLog = (condition, trace, type) => logs.Add(condition);
        Application.logMessageReceived += onLog;
    }

    /// <summary>
    /// Field initialisers run before each test's body, so these hold the ids as they were before
    /// any Start changes them.
    /// </summary>
    readonly AdIds adMobIds = AdsConfig.AdMob, facebookIds = AdsConfig.Facebook;

    public void Dispose()
    {
        Application.logMessageReceived -= onLog;
        // AdsConfig is static and outlives the test object, so without this a test run with ads
        // off would leave the next test with no ads either.
        AdsConfig.AdMob = adMobIds;
        AdsConfig.Facebook = facebookIds;
    }

    /// <summary>Starts at a level; network picks the ads' first network, and ads: false switches every network's ads off.</summary>
    void Start(int level, int crystals = 0, string network = "ADMOB", int seed = 7, bool ads = true)
    {
        // Written before Launch so the game finds them when its scenes start; with level 1 and 42
        // crystals the menu shows "Level 2" and "42".
        PlayerPrefs.SetInt("levelNumber", level);
        PlayerPrefs.SetInt("CrystalAmount", crystals);
        PlayerPrefs.SetString("MainAd", network);
        if (!ads)
            AdsConfig.AdMob = AdsConfig.Facebook = new AdIds(new Id("", ""), new Id("", ""), new Id("", ""), new Id("", ""), true, true, true, false);
        // The seed fixes the random level layout; the layouts the aim-and-tap tests rely on come
        // from chosen seeds.
        UnityEngine.Random.InitState(seed);
        Launch();
    }

    void Launch()
    {
        GameScenes.Register();
        host = new HostCommands(TextWriter.Null);
        host.Start();
        Do("wait 2");
    }

    void Do(params string[] commands)
    {
        foreach (var command in commands)
            host.Run(command);
    }

    /// <summary>
    /// Looked up on every use rather than kept, since a restart or a return to the menu destroys
    /// the old objects and builds new ones.
    /// </summary>
    static GameController Game => UnityEngine.Object.FindObjectOfType<GameController>();
    static Transform Hero => UnityEngine.Object.FindObjectOfType<CharacterController>().transform;
    /// <summary>
    /// Last by name, so after a reload the newest object of that name wins; it throws when there is
    /// none.
    /// </summary>
    static T Find<T>(string name) => EngineHost.Objects.Last(o => o.name == name).GetComponent<T>();
    static bool Shown(string screen) => HostCommands.Shown(screen);

    void Jump()
    {
        // Aim has to report success before the tap, so a failed aim fails the test here instead of
        // showing up later as a miss.
        Assert.True(HostCommands.Aim());
        Do("tap");
    }

    /// <summary>Waits until no platform ahead is in reach, then taps.</summary>
    void Miss()
    {
        // Steps one frame at a time, so the tap lands on the first frame where InReach is false.
        while (HostCommands.InReach())
            EngineHost.Step(HostCommands.Frame);
        Do("tap");
    }

    void Play()
    {
        Do("click PlayButton", "wait 0.6");
    }

    [Fact]
    public void StartLoadsTheGameBehindTheLoadingScreen()
    {
        // Launches without the Start helper, so MainAd and the level are left as the empty prefs
        // EngineTest sets up.
        UnityEngine.Random.InitState(7);
        GameScenes.Register();
        new HostCommands(TextWriter.Null).Start();
        Assert.Equal(new[] { "AppPreLoading" }, EngineHost.LoadedScenes);
        // Taken while the preloading scene is up; two seconds later its CanvasGroup is expected to
        // be faded to zero.
        var fade = Find<CanvasGroup>("Loading");
        Run(2f);
        Assert.Equal(new[] { "Game" }, EngineHost.LoadedScenes);
        Assert.Equal(0f, fade.alpha);
        Assert.Contains("Init AdMob Ads", logs);
        Assert.Contains("Init Facebook Ads", logs);
        Assert.Contains(logs, l => l.Contains("REWARDED : LOADED"));
        Assert.True(GlobalAds.IsVideoInCutCrossPromoShown || GlobalAds.IsVideoInCutCrossPromoLoaded);
    }

    [Fact]
    public void TutorialPlaysAtOnceAndForgivesAMiss()
    {
        Start(0);
        // Level 0 starts in Play without the Play button; a miss there shows WrongTapHint and
        // keeps the run going, and the score then counts only the two jumps after it.
        Assert.Equal(GameController.GameStatement.Play, Game.GameState);
        Assert.True(Shown("GamePlay"));
        Do("wait 0.5");
        Miss();
        Assert.True(Shown("WrongTapHint"));
        Assert.Equal(GameController.GameStatement.Play, Game.GameState);
        Jump();
        Jump();
        Assert.Equal(2, Game.Score);
    }

    [Fact]
    public void MenuShowsCrystalsAndLevelAndTheFieldPicksALevel()
    {
        Start(1, crystals: 42);
        Assert.Equal(GameController.GameStatement.Menu, Game.GameState);
        Assert.True(Shown("MainMenu"));
        Assert.Equal("42", Find<Text>("MenuCrystals").text);
        // The label shows the stored level plus one, and typing 3 into LevelField stores 2; an
        // emptied field leaves the stored level as it was.
        Assert.Equal("Level 2", Find<Text>("LevelText").text);
        Do("type LevelField 3");
        Assert.Equal(2, PlayerPrefs.GetInt("levelNumber"));
        Do("type LevelField");
        Assert.Equal(2, PlayerPrefs.GetInt("levelNumber"));
        Play();
        Assert.Equal(GameController.GameStatement.Play, Game.GameState);
        Assert.True(Shown("GamePlay"));
    }

    [Fact]
    public void JumpsScoreAndAMissEndsTheRun()
    {
        Start(1, crystals: 5, ads: false);
        Play();
        var camera = Camera.main.transform;
        var cameraStart = camera.position;
        var gains = new List<int>();
        for (int i = 0; i < 5; i++)
        {
            int before = Game.Score;
            Jump();
            gains.Add(Game.Score - before);
        }
        // The first three jumps score one each, and at least one of the five is expected to score
        // two; a grade text appears for the landings.
        Assert.Equal(new[] { 1, 1, 1 }, gains.Take(3));
        Assert.Contains(2, gains);
        Assert.Contains(EngineHost.Objects.Where(o => o.name.StartsWith("Grade")), g => new[] { "Insane", "Awesome", "Good" }.Contains(g.GetComponent<Text>().text));
        Assert.InRange(Find<Slider>("LevelProgress").value, 0.05f, 1f);
        Do("wait 1");
        var target = Hero.parent.position + CameraController.Instance.playPositionOffset;
        Assert.True(Vector3.Distance(camera.position, target) < Vector3.Distance(cameraStart, target) / 2);

        Miss();
        Assert.Equal(GameController.GameStatement.GameOver, Game.GameState);
        // The GameOver screen comes between 0.5 and 1.1 seconds after the miss, and by then score,
        // crystals and play count are saved to prefs.
        Do("wait 0.5");
        Assert.False(Shown("GameOver"));
        Do("wait 0.6");
        Assert.True(Shown("GameOver"));
        Assert.Equal(Game.Score, PlayerPrefs.GetInt("BestScore"));
        Assert.Equal(Game.crystalAmount, PlayerPrefs.GetInt("CrystalAmount"));
        Assert.Equal(1, PlayerPrefs.GetInt("LevelPlayTimes"));
    }

    /// <summary>Misses after some progress and waits for the second-chance offer.</summary>
    void MissIntoTheOffer()
    {
        for (int i = 0; i < 3; i++)
            Jump();
        Miss();
        Do("wait 1.1");
        Assert.True(Shown("AdContinue"));
    }

    void AssertPlayGoesOn(Transform platform)
    {
        Assert.Same(platform, Hero.parent);
        // Seven seconds outlasts the offer, which left alone ends the run within six, so still
        // being in Play shows the revive really ended it.
        Do("wait 7");
        Assert.Equal(GameController.GameStatement.Play, Game.GameState);
        Assert.True(Shown("GamePlay"));
        int score = Game.Score;
        Jump();
        Assert.True(Game.Score > score);
    }

    [Fact]
    public void SecondChanceByVideoOrCrystalsElseTheRunEnds()
    {
        Start(1, crystals: 150);
        Play();
        MissIntoTheOffer();
        var platform = Hero.parent ?? Game.characterController._currPlatformController.transform;
        Do("click ContinueVideoButton", "wait 0.2");
        AssertPlayGoesOn(Game.characterController._currPlatformController.transform);

        Miss();
        Do("wait 1.1", "click RestartButton", "wait 1");
        MissIntoTheOffer();
        int crystals = Game.crystalAmount;
        Do("click ReviveCrystalsButton");
        Assert.Equal(crystals - 120, Game.crystalAmount);
        AssertPlayGoesOn(Game.characterController._currPlatformController.transform);

        Miss();
        Do("wait 1.1", "click RestartButton", "wait 1");
        MissIntoTheOffer();
        // Left alone, the offer keeps the run in Play for at least four seconds and ends it within
        // six.
        Do("wait 4");
        Assert.Equal(GameController.GameStatement.Play, Game.GameState);
        Do("wait 2");
        Assert.Equal(GameController.GameStatement.GameOver, Game.GameState);

        // The video plays past the death timer, then is closed before its reward.
        Do("click RestartButton", "wait 1");
        MissIntoTheOffer();
        // ResetHeroForVideo is called directly and every coroutine on the GoogleMobileAds object
        // is stopped, so nothing there runs by itself during the seven-second wait past the
        // offer's timer.
        UIController.Instance.ResetHeroForVideo();
        EngineHost.Objects.Single(o => o.name == "GoogleMobileAds").GetComponent<MonoBehaviour>().StopAllCoroutines();
        Do("wait 7");
        // OnAdClosed is read as the private delegate field behind the event and invoked with no
        // reward before it; the run is expected to stay over.
        var closed = (EventHandler<EventArgs>)typeof(RewardBasedVideoAd).GetField("OnAdClosed", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(RewardBasedVideoAd.Instance);
        closed(null, EventArgs.Empty);
        Assert.Equal(GameController.GameStatement.GameOver, Game.GameState);
    }

    [Fact]
    public void PickupsCountAndSpikesKill()
    {
        Start(1);
        Play();
        var crystals = EngineHost.Objects.Where(o => o.name == "Crystal(Clone)").ToList();
        for (int i = 0; i < 20 && Game.crystalAmount == 0; i++)
            Jump();
        Assert.Equal(1, Game.crystalAmount);
        // The collected crystal is parented to the camera and is expected to be destroyed within
        // three seconds.
        var flying = crystals.Single(c => c != null && c.transform.parent == Camera.main.transform);
        Do("wait 3");
        Assert.True(flying == null);

        var key = EngineHost.Objects.Single(o => o.name == "Key(Clone)");
        key.transform.position = Hero.position;
        Do("wait 0.1");
        Assert.Equal(1, PlayerPrefs.GetInt("KeyAmount"));
        Assert.False(key.activeSelf);

        EngineHost.Reset();
        Start(2, ads: false);
        Play();
        Jump();
        // Level 2 with the default seed 7 is expected to end the run on the second platform, index
        // 1, within 600 frames after one jump and no tap.
        for (int i = 0; i < 600 && Game.GameState == GameController.GameStatement.Play; i++)
            EngineHost.Step(HostCommands.Frame);
        Assert.Equal(GameController.GameStatement.GameOver, Game.GameState);
        Assert.Equal(1, Game.currentPlatformIndex);
    }

    void WinLevel()
    {
        int level = PlayerPrefs.GetInt("levelNumber");
        while (PlayerPrefs.GetInt("levelNumber") == level)
            Jump();
    }

    [Fact]
    public void WinSavesTheLevelTakesTheChestAndGoesOn()
    {
        Start(0);
        WinLevel();
        Assert.Equal(1, PlayerPrefs.GetInt("levelNumber"));
        Do("wait 1.1");
        Assert.True(Shown("PassLevel"));
        // The first win raises RateUsCount to 1, and a second later the next level starts by
        // itself, showing "Level 2" for stored level 1.
        Assert.Equal(1, PlayerPrefs.GetInt("RateUsCount"));
        Do("wait 1");
        Assert.Equal(GameController.GameStatement.Play, Game.GameState);
        Assert.Equal("Level 2", Find<Text>("LevelText").text);

        // Set before the second win, after which an interstitial impression is expected in the
        // log.
        GameController.InterActionCount = 2;
        Do("wait 0.5");
        // Without the level's key the chest won waits on its timer, and the video ends that timer.
        EngineHost.Objects.Single(o => o.name == "Key(Clone)").SetActive(false);
        WinLevel();
        Assert.Equal(1, PlayerPrefs.GetInt("ChestCount"));
        Assert.StartsWith("02:59", Find<Text>("ChestTimer").text);
        ChestController.Instance.ResetChestByRewardVieo();
        Do("wait 1.05");
        Assert.Equal("", Find<Text>("ChestTimer").text);
        Do("wait 1");
        Assert.Contains(logs, l => l.Contains("INTER : IMPRESSION"));
        // The second win leaves RateUsCount at 1, and the stored level moves on to 2.
        Assert.Equal(1, PlayerPrefs.GetInt("RateUsCount"));
        Assert.Equal(2, PlayerPrefs.GetInt("levelNumber"));
    }

    /// <summary>Plays the level as a user types it, aim then tap; returns the platforms stood on.</summary>
    List<Transform> AimAndTapThrough()
    {
        int level = PlayerPrefs.GetInt("levelNumber");
        var stood = new List<Transform>();
        // At most 60 aim-tap pairs; the parent after each tap is the platform stood on then,
        // repeats included.
        for (int i = 0; i < 60 && PlayerPrefs.GetInt("levelNumber") == level; i++)
        {
            Do("aim", "tap");
            stood.Add(Hero.parent);
        }
        Assert.Equal(level + 1, PlayerPrefs.GetInt("levelNumber"));
        return stood;
    }

    static bool Sharp(int angle) => angle < 40 || angle > 120;

    /// <summary>
    /// Seed 1 makes level 5 with an up-down set that follows a sharp turn after a gentle one; seed 24
    /// makes level 1 with the hero on the branch's last platform, whose way on is the rejoining
    /// platform it has already stood on; seed 20 makes level 3 with the hero back on the first
    /// branch's rejoining platform before the second branch.
    /// </summary>
    [Fact]
    public void AimAndTapWinAnUpDownSetAndABranchThatRejoinsBehind()
    {
        Start(5, seed: 1);
        var map = MapController.Instance;
        // The first up-down set found; the angle checks read the two platforms before it, which
        // seed 1 at level 5 supplies.
        int set = map.platformsList.FindIndex(p => p.gameObject.tag == "StartUpDownPlatform");
        Assert.True(Sharp(map.anglesList[set]) && Sharp(map.anglesList[set - 1]) && !Sharp(map.anglesList[set - 2]));
        Assert.NotEqual(1f, map.distancesList[set]);
        Play();
        Assert.Contains(AimAndTapThrough(), p => p.GetComponent<PlatformController>().isVertical);

        EngineHost.Reset();
        Start(1, seed: 24);
        Play();
        var rejoin = MapController.Instance.connecntedPlatforms[0];
        // A count of 2 means the hero lands on connecntedPlatforms[0] a second time, coming back
        // from the branch's end.
        Assert.Equal(2, AimAndTapThrough().Count(p => p == rejoin));

        EngineHost.Reset();
        Start(3, seed: 20);
        Play();
        var rejoins = MapController.Instance.connecntedPlatforms;
        Assert.Equal(3, AimAndTapThrough().Count(p => rejoins.Contains(p)));
    }

    [Fact]
    public void ATapAtAnUpDownPlatformOutOfStepMissesAndLeavesTheHeroWhereItStood()
    {
        Start(5, seed: 1);
        Play();
        while (Hero.parent.gameObject.tag != "StartUpDownPlatform")
            Jump();
        Collider[] found;
        int frames = 0;
        // Frames are stepped until the first platform in jump range is vertical and sits more than
        // 0.5 above or below the hero's platform, or about 600 frames pass; only found[0] is
        // checked.
        do
        {
            EngineHost.Step(HostCommands.Frame);
            found = Physics.OverlapSphere(Hero.position, BalanceController.Instance.jumpsRange, GameScenes.PlatformMask);
        }
        while (frames++ < 600 && (found.Length == 0 || !found[0].GetComponent<PlatformController>().isVertical || Mathf.Abs(found[0].transform.position.y - Hero.parent.position.y) <= 0.5f));
        var stood = Hero.parent;
        int score = Game.Score;
        Do("tap");
        // The out-of-step tap scores nothing, keeps both the hero's platform and the camera's
        // target, and puts the run into its second chance.
        Assert.Equal(score, Game.Score);
        Assert.Same(stood, Game.characterController._currPlatformController.transform);
        Assert.Same(stood, CameraController.Instance.target);
        Assert.True(Game.inSecondChance);
    }

    [Fact]
    public void AHandlersErrorIsLoggedAndPlayGoesOn()
    {
        Start(1);
        Do("type LevelField abc");
        Assert.Contains(logs, l => l.StartsWith("FormatException"));
        Assert.Contains(logs, l => l.StartsWith("Error event: EXCEPTION FormatException"));
        Play();
        Jump();
        Assert.Equal(1, Game.Score);
    }

    [Fact]
    public void RestartPlaysAtOnceAndMenuReloadsToTheMenu()
    {
        // Yesterday's date in the invariant culture, with two days in a row already counted, is
        // expected to make daysIndex 3 at start; the restart below must leave it at 3.
        PlayerPrefs.SetString("lastOpenedDate", DateTime.Now.AddDays(-1).ToString(CultureInfo.InvariantCulture));
        PlayerPrefs.SetInt("DaysLoginInARow", 2);
        Start(1, ads: false);
        Assert.Equal(3, UserData.daysIndex);
        Play();
        Jump();
        Miss();
        Do("wait 1.1");
        var first = Game;
        Do("click RestartButton", "wait 1");
        // Compared with ==, a destroyed object equals null, so this shows the restart replaced the
        // GameController.
        Assert.True(first == null);
        Assert.Equal(GameController.GameStatement.Play, Game.GameState);
        Assert.Equal(0, Game.Score);
        Assert.Equal(3, UserData.daysIndex);

        Jump();
        Miss();
        Do("wait 1.1", "click MenuButton", "wait 1");
        Assert.Equal(GameController.GameStatement.Menu, Game.GameState);
        Assert.True(Shown("MainMenu"));
    }

    [Fact]
    public void ChestOpensByKeyTimerOrVideoAndPays()
    {
        PlayerPrefs.SetInt("ChestCount", 1);
        Start(1, crystals: 10);
        Assert.True(Shown("ChestIcon"));
        Assert.StartsWith("02:59", Find<Text>("ChestTimer").text);
        Do("click ChestButton");
        Assert.True(Shown("ChestWindow"));
        Do("click ChestVideoButton");
        Assert.Equal(0, PlayerPrefs.GetInt("ChestCount"));
        Assert.False(Shown("ChestWindow"));
        Assert.True(Shown("ChestAnimation"));
        int paid = PlayerPrefs.GetInt("CrystalAmount") - 10;
        // A chest pays between 69 and 99 crystals, and ChestReward shows that same amount after a
        // plus sign.
        Assert.InRange(paid, 69, 99);
        Assert.Equal("+" + paid, Find<Text>("ChestReward").text);

        // Two more ways to open: a key while ChestState is 0, and no key once it is 2; HasChest
        // makes the controller read the prefs just written.
        foreach (var (keys, state) in new[] { (1, 0), (0, 2) })
        {
            int crystals = PlayerPrefs.GetInt("CrystalAmount");
            PlayerPrefs.SetInt("ChestCount", 1);
            PlayerPrefs.SetInt("KeyAmount", keys);
            PlayerPrefs.SetInt("ChestState", state);
            ChestController.Instance.HasChest();
            Do("click ChestButton");
            Assert.Equal(0, PlayerPrefs.GetInt("ChestCount"));
            Assert.Equal(0, PlayerPrefs.GetInt("KeyAmount"));
            Assert.InRange(PlayerPrefs.GetInt("CrystalAmount") - crystals, 69, 99);
            Assert.Equal(PlayerPrefs.GetInt("CrystalAmount"), Game.crystalAmount);
        }
        Assert.False(Shown("ChestIcon"));

        // A finished chest opened with another to come starts that one's timer.
        PlayerPrefs.SetInt("ChestCount", 2);
        PlayerPrefs.SetInt("ChestState", 2);
        ChestController.Instance.HasChest();
        Do("click ChestButton");
        Assert.Equal(1, PlayerPrefs.GetInt("ChestCount"));
        Assert.StartsWith("02:59", Find<Text>("ChestTimer").text);
    }

    [Fact]
    public void ShopMovesTheHeroAndBackRestoresIt()
    {
        Start(1);
        var home = Hero.localPosition;
        Do("click ShopButton");
        Assert.True(Shown("SkinMenu"));
        Assert.False(Shown("MainMenu"));
        // In the shop the hero sits at local position (0, 1, 0); Back puts back the position it
        // had before.
        Assert.Equal(new Vector3(0, 1, 0), Hero.localPosition);
        Do("click BackButton");
        Assert.True(Shown("MainMenu"));
        Assert.Equal(home, Hero.localPosition);
    }

    [Fact]
    public void RemoveAdsAsksTheStoreWhichAnswersUnpaid()
    {
        Start(1);
        Do("click RemoveAdsButton");
        Assert.Contains("Facebook event: REMOVE_ADS_CLICK", logs);
        Assert.Contains("Game event: REMOVE_ADS_CLICK", logs);
        Assert.Contains(logs, l => l.Contains("unpaid"));
        Assert.True(Shown("RemoveAdsButton"));
        Assert.True(GlobalAds.IsInterstitialAdLoaded);
    }

    [Fact]
    public void ProgressLastsWhenTheProgramStartsAgain()
    {
        // GAME_PREFS points the prefs at a temporary file, which the finally block removes along
        // with the variable even when an assertion fails.
        string prefs = Path.GetTempFileName();
        Environment.SetEnvironmentVariable("GAME_PREFS", prefs);
        try
        {
            EngineHost.Reset();
            Start(1, crystals: 3, seed: 1);
            Play();
            WinLevel();
            Do("wait 2");
            string first = HostCommands.State();

            EngineHost.Reset();
            // Launch, not Start, so no prefs are written here and what the second run shows comes
            // only from the file.
            Launch();
            string again = HostCommands.State();
            Assert.Contains("level=2", again);
            Assert.Contains("chests=1", again);
            foreach (var field in new[] { "crystals=", "level=", "keys=", "chests=" })
                Assert.Equal(Field(first, field), Field(again, field));
        }
        finally
        {
            Environment.SetEnvironmentVariable("GAME_PREFS", null);
            File.Delete(prefs);
        }
    }

    /// <summary>
    /// Picks the one space-separated field starting with name; Single throws when there is none or
    /// more than one.
    /// </summary>
    static string Field(string state, string name) => state.Split(' ').Single(f => f.StartsWith(name));
}
