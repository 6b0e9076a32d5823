/*
 * Drives the game's UI screens: main menu, gameplay, game over, level passed and skin menu. Each
 * one is shown by switching the screen objects on and off. Screen changes also place or close the
 * video cross-promo, and the _canShowCross flag lets Update close any cross-promo that appears
 * while gameplay or the skin menu is open. Interstitials are rationed through
 * GameController.InterActionCount and shown on restart and on the next level. Game over and level
 * pass run after a one-second coroutine delay. Pooled world-space text and tutorial hint objects
 * are reused in rotation, with each new use placed at a height of 1.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using AdsSystem;
using GlobalAdsService;
using RateUsSystem;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIController : MonoBehaviour
{
    private static UIController instance;
    /// <summary>
    /// Ring of reusable popup canvases; rewardTextPull is indexed in step with it, so it must be at
    /// least as long.
    /// </summary>
    [SerializeField][Header("Rewarded Text Params")] private Transform[] rewardedCanvasPull;
    [SerializeField] private Text[] rewardTextPull;
    [SerializeField] private string[] greetings;
    /// <summary>
    /// The tutorial indices start at 1, so the first call hides hint 1 and shows hint 2, or wraps
    /// to 0 when there are only two hints.
    /// </summary>
    private int tutorialindex = 1;
    private int tutorialWrongTapIndex = 1;
    
    /// <summary>
    /// Popup ring cursor; it is advanced before use, so with three canvases the first popups land
    /// on slots 1, 2, 0, 1 and so on.
    /// </summary>
    private int index = 0;

    private GameController gameController;
    private MapController mapController;
    private Vector3 canvasPosition;

    [SerializeField] [Header("Menu Elements")] [Space(10)]
    private GameObject mainMenuObj;

    [SerializeField] private GameObject gamePlayObj;
    [SerializeField] private GameObject gameOverObj;
    [SerializeField] private GameObject passLevelObj;
    [SerializeField] private GameObject adContinue;
    [SerializeField] private GameObject skipMenu;
    [SerializeField] private Button skipMenuBtn;
    [SerializeField] private Button skipMenuBackBtn;
    [SerializeField] private GameObject shareButton;


    [SerializeField] private Text gameStateDisplay = null;
    [SerializeField] private Text gameLevelDisplay = null;
    [SerializeField] private Text scoreDisplay = null;
    [SerializeField] private Button _RestartButton;
    [SerializeField] private Text bestScoreDisplay = null;
    [SerializeField] private Text crystalAmountGameDisplay = null;
    [SerializeField] private Text crystalAmountMenuDisplay = null;
    [SerializeField] private Text crystalAmountShopDisplay = null;
    [SerializeField] private Text rankDisplay = null;
    [SerializeField] private Animation expAnim;
    [SerializeField] private GameObject chestIcon;
    [SerializeField] private GameObject chestAnimation;
    [SerializeField] private Text chestReward;

    [SerializeField] [Header("Level Progress Slider")] [Space(10)]
    private Slider levelProgressSlider;

    [SerializeField] private Text levelFrom;
    [SerializeField] private Text levelTo;
    [SerializeField] private Text chestTimer;
    [SerializeField] private GameObject chestWindow;

    [SerializeField] [Space(10)] [Header("Second chance")]
    private GameObject secondChanceWindow;

    [SerializeField] [Space(10)] [Header("Tutorial")]
    private Transform[] tutorialTapHints;

    [SerializeField] private GameObject tutorialTapAnimation;
    [SerializeField] private Text[] tutorilaTapText;
    [SerializeField] private Transform[] tutorialWrongTapHints;
    [SerializeField] private Text[] tutorilaWrongTapText;

    [SerializeField] [Header("Skip Level")] [Space(10)]
    public GameObject skipButton;
    public GameObject choseSkipTypePanel;
    [SerializeField] private InputField _levelFiled;
    /// <summary>
    /// Character position saved when the skin menu opens. It matters only while _shopOpened is
    /// true.
    /// </summary>
    private Vector3 _startPosition;
    private bool _shopOpened;

    /// <summary>
    /// While false, Update closes any video cross-promo that is shown.
    /// </summary>
    private bool _canShowCross = true;

    private Vector3 _shopPosition = new Vector3(0, 1f, 0);

    public static UIController Instance
    {
        get
        {
            // The getter returns the UIController assigned in Awake or, failing that, the first
            // one found in the scene. It creates a new GameObject only when none exists.
            if (instance == null)
            {
                var uiController = FindObjectOfType<UIController>();

                if (uiController == null)
                {
                    instance = new GameObject(typeof(UIController).ToString(),
                        typeof(UIController)).GetComponent<UIController>();
                }
                else
                {
                    instance = uiController;
                }
            }

            return instance;
        }
        // A second UIController arriving through Awake is destroyed immediately, so only the first
        // one registered stays as the instance.
        private set
        {
            if ((instance == null || instance == value) && value.GetComponent<UIController>() != null)
            {
                instance = value;
            }
            else
            {
                DestroyImmediate(value);
            }
        }
    }


    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        gameController = GameController.Instance;
        mapController = MapController.Instance;
        skipMenuBackBtn.onClick.AddListener(ShowMainMenu);
        skipMenuBtn.onClick.AddListener(ShowSkinMenu);
        // ChangeLevel runs on every edit of the level field, not only when editing ends.
        _levelFiled.onValueChanged.AddListener(ChangeLevel);

        ShowMainMenu();
    }

    public void ChangeLevel(string level)
    {
        // The typed level is 1-based and SetLevel takes a 0-based index, so "5" becomes 4. Empty
        // text is skipped, but non-numeric text or a number outside the Int16 range makes
        // Convert.ToInt16 throw.
        if (!string.IsNullOrEmpty(level))
            gameController.SetLevel(Convert.ToInt16(level) - 1);
    }

    public void StartGameOnClick()
    {
        gameController.StartGame();
    }

    public void ShowShareButton()
    {
        shareButton.SetActive(true);
    }

    public void HideShareButton()
    {
        shareButton.SetActive(false);
    }

    public void SetupScoreDisplay()
    {
        scoreDisplay.text = gameController.Score.ToString();
    }

    public void SetupBestScoreDisplay()
    {
        bestScoreDisplay.text = "BEST SCORE " + DataManager.Instance.GetBestScore("BestScore");
    }

    public void SetupCrystalDisplay()
    {
        crystalAmountGameDisplay.text = gameController.crystalAmount.ToString();
        crystalAmountMenuDisplay.text = gameController.crystalAmount.ToString();
        crystalAmountShopDisplay.text = gameController.crystalAmount.ToString();
    }

    public void SetupRankDisplay(int index)
    {
    }

    public void StartGameOverAnim()
    {
        expAnim.Play();
    }

    public void GoToMainMenu()
    {
        Scenes.setParam("Restart", "");
        SceneManager.LoadScene(1);
    }

    public void ShowMainMenu()
    {
        // Re-enables cross-promo display and places the video at the right edge before the menu
        // appears.
        ShowRightVideoInCut();
        mainMenuObj.SetActive(true);
        gamePlayObj.SetActive(false);
        gameOverObj.SetActive(false);
        passLevelObj.SetActive(false);
        skipMenu.SetActive(false);
        // The character is moved back only if the skin menu had moved it. The flag is then cleared
        // so a second call cannot restore a stale position.
        if (_shopOpened)
        {
            CharacterController.Instance.transform.localPosition = _startPosition;
        }
        _shopOpened = false;
    }

    public void ShowGamePlay()
    {
        // The current cross-promo is closed and a fresh one requested for later. Clearing
        // _canShowCross makes Update close it if it still shows during play.
        GlobalAds.CloseVideoInCutCrossPromo();
        GlobalAds.RequestVideoInCutCrossPromo();
        _canShowCross = false;
        
        mainMenuObj.SetActive(false);
        gamePlayObj.SetActive(true);
        gameOverObj.SetActive(false);
        passLevelObj.SetActive(false);
    }

    private void ShowRightVideoInCut()
    {
        _canShowCross = true;
        // Anchors (1, 0.5) pin the 170x200 video to the middle of the right edge, moved 110 left
        // and 50 up.
        GlobalAds.SetVideoInCutCrossPromoPosition(new Vector2(-110, 50),
            new Vector2(170, 200), new Vector2(1, 0.5f), new Vector2(1, 0.5f));
        GlobalAds.ShowVideoInCutCrossPromo();
    }
    
    private void ShowCenterVideoInCut()
    {
        _canShowCross = true;
        // Anchors (0.5, 0.5) centre the same 170x200 video, raised by 25.
        GlobalAds.SetVideoInCutCrossPromoPosition(new Vector2(0, 25),
            new Vector2(170, 200), new Vector2(0.5f, 0.5f), new Vector2(0.5f, 0.5f));
        GlobalAds.ShowVideoInCutCrossPromo();
    }

    private void Update()
    {
        // Closing is repeated every frame while display is off, so a promo that shows later, after
        // loading, is also closed.
        if (!_canShowCross && GlobalAds.IsVideoInCutCrossPromoShown)
        {
            GlobalAds.CloseVideoInCutCrossPromo();
        }
            
    }

    public void ShowGameOver(bool useContinue)
    {
        // Everything inside runs one second after the call, not at once.
        StartCoroutine(Delay(1f,
            delegate
            {
                ShowCenterVideoInCut();
                mainMenuObj.SetActive(false);
                gamePlayObj.SetActive(false);
                gameOverObj.SetActive(true);
                passLevelObj.SetActive(false);
                adContinue.SetActive(useContinue);
                // This cancels every coroutine on this component, such as a pending NextLevel, an
                // earlier AdClose or a running restart-button delay. AdClose is started after it
                // so this call does not cancel it.
                StopAllCoroutines();
                if (useContinue)
                {
                    StartCoroutine(AdClose());
                }
            }));
    }

    /// <summary>
    /// The continue offer is withdrawn after five seconds if the player has not acted on it.
    /// </summary>
    private IEnumerator AdClose()
    {
        yield return new WaitForSeconds(5);
        if (adContinue.activeSelf)
        {
            adContinue.SetActive(false);
        }
    }

    public void ShowPassLevel()
    {
        StartCoroutine(Delay(1f,
            delegate
            {
                // Both rate-us steps run one second after the call. The next-count step is skipped
                // only when an interstitial is due, meaning at least 3 actions and an ad loaded,
                // so the rate prompt and the interstitial are not both counted on the same pass.
                RateUS.CountToShow = 2;
                if (GameController.InterActionCount < 3 || !GlobalAds.IsInterstitialAdLoaded)
                    RateUS.NextCountToRate();
                mainMenuObj.SetActive(false);
                gamePlayObj.SetActive(false);
                gameOverObj.SetActive(false);
                passLevelObj.SetActive(true);
                // The next level starts 0.8 s after this screen appears, about 1.8 s after
                // ShowPassLevel was called.
                StartCoroutine(NextLevel());
            }));
    }

    private IEnumerator Delay(float time, System.Action callback)
    {
        yield return new WaitForSeconds(time);
        callback();
    }

    public void RestartGame()
    {
        // The interstitial check comes before the game is reset and restarted.
        ShowInter();
        gameController.GameOver();
        gameController.StartGame();
    }

    public IEnumerator NextLevel()
    {
        yield return new WaitForSeconds(0.8f);
        ShowInter();

        gameController.StartGame();
    }

    private void ShowInter()
    {
        // Below 3 counted actions nothing happens. At 3 or more, the counter is reset and sound
        // muted only when an ad is loaded; otherwise the counter stays, so the next call tries
        // again. The show call is made in either case.
        if (GameController.InterActionCount >= 3)
        {
            if (GlobalAds.IsInterstitialAdLoaded)
            {
                SoundController.Instance.SwitchSound(false);
                GameController.InterActionCount = 0;
            }

            GlobalAds.ShowInterstitialAd(null, delegate
            {
                // On close, sound is switched back on and the next interstitial is requested, so
                // one is ready when the counter reaches 3 again.
                SoundController.Instance.SwitchSound(true);
                Debug.Log("Show inter blyat");
                GlobalAds.RequestInterstitialAd();
            });
        }
    }

    public void ShowSkinMenu()
    {
        GlobalAds.CloseVideoInCutCrossPromo();
        GlobalAds.RequestVideoInCutCrossPromo();
        _canShowCross = false;

        mainMenuObj.SetActive(false);
        gamePlayObj.SetActive(false);
        gameOverObj.SetActive(false);
        passLevelObj.SetActive(false);
        skipMenu.SetActive(true);
        // The position is saved before the character moves to the shop pose at (0, 1, 0);
        // ShowMainMenu puts it back.
        _startPosition = CharacterController.Instance.transform.localPosition;
        CharacterController.Instance.transform.localPosition = _shopPosition;
        _shopOpened = true;
    }

    public void ShowPerfectJumpText(Vector3 position, string message)
    {
        // An empty pool means no popup, so an unassigned inspector array cannot cause an index
        // error here.
        if (rewardedCanvasPull.Length == 0)
        {
            return;
        }

        if (index == rewardedCanvasPull.Length - 1)
        {
            index = 0;
        }
        else
        {
            index++;
        }
        // The position is taken from the argument but its Y is forced to 1, so every popup appears
        // at the same height.
        rewardedCanvasPull[index].transform.position = position;
        rewardedCanvasPull[index].transform.position = new Vector3(rewardedCanvasPull[index].transform.position.x, 1,
            rewardedCanvasPull[index].transform.position.z);
        // Deactivating and reactivating the object makes its enable-time behaviour run again, even
        // when the slot is reused while still visible.
        rewardedCanvasPull[index].gameObject.SetActive(false);
        rewardTextPull[index].text = message;
        rewardedCanvasPull[index].gameObject.SetActive(true);
    }


    /// <summary>
    /// Works like ShowPerfectJumpText and uses the same ring, but the text comes from
    /// SetGreetingsText.
    /// </summary>
    public void SetCanvasPosition(float dist, float min, float max, Vector3 position)
    {
        if (rewardedCanvasPull.Length == 0)
        {
            return;
        }

        if (index == rewardedCanvasPull.Length - 1)
        {
            index = 0;
        }
        else
        {
            index++;
        }
        rewardedCanvasPull[index].transform.position = position;
        rewardedCanvasPull[index].transform.position = new Vector3(rewardedCanvasPull[index].transform.position.x, 1,
            rewardedCanvasPull[index].transform.position.z);
        rewardedCanvasPull[index].gameObject.SetActive(false);
        rewardTextPull[index].text = SetGreetingsText(dist, min, max);
        rewardedCanvasPull[index].gameObject.SetActive(true);
    }

    public void SetTutorialPosition(Vector3 position)
    {
        // The previous hint is hidden before the cursor moves, so only one tap hint is visible at
        // a time. Unlike the popup ring, there is no empty-array check.
        tutorialTapHints[tutorialindex].gameObject.SetActive(false);
        if (tutorialindex == tutorialTapHints.Length - 1)
        {
            tutorialindex = 0;
        }
        else
        {
            tutorialindex++;
        }

        tutorialTapHints[tutorialindex].transform.position = position;
        tutorialTapHints[tutorialindex].transform.position = new Vector3(tutorialTapHints[tutorialindex].transform.position.x, 1,
            tutorialTapHints[tutorialindex].transform.position.z);
        tutorialTapHints[tutorialindex].gameObject.SetActive(true);
    }
    
    public void SetTutorialWrongTapPosition(Vector3 position)
    {
        // The wrong-tap hints use their own cursor and array, with the same hide-advance-show
        // rotation as the tap hints.
        tutorialWrongTapHints[tutorialWrongTapIndex].gameObject.SetActive(false);
        if (tutorialWrongTapIndex == tutorialWrongTapHints.Length - 1)
        {
            tutorialWrongTapIndex = 0;
        }
        else
        {
            tutorialWrongTapIndex++;
        }

        tutorialWrongTapHints[tutorialWrongTapIndex].transform.position = position;
        tutorialWrongTapHints[tutorialWrongTapIndex].transform.position = new Vector3(tutorialWrongTapHints[tutorialWrongTapIndex].transform.position.x, 1,
            tutorialWrongTapHints[tutorialWrongTapIndex].transform.position.z);
        tutorialWrongTapHints[tutorialWrongTapIndex].gameObject.SetActive(true);
    }

    private string SetGreetingsText(float dist, float min, float max)
    {
        // Bounds are exclusive: with min 0.2 and max 0.8, a dist of 0.5 gets a greeting but 0.8
        // does not, unless it is the best platform. Random.Range with int arguments excludes the
        // upper bound, so every greeting can be picked, and greetings must not be empty when this
        // branch runs.
        if ((dist > min && dist < max) || gameController.isBestPlatform())
        {
            return greetings[UnityEngine.Random.Range(0, greetings.Length)];
        }

        if (gameController.IsCombo)
        {
            return "x2";
        }

        // An empty string still activates the popup, just with no visible text.
        return "";
    }

    public void TapRestartDelay()
    {
        StartCoroutine(TapAlowDelay());
    }

    IEnumerator TapAlowDelay()
    {
        // Disabling the Button component for one second blocks repeated restart taps while the
        // object stays visible.
        _RestartButton.enabled = false;
        yield return new WaitForSeconds(1);
        _RestartButton.enabled = true;
    }

    public void UpdateLevelProgressUI(float value)
    {
        levelProgressSlider.value = value;
    }

    public void UpdateChestTimerValue(string value)
    {
        chestTimer.text = value;
    }

    public void OpenChestWindow(bool activeSelf)
    {
        chestWindow.SetActive(activeSelf);
    }

    public void SkipButtonActivate(bool state)
    {
    }

    public void SkipTypeActivate(bool state)
    {
    }

    public void SetLevelProgressText(int from, int to)
    {
        gameLevelDisplay.text = "Level " + from;
        levelFrom.text = from.ToString();
        levelTo.text = to.ToString();
    }

    public void ResetHeroForVideo()
    {
        adContinue.SetActive(false);
        gameController.ResetHeroForVideo();
    }

    public void EnableChestIcon(bool state)
    {
        chestIcon.SetActive(state);
    }

    public void PlayChestAnimation(int reward)
    {
        chestAnimation.SetActive(true);
        // A reward of 15 shows as "+15".
        chestReward.text = "+" + reward;
        chestAnimation.GetComponent<Animation>().Play();
    }

    public void SwitchSoundUIButton(bool state)
    {
    }
}
