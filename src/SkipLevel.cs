using UnityEngine;

/// <summary>
/// Offers to skip a level after losing it lossesToSkip times in a row; the count is kept in
/// DataManager's LevelPlayTimes.
/// </summary>
public class SkipLevel : MonoBehaviour
{
    private static SkipLevel instance;

    [SerializeField] private int lossesToSkip = 3;

    public static SkipLevel Instance
    {
        get
        {
            if (instance == null)
            {
                var temp = FindObjectOfType<SkipLevel>();

                if (temp == null)
                {
                    instance = new GameObject(typeof(SkipLevel).ToString(),
                        typeof(SkipLevel)).GetComponent<SkipLevel>();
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
            if ((instance == null || instance == value) && value.GetComponent<SkipLevel>() != null)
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

    public void CheckSkipLevel()
    {
        int playTimes = DataManager.Instance.GetLevelPlayTimes() + 1;
        DataManager.Instance.SetLevelPlayTimes(playTimes);

        if (playTimes >= lossesToSkip)
        {
            UIController.Instance.SkipButtonActivate(true);
        }
    }

    public void ResetSkipLevel()
    {
        DataManager.Instance.SetLevelPlayTimes(0);
        UIController.Instance.SkipButtonActivate(false);
    }
}
