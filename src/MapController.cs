/*
 * Builds a level out of round platforms one step at a time: each GenerateField call, until the
 * last platform is placed, adds the next main-path platform touching the previous one, then may
 * add a crystal, key, spike, NPC, decor block, tutorial hint, and finally the finish marker and
 * chest. Radii, angles, speeds and spawn chances come from BalanceController; level length and
 * tutorial state come from GameController. After the step counts listed in callingBranch the path
 * forks: GenerateBranch keeps extending the main path while AdditionPlatform grows a side chain,
 * and when a main platform would overlap that chain it is swung around its predecessor until
 * clear, the rest of the chain is hidden and the branch closes. Outside branch ranges, sets of
 * three linked up-down platforms may be inserted. Platform transforms, radii and angles live in
 * parallel lists indexed by platform index, which the spawn and Remove methods read back.
 */
using System.Collections;using System.Collections.Generic;using UnityEngine;

public class MapController : MonoBehaviour
{
    /// <summary>
    /// Backing field for Instance; Awake stores this component through the private setter.
    /// </summary>
    private static MapController instance;

    [SerializeField] [Space(10)] private Transform rootPlatform;
    [SerializeField] private Transform platformParentObj;
    [SerializeField]
    private List<Material> decorMaterial = new List<Material>();
    [SerializeField]
    private List<GameObject> levelEffects = new List<GameObject>();

    /// <summary>
    /// platformsList, distancesList and anglesList run in parallel: entry k holds main platform k,
    /// its radius and its absolute placement angle in degrees.
    /// </summary>
    [Header("Platform params")][Space(10)] public List<Transform> platformsList = new List<Transform>();
    public List<float> distancesList = new List<float>();
    public List<int> anglesList = new List<int>();
    public List<Transform> decorList = new List<Transform>();
    /// <summary>
    /// Holds the platform index recorded when each crystal spawned, in the same order as
    /// crystalList, so RemoveCrytal can match crystal k with that platform.
    /// </summary>
    private List<int> dependsPlatformWithCrystal = new List<int>();

    [SerializeField] private List<Transform> crystalList = new List<Transform>();
    public List<Transform> NPClList = new List<Transform>();
    /// <summary>
    /// Per platform index, true stops SpawnSpikeLeftSide at that index; GenerateField and
    /// GenerateBranch set it at the first and last platform of a branch.
    /// </summary>
    [SerializeField] private bool[] spikesBlockingAtIndex = new bool[1000];
    public List<Transform> spikeList = new List<Transform>();
    /// <summary>
    /// Cleared in Awake when the player already holds a key and after SpawnKey places one, so at
    /// most one key appears.
    /// </summary>
    bool shouldSpawnKey = true;

    private float decordistanceX;
    private int decorDistanceY;
    private bool isExtraPlatform;
    private Vector3 prevPosition = Vector3.zero;
    /// <summary>
    /// x and z of the swung main platform found by RotatePlatformUntilSetBetween, used by the next
    /// GenerateBranch spawn; ResetBranch zeroes it and CheckIfNewPositonEmpty treats x == 0 as not
    /// yet computed.
    /// </summary>
    float[] rotatedPlatformPosision = new float[2];
    private List<Transform> platformsBranchPlatformList = new List<Transform>();
    private List<float> distancesBranchList = new List<float>();
    private List<int> anglesBranchList = new List<int>();
    /// <summary>
    /// Holds the radius of each side-chain platform, in the same order as
    /// platformsBranchPlatformList; it is the second term of the overlap distance tests.
    /// </summary>
    private List<float> prevPosTinyPart = new List<float>();
    Vector3 prevBranchPosition = Vector3.zero;
    public bool allowUpDown = true;

    GameObject cachedLinkedPlatform;
    GameObject cachedlinkToFinishUpDown;
    /// <summary>
    /// One entry per callingBranch entry: the main-path index where that branch closed, with 0 read
    /// by OutBranch as not closed yet; it must be at least as long as callingBranch.
    /// </summary>
    public List<int> connecntedIndex = new List<int>();
    /// <summary>
    /// Main platforms placed at a rejoin position; GameController.conectedPlatform gets the name of
    /// the latest one.
    /// </summary>
    public List<Transform> connecntedPlatforms = new List<Transform>();
    [Header("Crystal params"), Space(10), SerializeField]
    private Transform crystalPref;
    [SerializeField] private Transform crystalParentObj;
    [SerializeField] private float offsetCrystalPositionY;

    [Header("NPC params"), Space(10), SerializeField]
    private Transform NPCPref;
    [SerializeField] private Transform NPCParentObj;
    [SerializeField] private float offsetNPCPositionY;
    [SerializeField] private Transform tapHints;

    [Header("Spike params"), Space(10), SerializeField]
    private Transform spikePref;
    [SerializeField] private Transform spikeParentObj;
    [SerializeField] private float offsetSpikePositionY;
    [SerializeField] private float platformScaleY;

    private float platformOffsetY;
    private int sideForSpike;
    
    [Header("Decor params"), Space(5), SerializeField]
    private Transform decorBlockPref;
    [SerializeField] private Transform decorParentObj;
    [SerializeField] private Transform bestPrefab;
    private Transform _bestPref;
    public GameObject _chestPrefab;
    public GameObject _chestInstance;

    public GameObject _keyPrefab;
    public bool hasLevelKey = false;
    /// <summary>
    /// Result of RotatePlatformUntilSetBetweenAfter, consumed by GenerateBranch right after the
    /// call together with intersactedAfter.
    /// </summary>
    private Vector3 posIntersactionAfter = Vector3.zero;
    private int keySide;
    
    [SerializeField] private float bestScoreEffectOffsetY;
    
    [SerializeField, Space(10)] private float offsetDecorPlatform;
    [SerializeField] private float maxDistanceDecorPlatformX;
    [SerializeField] private int decorRemoveIndex;
    [SerializeField] private int crystalRemoveIndex;
    private int minCrystalindex;
    private BalanceController ballanceController;
    private float previousRadius;
    private float currentRadius;
    /// <summary>
    /// Main-path index of the current step: after generation platformsList[index] is the newest
    /// main platform, and spawns read index - 1 for the one before it.
    /// </summary>
    private int index;
    /// <summary>
    /// How many main platforms RemovePlatform has hidden, which is also the next one to hide.
    /// </summary>
    private int usedPlatforms; 
    private Transform nextPlatform;
    [HeaderAttribute("INDEX WHEN CREATE BRANCHING")]
    public int[] callingBranch;
    private int branchNumber;
    /// <summary>
    /// Centre of the main platform before the current one, the pivot for swings; prevPosition has
    /// already moved on by the time the overlap checks run.
    /// </summary>
    Vector3 cachedPrevPos;
    /// <summary>
    /// Overlaps resolved in the current branch: 0 while the side chain grows, 1 once the main path
    /// was swung, 2 after the closing platform.
    /// </summary>
    int platformWithHugeAngles; 
    /// <summary>
    /// Side-chain platforms placed in the current branch; it selects the angle band in
    /// AdditionPlatform and GenerateBranch.
    /// </summary>
    int branchPlatformIndex ;
    float previousBranchPlatformRadius;
    /// <summary>
    /// Also counts side-chain platforms and bounds the overlap scans and DeleteAdditionalPlatform.
    /// </summary>
    int indexesTinyPart;
    /// <summary>
    /// Step counter advanced with index, including up-down platforms, and compared against
    /// callingBranch.
    /// </summary>
    int _eventToCreateBranching;
    /// <summary>
    /// Radius of the current main platform, kept because AdditionPlatform overwrites currentRadius
    /// before the second overlap check.
    /// </summary>
    float cachedCurrRadiusPlatform;
    bool letSpawnRotatedPlatform;
    bool allowBranching = false;
    /// <summary>
    /// Set when a branch closes; ResetBranch clears it only if another callingBranch entry exists,
    /// so otherwise branching stays off.
    /// </summary>
    bool permanentBlock;
    public int upDownPlatformAmgle;
    /// <summary>
    /// Set by SetLastPlatform; afterwards GenerateField does nothing.
    /// </summary>
    bool genarateCompleted = false;
    bool intersactedAfter = false;
    /// <summary>
    /// Tutorial hints placed so far, capped at five.
    /// </summary>
    int hintsAmount;

    /// <summary>
    /// Looks for an existing MapController in the scene and, if none exists, creates a new
    /// GameObject carrying one; the result is cached in instance.
    /// </summary>
    public static MapController Instance
    {
        get
        {
            if (instance == null)
            {
                var temp = FindObjectOfType<MapController>();
                if (temp == null)
                {
                    instance = new GameObject(typeof(MapController).ToString(), typeof(MapController))
                        .GetComponent<MapController>();
                }
                else
                {
                    instance = temp;
                }
            }

            return instance;
        }
        // Only the first instance is kept. Another value has its MapController component
        // destroyed immediately, not its whole GameObject.
        private set
        {
            if ((instance == null || instance == value) && value.GetComponent<MapController>() != null)
                instance = value;
            else
                DestroyImmediate(value);
        }
    }

    public float PlatformScaleY
    {
        get => platformScaleY;
    }

    public float PlatformOffsetY
    {
        // Platforms sit at height 1 - platformScaleY; with platformScaleY 0.4 they are placed at y
        // 0.6.
        get => ((platformScaleY - 1) * -1) ;
    }

    private void  Awake()
    {
        Instance = this;
        // A player who already holds at least one key gets no key in this level.
        if(DataManager.Instance.GetKeyAmount() >= 1) shouldSpawnKey = false;
    }

    private void Start()
    {
        // Generation methods fetch this again when null, covering calls made before Start runs.
        ballanceController = BalanceController.Instance;
    }


    /// <summary>
    /// Method of generation Field
    /// </summary>
    [ContextMenu("RUN : Generate FIELD")]
    public void GenerateField()
    {
	    // Once the last platform has been placed, further calls return without generating
	    // anything.
	    if (!genarateCompleted)
	    {
            if (!allowBranching)
            {
                GeneratePlatform();
            }
            else
            {
                GenerateBranch();
            }
            // The spawners run after this step's platform exists; most read the previous platform
            // at index - 1 and the angle at index.
            SpawnCrystal();
            SpawnKey();
            SpawnSpikeLeftSide();
            SpawnNPC();
            // Sets the offsets SpawnEnvironmentBlock reads next, so it must come first; during
            // branching currentRadius here is the side platform's radius, since AdditionPlatform
            // assigned it last.
            EnvBlockCoordinates(currentRadius);
            SpawnEnvironmentBlock();
            // Checked before index is incremented, so it sees the platform just placed.
            SetLastPlatform();
            SpawnTutorialTipsLeft();

            // Starts a branch once the step counter passes the current threshold, e.g.
            // callingBranch[branchNumber] = 10 triggers at counter 11, provided no branch is
            // active and 2 * extrmumIndex platforms still fit; the next step's platform is kept
            // free of spikes.
            if (!allowBranching && _eventToCreateBranching > callingBranch[branchNumber] && !permanentBlock && callingBranch[branchNumber] > 0 && EnoughPlatformUnitlFinish())
            {
                spikesBlockingAtIndex[index+1] = true;
                allowBranching = true;
            }
            else if (index > 3 && index+4 < GameController.Instance.GetLevelLength() && ballanceController.GetUpDownPlatformPropability() && OutBranch() && !allowBranching)
            {
                GenerateUpDownPlatform();
            }
            
            // index counts main platforms; the up-down set has already advanced it by three.
            index++;
            _eventToCreateBranching++;
            
        
        }
         
    }

    public void GenerateBranch()
    {
        if (ballanceController == null)
        {
            ballanceController = BalanceController.Instance;
        }
        // The very first platform has radius 1 and angle 0.
        currentRadius = index > 0 ? ballanceController.GetPlatformRadius() : 1;
        int angle = index > 0 ? ballanceController.GetPlatformAngle(currentRadius) : 0;
        
        if (index > 0)
        {
            // While branching, the main path turns at 90 to 114 degrees until the side chain
            // reaches extrmumIndex, then at 30 to 34; integer Random.Range excludes its upper
            // bound.
            if (_eventToCreateBranching > callingBranch[branchNumber] && allowBranching)
            {
                if (branchPlatformIndex < ballanceController.extrmumIndex)
                    angle = Random.Range(90, 115);
                else
                {
                    angle = Random.Range(30, 35);
                }
            }
            // True only when exactly one overlap was resolved: this platform closes the branch at
            // 110 to 129 degrees, records where it rejoined, resets the branch state and gets no
            // spike.
            if (platformWithHugeAngles < 2 && platformWithHugeAngles == 1)
            {
                
                    angle = Random.Range(110, 130);
                    allowBranching = false;
                    permanentBlock = true;
                    platformWithHugeAngles ++;
                    connecntedIndex[branchNumber] = index;
                    ResetBranch();
                    spikesBlockingAtIndex[index] = true;
                
            }
            // The first three side-chain steps keep the main platform at radius 1; later
            // CheckCollisions adjusts the radius from this and the previous angle.
            if (branchPlatformIndex < 3)
                currentRadius = 1;
            else
            {
                currentRadius = ballanceController.CheckCollisions(angle, anglesList[index - 1], currentRadius);
            }

        }
       
        // Appended before placement so list index k always matches platform k.
        anglesList.Add(angle);
        distancesList.Add(currentRadius);
        // Centre = previous centre + (previous radius + current radius) rotated by the absolute
        // angle in x/z, so the circles touch: from (0,0), radii 1 and 1.5 at 90 degrees give (0,
        // 2.5).
        float calcDistance = previousRadius + currentRadius;
        Vector3 axis = new Vector3(prevPosition.x + calcDistance, 0, prevPosition.z);
        axis -= prevPosition;
        float[] curentPosition = new float[2];
        curentPosition[0] = axis.x * Mathf.Cos(angle * Mathf.Deg2Rad) -
                            axis.z * Mathf.Sin(angle * Mathf.Deg2Rad) + prevPosition.x;
        curentPosition[1] = axis.x * Mathf.Sin(angle * Mathf.Deg2Rad) +
                            axis.z * Mathf.Cos(angle * Mathf.Deg2Rad) + prevPosition.z;
        // Both are overwritten later in this step but the swing calculations need the values from
        // before placement.
        cachedCurrRadiusPlatform = currentRadius;
        cachedPrevPos = prevPosition;
        // First overlap test, with a 0.1 margin, against side platforms from earlier steps; a hit
        // sets letSpawnRotatedPlatform and rotatedPlatformPosision for the spawn below.
        if (allowBranching)
        {
            CheckForIntersection(new Vector3(curentPosition[0], PlatformOffsetY, curentPosition[1]), previousRadius,
                angle);
        }
        Quaternion rot = Quaternion.Euler(0, 0, 0);
        Transform platform;
        if (!letSpawnRotatedPlatform)
        {
            platform = Instantiate(rootPlatform,
            new Vector3(curentPosition[0], PlatformOffsetY, curentPosition[1]),
            rot, platformParentObj);
            platform.transform.name = platform.transform.name.Replace("(Clone)", "_" + index);
            prevPosition = new Vector3(curentPosition[0], 0, curentPosition[1]);
        }
        else
        {
            // Swung placement: the platform marks where the main path rejoins, and the flag is
            // cleared so it applies once.
            platform = Instantiate(rootPlatform,
            new Vector3(rotatedPlatformPosision[0], PlatformOffsetY, rotatedPlatformPosision[1]),
            rot, platformParentObj);
            platform.transform.name = platform.transform.name.Replace("(Clone)", "_" + index);
            prevPosition = new Vector3(rotatedPlatformPosision[0], 0, rotatedPlatformPosision[1]);
            letSpawnRotatedPlatform = false;
            GameController.Instance.conectedPlatform = platform.gameObject.name;
            connecntedPlatforms.Add(platform);
            
        }
        platform.gameObject.GetComponent<PlatformController>().SetMaterialSet();
        platformsList.Add(platform);
        // --------------------------------------------------------
        int dir = ballanceController.GetPlatformDirection();
        sideForSpike = dir;
        platform.GetComponent<PlatformController>().speed = ballanceController.GetPlatformSpeed(index, out isExtraPlatform) * dir;
        
        AddRigidbodyToExtraPlatform(platform.gameObject);
        // --------------------------------------------------------

        float scale = 2 * currentRadius;
        // x and z scale equals the diameter, so a radius of 1.5 gives scale 3.
        platform.transform.localScale = new Vector3(scale, platformScaleY, scale);
        previousRadius = currentRadius;
        // --------------------------------------------------------
        if (_eventToCreateBranching > callingBranch[branchNumber] && allowBranching && platformWithHugeAngles == 0)
        {
            AdditionPlatform();
        }
        //---------------------------------------------------------

        if (allowBranching && platformWithHugeAngles == 0)
        {
            // Second test after the new side platform exists, without the margin; on a hit the
            // platform already spawned is moved to the swung position.
            CheckForIntersectionAfter(new Vector3(curentPosition[0], PlatformOffsetY, curentPosition[1]),
                previousRadius, angle);
            if (intersactedAfter)
            {
                intersactedAfter = false;
                platform.position = posIntersactionAfter;
                prevPosition = posIntersactionAfter;
                letSpawnRotatedPlatform = false;
                GameController.Instance.conectedPlatform = platform.gameObject.name;
                connecntedPlatforms.Add(platform);
            }
        }
    }

    /// <summary>
    /// Adds one side-chain platform: the first touches this step's main platform, later ones touch
    /// the previous side platform.
    /// </summary>
    private void AdditionPlatform()
    {
        currentRadius = ballanceController.GetPlatformRadius();

        int angle = ballanceController.GetPlatformAngle(currentRadius);
        if(branchPlatformIndex > 0)
        {
            
            
            // Below extrmumIndex the chain bends gently (35 to 44, then 45 to 74 degrees); from
            // extrmumIndex on it turns 90 to 114 degrees, back toward the main path.
            if (branchPlatformIndex < ballanceController.extrmumIndex)
            {
                if (branchPlatformIndex < 2)
                {
                    angle = Random.Range(35, 45);
                    currentRadius = 1;
                }
                else
                {
                    angle = Random.Range(45, 75);
                    currentRadius = ballanceController.CheckCollisions(angle, anglesBranchList[branchPlatformIndex - 1], currentRadius);
                }
            }
            else
            {
                
                angle = Random.Range(90, 115);
                // anglesList[index] is the main platform GenerateBranch added in this step.
                currentRadius = ballanceController.CheckCollisions(angle, anglesList[index], currentRadius);
            }

        }
        else
        {
            angle = Random.Range(30, 35);
            currentRadius = 1;
        }
        anglesBranchList.Add(angle);
        distancesBranchList.Add(currentRadius);
        
        float[] curentPosition;
        // The first side platform is anchored to the main platform just placed, using
        // previousRadius as its radius.
        if(branchPlatformIndex < 1)
        {
            float calcDistance = previousRadius + currentRadius;
            Vector3 axis = new Vector3(prevPosition.x + calcDistance, 0, prevPosition.z);
            axis -= prevPosition;
            curentPosition = new float[2];
            curentPosition[0] = (axis.x * Mathf.Cos(angle * Mathf.Deg2Rad) -
                            axis.z * Mathf.Sin(angle * Mathf.Deg2Rad) + prevPosition.x);
            curentPosition[1] = (axis.x * Mathf.Sin(angle * Mathf.Deg2Rad) +
                            axis.z * Mathf.Cos(angle * Mathf.Deg2Rad) + prevPosition.z);      
        }
        else
        {
            float calcDistance = previousBranchPlatformRadius + currentRadius;
            Vector3 axis = new Vector3(prevBranchPosition.x + calcDistance, 0, prevBranchPosition.z);
            axis -= prevBranchPosition;
            curentPosition = new float[2];
            curentPosition[0] = (axis.x * Mathf.Cos(angle * Mathf.Deg2Rad) -
                            axis.z * Mathf.Sin(angle * Mathf.Deg2Rad) + prevBranchPosition.x);
            curentPosition[1] = (axis.x * Mathf.Sin(angle * Mathf.Deg2Rad) +
                            axis.z * Mathf.Cos(angle * Mathf.Deg2Rad) + prevBranchPosition.z);
        }
        Quaternion rot = Quaternion.Euler(0, 0, 0);
        var platform = Instantiate(rootPlatform, new Vector3(curentPosition[0], PlatformOffsetY, curentPosition[1]), rot, platformParentObj);
        platform.transform.name = platform.transform.name.Replace("(Clone)", "_right_" + branchPlatformIndex);
        platform.gameObject.GetComponent<PlatformController>().SetMaterialSet();
        int dir = ballanceController.GetPlatformDirection();
        platform.GetComponent<PlatformController>().speed = ballanceController.GetPlatformSpeed(index, out isExtraPlatform) * dir;
        
        AddRigidbodyToExtraPlatform(platform.gameObject);
        platformsBranchPlatformList.Add(platform);
        float scale = 2 * currentRadius;
        platform.transform.localScale = new Vector3(scale, platformScaleY, scale);
        prevBranchPosition = new Vector3(curentPosition[0], 0, curentPosition[1]);
        previousBranchPlatformRadius = currentRadius;
        // Both counters advance together; ResetBranch zeroes them when the branch closes.
        branchPlatformIndex++;
        indexesTinyPart++;
        prevPosTinyPart.Add(previousBranchPlatformRadius);

     // Branch spikes need two side platforms, a chain still shorter than extrmumIndex and a
     // platform not marked extra.
     if (ballanceController.GetSpikeSpawnProbability(0) && platformsBranchPlatformList.Count > 1 && ballanceController.extrmumIndex > platformsBranchPlatformList.Count && !platform.GetComponent<PlatformController>().isExtra)
        {
            // The spike lies between the last two side platforms: the last angle turned 45 degrees
            // against the second-to-last platform's spin, at 0.8 of that platform's radius from
            // its centre.
            float angleForSpike = anglesBranchList[platformsBranchPlatformList.Count - 1];
            if (platformsBranchPlatformList[platformsBranchPlatformList.Count - 2].GetComponent<PlatformController>().speed < 0)
            {
                angleForSpike += 45f;
            }
            else
            {
                angleForSpike -= 45f;
            }
            float distanceForSpike = distancesBranchList[platformsBranchPlatformList.Count - 2] * 0.8f;
            Vector3 prevAxis = platformsBranchPlatformList[platformsBranchPlatformList.Count - 2].position;
            Vector3 axisForSpike = new Vector3(prevAxis.x + distanceForSpike, 0, prevAxis.z);
            axisForSpike -= prevAxis;
            float[] curentPositionForSpike = new float[2];
            curentPositionForSpike[0] = axisForSpike.x * Mathf.Cos(angleForSpike * Mathf.Deg2Rad) -
                                axisForSpike.z * Mathf.Sin(angleForSpike * Mathf.Deg2Rad) + prevAxis.x;
            curentPositionForSpike[1] = axisForSpike.x * Mathf.Sin(angleForSpike * Mathf.Deg2Rad) +
                                axisForSpike.z * Mathf.Cos(angleForSpike * Mathf.Deg2Rad) + prevAxis.z;
            var spikeInst1 = Instantiate(spikePref,
                new Vector3(curentPositionForSpike[0], 1, curentPositionForSpike[1]),
                Quaternion.identity, spikeParentObj);
            spikeList.Add(spikeInst1);
        }



        
        

    }
    /// <summary>
    /// Scans side platforms from the third on, so the two nearest the fork are never tested, and
    /// handles only the first one too close.
    /// </summary>
    private void CheckForIntersection(Vector3 currP, float prevR, int angle)
    {
        for (int i = 2; i<indexesTinyPart; i++)
        {
            float distance = Vector3.Distance(currP, platformsBranchPlatformList[i].position);
            if (distance < cachedCurrRadiusPlatform+prevPosTinyPart[i]+0.1)
            {
                RotatePlatformUntilSetBetween(currP, i, prevR, angle);
                Vector3 line1 = new Vector3(currP.x, 0, currP.z);
                Vector3 line2 = new Vector3(platformsBranchPlatformList[i].position.x, 0, platformsBranchPlatformList[i].position.z);
                Debug.DrawLine(line1, line2, Color.red, distance);
                break;
            }
        }
    }
    private void CheckForIntersectionAfter(Vector3 currP, float prevR, int angle)
    {
        for (int i = 2; i < indexesTinyPart; i++)
        {
            float distance = Vector3.Distance(currP, platformsBranchPlatformList[i].position);
            if (distance < cachedCurrRadiusPlatform + prevPosTinyPart[i] )
            {
                RotatePlatformUntilSetBetweenAfter(currP, i, prevR, angle);
                Vector3 line1 = new Vector3(currP.x, 1, currP.z);
                Vector3 line2 = new Vector3(platformsBranchPlatformList[i].position.x, 1, platformsBranchPlatformList[i].position.z);
                Debug.DrawLine(line1, line2, Color.red, distance);
                break;
            }
        }
    }
    /// <summary>
    /// Swings the already-spawned main platform around cachedPrevPos in one-degree steps, keeping
    /// distance prevR plus the previous main radius, until it clears side platform a, then reports
    /// the result through intersactedAfter and posIntersactionAfter.
    /// </summary>
    private void RotatePlatformUntilSetBetweenAfter(Vector3 currP, int a, float prevR, int angle)
    {
        Vector3 pos = currP;

        while (true)
        {
            float distance = Vector3.Distance(pos, platformsBranchPlatformList[a].position);
            if (distance > cachedCurrRadiusPlatform + prevPosTinyPart[a])
            {
                // Side platforms after a are hidden, the stored angle becomes the clearing angle
                // and the overlap counter moves toward closing the branch.
                DeleteAdditionalPlatform(a);
                anglesList[anglesList.Count - 1] = angle;
                platformWithHugeAngles ++;
                intersactedAfter = true;
                posIntersactionAfter = pos;
                Vector3 line1 = new Vector3(pos.x, 1, pos.z);
                Vector3 line2 = new Vector3(platformsBranchPlatformList[a].position.x, 1, platformsBranchPlatformList[a].position.z);
                Debug.DrawLine(line1, line2, Color.blue, distance);
                break;
                
            }
            float calcDistance = prevR + distancesList[distancesList.Count - 2];
            Vector3 axis = new Vector3(cachedPrevPos.x + calcDistance, 0, cachedPrevPos.z);
            axis -= cachedPrevPos;
            angle ++;
            float[] curentPosition = new float[2];
            curentPosition[0] = (axis.x * Mathf.Cos(angle * Mathf.Deg2Rad) -
                            axis.z * Mathf.Sin(angle * Mathf.Deg2Rad) + cachedPrevPos.x);
            curentPosition[1] = (axis.x * Mathf.Sin(angle * Mathf.Deg2Rad) +
                            axis.z * Mathf.Cos(angle * Mathf.Deg2Rad) + cachedPrevPos.z); 

            
            pos = new Vector3(curentPosition[0], pos.y, curentPosition[1]);
            posIntersactionAfter = new Vector3(curentPosition[0], pos.y, curentPosition[1]);
        }
    }
    /// <summary>
    /// Same swing done before spawning; the clear position goes to rotatedPlatformPosision and
    /// letSpawnRotatedPlatform makes GenerateBranch spawn there.
    /// </summary>
    private void RotatePlatformUntilSetBetween(Vector3 currP, int a, float prevR, int angle)
    {
        Vector3 pos = currP;

        while (true)
        {
            float distance = Vector3.Distance(pos, platformsBranchPlatformList[a].position);
            if (distance > cachedCurrRadiusPlatform + prevPosTinyPart[a])
            {
                DeleteAdditionalPlatform(a);
                anglesList[anglesList.Count - 1] = angle;
                platformWithHugeAngles ++;
                // If the first test already cleared, the loop never wrote a position, so one is
                // filled in here.
                CheckIfNewPositonEmpty(prevR, angle);
                Vector3 line1 = new Vector3(pos.x, 1, pos.z);
                Vector3 line2 = new Vector3(platformsBranchPlatformList[a].position.x, 1, platformsBranchPlatformList[a].position.z);
                Debug.DrawLine(line1, line2, Color.red, distance);
                letSpawnRotatedPlatform = true;
                break;
            }
            float calcDistance = prevR + cachedCurrRadiusPlatform;
            Vector3 axis = new Vector3(cachedPrevPos.x + calcDistance, 0, cachedPrevPos.z);
            axis -= cachedPrevPos;
            angle ++;
            float[] curentPosition = new float[2];
            curentPosition[0] = (axis.x * Mathf.Cos(angle * Mathf.Deg2Rad) -
                            axis.z * Mathf.Sin(angle * Mathf.Deg2Rad) + cachedPrevPos.x);
            curentPosition[1] = (axis.x * Mathf.Sin(angle * Mathf.Deg2Rad) +
                            axis.z * Mathf.Cos(angle * Mathf.Deg2Rad) + cachedPrevPos.z); 

            pos = new Vector3(curentPosition[0], pos.y, curentPosition[1]);
            rotatedPlatformPosision[0] = curentPosition[0];
            rotatedPlatformPosision[1] = curentPosition[1];
        }
    }
    /// <summary>
    /// Hides side platforms after a and keeps 0 to a; the objects stay in the list.
    /// </summary>
    private void DeleteAdditionalPlatform(int a)
    {
        for(int i = a+1;i<indexesTinyPart;i++)
        {
            platformsBranchPlatformList[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Only when x is still 0, puts the position one degree past angle around cachedPrevPos into
    /// rotatedPlatformPosision.
    /// </summary>
    private void CheckIfNewPositonEmpty(float prevR, int angle)
    {
        if(rotatedPlatformPosision[0] == 0)
        {
            float calcDistance = prevR + cachedCurrRadiusPlatform;
            Vector3 axis = new Vector3(cachedPrevPos.x + calcDistance, 0, cachedPrevPos.z);
            axis -= cachedPrevPos;
            angle ++;
            float[] curentPosition = new float[2];
            curentPosition[0] = (axis.x * Mathf.Cos(angle * Mathf.Deg2Rad) -
                            axis.z * Mathf.Sin(angle * Mathf.Deg2Rad) + cachedPrevPos.x);
            curentPosition[1] = (axis.x * Mathf.Sin(angle * Mathf.Deg2Rad) +
                            axis.z * Mathf.Cos(angle * Mathf.Deg2Rad) + cachedPrevPos.z); 

            rotatedPlatformPosision[0] = curentPosition[0];
            rotatedPlatformPosision[1] = curentPosition[1];
        }
        

    }
    [ContextMenu("RUN : Generate Platform")]
    public void GeneratePlatform()
    {
        if (ballanceController == null)
        {
            ballanceController = BalanceController.Instance;
        }

        currentRadius = index > 0 ? ballanceController.GetPlatformRadius() : 1;
        int angle = index > 0 ? ballanceController.GetPlatformAngle(currentRadius) : 0;
        if (index > 0)
        {
            // CheckCollisions receives the new angle, the previous angle and the proposed radius,
            // and returns the radius to use.
            currentRadius = ballanceController.CheckCollisions(angle, anglesList[index - 1], currentRadius);
        }
        anglesList.Add(angle);
        distancesList.Add(currentRadius);
        float calcDistance = previousRadius + currentRadius;
        Vector3 axis = new Vector3(prevPosition.x + calcDistance, 0, prevPosition.z);
        axis -= prevPosition;
        float[] curentPosition = new float[2];
        curentPosition[0] = axis.x * Mathf.Cos(angle * Mathf.Deg2Rad) -
                            axis.z * Mathf.Sin(angle * Mathf.Deg2Rad) + prevPosition.x;
        curentPosition[1] = axis.x * Mathf.Sin(angle * Mathf.Deg2Rad) +
                            axis.z * Mathf.Cos(angle * Mathf.Deg2Rad) + prevPosition.z;
        Quaternion rot = Quaternion.Euler(0, 0, 0);
        nextPlatform = Instantiate(rootPlatform,
            new Vector3(curentPosition[0], PlatformOffsetY, curentPosition[1]),
            rot, platformParentObj);
        nextPlatform.transform.name = nextPlatform.transform.name.Replace("(Clone)", "_" + index);
        nextPlatform.gameObject.GetComponent<PlatformController>().SetMaterialSet();
        platformsList.Add(nextPlatform);


        // --------------------------------------------------------
        if (index < 1)
        {
            // The first platform's capsule collider is switched off.
            nextPlatform.GetComponent<CapsuleCollider>().enabled = false;
        }

        int dir = ballanceController.GetPlatformDirection();
        sideForSpike = dir;
        nextPlatform.GetComponent<PlatformController>().speed =
            ballanceController.GetPlatformSpeed(index, out isExtraPlatform) * dir;
        
        AddRigidbodyToExtraPlatform(nextPlatform.gameObject);
        // --------------------------------------------------------

        float scale = 2 * currentRadius;
        nextPlatform.transform.localScale = new Vector3(scale, platformScaleY, scale);
        prevPosition = new Vector3(curentPosition[0], 0, curentPosition[1]);
        previousRadius = currentRadius;
        // Percent chance of an alternative mesh; the index runs from 1 to meshes.Length - 1, so
        // mesh 0 is never chosen here.
        if (index > 0 && Random.Range(0, 100) < ballanceController.GetExtraMeshProbability())
        {
            int par = Random.Range(1, nextPlatform.GetComponent<PlatformController>().meshes.Length);
            nextPlatform.GetComponent<PlatformController>().SetMesh(par);
        }

    }

    /// <summary>
    /// Adds three platforms in a straight line at one angle and radius; each advances index and the
    /// step counter, so GenerateField's own increment afterwards covers its regular platform.
    /// </summary>
    public void GenerateUpDownPlatform()
    {
        if (ballanceController == null)
        {
            ballanceController = BalanceController.Instance;
        }

        currentRadius = index > 0 ? ballanceController.GetUpDownPlatformRadius() : 1;
        int angle = index > 0 ? ballanceController.GetPlatformAngle(currentRadius) : 0;
        // GeneratePlatform has already added this step's platform at index, the one this set
        // follows.
        if (index > 0)
        {
            currentRadius = ballanceController.CheckCollisions(angle, anglesList[index], currentRadius);
        }

        for (int i = 0; i < 3; i++)
        {
            anglesList.Add(angle);
            distancesList.Add(currentRadius);
            float calcDistance = previousRadius + currentRadius;
            Vector3 axis = new Vector3(prevPosition.x + calcDistance, 0, prevPosition.z);
            axis -= prevPosition;
            float[] curentPosition = new float[2];
            curentPosition[0] = axis.x * Mathf.Cos(angle * Mathf.Deg2Rad) -
                                axis.z * Mathf.Sin(angle * Mathf.Deg2Rad) + prevPosition.x;
            curentPosition[1] = axis.x * Mathf.Sin(angle * Mathf.Deg2Rad) +
                                axis.z * Mathf.Cos(angle * Mathf.Deg2Rad) + prevPosition.z;
            Quaternion rot = Quaternion.Euler(0, 0, 0);
            nextPlatform = Instantiate(rootPlatform,
                new Vector3(curentPosition[0], PlatformOffsetY, curentPosition[1]), rot, platformParentObj);
            nextPlatform.transform.name = nextPlatform.transform.name.Replace("(Clone)", "_" + index);
            nextPlatform.gameObject.GetComponent<PlatformController>().SetMaterialSet();
            	platformsList.Add(nextPlatform);


            // --------------------------------------------------------
            if (index < 1)
            {
                nextPlatform.GetComponent<CapsuleCollider>().enabled = false;
            }

            int dir = ballanceController.GetPlatformDirection();
            sideForSpike = dir;
            // Up-down platforms get a fixed speed of 100 in the chosen direction instead of
            // GetPlatformSpeed, and no Rigidbody.
            nextPlatform.GetComponent<PlatformController>().speed = 100 * dir;
            // --------------------------------------------------------

            float scale = 2 * currentRadius;
            nextPlatform.transform.localScale = new Vector3(scale, platformScaleY, scale);
            prevPosition = new Vector3(curentPosition[0], 0, curentPosition[1]);
            previousRadius = currentRadius;

            // The middle platform moves vertically at 2.3 and is linked from the first; this
            // relies on i == 0 having set cachedLinkedPlatform on the previous pass.
            if (i == 1)
            {
                nextPlatform.gameObject.GetComponent<PlatformController>().isVertical = true;
                nextPlatform.gameObject.GetComponent<PlatformController>().verticalSpeed = 2.3f;
                cachedLinkedPlatform.GetComponent<PlatformController>().linkToUpDown =
                    nextPlatform.gameObject.GetComponent<PlatformController>();
                cachedlinkToFinishUpDown = nextPlatform.gameObject;
            }
            else if (i == 0)
            {
                cachedLinkedPlatform = nextPlatform.gameObject;
                nextPlatform.gameObject.tag = "StartUpDownPlatform";
            }
            else if (i == 2)
            {
                // The third platform links back to the vertical middle one and carries the finish
                // tag.
                nextPlatform.GetComponent<PlatformController>().linkToFinishUpDown =
                    cachedlinkToFinishUpDown.GetComponent<PlatformController>();
                nextPlatform.gameObject.tag = "FinishUpDownPlatform";
            }

            _eventToCreateBranching++;
            index++;
        }
    }
    
    /// <summary>
    /// Hides main platforms in creation order, one per call.
    /// </summary>
    public void RemovePlatform()
    {
        platformsList[usedPlatforms].gameObject.SetActive(false);
        usedPlatforms++;
    }

    /// <summary>
    /// Crystal Operations
    /// </summary>
    public void SpawnCrystal()
    {
        // Crystals start from platform 3; their direction comes from rotating the previous
        // platform's world x/z about the origin by GetCrystalAngle, taken with y 1 and normalized.
        if (index > 2 && ballanceController.GetCrystalSpawnProbability(index))
        {
            
            Vector3 prevAxis = platformsList[index - 1].position;
            int angle = ballanceController.GetCrystalAngle();
            float[] curentPosition = new float[2];
            curentPosition[0] = (prevAxis.x * Mathf.Cos(angle) -
                                         prevAxis.z * Mathf.Sin(angle));
            curentPosition[1] = (prevAxis.x * Mathf.Sin(angle) +
                                         prevAxis.z * Mathf.Cos(angle));
            prevAxis = new Vector3(curentPosition[0], 1, curentPosition[1]).normalized;
            var crystalInst = Instantiate(crystalPref, platformsList[index - 1].position, Quaternion.identity, crystalParentObj);
            crystalList.Add(crystalInst);
            // Stores index, not index - 1, so RemoveCrytal hides this crystal once platform index
            // is inactive.
            dependsPlatformWithCrystal.Add(index);
            crystalInst.position = new Vector3(crystalInst.position.x, 1, crystalInst.position.z);
            // Offset by one previous-platform radius along that direction, then set to height 1 +
            // offsetCrystalPositionY.
            crystalInst.position += prevAxis.normalized * distancesList[index - 1];
            crystalInst.position = new Vector3(crystalInst.position.x, 1 + offsetCrystalPositionY, crystalInst.position.z);
        }
    }
    public void SpawnKey()
    {
        // A key appears only during a branch, after more than two side platforms, in a level that
        // has a key, and only once.
        if(allowBranching && shouldSpawnKey && hasLevelKey && branchPlatformIndex > 2)
        {
            // 0 puts the key beside the main path the way crystals are placed; 1 puts it between
            // the last two side platforms.
            keySide = Random.Range(0, 2);
            if(keySide == 0)
            {
                Vector3 prevAxis = platformsList[index-1].position;
                int angle = ballanceController.GetCrystalAngle();
                float[] curentPosition = new float[2];
                curentPosition[0] = (prevAxis.x * Mathf.Cos(angle) -
                                            prevAxis.z * Mathf.Sin(angle));
                curentPosition[1] = (prevAxis.x * Mathf.Sin(angle) +
                                            prevAxis.z * Mathf.Cos(angle));
                prevAxis = new Vector3(curentPosition[0], 1, curentPosition[1]).normalized;
                var keyInst = Instantiate(_keyPrefab.transform, platformsList[index-1].position, Quaternion.identity);
                keyInst.position = new Vector3(keyInst.position.x, 1.3f, keyInst.position.z);
                keyInst.position += prevAxis.normalized * distancesList[index-1];
                keyInst.position = new Vector3(keyInst.position.x, 1.3f + offsetCrystalPositionY, keyInst.position.z);
            }
            else
            {
                int angle = ballanceController.GetCrystalAngle();
                float distance = distancesBranchList[platformsBranchPlatformList.Count - 2] * 0.8f;
                Vector3 prevAxis = platformsBranchPlatformList[platformsBranchPlatformList.Count - 2].position;
                Vector3 axis = new Vector3(prevAxis.x + distance, 0, prevAxis.z);
                axis -= prevAxis;
                float[] curentPosition = new float[2];
                curentPosition[0] = axis.x * Mathf.Cos(angle * Mathf.Deg2Rad) -
                                    axis.z * Mathf.Sin(angle * Mathf.Deg2Rad) + prevAxis.x;
                curentPosition[1] = axis.x * Mathf.Sin(angle * Mathf.Deg2Rad) +
                                    axis.z * Mathf.Cos(angle * Mathf.Deg2Rad) + prevAxis.z;
                Instantiate(_keyPrefab.transform,
                    new Vector3(curentPosition[0], 1.3f, curentPosition[1]),
                    Quaternion.identity);
            }
            shouldSpawnKey = false;
        }
    }
    public void SpawnSpikeLeftSide()
    {
        // No spike from platform 2 onward where the index is blocked or the previous platform is
        // extra.
        if (index > 1 && ballanceController.GetSpikeSpawnProbability(index) && !spikesBlockingAtIndex[index] && !platformsList[index - 1].GetComponent<PlatformController>().isExtra)
        {
            // The spike turns 45 degrees against the previous platform's spin: angle 60 with
            // negative speed gives 105, placed at 0.8 of the previous radius from its centre.
            float angle = anglesList[index];
            if (platformsList[index - 1].GetComponent<PlatformController>().speed < 0)
            {
                angle += 45f;
            }
            else
            {
                angle -= 45f;
            }
            float distance = distancesList[index - 1] * 0.8f;
            Vector3 prevAxis = platformsList[index - 1].position;
            Vector3 axis = new Vector3(prevAxis.x + distance, 0, prevAxis.z);
            axis -= prevAxis;
            float[] curentPosition = new float[2];
            curentPosition[0] = axis.x * Mathf.Cos(angle * Mathf.Deg2Rad) -
                                axis.z * Mathf.Sin(angle * Mathf.Deg2Rad) + prevAxis.x;
            curentPosition[1] = axis.x * Mathf.Sin(angle * Mathf.Deg2Rad) +
                                axis.z * Mathf.Cos(angle * Mathf.Deg2Rad) + prevAxis.z;
            var spikeInst = Instantiate(spikePref,
                new Vector3(curentPosition[0], 1, curentPosition[1]),
                Quaternion.identity, spikeParentObj);
            spikeList.Add(spikeInst);
           
        }
    }

    public void SpawnTutorialTipsLeft()
    {
        // Up to five hints in the tutorial, each straight along the direction to the current
        // platform, without the 45-degree turn used for spikes.
        if (GameController.Instance.isTutorial && hintsAmount < 5 && index > 0)
        {
            hintsAmount++;
            float angle = anglesList[index];
           
            float distance = distancesList[index - 1] * 0.8f;
            Vector3 prevAxis = platformsList[index - 1].position;
            Vector3 axis = new Vector3(prevAxis.x + distance, 0, prevAxis.z);
            axis -= prevAxis;
            float[] curentPosition = new float[2];
            curentPosition[0] = axis.x * Mathf.Cos(angle * Mathf.Deg2Rad) -
                                axis.z * Mathf.Sin(angle * Mathf.Deg2Rad) + prevAxis.x;
            curentPosition[1] = axis.x * Mathf.Sin(angle * Mathf.Deg2Rad) +
                                axis.z * Mathf.Cos(angle * Mathf.Deg2Rad) + prevAxis.z;
            var tap = Instantiate(tapHints, new Vector3(curentPosition[0], 1f, curentPosition[1]), Quaternion.identity);
            TutorialController.Instance.tutorialHints.Add(tap.gameObject);
            
        }

    }
    public void SpawnNPC()
    {
        var player = GameObject.FindGameObjectWithTag("Player");
        // NPCs start from platform 4, placed the same way as crystals, with GetNPCAngle and
        // offsetNPCPositionY.
        if (index > 3 && ballanceController.GetNPCSpawnProbability(index))
        {
            Vector3 prevAxis = platformsList[index - 1].position;
            int angle = ballanceController.GetNPCAngle();
            float[] curentPosition = new float[2];
            curentPosition[0] = (prevAxis.x * Mathf.Cos(angle) -
                                         prevAxis.z * Mathf.Sin(angle));
            curentPosition[1] = (prevAxis.x * Mathf.Sin(angle) +
                                         prevAxis.z * Mathf.Cos(angle));
            prevAxis = new Vector3(curentPosition[0], 1, curentPosition[1]).normalized;
            var npcInst = Instantiate(NPCPref, platformsList[index - 1].position, Quaternion.identity, NPCParentObj);
            npcInst.transform.name = npcInst.transform.name.Replace("(Clone)", "_" + index);
            NPClList.Add(npcInst);
            npcInst.position = new Vector3(npcInst.position.x, 1f, npcInst.position.z);
            npcInst.position += prevAxis.normalized * distancesList[index - 1];
            npcInst.position = new Vector3(npcInst.position.x, 1 + offsetNPCPositionY, npcInst.position.z);
        }
    }
    public void SpawnEnvironmentBlock()
    {
        if (index > 1)
        {
            // The decor block follows the current platform, shifted by decordistanceX in x and set
            // to height decorDistanceY.
            var blockInst = Instantiate(decorBlockPref, platformsList[index].position, Quaternion.identity, decorParentObj);
            decorList.Add(blockInst);
            blockInst.position = new Vector3(blockInst.position.x + decordistanceX, decorDistanceY,
                blockInst.position.z);
            // Material index is CurrentLevelIndex minus 8; the default 8 selects decorMaterial[0]
            // and level 10 selects decorMaterial[2].
            int materialIndex = PlayerPrefs.GetInt("CurrentLevelIndex", 8);
            materialIndex -= 8;
            blockInst.gameObject.GetComponent<Renderer>().material = decorMaterial[materialIndex];
        }
    }
    private void SetLastPlatform() 
    {
        // Runs only when this step's index is the level's last.
        if (index > 0 && index == GameController.Instance.GetLevelLength() - 1)
        {
            platformsList[index].GetComponent<PlatformController>().isLastPlatform = true;
            platformsList[index].GetComponent<PlatformController>().SetLastplatformMesh();
            // The last platform gets its own mesh, speed 80 and the best-score effect as a child.
            platformsList[index].GetComponent<PlatformController>().speed = 80f;
            _bestPref = Instantiate(bestPrefab, platformsList[index].position, Quaternion.identity, platformsList[index] );
            _bestPref.localPosition = new Vector3(0, bestScoreEffectOffsetY, 0);
            // Stops GenerateField before the chest is placed.
            genarateCompleted = true;
            GanarateChest();
        }
    }
    private void EnvBlockCoordinates(float radius)
    {
        // Reset to 2 on every call so offsets do not accumulate across platforms.
        offsetDecorPlatform = 2f;

        // Even chance of either side: with radius 1 the right offset is 3, x is drawn from 3 to
        // maxDistanceDecorPlatformX and 3 more is added; the left side mirrors this with negative
        // values.
        if (Random.Range(0,2)==0)
        {
            offsetDecorPlatform += radius;
            decordistanceX = Random.Range(offsetDecorPlatform, maxDistanceDecorPlatformX);
            decordistanceX += offsetDecorPlatform;
        }
        else
        {
            offsetDecorPlatform = -offsetDecorPlatform - radius;
            decordistanceX = Random.Range(offsetDecorPlatform, -maxDistanceDecorPlatformX);
            decordistanceX += offsetDecorPlatform;
            
        }
        
        // Vertical offset comes from the integer Random.Range call with -10 and -13.
        decorDistanceY = Random.Range(-10, -13);
    }
    /// <summary>
    /// Hides decor blocks in creation order, starting from the inspector value of decorRemoveIndex.
    /// </summary>
    public void RemoveDecor()
    {
        decorList[decorRemoveIndex].gameObject.SetActive(false);
        decorRemoveIndex++;
    }
    
    public void RemoveCrytal()
    {
        // Returns when no crystal remains to check.
        if (dependsPlatformWithCrystal.Count == 0 ||  crystalRemoveIndex >= dependsPlatformWithCrystal.Count)
            return;
        int crystalPlatformIndex = dependsPlatformWithCrystal[crystalRemoveIndex];
        Transform platform = platformsList[crystalPlatformIndex];
        // The crystal is hidden only after the platform recorded for it has been deactivated;
        // otherwise the same crystal is checked on the next call.
        if (!platform.gameObject.activeSelf)
        {
            crystalList[crystalRemoveIndex].gameObject.SetActive(false);
            CrystaRemoveIndex();
        }
    }


    /// <summary>
    /// Extra platforms get a kinematic Rigidbody and the isExtra flag, which the spike spawners
    /// read to skip them.
    /// </summary>
    private void AddRigidbodyToExtraPlatform(GameObject currPlatform)
    {
        if(isExtraPlatform)
        {
            Rigidbody currPlatformRB = currPlatform.AddComponent<Rigidbody>();
            currPlatform.GetComponent<PlatformController>().isExtra = true;
            currPlatformRB.isKinematic = true;
        }
    }
    
    public void CrystaRemoveIndex()
    {
        crystalRemoveIndex++;
    }
   
    /// <summary>
    /// false replays the record effect's animation; true shows its object.
    /// </summary>
    public void SetBestPrefab(bool state)  //effect for record score
    {
        if (!state)
        {
            _bestPref.gameObject.GetComponent<Animation>().Play(); 
            return;
        }
        _bestPref.gameObject.SetActive(state);
    }

    private void ResetBranch()
    {
        // Clears branch state only when another branch is configured; otherwise it stays as it is
        // and permanentBlock keeps branching off.
        if (branchNumber + 1 < callingBranch.Length)
        {

            branchNumber++;
            permanentBlock = false;
            platformWithHugeAngles = 0;
            branchPlatformIndex = 0;
            indexesTinyPart = 0;
            rotatedPlatformPosision = new float[2] { 0, 0 };
            prevBranchPosition = Vector3.zero;
            cachedPrevPos = new Vector3(0, 0, 0);
            prevPosTinyPart.Clear();
            platformsBranchPlatformList.Clear();
            anglesBranchList.Clear();
            distancesBranchList.Clear();
        }
        
    }

    /// <summary>
    /// Blocks up-down sets near branches: with callingBranch {10} and index 8, index + 3 &gt;= 10,
    /// so it returns false until the branch closed before index + 2.
    /// </summary>
    bool OutBranch()
    {
        if (callingBranch[0] >= 1)
        {
            for (int i = 0; i < callingBranch.Length; i++)
            {
                if (index + 3 >= callingBranch[i])
                {
                    if (connecntedIndex[i] == 0 || connecntedIndex[i]>=index+2)
                        return false;
                }
            }
            return true;
        }
        return true;
    }

    /// <summary>
    /// With extrmumIndex 6 and level length 40, a branch can start only while index &lt; 28.
    /// </summary>
    bool EnoughPlatformUnitlFinish()
    {
        int branchDuration = ballanceController.extrmumIndex * 2;

        if (index + branchDuration < GameController.Instance.GetLevelLength())
        {
            return true;
        }
        return false;
    }
    private void GanarateChest()
    {
        // A chest appears on the last platform only when the player has none and BalanceController
        // allows it.
        if(DataManager.Instance.GetChestCount() == 0 && BalanceController.Instance.letSpawnChest)
        {
            _chestInstance = Instantiate(_chestPrefab, platformsList[index].position, Quaternion.identity);
            _chestInstance.transform.position = new Vector3(_chestInstance.transform.position.x, 1.4f, _chestInstance.transform.position.z);
            _chestInstance.transform.localScale = new Vector3(1, 1, 1);
        }
        
    }

}
