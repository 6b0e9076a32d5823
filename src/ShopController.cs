using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The skin changer shown between runs and the shop's crystal total.
/// </summary>
public class ShopController : MonoBehaviour
{
    private static ShopController instance;

    [SerializeField] private GameObject skinChanger;
    [SerializeField] private Text crystalAmountDisplay;

    public static ShopController Instance
    {
        get
        {
            if (instance == null)
            {
                var temp = FindObjectOfType<ShopController>();

                if (temp == null)
                {
                    instance = new GameObject(typeof(ShopController).ToString(),
                        typeof(ShopController)).GetComponent<ShopController>();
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
            if ((instance == null || instance == value) && value.GetComponent<ShopController>() != null)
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

    public void ShowSkinChangerUI()
    {
        skinChanger.SetActive(true);
    }

    public void HideSkinChangerUI()
    {
        skinChanger.SetActive(false);
    }

    /// <summary>
    /// The chosen skin is the one active on the character; with none active nothing is saved.
    /// </summary>
    public void SaveChoosedSkinIfAvailable()
    {
        GameObject[] skins = GameController.Instance.characterController.skins;
        for (int i = 0; i < skins.Length; i++)
        {
            if (skins[i].activeSelf)
            {
                PlayerPrefs.SetInt("CurrentSkinIndex", i);
                return;
            }
        }
    }

    public void UpdateShopData()
    {
        crystalAmountDisplay.text = WalletManager.Instance.Currency.ToString();
    }
}
