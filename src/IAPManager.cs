/*
 * Registers every product from several game data tables with Unity Purchasing and handles the
 * store's callbacks for those products. Start calls InitializePurchasing, which fills
 * registeredProductIDs and registeredIAPProduct and passes the builder to
 * UnityPurchasing.Initialize. OnInitialized then stores the controller and extension provider that
 * IsInitialized checks. BuyIAP and RestorePurchases act only after that point. Purchase results
 * arrive later through ProcessPurchase or OnPurchaseFailed, which update the saved player data and
 * raise OnProductPurchaseSuccess or OnProductPurchaseFailed for listeners.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Elvevan.HM4;
using Google2u;

public class IAPManager : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Static, so every IAPManager instance shares one initialized store; it is assigned only in
    /// OnInitialized.
    /// </summary>
    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.
    /// <summary>
    /// Read only in OnPurchaseFailed; while it is null, the store-specific error string there is
    /// null.
    /// </summary>
    private static IUnityChannelExtensions m_UnityChannelExtensions;

    /// <summary>
    /// IDs in the order they were added to the builder; ProcessPurchase checks membership here
    /// before taking the success path.
    /// </summary>
    public List<string> registeredProductIDs = new List<string>();
    /// <summary>
    /// Maps each registered ID to its table price. ContainsKey on this map is the duplicate guard
    /// for every source, so when an ID appears in more than one source, the first source keeps its
    /// price. ProcessPurchase reads this price for revenue tracking.
    /// </summary>
    public Dictionary<string, float> registeredIAPProduct = new Dictionary<string, float>();
    /// <summary>
    /// Called with the product ID after the purchase has been saved as pending; the pending record
    /// is written only when a listener is attached.
    /// </summary>
    public Action<string> OnProductPurchaseSuccess;
    public Action<string> OnProductPurchaseFailed;

    void Start()
    {
        // Skips initialization when an earlier instance has already set the static controller.
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }            
    }

    /// <summary>
    /// Returns early once both store references are set, so a call after a successful
    /// initialization does nothing.
    /// </summary>
    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }

        // Product definitions are collected from five sources in this order: the IAP table,
        // special offers, the current season's event IAPs, promo IAPs, and the seasonal daily task
        // promo.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        for (int i = 0; i < IAPData.Instance.Rows.Count; i++)
        {
            if (!registeredIAPProduct.ContainsKey(IAPData.Instance.Rows[i]._ProductID))
            {
                // The product type text from the row is parsed by name into the ProductType enum.
                builder.AddProduct(IAPData.Instance.Rows[i]._ProductID, Utilities.ParseEnum<ProductType>(IAPData.Instance.Rows[i]._ProductType));

                registeredProductIDs.Add(IAPData.Instance.Rows[i]._ProductID);
                registeredIAPProduct.Add(IAPData.Instance.Rows[i]._ProductID, IAPData.Instance.Rows[i]._Price);
            }
        }

        for (int i = 0; i < SpecialOfferData.Instance.Rows.Count; i++)
        {
            if (!registeredIAPProduct.ContainsKey(SpecialOfferData.Instance.Rows[i]._PurchaseID))
            {
                // Special offers have no type column here and are always registered as Consumable.
                builder.AddProduct(SpecialOfferData.Instance.Rows[i]._PurchaseID, ProductType.Consumable);

                registeredProductIDs.Add(SpecialOfferData.Instance.Rows[i]._PurchaseID);
                registeredIAPProduct.Add(SpecialOfferData.Instance.Rows[i]._PurchaseID, SpecialOfferData.Instance.Rows[i]._Price);
            }
        }

        // Event products are keyed by the current seasonal ID, so a season with no entry adds
        // nothing.
        if(WShop.eventIAP.ContainsKey(Core.Instance.seasonalManager.currentSeasonalID))
        {
            for (int i = 0; i < WShop.eventIAP[Core.Instance.seasonalManager.currentSeasonalID].Count; i++)
            {
                if (!registeredIAPProduct.ContainsKey(WShop.eventIAP[Core.Instance.seasonalManager.currentSeasonalID][i]._ProductID))
                {
                    builder.AddProduct(WShop.eventIAP[Core.Instance.seasonalManager.currentSeasonalID][i]._ProductID, Utilities.ParseEnum<ProductType>(WShop.eventIAP[Core.Instance.seasonalManager.currentSeasonalID][i]._ProductType));

                    registeredProductIDs.Add(WShop.eventIAP[Core.Instance.seasonalManager.currentSeasonalID][i]._ProductID);
                    registeredIAPProduct.Add(WShop.eventIAP[Core.Instance.seasonalManager.currentSeasonalID][i]._ProductID, WShop.eventIAP[Core.Instance.seasonalManager.currentSeasonalID][i]._Price);
                }
            }
        }

        for (int i = 0; i < WShop.promoIAP.Count; i++)
        {
            if (!registeredIAPProduct.ContainsKey(WShop.promoIAP[i]._ProductID))
            {
                builder.AddProduct(WShop.promoIAP[i]._ProductID, Utilities.ParseEnum<ProductType>(WShop.promoIAP[i]._ProductType));

                registeredProductIDs.Add(WShop.promoIAP[i]._ProductID);
                registeredIAPProduct.Add(WShop.promoIAP[i]._ProductID, WShop.promoIAP[i]._Price);
            }  
        }

        // An optional single promo product; null means there is nothing to add.
        if (Core.Instance.seasonalDailyTaskManager.promoIAP != null)
        {
            if (!registeredIAPProduct.ContainsKey(Core.Instance.seasonalDailyTaskManager.promoIAP._ProductID))
            {
                builder.AddProduct(Core.Instance.seasonalDailyTaskManager.promoIAP._ProductID, Utilities.ParseEnum<ProductType>(Core.Instance.seasonalDailyTaskManager.promoIAP._ProductType));

                registeredProductIDs.Add(Core.Instance.seasonalDailyTaskManager.promoIAP._ProductID);
                registeredIAPProduct.Add(Core.Instance.seasonalDailyTaskManager.promoIAP._ProductID, Core.Instance.seasonalDailyTaskManager.promoIAP._Price);
            }
        }

        // Initialization is asynchronous. OnInitialized or OnInitializeFailed runs later, and
        // IsInitialized stays false until OnInitialized has run.
        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void BuyIAP(string productID)
    {
        BuyProductID(productID);
    }

    /// <summary>
    /// When the ID is unknown to the store or the product is not available, this only logs.
    /// OnProductPurchaseFailed is not raised in that case.
    /// </summary>
    void BuyProductID(string productId)
    {
        // If Purchasing has been initialized ...
        if (IsInitialized())
        {
            // ... look up the Product reference with the general product identifier and the Purchasing 
            // system's products collection.
            Product product = m_StoreController.products.WithID(productId);

            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
                // asynchronously.
                m_StoreController.InitiatePurchase(product);
            }
            // Otherwise ...
            else
            {
                // ... report the product look-up failure situation  
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        // Otherwise ...
        else
        {
            // ... report the fact Purchasing has not succeeded initializing yet and retry initialization.
            Debug.Log("BuyProductID FAIL. Not initialized.");

            // Starts a fresh initialization but does not queue the purchase, so the caller has to
            // buy again after OnInitialized has run.
            InitializePurchasing();
        }
    }

    /// <summary>
    /// Acts only on Apple platforms. Restored items come back through ProcessPurchase in the same
    /// way as new purchases.
    /// </summary>
    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... report the situation and stop restoring.
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer || 
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            // ... begin restoring purchases
            Debug.Log("RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) =>
            {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        // Otherwise ...
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }


    //  
    // --- IStoreListener
    //

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        Debug.Log("OnInitialized: PASS");

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;
    }


    /// <summary>
    /// Logs the reason and reports it to Answers as a custom event; no retry is started from here.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason.
        Debug.LogWarning("OnInitializeFailed InitializationFailureReason:" + error);

        Dictionary<string, object> customAttributes = new Dictionary<string, object>();
        customAttributes["reason"] = error.ToString();
        Fabric.Answers.Answers.LogCustom("IAP Initialized Failed", customAttributes);
    }

    /// <summary>
    /// Handles new and restored purchases alike. With a success listener and a registered ID, the
    /// purchase is added to pendingIAPs and saved before the listener runs, so the record exists
    /// even if granting the reward stops partway. Every purchase, with or without a listener, is
    /// then tracked for revenue using the table price from registeredIAPProduct and the store's
    /// currency code, and is appended to purchasedIAPs.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        if(OnProductPurchaseSuccess != null)
        {
            if (registeredProductIDs.Contains(args.purchasedProduct.definition.id)) 
            {
                IAPPurchaseData purchaseData = new IAPPurchaseData();
                purchaseData.id = args.purchasedProduct.definition.id;
                // Purchase dates use the time manager's server time rather than the device clock.
                purchaseData.purchaseDate = Core.Instance.timeManager.serverTime;
                SaveManager.playerData.pendingIAPs.Add(purchaseData);
                SaveManager.SaveGame(true, false, true);

                OnProductPurchaseSuccess(args.purchasedProduct.definition.id);
                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            }              
        }

        //Tracking revenue
        Core.Instance.analyticsManager.TrackRevenue(args.purchasedProduct.metadata.isoCurrencyCode, registeredIAPProduct[args.purchasedProduct.definition.id], args.purchasedProduct.definition.id); 

        // The history record is separate from the pending entry and is written for every purchase.
        IAPPurchaseData purchaseHistoryData = new IAPPurchaseData();
        purchaseHistoryData.id = args.purchasedProduct.definition.id;
        purchaseHistoryData.purchaseDate = Core.Instance.timeManager.serverTime;
        SaveManager.playerData.purchasedIAPs.Add(purchaseHistoryData);
        // Returning Complete tells Unity Purchasing that the transaction is finished, so it is not
        // delivered again at next launch. The save just before this is what keeps the record.
        SaveManager.SaveGame(true, false, true);

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch.
        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// A DuplicateTransaction is confirmed and returns early, with no listener call and no dialog.
    /// Every other reason raises OnProductPurchaseFailed and shows an info window that names the
    /// store-specific ID and the reason.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));

        string errorMessage = failureReason.ToString();
        if (IsInitialized())
        {
            // Null when no channel extensions are present.
            string storeSpecificErrorCode = m_UnityChannelExtensions != null ? m_UnityChannelExtensions.GetLastPurchaseError() : null;

            // The parsed channel error is used only for logging and, for an Unknown reason, for
            // its error text.
            var info = JsonUtility.FromJson<IAPDemo.UnityChannelPurchaseError>(storeSpecificErrorCode);
            if (info != null)
            {
                var purchaseInfo = info.purchaseInfo;
                if (purchaseInfo != null)
                {
                    Debug.LogFormat(
                        "UnityChannel purchaseInfo: productCode = {0}, gameOrderId = {1}, orderQueryToken = {2}",
                        purchaseInfo.productCode, purchaseInfo.gameOrderId, purchaseInfo.orderQueryToken);
                }
            }

            if (failureReason == PurchaseFailureReason.Unknown)
            {
                if (info != null && info.error != null)
                {
                    Debug.Log("Unknown");
                    // For an Unknown reason with channel error text, that text replaces
                    // errorMessage.
                    errorMessage = info.error;
                }
            }
            // Deal with duplicate transactions by confirming the pending purchase.
            else if (failureReason == PurchaseFailureReason.DuplicateTransaction)
            {
                Debug.Log("DuplicateTransaction:" + product.definition.id);
                // Confirming marks the earlier transaction as handled, so the store stops
                // reporting it.
                m_StoreController.ConfirmPendingPurchase(product);
                return;
            }
        }

        if (OnProductPurchaseFailed != null)
        {
            OnProductPurchaseFailed(product.definition.id);
        }

        Core.Instance.windowManager.ShowInfo(string.Format("Product: '{0}', Purchase Failure Reason: {1}", product.definition.storeSpecificId, failureReason), "Purchase Failed");
    }

    /// <summary>
    /// Each _Info entry is read as a name, then " +", then a quantity. The quantity is increased by
    /// the row's _Bonus fraction, truncated, and written before the name. For example, "Gold +100"
    /// with _Bonus 0.5 gives 100 + 50, so the result is "150 Gold". productID has to match a row in
    /// the IAP table.
    /// </summary>
    public List<string> GetIAPRewardAsRegularString(string productID)
    {
        IAPDataRow iapRow = IAPData.Instance.Rows.FirstOrDefault((IAPDataRow x) => x._ProductID == productID);
        // ToArray returns a new array, so rewriting its entries below leaves the row's _Info
        // unchanged.
        string[] rewards = iapRow._Info.ToArray();
        int[] quantities = new int[rewards.Length];
        for (int i = 0; i < rewards.Length; i++)
        {
            // An entry without " +" produces no second part, so reading index 1 throws.
            string[] splitStr = rewards[i].Split(new string[] { " +" }, StringSplitOptions.None);
            int quantity = int.Parse(splitStr[1]);
            quantities[i] = quantity;
            quantity = Mathf.FloorToInt(quantity);
            rewards[i] = (quantity + (int)(quantity * iapRow._Bonus)).ToString() + " " + splitStr[0];
        }
        return rewards.ToList();
    }
}
