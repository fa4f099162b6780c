using System;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The shop's link to the store (Unity IAP): initializes it with CurrencyController's products,
/// starts a purchase for BuyEvents.BuyItem, restores for BuyEvents.RestoreItems, and broadcasts
/// what the windows listen for (EngineIsInit, BuyFromShopSuccessful, BuyFromShopFaild,
/// OnTransactionsRestored). One copy lives across scenes.
/// </summary>
public class PurchaseControllerUnity : MonoBehaviour, IStoreListener
{
    private static PurchaseControllerUnity _instance;

    /// <summary>The store; its products carry the prices that the labels show.</summary>
    public static IStoreController MController;
    private static IExtensionProvider _mStoreExtensionProvider;

    public static bool IsInitialised
    {
        get { return MController != null && _mStoreExtensionProvider != null; }
    }

    private void Awake()
    {
        // A copy that arrives later, such as when the scene loads again, destroys itself. The
        // first copy keeps the store and the listeners.
        if (_instance != null)
        {
            Destroy(gameObject);
            return;
        }
        _instance = this;
        DontDestroyOnLoad(gameObject);
        // The statics outlive an instance, so they are cleared here until this instance's
        // OnInitialized sets them.
        MController = null;
        _mStoreExtensionProvider = null;

        Messenger.AddListener<CurrencyController.BuysEnum>(BuyEvents.BuyItem.ToString(), BuyItem);
        Messenger.AddListener(BuyEvents.RestoreItems.ToString(), RestorePurchases);
        InitializePurchasing();
    }

    private void OnDestroy()
    {
        // A duplicate destroyed in Awake also gets OnDestroy. This check keeps it from removing
        // the live copy's listeners.
        if (_instance != this)
            return;
        _instance = null;
        Messenger.RemoveListener<CurrencyController.BuysEnum>(BuyEvents.BuyItem.ToString(), BuyItem);
        Messenger.RemoveListener(BuyEvents.RestoreItems.ToString(), RestorePurchases);
    }

    private void InitializePurchasing()
    {
        if (IsInitialised)
            return;
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        // Every shop item registers under its StoreId with its product type.
        foreach (var item in CurrencyController.BuyList.Values)
        {
            builder.AddProduct(item.StoreId, item.ProdType);
        }
        UnityPurchasing.Initialize(this, builder);
    }

    private void BuyItem(CurrencyController.BuysEnum item)
    {
        BuyProductID(CurrencyController.BuyList[item].StoreId);
    }

    private void BuyProductID(string productId)
    {
        if (!IsInitialised)
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
            // The failure is broadcast so that the listening windows learn the purchase did not
            // start.
            Messenger.Broadcast(BuyEvents.BuyFromShopFaild.ToString());
            return;
        }
        Product product = MController.products.WithID(productId);
        if (product == null || !product.availableToPurchase)
        {
            Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            Messenger.Broadcast(BuyEvents.BuyFromShopFaild.ToString());
            return;
        }
        Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
        MController.InitiatePurchase(product);
    }

    private void RestorePurchases()
    {
        if (!IsInitialised)
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }
        Debug.Log("RestorePurchases started ...");
        var apple = _mStoreExtensionProvider.GetExtension<IAppleExtensions>();
        // The restored purchases come through ProcessPurchase; the callback only ends the restore.
        apple.RestoreTransactions(result =>
        {
            Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            Messenger.Broadcast(BuyEvents.OnTransactionsRestored.ToString());
        });
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");
        MController = controller;
        _mStoreExtensionProvider = extensions;
        Messenger.Broadcast(BuyEvents.EngineIsInit.ToString());
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Nothing is broadcast here. IsInitialised stays false, so every later purchase fails in
        // BuyProductID.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        var id = args.purchasedProduct.definition.id;
        // Maps the store id back to the shop item, comparing ordinally; the first match wins.
        foreach (var buy in CurrencyController.BuyList)
        {
            if (string.Equals(buy.Value.StoreId, id, StringComparison.Ordinal))
            {
                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", id));
                Messenger.Broadcast(BuyEvents.BuyFromShopSuccessful.ToString(), buy.Key);
                return PurchaseProcessingResult.Complete;
            }
        }
        Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", id));
        // An unknown product is only logged, and it is marked Complete as well.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // The product may be null, in which case the log shows an empty id.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
            product != null ? product.definition.storeSpecificId : "", failureReason));
        Messenger.Broadcast(BuyEvents.BuyFromShopFaild.ToString());
    }
}
