/*
 * Supplies the tuning numbers and random rolls that shape a level: platform radius, angle, speed
 * and direction, spawn chances for crystals, spikes and NPCs, score and experience. On Awake it
 * registers itself as the shared instance and fills its fields, either from the LevelData entry
 * matching DataManager's level number or, past the end of that list, from a generated set mixed
 * with the inspector values. Callers then read the fields or call the Get methods, which roll each
 * time they are called. Two context-menu commands jump to a generated level and reassign colours
 * across the level list.
 */
using UnityEngine;

public class BalanceController : MonoBehaviour
{
    private static BalanceController instance;
    [Header("Level Data")]
    private LevelData _levelData;
    public DataController _dataController;

    [Header("game Length is calculating in platform amount")]
    [Range(10, 100)]
    public int gameLength = 20;

    [Header("Balance")]
    [Range(0.1f, 0.5f)]
    public float jumpsRange;
    [Range(0f, 0.5f)]
    public float bestjumpsRange;

    public int[] branchIndexes = new int[1];
    [Header("Color set")]
    [Range(0, 3)]
    public int levelColor;


    [Header("Random set")]
    public bool randomSet;
    public int extrmumIndex = -1;

    [Header("Platform Balance")]
    [Range(0, 45)]
    [Space(10)]
    public int minPlatformSpawnAngle = 0;
    [Range(135, 180)]
    public int maxPlatformSpawnAngle;
    [Range(1, 1.5f)]
    [Space(10)]
    public float minPlatformSpawnRadius;
    [Range(1.5f, 2f)]
    public float maxPlatformSpawnRadius;
    [Range(1, 126)]
    [Space(10)]
    public int minPlatformSpeed;
    [Range(100, 700)]
    public int maxPlatformSpeed;
    [Range(0, 100)]
    public int extraSpeedProbability;
    [Range(1.5f, 2)]
    [Space(5)]
    public float sizeOfSlopingPlatform;
    public int upDownPlatformlSpawnProbability = 70;


    [Header("Crystal Balance")]
    [SerializeField]
    [Space(10)]
    private int minCrystalAngle = 1;
    [SerializeField]
    private int maxCrystalAngle = 360;
    [SerializeField]
    private int crystalSpawnProbability = 70;


    [Header("NPC Balance")]
    [SerializeField]
    [Space(10)]
    [Range(0, 45)]
    public int minNPCSpawnAngleLeftSide = 30;
    [Range(135, 180)]
    public int maxNPCSpawnAngleLeftSide = 75;
    [Range(0, 45)]
    public int minNPCSpawnAngleRightSide = 110;
    [Range(135, 180)]
    public int maxNPCSpawnAngleRightSide = 150;

    [SerializeField]
    private int NPCSpawnProbability = 70;


    [Header("Spike Balance")]
    [SerializeField]
    [Space(10)]
    private int spikeSpawnProbability = 70;
    [SerializeField]
    private int extraMeshProbability = 10;

    public bool letSpawnChest;
    public bool hasLevelKey;

    /// <summary>
    /// Lazy accessor: returns the stored instance, else one found in the scene, else a new
    /// GameObject carrying a fresh component.
    /// </summary>
    public static BalanceController Instance
    {
        get
        {
            if (instance == null)
            {
                BalanceController obj = FindObjectOfType<BalanceController>();
                if (obj == null)
                {
                    instance = new GameObject(typeof(BalanceController).ToString(), typeof(BalanceController)).GetComponent<BalanceController>();
                }
                else
                {
                    instance = obj;
                }
            }
            return instance;
        }

        private set
        {
            // Keeps only the first instance; another one is destroyed, though the passed
            // value is the component, not its GameObject.
            if ((instance == null || instance == value) && value.GetComponent<BalanceController>() != null)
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
        // InitializeData runs here in Awake, so DataManager.Instance and _dataController must be
        // usable this early, and other scripts see the level values from their Start on.
        Instance = this;
        InitializeData();
    }

    /// <summary>
    /// Float Random.Range includes both ends, so the radius can equal either bound.
    /// </summary>
    public float GetPlatformRadius()
    {
        return UnityEngine.Random.Range(minPlatformSpawnRadius, maxPlatformSpawnRadius);
    }

    public int GetPlatformAngle(float radius)
    {
        // Integer Random.Range excludes its upper bound, hence the +1 so maxPlatformSpawnAngle
        // itself can come up.
        int angle = UnityEngine.Random.Range(minPlatformSpawnAngle, maxPlatformSpawnAngle + 1);
        // A radius above sizeOfSlopingPlatform discards the first roll and picks 35..69 or
        // 110..134 with even odds, whatever the min/max angle fields say.
        if (radius > sizeOfSlopingPlatform)
        {
            if (UnityEngine.Random.Range(0, 2) == 1)
            {
                angle = UnityEngine.Random.Range(35, 70);
            }
            else
            {
                angle = UnityEngine.Random.Range(110, 135);
            }
        }
        return angle;
    }

    public float GetUpDownPlatformRadius() => 1f;

    /// <summary>
    /// Crystals count ten points each: score 12 with 3 crystals gives 12 + 30 = 42.
    /// </summary>
    public int GetExp(int score, int crystals) => (score + (crystals * 10)) * 1;

    /// <summary>
    /// The roll is 0 or 1; a 1 gives -1 and a 0 gives 1.
    /// </summary>
    public int GetPlatformDirection() => UnityEngine.Random.Range(0, 2) > 0 ? -1 : 1;

    public int GetPlatformSpeed(int currIndex, out bool isExtra)
    {
        // The roll runs 0..100 and must beat extraSpeedProbability; at 30 that is 70 of 101
        // results, and never before platform index 6.
        isExtra = UnityEngine.Random.Range(0, 101) > extraSpeedProbability && currIndex > 5;
        // Both ranges climb by 2 per index, and the extra one adds half of each bound; with min
        // 50, max 300, index 10 the normal range is 70..319 and the extra one 95..469.
        return isExtra ? UnityEngine.Random.Range(minPlatformSpeed + currIndex * 2 + (minPlatformSpeed / 2), maxPlatformSpeed + currIndex * 2 + (maxPlatformSpeed / 2)) : UnityEngine.Random.Range(minPlatformSpeed + currIndex * 2, maxPlatformSpeed + currIndex * 2);
    }

    /// <summary>
    /// The roll runs 0..99 and true needs it above the threshold; at 70 only 71..99 pass, 29 of 100
    /// results. The three spawn checks below work the same way and ignore currIndex.
    /// </summary>
    public bool GetUpDownPlatformPropability() => UnityEngine.Random.Range(0, 100) <= upDownPlatformlSpawnProbability ? false : true;

    public bool GetCrystalSpawnProbability(int currIndex) => UnityEngine.Random.Range(0, 100) <= crystalSpawnProbability ? false : true;

    public bool GetSpikeSpawnProbability(int currIndex) => UnityEngine.Random.Range(0, 100) <= spikeSpawnProbability ? false : true;

    public bool GetNPCSpawnProbability(int currIndex) => UnityEngine.Random.Range(0, 100) <= NPCSpawnProbability ? false : true;

    /// <summary>
    /// The upper bound is excluded, so with the default 360 the angle stops at 359.
    /// </summary>
    public int GetCrystalAngle() => UnityEngine.Random.Range(minCrystalAngle, maxCrystalAngle);

    /// <summary>
    /// Picks a side with even odds, then rolls that side's min..max-1; the right-side defaults of
    /// 110 and 150 lie outside the ranges set on their fields.
    /// </summary>
    public int GetNPCAngle() => UnityEngine.Random.Range(0, 2) == 1 ? UnityEngine.Random.Range(minNPCSpawnAngleLeftSide, maxNPCSpawnAngleLeftSide) : UnityEngine.Random.Range(minNPCSpawnAngleRightSide, maxNPCSpawnAngleRightSide);

    /// <summary>
    /// A combo doubles the point for the jump.
    /// </summary>
    public int GetScore(bool isCombo) => isCombo ? 2 : 1;

    public float CheckCollisions(int angle, int prevAngle, float radius)
    {
        // Both angles must fall below 40 or above 120 (40 and 120 themselves stay in the middle
        // band); only then is the radius replaced by a fresh 1..1.3 roll, otherwise the passed
        // radius returns unchanged.
        if ((angle < 40 || angle > 120) && (prevAngle < 40 || prevAngle > 120))
        {
            return UnityEngine.Random.Range(1f, 1.3f);
        }
        else
        {
            return radius;
        }

    }

    /// <summary>
    /// Returns the setting itself, not a roll; the caller decides how to use it.
    /// </summary>
    public int GetExtraMeshProbability() => extraMeshProbability;

    #region Level Data Managment (Perfect/Best Jump, Game length, Branch indexes, Extremum index)

    LevelData GetLevelData()
    {
        // Indexes levelDataList by the level number directly, so it throws on an index past the
        // end; InitializeData checks the bound first.
        int levelNumber = DataManager.Instance.GetLevelNumber();
        return _dataController.levelDataList[levelNumber];
    }

    void SetBranchIndexes()
    {
        // An empty array in the level data keeps the current branchIndexes, the inspector's or the
        // default one-element array.
        if (_levelData.branchIndexes.Length != 0)
        {
            branchIndexes = new int[_levelData.branchIndexes.Length];
            for (int i = 0; i < _levelData.branchIndexes.Length; i++)
            {
                branchIndexes[i] = _levelData.branchIndexes[i];
            }
        }
    }

    public string GetPerfectJumpText(float distance)
    {
        // Smaller distance is better: 0.01 gives Insane, 0.05 Awesome, 0.2 Good.
        string perfectText = "Good";
        if (distance <= 0.017f)
        {
            perfectText = "Insane";
        }
        else if (distance <= 0.09)
        {
            perfectText = "Awesome";
        }

        return perfectText;
    }
    #endregion

    #region Data Initialize

    void InitializeData()
    {
        int levelNumber = DataManager.Instance.GetLevelNumber();
        // Indices past the end of levelDataList take the generated branch.
        if (levelNumber < _dataController.levelDataList.Length)
        {
            _levelData = GetLevelData();

            jumpsRange = _levelData.jumpsRange;
            bestjumpsRange = _levelData.BestjumpsRange;

            gameLength = _levelData.gameLength;

            SetBranchIndexes();

            extrmumIndex = _levelData.extrmumIndex;

            randomSet = _levelData.randomSet;
            // A fixed colour is taken only when randomSet is off.
            if (!randomSet)
            {
                levelColor = _levelData.Color;
            }
            else
            {
                // Random colour for data levels takes 0..3, as ResetColors and the generated
                // branch do.
                levelColor = UnityEngine.Random.Range(0, 4);
            }

            letSpawnChest = _levelData.letSpawnChest;
            hasLevelKey = _levelData.hasLevelKey;

            upDownPlatformlSpawnProbability = _levelData.upDownPlatformlSpawnProbability;

            minPlatformSpawnRadius = _levelData.minPlatformSpawnRadius;
            maxPlatformSpawnRadius = _levelData.maxPlatformSpawnRadius;
            minPlatformSpawnAngle = _levelData.minPlatformSpawnAngle;
            maxPlatformSpawnAngle = _levelData.maxPlatformSpawnAngle;
            extraSpeedProbability = _levelData.extraSpeedProbability;
            sizeOfSlopingPlatform = _levelData.sizeOfSlopingPlatform;
            minPlatformSpeed = _levelData.minPlatformSpeed;
            maxPlatformSpeed = _levelData.maxPlatformSpeed;

            extraMeshProbability = _levelData.extraMeshProbability;

            crystalSpawnProbability = _levelData.crystalSpawnProbability;
            minCrystalAngle = _levelData.minCrystalAngle;
            maxCrystalAngle = _levelData.maxCrystalAngle;

            minNPCSpawnAngleRightSide = _levelData.minNPCSpawnAngleRightSide;
            maxNPCSpawnAngleRightSide = _levelData.maxNPCSpawnAngleRightSide;
            minNPCSpawnAngleLeftSide = _levelData.minNPCSpawnAngleLeftSide;
            maxNPCSpawnAngleLeftSide = _levelData.maxNPCSpawnAngleLeftSide;
            NPCSpawnProbability = _levelData.NPCSpawnProbability;

            spikeSpawnProbability = _levelData.spikeSpawnProbability;
        }
        else
        {
            // Generated levels are 25..29 platforms long with a single branch at index 5..14;
            // fields not set here, such as platform radius, angle and speed, keep their inspector
            // values.
            gameLength = UnityEngine.Random.Range(25, 30); branchIndexes = new int[1];
            for (int i = 0; i < branchIndexes.Length; i++) { branchIndexes[i] = UnityEngine.Random.Range(5, 15); }
            extrmumIndex = 3;
            randomSet = true;
            levelColor = UnityEngine.Random.Range(0, 4);
            letSpawnChest = true;
            // Every level number divisible by 3 gets a key, e.g. 9 and 12 but not 10.
            if (DataManager.Instance.GetLevelNumber() % 3 == 0) { hasLevelKey = true; } else { hasLevelKey = false; }
            // Crystals roll at 20..39 and spikes at 75..89; under the threshold test of the spawn
            // checks, lower numbers mean more spawns.
            crystalSpawnProbability = UnityEngine.Random.Range(20, 40);
            spikeSpawnProbability = UnityEngine.Random.Range(75, 90);
        }
    }
    #endregion

    #region RUN
    [ContextMenu("Set level out of level list range")]
    public void SetOutOfRangeLevel()
    {
        // Length + 1 is beyond the highest valid index, Length - 1, so the next InitializeData
        // takes the generated branch.
        DataManager.Instance.SetLevelNumber(1 + _dataController.levelDataList.Length);
    }

    [ContextMenu("RUN : Reset Colors")]
    public void ResetColors()
    {
        int colorIndex = 0;
        for (int i = 0; i < _dataController.levelDataList.Length; i++)
        {
            // Writes straight into the shared level data, cycling 0,1,2,3,0... in list order, so
            // level 5 gets colour 1.
            _dataController.levelDataList[i].Color = colorIndex;
            colorIndex++;
            if (colorIndex > 3) { colorIndex = 0; }
        }
    }
    #endregion
}
