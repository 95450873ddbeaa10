/*
 * Connects EasyMobile in-app purchasing to the game. A single static instance subscribes to
 * purchase result callbacks while enabled, caches the product list at Start, and starts a purchase
 * by matching a product name. When a purchase completes, the product name selects an item count,
 * which is granted through ApplicationModel and announced through PurchaseSuccessEvent. Purchase
 * clicks and results are reported to StatisticsController with the from field as their source, so
 * callers set from before calling PurchaseProduct.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using EasyMobile;
using Newtonsoft.Json;

public class IAPManager : MonoBehaviour
{
    private bool isInitialized;
    /// <summary>
    /// The first manager to wake claims this slot, and later copies leave it unchanged.
    /// </summary>
    public static IAPManager instance;

    private IAPProduct[] products;
    /// <summary>
    /// Receives the granted item count (5, 10, 25 or 100) after a completed purchase.
    /// </summary>
    public static Action<int> PurchaseSuccessEvent;

    /// <summary>
    /// Source label sent with every statistics event; it defaults to the game page.
    /// </summary>
    public string from = "gamepage";

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }

        // Init is only called when the runtime is not already up, so a second manager or a
        // reloaded scene does not call it again.
        if (!EasyMobile.RuntimeManager.IsInitialized())
        {
            EasyMobile.RuntimeManager.Init();
        }

    }

    void OnEnable()
    {
        // Handlers are attached on enable and removed in OnDisable, so a disabled manager reports
        // nothing and repeated enable cycles do not stack subscriptions.
        EasyMobile.InAppPurchasing.PurchaseCompleted += PurchaseCompletedHandler;
        EasyMobile.InAppPurchasing.PurchaseFailed += PurchaseFailedHandler;
    }

    void OnDisable()
    {
        EasyMobile.InAppPurchasing.PurchaseCompleted -= PurchaseCompletedHandler;
        EasyMobile.InAppPurchasing.PurchaseFailed -= PurchaseFailedHandler;
    }

    void Start()
    {
        init();
    }

    /// <summary>
    /// Runs from Start, after Awake has made sure the runtime exists; products is only filled here,
    /// so PurchaseProduct depends on Start having run.
    /// </summary>
    void init()
    {
        isInitialized = InAppPurchasing.IsInitialized();
        products = InAppPurchasing.GetAllIAPProducts();
    }

    #region Comman function

    /// <summary>
    /// 购买指定ID的产品
    /// </summary>
    /// <param name="productName">产品的ID</param>
    public void PurchaseProduct(string productName)
    {
        // Every product whose Name equals productName is purchased; when nothing matches, nothing
        // is bought, but the click below is still recorded.
        foreach(IAPProduct p in products)
        {
            if(p.Name == productName)
            {
                InAppPurchasing.Purchase(p);
            }
        }

        StatisticsController.Instance.ClickPurchaseBut(from, productName);
    }

    #endregion

    #region Comman Callback

    private void PurchaseCompletedHandler(IAPProduct prod)
    {
        Debug.Log("purchase completed...");

        // The product name maps to an item count: for example, get25items grants 25 items and
        // raises PurchaseSuccessEvent(25). An unknown name only logs a warning.
        switch (prod.Name)
        {
            case "get5items":
                ApplicationModel.GetItemsThroughPurchase("purchase", 5);
                PurchaseSuccessEvent(5);
                break;
            case "get10items":
                ApplicationModel.GetItemsThroughPurchase("purchase", 10);
                PurchaseSuccessEvent(10);
                break;
            case "get25items":
                ApplicationModel.GetItemsThroughPurchase("purchase", 25);
                PurchaseSuccessEvent(25);
                break;
            case "get100items":
                ApplicationModel.GetItemsThroughPurchase("purchase", 100);
                PurchaseSuccessEvent(100);
                break;

            default:
                Debug.LogWarning("prodouct name" + prod.Name + " is missing!");
                break;
        }

        // Success is reported for every completed callback, including ones with unknown product
        // names.
        StatisticsController.Instance.PurchaseResultEvent(from, "success");
    }

    private void PurchaseFailedHandler(IAPProduct prod)
    {
        StatisticsController.Instance.PurchaseResultEvent(from, "fail");
        Debug.Log("purchase failed...");
    }

    private void PurchaseCancelHandler(IAPProduct prod)
    {
        StatisticsController.Instance.PurchaseResultEvent(from, "cancel");
        Debug.Log("purchase canceled...");
    }

    private void initPurchaseFailed()
    {
        Debug.Log("initPurchase failed!");
    }

    private void initPurchaseSucceeded()
    {
        Debug.Log("initPurchase Succeeded!");
    }

    #endregion
}
