/*
 * Runs one round of play: Start requests ads, counts launches and login streaks, builds the level,
 * places the character and sets up the UI, and Update turns taps into jumps while the state is
 * Play. A successful jump adds score, combo and progress and can win the level. A failed jump or a
 * spike opens a timed second chance, paid by ad or crystals, before GameOver. The shared "Restart"
 * scene param decides whether the next StartGame reloads scene 1 or starts play in place. Other
 * components reach this object through the static Instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameController : MonoBehaviour {
    private static GameController instance;
    [SerializeField] private DataController _dataController;
    public bool deathless,isTutorial, usedSecondChance, inSecondChance;
    public int currentPlatformIndex;
    [SerializeField] LevelProgress _levelProgress;
    private bool noChestAtMap;
    public enum GameStatement {
        Play, GameOver,Pause, AD, Menu
    };
    private GameStatement gameState = GameStatement.Menu;

    /// <summary>
    /// The getter uses the cached instance, else one found in the scene, else a new GameObject
    /// named after the type.
    /// </summary>
    public static GameController Instance {
        get {
            if (instance == null) // If there is no instance already
            {
                // Check if there is a GameController attached to any gameObject in scene
                GameController temp = FindObjectOfType<GameController>();
                if (temp == null) {
                    // Create a new gameObject and attach the GameController to it

                    //Reference the instance
                    instance = new GameObject(typeof(GameController).ToString(), typeof(GameController)).
                        GetComponent<GameController>();
                }
                else {
                    instance = temp;
                }
            }

            return instance;
        }
        private set { // If there already is an instance and it's not `this` instance

            // Only the first instance is kept; any other one is destroyed at once, so a second
            // controller in the scene removes itself in Awake.
            if ((instance == null || instance == value) && value.GetComponent<GameController>() != null) {
                //Reference the instance
                instance = value; 
                return;
            }
            //Destroy the game object
            DestroyImmediate(value); 
        }
    }

    public GameStatement GameState {
        get { return gameState; }
        set { gameState = value; }
    }

    [HideInInspector]
    public Transform thisCharacter;
    GameObject deathSpike;
    [HideInInspector]
    public CharacterController characterController;
    [HideInInspector]
    public UIController uiController;
    [HideInInspector]
    RankController rankController;
    public Transform[] characterSkins;


    [Space(10)]
    [Header("Combo params")]
    [SerializeField] private Transform previousCharacterPosition;
    [SerializeField] SphereCollider previousSphereCollider;
    int prevPositionIndex;
    Vector3 lastPlatf, targetPos, targetPosChest;
    public Vector3 updatedGreetingsPosition;
    List<Vector3> prevPositionList = new List<Vector3>();
    [SerializeField] int circlesForCombo;
    int comboTimes;
    int nTimesAroundCircle, timesToMoveBack;
    public bool IsCombo => isCombo;
    bool isCombo;
    /// <summary>
    /// _startDelayed ignores taps until Start has finished its final half-second wait.
    /// </summary>
    bool canMoveCharacter = true, shouldPushPlatformUp, _startDelayed=true;
    public bool moveBack, isWin;
    public string conectedPlatform;

    [Header("Player Data")]
    [Space(10)]    
    public int playsInSession;
    public static int InterActionCount;
    [SerializeField]
    int currentExp;
    int score;
    public int Score => score;
    public int crystalAmount;
    int BestprefIndex;
    [SerializeField] int highScore;

    [Header("Particle Effect")]
    [SerializeField] GameObject[] particlesArray;

    /// <summary>
    /// Listen runs only after the delay, once the rest of Start has set up the round.
    /// </summary>
    private IEnumerator DelayedMissionListen(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        MissionListener.Instance.Listen();
    }

    private void Awake()
    {
        Instance = this;
    }

    IEnumerator Start() {

        GlobalAdsService.GlobalAds.RequestRewardAd();
        GlobalAdsService.GlobalAds.RequestInterstitialAd();

        // Counts launches in PlaysCounter: a stored 3 becomes 4, and a first launch ends up
        // storing 1.
        int PlaysCheck = PlayerPrefs.GetInt("PlaysCounter", 0);
        if (PlaysCheck == 0)
            PlayerPrefs.SetInt("PlaysCounter", 1);
        PlaysCheck += 1;
        PlayerPrefs.SetInt("PlaysCounter", PlaysCheck);
        crystalAmount = DataManager.Instance.GetCrystal();
        CheckForTutorial();
        UserData.playsOnCurrentSession++;
        playsInSession = UserData.playsOnCurrentSession;

        // The count goes first: each check stores today's date for the next launch.
        UserData.CheckLogin7DaysInARow();
        UserData.CheckLogin2DaysInARow();
        UserData.daysIndex = PlayerPrefs.GetInt("DaysLoginInARow");

        StartCoroutine(DelayedMissionListen(1f));

        SetBranchIndexes();

        CanSpawnKey();

        // The platforms must exist before InitCharacter parents the hero to platformsList[0] and
        // setLastPlatform reads platformsList[gameLength - 1].
        GenerateField(BalanceController.Instance.gameLength);


        GenerateParticleEffects();
        // The hero starts at local (0.5, 1, 0) on the first platform, and the NPCs are then given
        // that hero.
        InitCharacter(new Vector3(0.5f, 1, 0));
        InitNPC(thisCharacter.gameObject);
        gameState = GameStatement.Menu;

        uiController = UIController.Instance;
        rankController = RankController.Instance;
        BestprefIndex = DataManager.Instance.GetBestIndex("BestIndex");
        _levelProgress.enabled = true;
        // setLastPlatform reads characterController, so it must follow InitCharacter.
        _levelProgress.setLastPlatform(MapController.Instance.platformsList[BalanceController.Instance.gameLength - 1].position);
        uiController.SetupCrystalDisplay();
        // The level number is stored from zero: a stored 4 displays as level 5 with 6 as the next
        // one.
        uiController.SetLevelProgressText(DataManager.Instance.GetLevelNumber() + 1, DataManager.Instance.GetLevelNumber() + 2);
        CheckRestartGame();
        yield return new WaitForSeconds(0.5f);
        _startDelayed = false;

    }

    /// <summary>
    /// After a win, shouldPushPlatformUp lifts the last platform, and the chest if there is one, at
    /// 2 units per second, so the 15-unit rise takes 7.5 seconds.
    /// </summary>
    void Update() {
        if (gameState == GameStatement.Play && !_startDelayed) {          
            MoveCharacter();
        }
        else if (gameState == GameStatement.GameOver && shouldPushPlatformUp) {
            MapController.Instance.platformsList[BalanceController.Instance.gameLength - 1].transform.position = Vector3.MoveTowards(MapController.Instance.platformsList[BalanceController.Instance.gameLength - 1].transform.position, targetPos, 2f * Time.deltaTime);
            if (!noChestAtMap) {
                MapController.Instance._chestInstance.transform.position = Vector3.MoveTowards(MapController.Instance._chestInstance.transform.position, targetPosChest, 2f * Time.deltaTime);
            }
        }
    }

    public void InitCharacter(Vector3 pos) {

        // Skin prefab 0 is always the one created; the CurrentSkinIndex pref (default 0) picks
        // which child skin gets positioned.
        thisCharacter = Instantiate(characterSkins[0], Vector3.zero, Quaternion.identity);

        thisCharacter.SetParent(MapController.Instance.platformsList[0]);
        thisCharacter.localPosition = pos;
        characterController = thisCharacter.GetComponent<CharacterController>();
        // The active skin is offset 0.4 of a unit left and one unit up inside the character.
        characterController.skins[PlayerPrefs.GetInt("CurrentSkinIndex")].transform.localPosition = new Vector3(0.4f * -1, 1f, 0f);
    }
    /// <summary>
    /// Unlike InitCharacter, this sets the skin's world position.
    /// </summary>
    public void ResetCharacterSkinPosition(Vector3 newPos) {
        characterController.skins[PlayerPrefs.GetInt("CurrentSkinIndex")].transform.position = newPos;
    }

    void InitNPC(GameObject hero) {
        for (int i = 0; i < MapController.Instance.NPClList.Count; i++) {
            MapController.Instance.NPClList[i].gameObject.GetComponent<NPCBehaviour>().InitVariable(hero);
        }
    }

    private void GenerateField(int count) {
        for (int i = 0; i < count; i++) {
            MapController.Instance.GenerateField();
        }
    }

    /// <summary>
    /// Platforms and decor are removed count times, and crystals only once.
    /// </summary>
    private void RemoveField(int count) {
        for (int i = 0; i < count; i++) {
            MapController.Instance.RemovePlatform();
            MapController.Instance.RemoveDecor();
        }
        MapController.Instance.RemoveCrytal();

    }





    /// <summary>
    /// A tap or Space jumps. Jump's result decides the outcome: success advances the platform
    /// index, combo, score and progress and checks isWin, which CheckWinGame sets. Failure does
    /// nothing while deathless, only marks the tap in the tutorial, and otherwise opens a second
    /// chance or ends the game.
    /// </summary>
    void MoveCharacter() {
        if (Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.Space)) {
            if (canMoveCharacter && !inSecondChance) {
                canMoveCharacter = false;
                if (characterController.Jump()) {
                    currentPlatformIndex += 1;
                    ComboHelper();
                    SetPreviousSphearPosition();
                    score += BalanceController.Instance.GetScore(isCombo);
                    uiController.SetupScoreDisplay();
                    CheckActiveselfBestpref();
                    SoundController.Instance.audioRightJump.Play();

                    uiController.UpdateLevelProgressUI(_levelProgress.UpdateLevepProgress());

                    if(isWin)
                        GameWin();
                }
                else if(!deathless) {
                    if (!isTutorial) {
                        if (CheckForSecondChance()) {
                            DeathAnimation();
                            inSecondChance = true;
                            StartCoroutine(InvokeDeathDelay());
                        }
                        else
                            GameOver();
                    } else
                        UIController.Instance.SetTutorialWrongTapPosition(thisCharacter.transform.position);
                }
                    
                canMoveCharacter = true;
            }
        }
    }
    /// <summary>
    /// A restart or the tutorial skips the menu and goes straight to play.
    /// </summary>
    void CheckRestartGame() {
        if (Scenes.getParam("Restart") == "True" || isTutorial) {
            uiController.ShowGamePlay();
            ShopController.Instance.HideSkinChangerUI();
            ShopController.Instance.SaveChoosedSkinIfAvailable();
            gameState = GameStatement.Play;
        }
    }
    /// <summary>
    /// Ignored while already playing. After a game over the Restart param is "True", so this
    /// reloads scene 1 instead of resuming.
    /// </summary>
    public void StartGame() {
        if(gameState != GameStatement.Play)
        {
            rewardClicked = false;
            ShopController.Instance.HideSkinChangerUI();
            ShopController.Instance.SaveChoosedSkinIfAvailable();
            if (Scenes.getParam("Restart") == "True") {
                SydaRo.Logger.LogLevelEvent(DataManager.Instance.GetLevelNumber() + 1, SydaRo.GAME_EVENT.RESTART);
                SceneManager.LoadScene(1, LoadSceneMode.Single);
            }
            else {
                gameState = GameStatement.Play;
                uiController.ShowGamePlay();
            }
        }
    }

    public void InvokeGameOver(GameObject spike) {
        if (!deathless)
        {
            // The spike is kept so a revive can hide it.
            deathSpike = spike;
            if (CheckForSecondChance()) {
                DeathAnimation();
                inSecondChance = true;
                StartCoroutine(InvokeDeathDelay());
            }
            else
                GameOver();
        }
        
    }

    /// <summary>
    /// Ends the round: saves best score and index, updates UI, shop, missions and crystals, and
    /// kills the character.
    /// </summary>
    public void GameOver() {

        // prevent gameover if second chanse didn't finish
        if (rewardClicked)
            return;


        InterActionCount++;
        gameState = GameStatement.GameOver;
        SoundController.Instance.audioBadJump.Play();

        // Both branches store "True", so after any game over the next StartGame reloads the scene.
        if (Scenes.getParam("Restart") != "True") {
            if (Scenes.getParam("Restart") == "")
                Scenes.setParam("Restart", "True");
            else
                Scenes.setParam("Restart", "True");
        }

        SaveScore();
        // Experience from score and crystals is only stored in currentExp here.
        currentExp = BalanceController.Instance.GetExp(score, crystalAmount);
        ChestController.Instance.HasChest();
        uiController.StartGameOverAnim();
        uiController.SetupCrystalDisplay();
        uiController.ShowGameOver(false);
        ShopController.Instance.ShowSkinChangerUI();
        SkipLevel.Instance.CheckSkipLevel();
        MissionListener.Instance.Listen();
        ShopController.Instance.UpdateShopData();
        DataManager.Instance.SaveCrystal(crystalAmount);
        characterController.DieCharacter();

        Debug.Log("Game over");
    }

    IEnumerator InterDelay(){
        yield return new WaitForSeconds(0.8f);
    }

    /// <summary>
    /// Switches to GameOver like a loss, but first sets the lift targets that Update uses and then
    /// advances the stored level.
    /// </summary>
    void GameWin() {
        InterActionCount++;
        isWin = true;
        SetParametresBeforePushLastPlatformUp();
        gameState = GameStatement.GameOver;
        SoundController.Instance.audioBadJump.Play();
        if (Scenes.getParam("Restart") != "True") {
            if (Scenes.getParam("Restart") == "")
                Scenes.setParam("Restart", "True");
            else
                Scenes.parameters["Restart"] = "True";
        }


        SaveScore();
        SetNewLevel();
        currentExp = BalanceController.Instance.GetExp(score, crystalAmount);
        uiController.StartGameOverAnim();
        uiController.SetupCrystalDisplay();
        uiController.UpdateLevelProgressUI(_levelProgress.SetWinProgress());
        uiController.ShowPassLevel();
        ShopController.Instance.ShowSkinChangerUI();
        SkipLevel.Instance.ResetSkipLevel();
        MissionListener.Instance.Listen();
        ShopController.Instance.UpdateShopData();
        DataManager.Instance.SaveCrystal(crystalAmount);
        if (MapController.Instance._chestInstance != null) {
            ChestController.Instance.PickUpChest(MapController.Instance._chestInstance);
            ChestController.Instance.HasChest();
            MapController.Instance._chestInstance.GetComponent<ChestContainer>()._ps.Play();
        }
        // SetNewLevel has already incremented the level, so this logs the new number.
        SydaRo.Logger.LogLevelEvent(DataManager.Instance.GetLevelNumber(), SydaRo.GAME_EVENT.PASSLEVEL);
    }

    void DynamicFieldGenerate(int count) {
    }

    /// <summary>
    /// Exactly one particle object is enabled, chosen by levelColor as an index.
    /// </summary>
    void GenerateParticleEffects() {
        particlesArray[BalanceController.Instance.levelColor].SetActive(true);
    }
    /// <summary>
    /// Each successful jump adds to the combo count and resets the count of CheckCombo calls since
    /// that jump.
    /// </summary>
    void ComboHelper() {
        nTimesAroundCircle = 0;
        comboTimes += 1;
    }


    void SetPreviousSphearPosition() {
        previousCharacterPosition.position = characterController.transform.position;
        prevPositionList.Add(previousCharacterPosition.position);
        // Starting at -1 means CheckMoveBack needs three CountToMoveBack calls after a jump to
        // trigger.
        timesToMoveBack = -1;
    }

    /// <summary>
    /// Drops the newest recorded position and moves the marker back to the one before it, so the
    /// list needs at least two entries.
    /// </summary>
    public void ResetPreviousPosition() {
        previousCharacterPosition.gameObject.SetActive(false);
        prevPositionList.RemoveAt(prevPositionList.Count - 1);
        previousCharacterPosition.position = prevPositionList[prevPositionList.Count - 1];
        // A Transform converts to true when it exists, so the marker is re-enabled.
        previousCharacterPosition.gameObject.SetActive(transform);
    }

    /// <summary>
    /// With circlesForCombo 3, the first call after the third jump in a row turns the combo on. A
    /// second call before the next jump turns it off and resets the count.
    /// </summary>
    public void CheckCombo() {
        nTimesAroundCircle += 1;
        if (nTimesAroundCircle == 2) {
            characterController.insaneEffects.SetActive(false);
            characterController.trail.SetActive(false);
            comboTimes = 0;
            isCombo = false;
        }
        else if (comboTimes >= circlesForCombo) {
            isCombo = true;
        }

    }

    public void CountToMoveBack() {
        timesToMoveBack += 1;
    }

    /// <summary>
    /// When triggered, a successful jump moves the hero back one platform, and the marker and
    /// progress move back with it.
    /// </summary>
    public void CheckMoveBack() {
        if (timesToMoveBack >= 2) {
            Debug.Log(" OVERLAPED ");
            canMoveCharacter = false;
            moveBack = true;
            if (characterController.Jump()) {
                ResetPreviousPosition();
                currentPlatformIndex -= 1;
                uiController.UpdateLevelProgressUI(_levelProgress.UpdateLevepProgress());
                SoundController.Instance.audioRightJump.Play();
                timesToMoveBack = 0;

            }
            canMoveCharacter = true;
            moveBack = false;
        }
    }
    void SaveScore() {
        if (DataManager.Instance.CheckBestScore(score))
            DataManager.Instance.SaveBestScore("BestScore", score);
        if (DataManager.Instance.CheckBestIndex(currentPlatformIndex))
            DataManager.Instance.SaveBestIndex("BestIndex", currentPlatformIndex);
    }
    /// <summary>
    /// Level 0 is the tutorial, where wrong taps never kill.
    /// </summary>
    void CheckForTutorial() {
        if (DataManager.Instance.GetLevelNumber() == 0)
            isTutorial = true;
    }

    public void SetLevel(int level) {
        DataManager.Instance.SetLevelNumber(level);
        Debug.Log("New level number is " + level);
    }

    void SetNewLevel() {
        int currentLevel = DataManager.Instance.GetLevelNumber();

        currentLevel += 1;
        DataManager.Instance.SetLevelNumber(currentLevel);

    }

    /// <summary>
    /// True only when the count equals the threshold exactly, which is the jump that first reaches
    /// it.
    /// </summary>
    public bool CheckFirstCombo()
    {
        bool result;
        if (comboTimes == circlesForCombo)
            result = true;
        else
            result = false;

        return result;
    }

    void CheckActiveselfBestpref()
    {

    }

    public bool isBestPlatform() {
        if (BestprefIndex == currentPlatformIndex)
            return true;
        return false;
    }

    public int GetLevelLength() {
        return BalanceController.Instance.gameLength;
    }

    /// <summary>
    /// Targets sit 15 units above: the platform's own height plus 15, and the chest's own height
    /// plus 15 at the platform's x and z.
    /// </summary>
    void SetParametresBeforePushLastPlatformUp() {
        shouldPushPlatformUp = true;
        lastPlatf = MapController.Instance.platformsList[BalanceController.Instance.gameLength - 1].transform.position;
        targetPos = new Vector3(lastPlatf.x, lastPlatf.y + 15, lastPlatf.z);
        if (MapController.Instance._chestInstance != null)
            targetPosChest = new Vector3(lastPlatf.x, MapController.Instance._chestInstance.transform.position.y + 15, lastPlatf.z);
        else
            noChestAtMap = true;
    }

    /// <summary>
    /// Copies the branch indexes and adds one zero to connecntedIndex for each branch.
    /// </summary>
    void SetBranchIndexes() {
        MapController.Instance.callingBranch = new int[BalanceController.Instance.branchIndexes.Length];
        for (int i = 0; i < BalanceController.Instance.branchIndexes.Length; i++) {
            MapController.Instance.callingBranch[i] = BalanceController.Instance.branchIndexes[i];
            MapController.Instance.connecntedIndex.Add(0);
        }
    }

    void CanSpawnKey() {
        MapController.Instance.hasLevelKey = BalanceController.Instance.hasLevelKey;
    }

    /// <summary>
    /// Offers a revive only once per round, after more than 1% progress, and only while an ad is
    /// loaded. Progress is the value from the last jump, so a death before any jump gets none.
    /// </summary>
    public bool CheckForSecondChance() {

        if (_levelProgress.GetProgress() > 0.01f && !usedSecondChance) {
            if (GlobalAdsService.GlobalAds.IsRewardAdLoaded || GlobalAdsService.GlobalAds.IsInterstitialAdLoaded) {
                return true;
            }
        }
        return false;

    }
    /// <summary>
    /// Gives six one-second waits and one more frame to revive. GameOver then runs unless a revive
    /// is used or an ad is in progress.
    /// </summary>
    IEnumerator InvokeDeathDelay() {

        for (int i = 0; i < 6; i++) {
            yield return new WaitForSeconds(1f);
        }
        yield return null;
        if(!usedSecondChance && !rewardClicked)
            GameOver();
    }

    void DeathAnimation() {
        // The true flag shows the second-chance version of the game-over UI, unlike GameOver.
        uiController.ShowGameOver(true);
        characterController.DieCharacter();
        SoundController.Instance.audioBadJump.Play();
    }


    /// <summary>
    /// A revive costs 120 crystals. With fewer, it only logs the balance.
    /// </summary>
    public void ResetHeroForCrystalls() {

        if (crystalAmount >= 120) {
            deathless = true;
            // Ends the death timer, which the ad revive stops through usedSecondChance instead.
            StopAllCoroutines();
            characterController.ResetHeroToPlatform();
            StartCoroutine(delayTapBlock());
            uiController.ShowGamePlay();

            if(deathSpike!= null)
            {
                deathSpike.SetActive(false);
            }

            crystalAmount -= 120;
            DataManager.Instance.SaveCrystal(crystalAmount);
            uiController.SetupCrystalDisplay();
        }
        else {
            Debug.Log("@current ballance: " + crystalAmount);
        }
    }

    /// <summary>
    /// Clears inSecondChance at once so taps work again, but keeps deathless for one second so an
    /// immediate miss is ignored.
    /// </summary>
    IEnumerator delayTapBlock() {
        inSecondChance = false;
        yield return new WaitForSeconds(1f);
        deathless = false;
    }

    public void ResetHeroByReward() {
        usedSecondChance = true;
        deathless = true;
        characterController.ResetHeroToPlatform();
        StartCoroutine(delayTapBlock());

        if (deathSpike != null) {
            deathSpike.SetActive(false);
        }
        uiController.ShowGamePlay();

        // Sound is restored after ResetHeroForVideo muted it for the ad.
        SoundController.Instance.SwitchSound(true);

    }

    /// <summary>
    /// Set while an ad is being shown, so GameOver returns early instead of ending the game under
    /// it.
    /// </summary>
    bool rewardClicked;
    /// <summary>
    /// Prefers a reward ad and falls back to an interstitial. The reward ad's last callback
    /// restores the flags, stops the death timer and ends the game, while the interstitial has no
    /// such callback. Each path requests a new ad of the type it used.
    /// </summary>
    public void ResetHeroForVideo() {

        if (GlobalAdsService.GlobalAds.IsRewardAdLoaded || GlobalAdsService.GlobalAds.IsInterstitialAdLoaded) {
            rewardClicked = true;
            usedSecondChance = true;
            SoundController.Instance.SwitchSound(false);
        }

        if (GlobalAdsService.GlobalAds.IsRewardAdLoaded) {
            GlobalAdsService.GlobalAds.ShowRewardAd(null, () => {
                ResetHeroByReward();
                rewardClicked = false;
                GlobalAdsService.GlobalAds.RequestRewardAd();
            }, () => { usedSecondChance = false; rewardClicked = false; StopAllCoroutines(); GameOver(); GlobalAdsService.GlobalAds.RequestRewardAd(); });
            return;
        }


        if (GlobalAdsService.GlobalAds.IsInterstitialAdLoaded) {
            SydaRo.Logger.LogAdEvent(GlobalAdsService.GlobalAds.CurrentInterstitialSource, AdsSystem.AD_TYPE.INTER, AdsSystem.AD_EVENT.INSTEAD_REWARDED, "0");
            GlobalAdsService.GlobalAds.ShowInterstitialAd(null, () => {
                ResetHeroByReward();
                rewardClicked = false;
                GlobalAdsService.GlobalAds.RequestInterstitialAd();
            });
            return;
        }
    }
   

    /// <summary>
    /// Only records the win; MoveCharacter calls GameWin after the jump.
    /// </summary>
    public void CheckWinGame(PlatformController current) {
        if (current.isLastPlatform)
            isWin = true;
    }
}
