// Stand-in for the app store's answer to a purchase: on the next frame, that it failed.
using UnityEngine;

namespace EasyMobile
{
    internal class StoreAnswer : MonoBehaviour
    {
        internal IAPProduct product;

        void Update()
        {
            InAppPurchasing.Fail(product);
            Destroy(gameObject);
        }
    }
}
