using UnityEngine;

/// <summary>
/// Singleton that outlives scene loads: Instance finds the T in play or makes a GameObject holding
/// one, and keeps it with DontDestroyOnLoad.
/// </summary>
public class CrossSceneSingelton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                T temp = FindObjectOfType<T>();
                if (temp == null)
                {
                    instance = new GameObject(typeof(T).ToString(), typeof(T)).GetComponent<T>();
                }
                else
                {
                    instance = temp;
                }
                DontDestroyOnLoad(instance.gameObject);
            }
            return instance;
        }
    }
}
