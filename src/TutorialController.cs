using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the tap hints MapController places in the tutorial level.
/// </summary>
public class TutorialController : MonoBehaviour
{
    private static TutorialController instance;

    public List<GameObject> tutorialHints = new List<GameObject>();

    public static TutorialController Instance
    {
        get
        {
            if (instance == null)
            {
                var temp = FindObjectOfType<TutorialController>();

                if (temp == null)
                {
                    instance = new GameObject(typeof(TutorialController).ToString(),
                        typeof(TutorialController)).GetComponent<TutorialController>();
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
            if ((instance == null || instance == value) && value.GetComponent<TutorialController>() != null)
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

    public void SetTapHintsActive(bool state)
    {
        for (int i = 0; i < tutorialHints.Count; i++)
        {
            tutorialHints[i].SetActive(state);
        }
    }
}
