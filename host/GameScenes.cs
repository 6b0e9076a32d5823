/*
 * Registers three scene builders with EngineHost under indexes 0 to 2. When a scene loads, its
 * builder creates GameObjects carrying the components and field values the game scripts read.
 * Scene 0 holds the preloading starter, aimed at the Game scene, and a loading screen. Scene 1
 * builds the UI, data, controllers, the hero and map templates, the camera and sound. Scene 2 is a
 * loading screen alone. Objects come from the Obj, Trigger, Text and Button helpers, and Set fills
 * non-public fields by reflection, so a misspelt field name fails at build time with an exception.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using AdsSystem;
using SceneSystem;
using SceneSystem.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The scenes a build would hold, made from blank placeholders (empty meshes and materials, no art)
/// with the components and serialized fields the scripts read, and the buttons wired to the game's
/// handlers as the scene files would wire them.
/// </summary>
public static class GameScenes
{
    /// <summary>
    /// The platform template goes on layer 8, and PlatformMask is the matching bitmask, 1 &lt;&lt;
    /// 8 = 256. The hero's layerMask and the overlap query in HostCommands.InReach both use it, so
    /// both see platforms only.
    /// </summary>
    public const int PlatformLayer = 8;
    public static readonly int PlatformMask = 1 << PlatformLayer;

    /// <summary>The UI screens the state line reports when they are shown.</summary>
    public static readonly string[] Screens =
    {
        "Loading", "MainMenu", "GamePlay", "GameOver", "AdContinue", "PassLevel", "SkinMenu", "SkinChanger",
        "ChestIcon", "ChestWindow", "ChestAnimation", "TapHint", "WrongTapHint"
    };

    /// <summary>
    /// HostCommands.Start loads index 0, so the preloading scene must keep that index. Names come
    /// from the ScenesName enum, so a load by name finds the same builder. Scene 2 uses a lambda
    /// because LoadingUI takes an argument and returns a value.
    /// </summary>
    public static void Register()
    {
        EngineHost.RegisterScene(0, ScenesName.AppPreLoading.ToString(), BuildPreLoading);
        EngineHost.RegisterScene(1, ScenesName.Game.ToString(), BuildGame);
        EngineHost.RegisterScene(2, ScenesName.Loading.ToString(), () => LoadingUI(true));
    }

    static void BuildPreLoading()
    {
        var start = Obj("AppPreLoadingStart").AddComponent<AppPreLoadingStart>();
        // Set is used because LoadingScene may be non-public; the value is the scene the starter
        // goes on to.
        Set(start, "LoadingScene", ScenesName.Game);
        // The loading screen is built active, so it is shown while scene 0 runs.
        LoadingUI(true);
    }

    static LoadingUIController LoadingUI(bool active)
    {
        // The object is named Loading, which is in Screens, so State lists it while it is active.
        // Both callers pass true.
        var screen = Obj("Loading", null, active);
        screen.AddComponent<CanvasGroup>();
        var ui = screen.AddComponent<LoadingUIController>();
        // The slider sits on a child object, and the controller reaches it only through this
        // field.
        Set(ui, "_progressSlider", Obj("ProgressSlider", screen.transform).AddComponent<Slider>());
        return ui;
    }

    /// <summary>
    /// The level list: level 0 the tutorial, 1 with a branch, a key and crystals, 2 with spikes, 3
    /// with two branches; levels past the list are generated.
    /// </summary>
    static LevelData[] Levels()
    {
        // Four entries, indexes 0 to 3. Any field an entry leaves out keeps the LevelData default;
        // for example, levels 0 and 2 set no extrmumIndex, and level 1 sets neither hasLevelKey
        // nor letSpawnChest.
        return new[]
        {
            new LevelData { gameLength = 10, branchIndexes = new[] { 0 }, crystalSpawnProbability = 100, spikeSpawnProbability = 100,
                upDownPlatformlSpawnProbability = 100, extraSpeedProbability = 100, hasLevelKey = false, letSpawnChest = false, sizeOfSlopingPlatform = 2 },
            new LevelData { gameLength = 20, branchIndexes = new[] { 4 }, extrmumIndex = 3, Color = 1, crystalSpawnProbability = 0,
                spikeSpawnProbability = 100, upDownPlatformlSpawnProbability = 100, extraSpeedProbability = 100, sizeOfSlopingPlatform = 2 },
            new LevelData { gameLength = 12, branchIndexes = new[] { 0 }, Color = 2, crystalSpawnProbability = 100, spikeSpawnProbability = 0,
                upDownPlatformlSpawnProbability = 100, extraSpeedProbability = 100, hasLevelKey = false, sizeOfSlopingPlatform = 2 },
            new LevelData { gameLength = 30, branchIndexes = new[] { 4, 14 }, extrmumIndex = 3, Color = 3, hasLevelKey = false, letSpawnChest = false,
                crystalSpawnProbability = 100, spikeSpawnProbability = 100, upDownPlatformlSpawnProbability = 100, extraSpeedProbability = 100, sizeOfSlopingPlatform = 2 }
        };
    }

    static void BuildGame()
    {
        // This root starts inactive, so every object made under it (hero, platform, crystal,
        // spike, key, chest and others) is inactive in the hierarchy. Their scripts do not run
        // where they stand; the controllers are handed them as templates.
        var prefabs = Obj("Prefabs", null, false).transform;

        // Awake and Start run in the order the objects are made: the data first, as other Awakes
        // read it; the UI's Start before the game's, which shows its first values; the camera last.
        Obj("DataManager").AddComponent<DataManager>();
        // The UI is built between DataManager and DataController, which the order rule above
        // needs.
        BuildUI();
        var data = Obj("DataController").AddComponent<DataController>();
        data.levelDataList = Levels();
        var gameObj = Obj("GameController");
        var game = gameObj.AddComponent<GameController>();
        var progress = gameObj.AddComponent<LevelProgress>();
        // LevelProgress shares the GameController's object and is linked to it by field, not by
        // lookup.
        Set(progress, "_gc", game);
        var balance = Obj("BalanceController").AddComponent<BalanceController>();
        balance._dataController = data;
        // jumpsRange is also the radius HostCommands.InReach searches with, so a change here moves
        // the hero's reach and the host's check together.
        balance.jumpsRange = 0.25f;
        // Angles run from 15 to 164, radii from 1 to 1.6 and speeds from 125 to 220. The game
        // reads these ranges directly from the balance object.
        balance.minPlatformSpawnAngle = 15;
        balance.maxPlatformSpawnAngle = 164;
        balance.minPlatformSpawnRadius = 1f;
        balance.maxPlatformSpawnRadius = 1.6f;
        balance.minPlatformSpeed = 125;
        balance.maxPlatformSpeed = 220;
        balance.extraSpeedProbability = 80;
        balance.sizeOfSlopingPlatform = 1.5f;
        Obj("WalletManager").AddComponent<WalletManager>();
        Obj("ChestController").AddComponent<ChestController>();
        Obj("SkipLevel").AddComponent<SkipLevel>();
        Obj("MissionListener").AddComponent<MissionListener>();
        Obj("RankController").AddComponent<RankController>();
        Obj("TutorialController").AddComponent<TutorialController>();

        var previous = Obj("PreviousPosition");
        // The tag lets scripts find this object by tag rather than through the field.
        previous.tag = "prevPosition";
        // It starts at y -100, and the hero's position is copied to it as the game requires.
        previous.transform.position = new Vector3(0, -100, 0);
        // A trigger sphere of radius 0.3; the same collider is also handed to GameController
        // below.
        var previousSphere = Trigger(previous, 0.3f);
        Set(game, "_dataController", data);
        Set(game, "_levelProgress", progress);
        Set(game, "previousCharacterPosition", previous.transform);
        Set(game, "previousSphereCollider", previousSphere);
        Set(game, "circlesForCombo", 3);
        // Four particle objects are made inactive at the scene root and given as one array.
        var particles = new GameObject[4];
        for (int i = 0; i < particles.Length; i++)
            particles[i] = Obj("LevelParticles" + i, null, false);
        Set(game, "particlesArray", particles);
        // There is one skin: the hero template made under the inactive Prefabs root.
        game.characterSkins = new[] { Hero(prefabs) };

        // The map comes after the hero and before the camera, keeping the creation order that
        // Awake and Start follow.
        BuildMap(prefabs);

        var cameraObj = Obj("Main Camera");
        cameraObj.tag = "MainCamera";
        // The camera starts exactly at playPositionOffset, so CameraController begins with no
        // distance to close.
        cameraObj.transform.position = new Vector3(0, 26, -10);
        var camera = cameraObj.AddComponent<Camera>();
        cameraObj.AddComponent<Animation>();
        var follow = cameraObj.AddComponent<CameraController>();
        follow.playPositionOffset = new Vector3(0, 26, -10);
        Set(follow, "playRotationX", 50f);
        Set(follow, "playRotationSpeed", 2f);
        Set(follow, "damping", 1f);
        // The counter is a child of the camera at local (2, 4, 1), so it moves with the view. It
        // shrinks to 0.2 at its end and is full size at its centre.
        var counter = Obj("CrystalCounter", cameraObj.transform).AddComponent<GOtoUIAnimation>();
        counter.transform.localPosition = new Vector3(2, 4, 1);
        counter._camera = camera;
        Set(counter, "_endScale", Vector3.one * 0.2f);
        Set(counter, "_centreScale", Vector3.one);

        var sound = Obj("SoundController").AddComponent<SoundController>();
        // The three AudioSources all sit on the controller's own object, one per sound field.
        sound.audioCrystal = sound.gameObject.AddComponent<AudioSource>();
        sound.audioRightJump = sound.gameObject.AddComponent<AudioSource>();
        sound.audioBadJump = sound.gameObject.AddComponent<AudioSource>();

    }

    /// <summary>The hero: a kinematic body with a trigger sphere, its skins and effects.</summary>
    static Transform Hero(Transform prefabs)
    {
        // Made under the inactive Prefabs root, so only copies of it take part in play.
        var hero = Obj("Hero", prefabs);
        hero.tag = "Player";
        var body = hero.AddComponent<Rigidbody>();
        // Kinematic with no gravity, so physics never moves the body; the scripts move it, and the
        // trigger sphere still reports contacts.
        body.isKinematic = true;
        body.useGravity = false;
        Trigger(hero, 0.15f);
        var character = hero.AddComponent<CharacterController>();
        character.insaneEffects = Obj("InsaneEffects", hero.transform, false);
        character.trail = Obj("Trail", hero.transform, false);
        // Skin0 starts shown and Skin1 hidden.
        character.skins = new[] { Obj("Skin0", hero.transform), Obj("Skin1", hero.transform, false) };
        // The explicit cast boxes a LayerMask, because FieldInfo.SetValue needs a value of the
        // field's type and does not apply LayerMask's implicit conversion from int.
        Set(character, "layerMask", (LayerMask)PlatformMask);
        return hero.transform;
    }

    static void BuildMap(Transform prefabs)
    {
        var map = Obj("MapController").AddComponent<MapController>();

        var platform = Obj("Platform", prefabs);
        // The layer puts every copy of this platform inside PlatformMask, so the hero's queries
        // can find it.
        platform.layer = PlatformLayer;
        var capsule = platform.AddComponent<CapsuleCollider>();
        capsule.radius = 0.5f;
        // Tall enough to reach the hero stood 20 above an up-down platform (CharacterController.Jump).
        capsule.height = 100f;
        platform.AddComponent<MeshFilter>().mesh = new Mesh();
        platform.AddComponent<MeshRenderer>();
        var platformController = platform.AddComponent<PlatformController>();
        // Two meshes for the controller, with a third kept separately as lastPlatformMesh.
        platformController.meshes = new[] { new Mesh(), new Mesh() };
        Set(platformController, "lastPlatformMesh", new Mesh());
        var materials = new Material[4];
        for (int i = 0; i < materials.Length; i++)
            materials[i] = new Material { name = "Colour" + i };
        Set(platformController, "materialSets", materials);

        var crystal = Obj("Crystal", prefabs);
        crystal.tag = "Crystal";
        Trigger(crystal, 0.25f);
        // The Animation is added to the crystal's own object and linked through the private _anim
        // field.
        Set(crystal.AddComponent<CrystalBehaviour>(), "_anim", crystal.AddComponent<Animation>());

        var spike = Obj("Spike", prefabs);
        spike.tag = "Spike";
        Trigger(spike, 0.3f);
        // The spike alone among the triggers also carries a kinematic Rigidbody.
        spike.AddComponent<Rigidbody>().isKinematic = true;

        var key = Obj("Key", prefabs);
        key.tag = "Key";
        Trigger(key, 0.3f);
        // The particle system sits on a child of the key and is linked through the public _ps
        // field; the chest below follows the same pattern.
        key.AddComponent<KeyBehavior>()._ps = Obj("KeyParticles", key.transform).AddComponent<ParticleSystem>();

        var chest = Obj("Chest", prefabs);
        chest.AddComponent<Animation>();
        chest.AddComponent<ChestContainer>()._ps = Obj("ChestParticles", chest.transform).AddComponent<ParticleSystem>();
        // The chest and key templates go to public map fields; every other map field goes through
        // Set.
        map._chestPrefab = chest;
        map._keyPrefab = key;

        var tapHint = Obj("TutorialTapHint", prefabs);
        tapHint.tag = "TutorialTapHint";
        Trigger(tapHint, 0.2f);

        var best = Obj("BestEffect", prefabs);
        best.AddComponent<Animation>();
        var decor = Obj("Decor", prefabs);
        decor.AddComponent<MeshRenderer>();

        Set(map, "rootPlatform", platform.transform);
        // The parent objects Platforms, Crystals, NPCs, Spikes and Decors are made active at the
        // scene root, outside the inactive Prefabs root.
        Set(map, "platformParentObj", Obj("Platforms").transform);
        Set(map, "crystalPref", crystal.transform);
        Set(map, "crystalParentObj", Obj("Crystals").transform);
        // The NPC template is made here, in the same statement that hands it to the map.
        Set(map, "NPCPref", Obj("NPC", prefabs).AddComponent<NPCBehaviour>().transform);
        Set(map, "NPCParentObj", Obj("NPCs").transform);
        Set(map, "tapHints", tapHint.transform);
        Set(map, "spikePref", spike.transform);
        Set(map, "spikeParentObj", Obj("Spikes").transform);
        Set(map, "platformScaleY", 0.5f);
        Set(map, "decorBlockPref", decor.transform);
        Set(map, "decorParentObj", Obj("Decors").transform);
        // decorMaterial is given a List<Material>, not an array, to match the field's own type.
        Set(map, "decorMaterial", new List<Material> { new Material { name = "Decor" } });
        Set(map, "bestPrefab", best.transform);
        Set(map, "maxDistanceDecorPlatformX", 10f);
        Set(map, "bestScoreEffectOffsetY", 1f);
    }

    static void BuildUI()
    {
        // UIController is made before the Canvas and screens; its fields are filled at the end.
        var ui = Obj("UIController").AddComponent<UIController>();
        var canvas = Obj("Canvas").transform;

        // Only MainMenu starts active. AdContinue is nested under GameOver and ChestIcon under
        // MainMenu, so each shows only while its parent is active too.
        var mainMenu = Obj("MainMenu", canvas);
        var gamePlay = Obj("GamePlay", canvas, false);
        var gameOver = Obj("GameOver", canvas, false);
        var adContinue = Obj("AdContinue", gameOver.transform, false);
        var passLevel = Obj("PassLevel", canvas, false);
        var skinMenu = Obj("SkinMenu", canvas, false);
        var chestIcon = Obj("ChestIcon", mainMenu.transform, false);
        var chestWindow = Obj("ChestWindow", canvas, false);
        var chestAnimation = Obj("ChestAnimation", canvas, false);
        chestAnimation.AddComponent<Animation>();

        Button("PlayButton", mainMenu.transform, ui.StartGameOnClick);
        var restart = Button("RestartButton", gameOver.transform, ui.RestartGame);
        Button("MenuButton", gameOver.transform, ui.GoToMainMenu);
        Button("ContinueVideoButton", adContinue.transform, ui.ResetHeroForVideo);
        // These lambdas read Instance only when the button is clicked, so the singletons need not
        // exist while the UI is being built.
        Button("ReviveCrystalsButton", adContinue.transform, () => GameController.Instance.ResetHeroForCrystalls());
        Button("ChestButton", chestIcon.transform, () => ChestController.Instance.OpenChestMenu());
        Button("ChestVideoButton", chestWindow.transform, () => ChestController.Instance.ResetChestByRewardVieo());
        // Shop and Back get no listener here; they are only passed to the UI controller as fields.
        var shop = Button("ShopButton", mainMenu.transform, null);
        var back = Button("BackButton", skinMenu.transform, null);
        var removeAds = Obj("RemoveAdsButton", mainMenu.transform, false);
        // Both components are added while the object is inactive, so neither runs Awake until
        // SetActive(true). By then each can find the other on the object.
        removeAds.AddComponent<Button>();
        removeAds.AddComponent<RemoveAdsButton>();
        removeAds.SetActive(true);

        var shopController = Obj("ShopController").AddComponent<ShopController>();
        Set(shopController, "skinChanger", Obj("SkinChanger", canvas, false));
        Set(shopController, "crystalAmountDisplay", Text("ShopCrystals", skinMenu.transform));

        // The grade transforms and texts are parallel arrays: entry i in each comes from the same
        // object, Grade0 to Grade2.
        var grades = new Transform[3];
        var gradeTexts = new Text[3];
        for (int i = 0; i < grades.Length; i++)
        {
            gradeTexts[i] = Text("Grade" + i, canvas);
            grades[i] = gradeTexts[i].transform;
        }

        Set(ui, "rewardedCanvasPull", grades);
        Set(ui, "rewardTextPull", gradeTexts);
        Set(ui, "greetings", new[] { "Great!", "Nice!" });
        Set(ui, "mainMenuObj", mainMenu);
        Set(ui, "gamePlayObj", gamePlay);
        Set(ui, "gameOverObj", gameOver);
        Set(ui, "passLevelObj", passLevel);
        Set(ui, "adContinue", adContinue);
        Set(ui, "skipMenu", skinMenu);
        Set(ui, "skipMenuBtn", shop);
        Set(ui, "skipMenuBackBtn", back);
        Set(ui, "shareButton", Obj("ShareButton", gameOver.transform, false));
        Set(ui, "gameStateDisplay", Text("GameStateText", canvas));
        Set(ui, "gameLevelDisplay", Text("LevelText", mainMenu.transform));
        Set(ui, "scoreDisplay", Text("ScoreText", gamePlay.transform));
        Set(ui, "_RestartButton", restart);
        Set(ui, "bestScoreDisplay", Text("BestScoreText", gameOver.transform));
        Set(ui, "crystalAmountGameDisplay", Text("GameCrystals", gamePlay.transform));
        Set(ui, "crystalAmountMenuDisplay", Text("MenuCrystals", mainMenu.transform));
        Set(ui, "crystalAmountShopDisplay", Text("ShopMenuCrystals", skinMenu.transform));
        Set(ui, "rankDisplay", Text("RankText", canvas));
        Set(ui, "expAnim", Obj("ExpAnimation", canvas).AddComponent<Animation>());
        Set(ui, "chestIcon", chestIcon);
        Set(ui, "chestAnimation", chestAnimation);
        Set(ui, "chestReward", Text("ChestReward", chestAnimation.transform));
        Set(ui, "levelProgressSlider", Obj("LevelProgress", gamePlay.transform).AddComponent<Slider>());
        Set(ui, "levelFrom", Text("LevelFrom", gamePlay.transform));
        Set(ui, "levelTo", Text("LevelTo", gamePlay.transform));
        Set(ui, "chestTimer", Text("ChestTimer", chestIcon.transform));
        Set(ui, "chestWindow", chestWindow);
        Set(ui, "secondChanceWindow", adContinue);
        // Two objects share each hint name, so a lookup by name in HostCommands matches whichever
        // is active first.
        Set(ui, "tutorialTapHints", new[] { Obj("TapHint", canvas, false).transform, Obj("TapHint", canvas, false).transform });
        Set(ui, "tutorialTapAnimation", Obj("TapAnimation", canvas, false));
        Set(ui, "tutorialWrongTapHints", new[] { Obj("WrongTapHint", canvas, false).transform, Obj("WrongTapHint", canvas, false).transform });
        // These two are public fields and are set directly.
        ui.skipButton = Obj("SkipButton", gameOver.transform, false);
        ui.choseSkipTypePanel = Obj("SkipTypePanel", gameOver.transform, false);
        // The field is named LevelField, which is the name the host's type command looks up.
        Set(ui, "_levelFiled", Obj("LevelField", mainMenu.transform).AddComponent<InputField>());
    }

    static GameObject Obj(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        // Passing false to SetParent keeps the new object's local position, rotation and scale
        // instead of preserving its world values.
        if (parent != null)
            go.transform.SetParent(parent, false);
        // Activation is set after parenting, so an object made inactive never runs Awake under its
        // parent.
        go.SetActive(active);
        return go;
    }

    static SphereCollider Trigger(GameObject go, float radius)
    {
        var sphere = go.AddComponent<SphereCollider>();
        sphere.radius = radius;
        // Every collider this helper makes is a trigger, so these objects report overlaps and
        // never block movement.
        sphere.isTrigger = true;
        return sphere;
    }

    static Text Text(string name, Transform parent)
    {
        return Obj(name, parent).AddComponent<Text>();
    }

    static Button Button(string name, Transform parent, UnityAction onClick)
    {
        var button = Obj(name, parent).AddComponent<Button>();
        // A null handler leaves the button with no listener, as with ShopButton and BackButton.
        if (onClick != null)
            button.onClick.AddListener(onClick);
        return button;
    }

    /// <summary>Sets a serialized field, private ones included, as a scene file does.</summary>
    static void Set(object target, string field, object value)
    {
        // Type.GetField does not return private fields declared on base classes, so the search
        // walks up the base types. The first match, the most derived, wins.
        for (var type = target.GetType(); type != null; type = type.BaseType)
        {
            var info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (info != null)
            {
                info.SetValue(target, value);
                return;
            }
        }
        // The exception names the runtime type, even when the search went through its base types.
        throw new MissingFieldException(target.GetType().Name, field);
    }
}
