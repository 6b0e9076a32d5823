using UnityEngine;

/// <summary>
/// There is no mission list; Listen only logs the counters missions would read.
/// </summary>
public class MissionListener : MonoBehaviour
{
    private static MissionListener instance;

    public static MissionListener Instance
    {
        get
        {
            if (instance == null)
            {
                var temp = FindObjectOfType<MissionListener>();

                if (temp == null)
                {
                    instance = new GameObject(typeof(MissionListener).ToString(),
                        typeof(MissionListener)).GetComponent<MissionListener>();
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
            if ((instance == null || instance == value) && value.GetComponent<MissionListener>() != null)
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

    public void Listen()
    {
        Debug.Log("Missions: days in a row " + UserData.daysIndex + ", plays this session " +
                  UserData.playsOnCurrentSession + ", best score " + DataManager.Instance.GetBestScore("BestScore"));
    }
}
