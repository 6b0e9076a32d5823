/*
 * Stores per-level tuning data for a Unity scene. The MonoBehaviour exposes an inspector-editable
 * array of LevelData entries holding color, branching, balance ranges and spawn probabilities.
 * LevelData also meters platform generation: GetPlatformAmount hands out platforms in batches
 * until gameLength is used up, tracking the total in pulledAmount.
 */
using UnityEngine;
using System;
using AOT;

public sealed class MonoPInvokeCallbackAttribute : System.Attribute
{
    /// <summary>
    /// The constructor discards its type argument, so the attribute carries no data.
    /// </summary>
    public MonoPInvokeCallbackAttribute(Type type) { }
}

public class DataController : MonoBehaviour
{
    public LevelData[] levelDataList;
}

[System.Serializable]
public class LevelData
{
    [Header("Color set")]
    [Range(0, 3)]
    public int Color;
    [Header("Random set")]
    public bool randomSet = false;
    [Header("index that starting branch")]
    public int[] branchIndexes;

    [Range(1.5f, 2f)]
    [Space(5)]
    public float sizeOfSlopingPlatform;

    
    [Header("game Length is calculating in platform amount")]
    [Range(10, 100)]
    public int gameLength = 30;
    
    /// <summary>
    /// Private and not marked for serialization, so Unity keeps it out of the inspector and each
    /// instance starts counting from 0.
    /// </summary>
    private int pulledAmount = 0;
    /// <summary>
    /// Example with gameLength 30: pulledAmount 25 and a request of 10 gives 35, not below 30, so
    /// the last 5 are returned and the count becomes 30; every later call then returns 0.
    /// </summary>
    public int GetPlatformAmount(int amount)
    {
        int retVal = 0;

        // The test is strict, so a batch that would exactly reach gameLength takes the second
        // branch, which returns the same amount.
        if ((pulledAmount + amount) < gameLength) //만약 더 뽑아도 된다면
        {   
            retVal = amount;
            pulledAmount += amount;
        }
        else if (pulledAmount < gameLength) //마지막이라면
        {
            retVal = gameLength - pulledAmount;
            pulledAmount = gameLength;
        }
        else
        {
            retVal = 0;
        }
        
        return retVal;
    }
    public int extrmumIndex = -1;
    public bool letSpawnChest = true;
    public bool hasLevelKey = true;


    [Header("Balance")]
    [Range(0.1f, 0.5f)]
    public float jumpsRange = 25.0f / 100;
    [Range(0.0f, 0.5f)]
    public float BestjumpsRange = 0.5f / 100;

    [Header("Platform Balance")]
    [Range(0, 45)]
    [Space(10)]
    public int minPlatformSpawnAngle = 15;
    [Range(135, 180)]
    public int maxPlatformSpawnAngle = 180 - 16;

    [Range(1.0f, 1.5f)]
    [Space(10)]
    public float minPlatformSpawnRadius = 1.0f;
    [Range(1.5f, 2.0f)]
    public float maxPlatformSpawnRadius = 1.6f;

    [Range(1, 126)]
    [Space(10)]
    public int minPlatformSpeed = 125;
    [Range(100, 700)]
    public int maxPlatformSpeed = 220;
    [Range(0, 100)]
    public int extraSpeedProbability = 80;
    [Range(0, 100)]
    public int extraMeshProbability = 10;

    public int upDownPlatformlSpawnProbability = 70;


    [Header("Crystal Balance")]
    [Space(10)]
    public int minCrystalAngle = 1;
    public int maxCrystalAngle = 360;

    public int crystalSpawnProbability = 70;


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

    public int NPCSpawnProbability = 70;

    [Header("Spike Balance")]
    [Space(10)]
    public int spikeSpawnProbability = 70;

}
