// Stand-in for Easy Mobile's InAppPurchasing: the product list from Resources/products.json; the store never takes payment.
using System;
using System.Text.Json;
using UnityEngine;

namespace EasyMobile
{
    public static class InAppPurchasing
    {
        public static event Action<IAPProduct> PurchaseCompleted;
        public static event Action<IAPProduct> PurchaseFailed;

        public static bool IsInitialized() => RuntimeManager.IsInitialized();

        public static IAPProduct[] GetAllIAPProducts()
        {
            TextAsset list = Resources.Load<TextAsset>("products");
            return list == null ? new IAPProduct[0] : JsonSerializer.Deserialize<IAPProduct[]>(list.text);
        }

        // As an app store on this machine: nobody pays, so every purchase fails.
        public static void Purchase(IAPProduct product) => PurchaseFailed?.Invoke(product);

        // For tests only: the store reports the product as paid.
        public static void CompletePurchaseForTest(IAPProduct product) => PurchaseCompleted?.Invoke(product);
    }
}
