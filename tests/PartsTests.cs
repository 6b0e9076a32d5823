/*
 * Builds components by hand in code, with no scene placing them, then steps the engine frame by
 * frame. Each test checks what the component leaves behind: loaded scene names, colors, alpha,
 * positions, sprite names, log text or saved values. Set fills private fields by reflection, and
 * Watch records each change of a read value while stepping at 60 frames a second, so whole
 * sequences can be compared in order. The constructor attaches Note to
 * Application.logMessageReceived and Dispose removes it, so log holds the text of every message
 * raised during one test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using AdsSystem;
using SceneSystem;
using SceneSystem.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The parts no scene places, each run through its own code.</summary>
public class PartsTests : EngineTest, IDisposable
{
    /// <summary>
    /// Message texts caught by Note. Only the error test reads them, keeping just those that begin
    /// with "Error event".
    /// </summary>
    readonly List<string> log = new List<string>();
    /// <summary>
    /// Assigned by the setup action in RegisterScenes each time a loading scene is built, so they
    /// refer to the most recently created loading screen and its slider.
    /// </summary>
    LoadingUIController loadingUi;
    Slider progress;

    /// <summary>
    /// xUnit builds a new instance for each test and disposes it afterwards, so the handler stays
    /// attached for one test only.
    /// </summary>
    public PartsTests() => Application.logMessageReceived += Note;
    public void Dispose() => Application.logMessageReceived -= Note;
    void Note(string condition, string stackTrace, LogType type) => log.Add(condition);

    /// <summary>
    /// Looks up the field on the runtime type, whatever its access. GetField does not find private
    /// fields declared on a base class, and SetValue on the resulting null throws, so the name must
    /// match a field the type itself declares.
    /// </summary>
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

    /// <summary>
    /// Joins loaded scene names with "+". For example, a preload scene and the game scene loaded
    /// together read "AppPreLoading+Game", a string Watch can compare frame to frame.
    /// </summary>
    static string Scenes() => string.Join("+", EngineHost.LoadedScenes);

    /// <summary>Runs frames and notes each change of what read returns.</summary>
    static List<string> Watch(float seconds, Func<string> read)
    {
        var seen = new List<string>();
        // The value read before any step is kept only as a baseline and never added. A value that
        // holds for many frames is added once, when it first appears.
        string last = read();
        // Steps of 1/60 s, so one second is about 60 frames; the float sum can make the count land
        // one frame either way.
        for (float t = 0; t < seconds; t += 1f / 60)
        {
            EngineHost.Step(1f / 60);
            if (read() != last) seen.Add(last = read());
        }
        return seen;
    }

    [Fact]
    public void AppStartLoadsTheGameThenUnloadsThePreloadScene()
    {
        // The preload scene holds only an AppStart whose LoadingScene is set to Game.
        EngineHost.RegisterScene(0, "AppPreLoading", () => new GameObject("Start").AddComponent<AppStart>().LoadingScene = ScenesName.Game);
        EngineHost.RegisterScene(1, "Game", () => new GameObject("Level"));
        SceneManager.LoadScene(0);
        // Watch leaves out its starting value, so the leading "AppPreLoading" shows the scene
        // counts as loaded only after the first step. Game then joins it, and the preload scene
        // leaves within the second.
        Assert.Equal(new[] { "AppPreLoading", "AppPreLoading+Game", "Game" }, Watch(1f, Scenes));
    }

    /// <summary>Registers the two loading scenes, each holding a loading screen, and the game scene.</summary>
    void RegisterScenes()
    {
        // Shared by both loading scenes. It puts a LoadingUIController on an object with a
        // CanvasGroup, parents a new Slider under it, and injects that slider into the private
        // _progressSlider field.
        Action loadingScene = () =>
        {
            loadingUi = new GameObject("Loading", typeof(CanvasGroup)).AddComponent<LoadingUIController>();
            progress = new GameObject("Progress").AddComponent<Slider>();
            progress.transform.SetParent(loadingUi.transform);
            Set(loadingUi, "_progressSlider", progress);
        };
        // Both loading scenes run the same setup, so either loading screen meets identical UI in
        // the test below.
        EngineHost.RegisterScene(0, "AppPreLoading", loadingScene);
        EngineHost.RegisterScene(1, "Game", () => new GameObject("Level"));
        EngineHost.RegisterScene(2, "Loading", loadingScene);
    }

    [Fact]
    public void SceneControllerLoadsBehindEitherLoadingScreen()
    {
        // One pass for each ILoadingScreen. Its Scene property names the loading scene that must
        // appear first in the sequence.
        foreach (var screen in new ILoadingScreen[] { new LoadingController(), new AppPreLoadingScreen() })
        {
            // Each pass starts from Reset with fresh registrations, so the first screen's scenes
            // and objects do not carry into the second pass.
            EngineHost.Reset();
            RegisterScenes();
            string atLoad = null, name = screen.Scene.ToString();
            // The callback records the loaded scenes and whether the loading screen is still
            // active. The expected "name+Game True" means it runs once Game is loaded, while the
            // loading scene and its screen are still up.
            SceneController.LoadScene(ScenesName.Game, screen, () => atLoad = Scenes() + " " + loadingUi.gameObject.activeSelf);
            Assert.Equal(new[] { name, name + "+Game", "Game" }, Watch(1f, Scenes));
            Assert.Equal(name + "+Game True", atLoad);
            // Once loading ends, the slider is expected full and the CanvasGroup faded to zero
            // alpha.
            Assert.Equal(1f, progress.value);
            Assert.Equal(0f, loadingUi.GetComponent<CanvasGroup>().alpha);
        }
    }

    [Fact]
    public void SceneControllerReloadsAndUnloads()
    {
        RegisterScenes();
        // Looked up by name on each call because the reload must replace the Level object. The
        // first reference then tests false under Unity's destroyed-object check, while a new Level
        // exists.
        Func<GameObject> level = () => EngineHost.Objects.FirstOrDefault(o => o.name == "Level");
        SceneController.LoadScene(ScenesName.Game);
        Run(0.1f);
        var first = level();
        SceneController.ReLoadScene(ScenesName.Game, new LoadingController());
        // The expected order is: Loading joins Game, Game unloads, Game loads again beside
        // Loading, then Loading leaves.
        Assert.Equal(new[] { "Game+Loading", "Loading", "Loading+Game", "Game" }, Watch(1f, Scenes));
        Assert.False(first);
        Assert.True(level());

        bool unloaded = false;
        // Passed a null loading screen, the unload must still run the callback and leave no scene
        // loaded.
        SceneController.UnLoadScene(ScenesName.Game, null, () => unloaded = true);
        Run(0.1f);
        Assert.True(unloaded);
        Assert.Empty(EngineHost.LoadedScenes);
    }

    [Fact]
    public void AdTestScreenButtonsLoadAndShowEachAd()
    {
        // Stored under MainAd before the Test component is activated.
        PlayerPrefs.SetString("MainAd", AD_SOURCE.ADMOB.ToString());
        var test = Make<Test>();
        // Every public field of Test is assumed to be a Button. Each gets its own object with an
        // Image, which the asserts read through the button's image.
        foreach (var field in typeof(Test).GetFields())
            field.SetValue(test, new GameObject(field.Name, typeof(Image)).AddComponent<Button>());
        test.gameObject.SetActive(true);
        Run(0.5f);
        // Run once for the reward pair and once for the interstitial pair. Show starts gray, turns
        // white after its own click and goes gray again after load is clicked.
        foreach (var (load, show) in new[] { (test._loadReward, test._showReward), (test._loadInterstitial, test._showInterstitial) })
        {
            Assert.Equal(Color.gray, show.image.color);
            show.onClick.Invoke();
            Run(0.5f);
            Assert.Equal(Color.white, show.image.color);
            load.onClick.Invoke();
            Run(0.5f);
            Assert.Equal(Color.gray, show.image.color);
        }

        // The banner is hidden first, so the test can see that loading alone leaves it loaded but
        // not shown until the show button is pressed.
        GlobalAdsService.GlobalAds.HideBannerAd();
        test._loadBanner.onClick.Invoke();
        Run(0.5f);
        Assert.True(FacebookBanner.Instance.IsLoaded);
        Assert.False(FacebookBanner.Instance.IsShown);
        test._showBanner.onClick.Invoke();
        Assert.True(FacebookBanner.Instance.IsShown);
    }

    static Exception Thrown()
    {
        // Throwing and catching gives the logged exception a real stack trace.
        try { throw new InvalidOperationException("thrown"); }
        catch (Exception e) { return e; }
    }

    [Fact]
    public void ErrorTrackerHandsEachErrorTraceToTheLoggerOnce()
    {
        SydaRo.Galrotor.Init();
        // A non-public static method of Application, found by reflection and given a message, a
        // stack trace text and a LogType to raise a warning.
        var raise = typeof(Application).GetMethod("Raise", BindingFlags.Static | BindingFlags.NonPublic);
        // Each kind of message is sent twice. Only the first error and the first exception may
        // produce an "Error event" line, so a repeated trace is reported once, and plain logs and
        // warnings produce none.
        for (int i = 0; i < 2; i++)
        {
            Debug.LogError("broken");
            Debug.LogException(Thrown());
            Debug.Log("plain");
            raise.Invoke(null, new object[] { "careful", "at Somewhere()", LogType.Warning });
        }
        Assert.Equal(new[] { "Error event: ERROR broken", "Error event: EXCEPTION InvalidOperationException: thrown" },
            log.Where(l => l.StartsWith("Error event")));
    }

    [Fact]
    public void ScreenShowsAndHidesWithTheFade()
    {
        var screen = Make<ScreenBase>();
        var group = screen.gameObject.AddComponent<CanvasGroup>();
        // Starting at zero alpha lets the first step show a partial fade.
        group.alpha = 0f;
        var calls = new List<string>();

        // With fading on, one 1/60 s step leaves alpha strictly between 0.01 and 0.99 with the
        // callback still pending. Another 0.25 s brings alpha to 1 and runs the callback once.
        screen.Show(true, () => calls.Add("shown"));
        EngineHost.Step(1f / 60);
        Assert.True(screen.gameObject.activeSelf);
        Assert.InRange(group.alpha, 0.01f, 0.99f);
        Assert.Empty(calls);
        Run(0.25f);
        Assert.Equal(1f, group.alpha);
        Assert.Equal(new[] { "shown" }, calls);

        // Hiding keeps the object active during the fade. It must reach zero alpha and become
        // inactive within another 0.15 s.
        screen.Hide(true, () => calls.Add("hidden"));
        EngineHost.Step(1f / 60);
        Assert.True(screen.gameObject.activeSelf);
        Assert.Single(calls);
        Run(0.15f);
        Assert.Equal(0f, group.alpha);
        Assert.False(screen.gameObject.activeSelf);
        // Hiding a screen that is already hidden still runs its callback, with no step needed.
        screen.Hide(true, () => calls.Add("hidden again"));
        Assert.Equal(new[] { "shown", "hidden", "hidden again" }, calls);

        // With fading off, Show and Hide take effect and call back immediately. Skip(3) drops the
        // three callbacks from the faded part.
        screen.Show(false, () => calls.Add("shown at once"));
        Assert.True(screen.gameObject.activeSelf);
        Assert.Equal(1f, group.alpha);
        screen.Hide(false, () => calls.Add("hidden at once"));
        Assert.False(screen.gameObject.activeSelf);
        Assert.Equal(new[] { "shown at once", "hidden at once" }, calls.Skip(3));
    }

    [Fact]
    public void SpriteAnimationsPlayInOrderLoopAndStop()
    {
        var animator = Make<SpriteAnimationController>();
        var image = animator.gameObject.AddComponent<Image>();
        // Placeholder sprites named so frames can be told apart by name.
        Sprite[] Frames(params string[] names) => names.Select(n => new Sprite { name = n }).ToArray();
        // At FPS 10 each frame lasts about 0.1 s. Two one-shot animations chain into the looping
        // third, giving a1 a2 b1 b2 and then c1 c2 repeating within 1.2 s.
        animator.Animations = new List<SpriteAnimation>
        {
            new SpriteAnimation { Frames = Frames("a1", "a2"), FPS = 10 },
            new SpriteAnimation { Frames = Frames("b1", "b2"), FPS = 10 },
            new SpriteAnimation { Frames = Frames("c1", "c2"), FPS = 10, Loop = true }
        };
        animator.PlayOnAwake = true;
        animator.gameObject.SetActive(true);
        var shown = Watch(1.2f, () => image.sprite?.name);
        Assert.Equal(new[] { "a1", "a2", "b1", "b2", "c1", "c2", "c1", "c2" }, shown.Take(8));
        animator.StopAnimating();
        // After StopAnimating the sprite must not change for a whole second.
        Assert.Empty(Watch(1f, () => image.sprite?.name));

        // A stop with nothing playing holds no later play.
        animator.StopAnimating();
        // Play called directly is expected to show only the first animation's two frames and then
        // stop, unlike the chained playback on awake.
        animator.Play();
        Assert.Equal(new[] { "a1", "a2" }, Watch(1f, () => image.sprite?.name));
    }

    /// <summary>Moves an item and follows it until it is gone; returns where it was last seen.</summary>
    static Vector3 Fly(Action<Transform> move, Camera camera)
    {
        var item = new GameObject("Item").transform;
        item.position = new Vector3(0, -3, 5);
        move(item);
        // After 0.8 s the item must be parented to the camera. Its local position must lie within
        // 0.01 of ScreenToWorldPoint at half the screen width and height/1.6, at depth 1.
        Run(0.8f);
        Assert.Same(camera.transform, item.parent);
        var centre = camera.ScreenToWorldPoint(new Vector3(Screen.width / 2f, Screen.height / 1.6f, 1));
        Assert.True(Vector3.Distance(centre, item.localPosition) <= 0.01f);
        var last = item.position;
        // Steps up to 300 frames (5 s). Each position is recorded before the step, so last is
        // where the item was just before it was destroyed.
        for (int i = 0; i < 300 && item; i++)
        {
            last = item.position;
            EngineHost.Step(1f / 60);
        }
        Assert.False(item);
        return last;
    }

    /// <summary>
    /// Deactivating the moving component's object partway through a flight must destroy the item
    /// within one more frame.
    /// </summary>
    static void DisableMidway(Action<Transform> move, GameObject mover)
    {
        var item = new GameObject("Item").transform;
        move(item);
        Run(0.3f);
        mover.SetActive(false);
        EngineHost.Step(1f / 60);
        Assert.False(item);
    }

    [Fact]
    public void PickUpAnimationsFlyToTheCentreThenTheTarget()
    {
        // Tagged MainCamera. GOtoUIAnimation gets this camera through its _camera field, while
        // PickUpAnimation is given none.
        var cameraObject = new GameObject("Camera", typeof(Camera)) { tag = "MainCamera" };
        var camera = cameraObject.GetComponent<Camera>();
        var counter = Make<GOtoUIAnimation>();
        counter._camera = camera;
        counter.transform.position = new Vector3(2, 4, 1);
        counter.gameObject.SetActive(true);
        var pickUp = new GameObject("PickUp").AddComponent<PickUpAnimation>();
        var target = new GameObject("Target").transform;
        target.position = new Vector3(-2, 4, 1);

        // GOtoUIAnimation's item must end within 0.3 of the counter's own position, and
        // PickUpAnimation's within 0.3 of the target passed in.
        Assert.True(Vector3.Distance(counter.transform.position, Fly(counter.Move, camera)) <= 0.3f);
        Assert.True(Vector3.Distance(target.position, Fly(item => pickUp.Move(item, target), camera)) <= 0.3f);

        // Two items in flight at once each reach their own target.
        var targets = new[] { target, new GameObject("Other").transform };
        targets[1].position = new Vector3(-2, -2, 1);
        var items = targets.Select(t => new GameObject("Item").transform).ToArray();
        var last = new Vector3[2];
        // Both flights start before any step, so each item must keep its own target while the two
        // run at once.
        for (int i = 0; i < 2; i++)
            pickUp.Move(items[i], targets[i]);
        // Ends once both items are destroyed, or after 300 frames.
        for (int f = 0; f < 300 && (items[0] || items[1]); f++)
        {
            for (int i = 0; i < 2; i++)
                if (items[i]) last[i] = items[i].position;
            EngineHost.Step(1f / 60);
        }
        for (int i = 0; i < 2; i++)
            Assert.True(Vector3.Distance(targets[i].position, last[i]) <= 0.3f);
        DisableMidway(counter.Move, counter.gameObject);
        DisableMidway(item => pickUp.Move(item, target), pickUp.gameObject);
    }

    [Fact]
    public void TimeScalerEasesAndDelayedCallsWaitScaledTime()
    {
        // After 0.1 s the scale must be partway, between 0.55 and 0.95. After 2.1 s it must be
        // exactly 0.5.
        TimeScaler.Instance.Scale(0.5f, 5f);
        Run(0.1f);
        Assert.InRange(Time.timeScale, 0.55f, 0.95f);
        Run(2f);
        Assert.Equal(0.5f, Time.timeScale);

        bool fired = false;
        // With timeScale at 0.5, a 1 s delayed call needs about 2 s of Run time: it has not fired
        // at 1.9 s and has fired by 2.1 s.
        TimersHelper.Instance.DelayedCall(1f, () => fired = true);
        Run(1.9f);
        Assert.False(fired);
        Run(0.2f);
        Assert.True(fired);

        // Reset must bring timeScale back to 1 within 0.2 s.
        TimeScaler.Instance.Reset();
        Run(0.2f);
        Assert.Equal(1f, Time.timeScale);
    }

    /// <summary>A live BalanceController over a level list of the given entries and one more.</summary>
    static BalanceController Balance(params LevelData[] levels)
    {
        var balance = Make<BalanceController>();
        balance._dataController = Make<DataController>();
        // A default LevelData is appended, so the list is one entry longer than the arguments.
        balance._dataController.levelDataList = levels.Append(new LevelData()).ToArray();
        balance.gameObject.SetActive(true);
        return balance;
    }

    [Fact]
    public void EditorCommandsOnDataAndBalance()
    {
        var data = DataManager.Instance;
        data.SaveCrystal(10);
        data.AddCrystalls();
        // Saving 10 and then calling AddCrystalls yields 160, so the command adds 150.
        Assert.Equal(160, data.GetCrystal());
        data.DeleteAllKeys();
        Assert.False(PlayerPrefs.HasKey("CrystalAmount"));

        // Five levels colored 3 plus the appended default make six entries. ResetColors cycles 0,
        // 1, 2, 3 over all six.
        var balance = Balance(Enumerable.Range(0, 5).Select(_ => new LevelData { Color = 3 }).ToArray());
        balance.ResetColors();
        Assert.Equal(new[] { 0, 1, 2, 3, 0, 1 }, balance._dataController.levelDataList.Select(l => l.Color));
        balance.SetOutOfRangeLevel();
        // With this six-entry list, the level number afterwards reads 7.
        Assert.Equal(7, data.GetLevelNumber());
    }

    /// <summary>A MapController over one level, with placeholder prefabs.</summary>
    static MapController Map(LevelData level)
    {
        // Only a BalanceController over this level is set up. Its return value is not kept.
        Balance(level);
        var platform = new GameObject("Platform", typeof(CapsuleCollider), typeof(MeshRenderer), typeof(MeshFilter));
        Set(platform.AddComponent<PlatformController>(), "materialSets", new[] { new Material() });
        var map = Make<MapController>();
        Set(map, "rootPlatform", platform.transform);
        Set(map, "decorBlockPref", new GameObject("Decor", typeof(MeshRenderer)).transform);
        Set(map, "decorMaterial", new List<Material> { new Material() });
        Set(map, "bestPrefab", new GameObject("Best").transform);
        Set(map, "spikePref", new GameObject("Spike").transform);
        // callingBranch takes this level's branch list, and connecntedIndex gets one 0 per branch.
        map.callingBranch = level.branchIndexes;
        map.connecntedIndex.AddRange(level.branchIndexes.Select(_ => 0));
        return map;
    }

    [Fact]
    public void MapCommandsGenerateATouchingChainOfPlatforms()
    {
        // A fixed seed makes the random generation repeat from run to run.
        UnityEngine.Random.InitState(7);
        var map = Map(new LevelData
        {
            gameLength = 5, branchIndexes = new[] { 0 }, letSpawnChest = false, extraMeshProbability = 0, extraSpeedProbability = 100,
            crystalSpawnProbability = 100, spikeSpawnProbability = 100, NPCSpawnProbability = 100, upDownPlatformlSpawnProbability = 100
        });

        // Six calls against gameLength 5 yield five platforms. The first sits at (1,1,0) with its
        // collider off, and the fifth is marked last.
        for (int i = 0; i < 6; i++)
            map.GenerateField();
        var platforms = map.platformsList;
        Assert.Equal(5, platforms.Count);
        Assert.Equal(new Vector3(1, 1, 0), platforms[0].position);
        Assert.False(platforms[0].GetComponent<CapsuleCollider>().enabled);
        Assert.True(platforms[4].GetComponent<PlatformController>().isLastPlatform);

        // A direct GeneratePlatform call adds a sixth platform past the level's length.
        map.GeneratePlatform();
        Assert.Equal(6, platforms.Count);
        // Neighbouring platforms must touch: their horizontal distance equals the mean of their x
        // scales to three decimals. For example, scales 2 and 4 must sit 3 apart.
        for (int i = 1; i < platforms.Count; i++)
        {
            Vector3 a = platforms[i - 1].position, b = platforms[i].position;
            float gap = Vector3.Distance(new Vector3(a.x, 0, a.z), new Vector3(b.x, 0, b.z));
            Assert.Equal((platforms[i - 1].localScale.x + platforms[i].localScale.x) / 2, gap, 3);
        }
    }

    /// <summary>
    /// A branch's spike is made with its second platform and sits on its first, 45 degrees off the
    /// way to the second; seed 1 opens both branches of this level with one.
    /// </summary>
    [Fact]
    public void EachBranchsSpikeSitsOffTheWayOnOfThatBranch()
    {
        UnityEngine.Random.InitState(1);
        var map = Map(new LevelData
        {
            gameLength = 30, branchIndexes = new[] { 4, 14 }, extrmumIndex = 3, letSpawnChest = false, hasLevelKey = false, extraMeshProbability = 0,
            extraSpeedProbability = 100, crystalSpawnProbability = 100, spikeSpawnProbability = 0, NPCSpawnProbability = 100, upDownPlatformlSpawnProbability = 100
        });
        for (int i = 0; i < 30; i++)
            map.GenerateField();

        // Relies on EngineHost.Objects listing objects in creation order. A Spike(Clone) right
        // after Platform_right_1 is that branch's spike, and the last Platform_right_0 before it
        // is the branch's first platform.
        var objects = EngineHost.Objects.ToList();
        var angles = new List<float>();
        for (int j = 1; j < objects.Count - 1; j++)
            if (objects[j].name == "Platform_right_1" && objects[j + 1].name == "Spike(Clone)")
            {
                var first = objects.Take(j).Last(o => o.name == "Platform_right_0").transform.position;
                Vector3 toSpike = objects[j + 1].transform.position - first, toNext = objects[j].transform.position - first;
                // Heights are zeroed so the angle is measured flat. Acos of the dot product of the
                // unit directions gives the angle in degrees, checked to one decimal.
                toSpike.y = toNext.y = 0;
                angles.Add((float)Math.Acos(Vector3.Dot(toSpike.normalized, toNext.normalized)) * Mathf.Rad2Deg);
            }
        Assert.Equal(2, angles.Count);
        Assert.All(angles, a => Assert.Equal(45f, a, 1));
    }
}
