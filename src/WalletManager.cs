/*
 * Keeps the player's crystal balance as a scene singleton. The balance is loaded from DataManager
 * in Start, and each add or spend reads the stored value first, changes it, then saves it back. A
 * second WalletManager arriving through Awake is destroyed immediately.
 */
using UnityEngine;

public class WalletManager : MonoBehaviour
{
    private static WalletManager instance;

    /// <summary>
    /// Cached copy of the stored balance. It is refreshed from DataManager on every add or
    /// decrease.
    /// </summary>
    private int currency;

    public static WalletManager Instance
    {
        get
        {
            if (instance == null)
            {
                var temp = FindObjectOfType<WalletManager>();

                if (temp == null)
                {
                    instance = new GameObject(typeof(WalletManager).ToString(),
                        typeof(WalletManager)).GetComponent<WalletManager>();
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
            if ((instance == null || instance == value) && value.GetComponent<WalletManager>() != null)
            {
                instance = value;
            }
            else
            {
                DestroyImmediate(value);
            }
        }
    }

    public int Currency
    {
        get { return currency; }
        private set { currency = value; }
    }

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        Init();
    }

    private void Init()
    {
        // The balance is loaded in Start rather than Awake, so Currency reads 0 until the first
        // frame.
        currency = DataManager.Instance.GetCrystal();
    }

    public void AddCurrency(int amount)
    {
        // Negative amounts are ignored, but the current balance is still logged.
        if (amount >= 0)
        {
            // Re-reading storage before adding keeps changes saved through DataManager elsewhere
            // from being overwritten by a stale cache.
            currency = DataManager.Instance.GetCrystal();
            currency = currency + amount;
            DataManager.Instance.SaveCrystal(currency);
        }

        Debug.Log($"@currency {currency}");
    }

    public bool DecreaseCurrency(int amount)
    {
        if (amount >= 0)
        {
            currency = DataManager.Instance.GetCrystal();
            // Example: with 10 stored, spending 4 saves 6 and returns true. Spending 15 gives -5,
            // so nothing is saved and the method returns false.
            int temp = currency - amount;
            if (temp >= 0)
            {
                DataManager.Instance.SaveCrystal(temp);
                currency -= amount;
                return true;
            }
            else
            {
                return false;
            }
        }
        // Negative amounts are refused and leave the balance unchanged.
        return false;
    }
}
