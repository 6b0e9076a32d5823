/*
 * Keeps game progress in PlayerPrefs under fixed keys behind a scene singleton. Missing keys read
 * as 0 or "" (PlayerPrefs defaults). Setters only write values; AddCrystalls calls
 * PlayerPrefs.Save.
 */
using UnityEngine;

public class DataManager : MonoBehaviour
{
    private static DataManager instance;

    private GameController gameController;

    public static DataManager Instance
    {
        get
        {
            if (instance == null)
            {
                DataManager temp = FindObjectOfType<DataManager>();
                if (temp == null)
                {
                    instance = new GameObject((typeof(DataManager)).ToString(), typeof(DataManager)).GetComponent<DataManager>();
                }
                else
                {
                    instance = temp;
                }
            }
            return instance;
        }
        private set
        {
            if ((instance == null || instance == value) && value.GetComponent<DataManager>() != null)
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
        // Registers through the private setter, which destroys a second copy of this component.
        Instance = this;
    }

    private void Start()
    {
        gameController = GameController.Instance;
    }

    /// <summary>
    /// Editor-only menu action that wipes every stored value, including chests, keys and timers.
    /// </summary>
    [ContextMenu("RUN :: DELETE ALL KEYS")]
    public void DeleteAllKeys()
    {
        PlayerPrefs.DeleteAll();
    }

    [ContextMenu("RUN :: ADD 150 CRYSTALLS")]
    public void AddCrystalls()
    {
        WalletManager.Instance.AddCurrency(150);
        Debug.Log("@current ballance: " + WalletManager.Instance.Currency);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// The caller supplies the key, but CheckBestScore reads "BestScore".
    /// </summary>
    public void SaveBestScore(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }
    public int GetBestScore(string key)
    {
        return PlayerPrefs.GetInt(key);
    }

    public void SaveCrystal(int value)
    {
        PlayerPrefs.SetInt("CrystalAmount", value);
    }
    public int GetCrystal()
    {
        return PlayerPrefs.GetInt("CrystalAmount");
    }

    public void SaveRank(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }
    public int GetRank(string key)
    {
        return PlayerPrefs.GetInt(key);
    }

    public void SaveExpirience(string key, float value)
    {
        PlayerPrefs.SetFloat(key, value);
    }
    public float GetExpirience(string key)
    {
        return PlayerPrefs.GetFloat(key);
    }

    public void SaveBestIndex(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }
    public int GetBestIndex(string key)
    {
        return PlayerPrefs.GetInt(key);
    }

    public int GetLevelNumber()
    {
        return PlayerPrefs.GetInt("levelNumber");
    }

    public void SetLevelNumber(int level)
    {
        PlayerPrefs.SetInt("levelNumber", level);
    }

    public int GetChestCount()
    {
        return PlayerPrefs.GetInt("ChestCount");
    }

    public void SetChestCount(int count)
    {
        PlayerPrefs.SetInt("ChestCount", count);
    }

    /// <summary>
    /// ChestController stores 0 (no timer), 1 (counting) or 2 (ready) here.
    /// </summary>
    public int GetChestState()
    {
        return PlayerPrefs.GetInt("ChestState");
    }

    public void SetChestState(int state)
    {
        PlayerPrefs.SetInt("ChestState", state);
    }

    /// <summary>
    /// Returns "" if no chest timer was ever saved.
    /// </summary>
    public string GetChestTime()
    {
        return PlayerPrefs.GetString("ChestTime");
    }

    public void SetChestTime(string chestTime)
    {
        PlayerPrefs.SetString("ChestTime", chestTime);
    }

    public int GetKeyAmount()
    {
        return PlayerPrefs.GetInt("KeyAmount");
    }

    public void SetKeyAmount(int keyAmount)
    {
        PlayerPrefs.SetInt("KeyAmount", keyAmount);
    }

    public int GetLevelPlayTimes()
    {
        return PlayerPrefs.GetInt("LevelPlayTimes");
    }

    public void SetLevelPlayTimes(int count)
    {
        PlayerPrefs.SetInt("LevelPlayTimes", count);
    }

    public int GetSoundState()
    {
        return PlayerPrefs.GetInt("SoundActive");
    }

    public void SetSoundState(int state)
    {
        PlayerPrefs.SetInt("SoundActive", state);
    }

    public bool CheckBestIndex(int index)
    {
        // The comparison is strict, so a tie is false. For example, with 12 stored, index 12
        // returns false and 13 returns true. With nothing stored, any positive index counts.
        if (index > GetBestIndex("BestIndex"))
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    public bool CheckBestScore(int score)
    {
        // Same strict comparison against "BestScore", which reads 0 when unset.
        if (score > GetBestScore("BestScore"))
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}
