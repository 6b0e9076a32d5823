// Stand-in for the game's store (PurchasingSystem): plain replacement that takes no payment; not a rebuild.
using System;
using UnityEngine;

namespace PurchasingSystem
{
    /// <summary>
    /// The store answers every buy unpaid, so nothing is ever bought through it. CompletePurchase is
    /// private: nothing in the game calls it, only a test may, by reflection.
    /// </summary>
    public class Purchaser : MonoBehaviour
    {
        public bool Purchased { get; private set; }

        public event Action OnPurchased;

        public void BuyRemoveAds()
        {
            Debug.Log("Purchaser: remove ads - the store answered unpaid");
        }

        void CompletePurchase()
        {
            Purchased = true;
            OnPurchased?.Invoke();
        }
    }
}
