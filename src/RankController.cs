using UnityEngine;

public class RankController : MonoBehaviour
{
    private static RankController instance;

    public static RankController Instance
    {
        get
        {
            if (instance == null)
            {
                var temp = FindObjectOfType<RankController>();

                if (temp == null)
                {
                    instance = new GameObject(typeof(RankController).ToString(),
                        typeof(RankController)).GetComponent<RankController>();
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
            if ((instance == null || instance == value) && value.GetComponent<RankController>() != null)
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
}
