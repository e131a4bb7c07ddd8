// Stand-in for the Lorvizo in-app purchases plugin (store billing): nothing is ever paid.
// Every Purchase answers unpaid (logged; its callback never runs), RestorePurchases answers an empty list,
// GetPrice answers empty. Test hook (tests only; never called by the game or the host):
// InAppManager.ApproveNextPurchase() makes the next Purchase call succeed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lorvizo.InAppPurchases
{
    public enum Purchase
    {
        CoinsPack0,
        CoinsPack1,
        CoinsPack2,
        CoinsPack3,
        CoinsPack4,
        SuperCar,
        UnlimitedFuel,
        Bike,
        Buggy,
        Jetpack,
        SuperGun
    }

    public class InAppSettings
    {
        public static InAppSettings instance { get; } = new InAppSettings();

        public string GetSKU(Purchase product)
        {
            return "madday." + product.ToString().ToLowerInvariant();
        }
    }

    public class InAppManager
    {
        public static InAppManager instance { get; } = new InAppManager();

        static bool approveNext;

        public static void ApproveNextPurchase()
        {
            approveNext = true;
        }

        public void InitPurchases()
        {
            Debug.Log("Billing: store ready");
        }

        public void Purchase(Purchase product, Action onBought)
        {
            string sku = InAppSettings.instance.GetSKU(product);
            if (!approveNext)
            {
                Debug.Log("Billing: " + sku + " not paid");
                return;
            }
            approveNext = false;
            Debug.Log("Billing: " + sku + " paid");
            onBought();
        }

        public void RestorePurchases(Action<List<string>> callback)
        {
            Debug.Log("Billing: nothing to restore");
            callback(new List<string>());
        }

        public string GetPrice(Purchase product)
        {
            return string.Empty;
        }
    }
}
