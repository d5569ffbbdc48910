/*
 * Sets up Unity Gaming Services and Unity IAP for one non-consumable no-ads product, and acts as
 * the store listener. Awake claims the static instance and starts the services. Start builds the
 * product id from the application identifier and registers it. OnInitialized keeps the store
 * controller and extensions, which BuyNoAds and RestorePurchases need, and ProcessPurchase records
 * the no-ads purchase in Prefs.
 */
using System;
using Unity.Services.Core;
using Unity.Services.Core.Environments;
using UnityEngine;
using UnityEngine.Purchasing;

public class IAP : MonoBehaviour, IStoreListener
{
    const string k_Environment = "production";
    public static string k_NoAds = "";
    public static IAP instance;
    private IStoreController controller;
    private IExtensionProvider extensions;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            // Only this component is destroyed here, not its object.
            Destroy(this);
        }

        InitializeGamingService(OnSuccess, OnError);
    }

    private void Start()
    {
        // Must be set before InitializePurchasing, which registers the product under this id.
        k_NoAds = Application.identifier + "_noads";
        InitializePurchasing();
    }

    void InitializeGamingService(Action onSuccess, Action<string> onError)
    {
        try
        {
            var options = new InitializationOptions()
                .SetEnvironmentName(k_Environment);

            // The continuation runs onSuccess when the task ends. The catch sees only exceptions
            // thrown while starting the call.
            UnityServices.InitializeAsync(options).ContinueWith(task => onSuccess());
        }
        catch (Exception exception)
        {
            onError(exception.Message);
        }
    }

    void OnSuccess()
    {
        Debug.Log($"Unity Gaming Services has been successfully initialized.");
    }

    void OnError(string message)
    {
        Debug.LogError($"Unity Gaming Services failed to initialize with error: {message}.");
    }

    public void InitializePurchasing()
    {
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct(k_NoAds, ProductType.NonConsumable);
        UnityPurchasing.Initialize(this, builder);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        this.controller = controller;
        this.extensions = extensions;
    }

    public void BuyNoAds()
    {
        BuyProductID(k_NoAds);
    }

    void BuyProductID(string productId)
    {
        controller.InitiatePurchase(productId);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        if (args.purchasedProduct.definition.id == k_NoAds)
            Prefs.Instance.IsNoAdsPurchased = true;

        // Complete is returned for every product, so the store treats each purchase as finished.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        Debug.Log($"Purchase of {product.definition.id} failed: {reason}.");
    }

    public void RestorePurchases()
    {
        extensions.GetExtension<IAppleExtensions>().RestoreTransactions(result => Debug.Log($"Restore purchases finished: {result}."));
    }
}
