/*
 * Button behaviour that logs the click and then starts the remove-ads purchase through the
 * Purchaser singleton. Once a purchase is reported, or is found to be already made, it disables
 * ads and deactivates its own game object.
 */
using SydaRo;
using PurchasingSystem;
using UnityEngine;
using UnityEngine.UI;

namespace AdsSystem
{
    public class RemoveAdsButton : MonoBehaviour
    {
        private Button _thisButton;

        private void Purchase()
        {
            SydaRo.Logger.LogFacebookEvent("REMOVE_ADS_CLICK");
            SydaRo.Logger.LogGameEvent(GAME_ACTION.REMOVE_ADS_CLICK);

            CrossSceneSingelton<Purchaser>.Instance.BuyRemoveAds();
        }

        private void OnPurchased()
        {
            // Hide deactivates the object, which runs OnDisable and unsubscribes this handler.
            Ads.DisableAds();

            Hide();
        }

        private void OnEnable()
        {
            // The Button is cached on the first enable, so the click listener is added only once,
            // however often the object is re-enabled.
            if (_thisButton == null)
            {
                _thisButton = GetComponent<Button>();
                _thisButton.onClick.AddListener(Purchase);
            }
            
            if (CrossSceneSingelton<Purchaser>.Instance != null)
            {
                CrossSceneSingelton<Purchaser>.Instance.OnPurchased += OnPurchased;
            }

            if (CrossSceneSingelton<Purchaser>.Instance.Purchased)
            {
                OnPurchased();
            }
        }

        private void OnDisable()
        {
            if (CrossSceneSingelton<Purchaser>.Instance != null)
            {
                CrossSceneSingelton<Purchaser>.Instance.OnPurchased -= OnPurchased;
            }
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }
    }
}
