/*
 * Sets up Unity IAP with ten consumable product ids and turns a purchase of any of them into an
 * unlocked ImageCar entry in PlayerPrefs. BuyInApp maps the names ImageCar1 to ImageCar10 onto the
 * matching id, and BuyProductID starts a purchase only after OnInitialized has stored the
 * controller and extension provider. ProcessPurchase compares the bought id with each constant,
 * saves ImageCarN as 1, tells GameManager when one is in the scene, and reports every purchase as
 * Complete. A failed purchase passes a fixed message to GameManager, and restoring transactions
 * runs only on iPhone and macOS players.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using System.Collections.Generic;
using System;
using UnityEngine.Purchasing.Security;

public class IAPManager : Singleton<IAPManager>, IStoreListener
{

    public static string IAP1 = "";
    public static string IAP2 = "com.game.candy.blast.funny.package1";
    public static string IAP3 = "com.game.candy.blast.funny.package2";
    public static string IAP4 = "com.game.candy.blast.funny.package3";
    public static string IAP5 = "com.game.candy.blast.funny.package4";
    public static string IAP6 = "com.game.candy.blast.funny.package5";
    public static string IAP7 = "com.game.candy.blast.funny.package6";
    public static string IAP8 = "com.game.candy.blast.funny.package7";
    public static string IAP9 = "com.game.candy.blast.funny.package8";
    public static string IAP10 = "com.game.candy.blast.funny.package9";

    /// <summary>
    /// Static, so a store set up once is reused by later IAPManager instances, and Start skips
    /// initialisation while it is set.
    /// </summary>
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;
    static Dictionary<string, int> IAPAmount;
    private string Notification = "You do not buy this package";
    private static Action<bool> IAPSuccess;
    void Start()
    {
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }
    public void InitializePurchasing()
    {
        // Returns early when both references from OnInitialized are already held, so repeat calls
        // do nothing.
        if (IsInitialized())
        {
            return;
        }
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct(IAP1, ProductType.Consumable);
        builder.AddProduct(IAP2, ProductType.Consumable);
        builder.AddProduct(IAP3, ProductType.Consumable);
        builder.AddProduct(IAP4, ProductType.Consumable);
        builder.AddProduct(IAP5, ProductType.Consumable);
        builder.AddProduct(IAP6, ProductType.Consumable);
        builder.AddProduct(IAP7, ProductType.Consumable);
        builder.AddProduct(IAP8, ProductType.Consumable);
        builder.AddProduct(IAP9, ProductType.Consumable);
        builder.AddProduct(IAP10, ProductType.Consumable);

        // Initialisation is asynchronous, and purchase requests are ignored until OnInitialized
        // runs.
        UnityPurchasing.Initialize(this, builder);
    }
    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }
    /// <summary>
    /// Unknown names fall to the default case and buy nothing.
    /// </summary>
    public void BuyInApp(string nameImageCar)
    {
        switch (nameImageCar)
        {
            case "ImageCar1":
                BuyProductID(IAP1);
                break;
            case "ImageCar2":
                BuyProductID(IAP2);
                break;
            case "ImageCar3":
                BuyProductID(IAP3);
                break;
            case "ImageCar4":
                BuyProductID(IAP4);
                break;
            case "ImageCar5":
                BuyProductID(IAP5);
                break;
            case "ImageCar6":
                BuyProductID(IAP6);
                break;
            case "ImageCar7":
                BuyProductID(IAP7);
                break;
            case "ImageCar8":
                BuyProductID(IAP8);
                break;
            case "ImageCar9":
                BuyProductID(IAP9);
                break;
            case "ImageCar10":
                BuyProductID(IAP10);
                break;
            default:
                break;
        }
    }
    private void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productId);

            // Unknown ids and products the store marks unavailable are dropped without any call to
            // OnPurchaseFailed.
            if (product != null && product.availableToPurchase)
            {
                m_StoreController.InitiatePurchase(product);
            }
        }
    }
    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            return;
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            IAppleExtensions apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // The result callback is empty; restored purchases arrive through ProcessPurchase like
            // new ones.
            apple.RestoreTransactions((result) =>
            {
            });
        }
    }
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }
    public void OnInitializeFailed(InitializationFailureReason error)
    {
    }
    /// <summary>
    /// Ids are compared ordinally, so case must match exactly. An id that matches none of the
    /// constants unlocks nothing but is still returned as Complete, which marks the purchase
    /// consumed.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        if (String.Equals(args.purchasedProduct.definition.id, IAP1, StringComparison.Ordinal))
        {
            ProcessPurchaseCar(1);

        }
        else if (String.Equals(args.purchasedProduct.definition.id, IAP2, StringComparison.Ordinal))
        {
            // For example, a purchase of IAP2's product calls ProcessPurchaseCar(2), which stores
            // ImageCar2 as 1.
            ProcessPurchaseCar(2);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, IAP3, StringComparison.Ordinal))
        {
            ProcessPurchaseCar(3);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, IAP4, StringComparison.Ordinal))
        {
            ProcessPurchaseCar(4);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, IAP5, StringComparison.Ordinal))
        {
            ProcessPurchaseCar(5);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, IAP6, StringComparison.Ordinal))
        {
            ProcessPurchaseCar(6);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, IAP7, StringComparison.Ordinal))
        {
            ProcessPurchaseCar(7);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, IAP8, StringComparison.Ordinal))
        {
            ProcessPurchaseCar(8);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, IAP9, StringComparison.Ordinal))
        {
            ProcessPurchaseCar(9);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, IAP10, StringComparison.Ordinal))
        {
            ProcessPurchaseCar(10);
        }
        return PurchaseProcessingResult.Complete;
    }
    public void OnPurchaseFailed(UnityEngine.Purchasing.Product product, PurchaseFailureReason failureReason)
    {
        Singleton<GameManager>.Instance.AfterBuyCarFailed(Notification);
    }
    /// <summary>
    /// The PlayerPrefs key is written before the notification, so the unlock persists even when no
    /// GameManager exists in the scene.
    /// </summary>
    void ProcessPurchaseCar(int index)
    {
        PlayerPrefs.SetInt("ImageCar" + index, 1);
        // FindObjectOfType confirms a GameManager is present before the singleton is used.
        if (FindObjectOfType<GameManager>() != null)
            Singleton<GameManager>.Instance.AfterBuySungInAppComplete("ImageCar" + index);
    }
}
