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

        public static IAPProduct[] GetAllIAPProducts() => JsonSerializer.Deserialize<IAPProduct[]>(Resources.Load<TextAsset>("products").text);

        // As an app store on this machine: nobody pays, so every purchase fails, answered on the next frame as a store's would be.
        public static void Purchase(IAPProduct product) => new GameObject("StoreAnswer").AddComponent<StoreAnswer>().product = product;

        internal static void Fail(IAPProduct product) => PurchaseFailed?.Invoke(product);

        // For tests only: the store reports the product as paid.
        public static void CompletePurchaseForTest(IAPProduct product) => PurchaseCompleted?.Invoke(product);
    }
}
