/*
 * Wraps Unity IAP for the game's store. The StoreItem table registers each product with its Google
 * Play and Apple ids, InitializePurchasing hands that configuration to UnityPurchasing, and the
 * IStoreListener callbacks receive the controller and the purchase results. The controller and
 * extension provider are static and so shared across instances; the static Buy methods route
 * through _main, the instance set in Awake or StartPurchaser. ProcessPurchase validates the
 * receipt, then grants gems or an item through Shop. Failures show an error dialog whose code
 * number identifies the failing step.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

/// <summary>
/// One catalog entry: the game's own product id plus its id on each store; products default to
/// Consumable.
/// </summary>
public class StoreItem
{
    private string _id;
    private ProductType _mode;
    private string _googleId;
    private string _appleId;

    public StoreItem(string id, string google, string apple, ProductType mode = ProductType.Consumable)
    {
        _id = id;
        _googleId = google;
        _appleId = apple;
        _mode = mode;
    }

    public void AddTo(ConfigurationBuilder builder)
    {
        // The IDs map lets one game id resolve to a different store-specific id on each store.
        builder.AddProduct(_id, _mode, new IDs{ {_appleId, AppleAppStore.Name}, {_googleId, GooglePlay.Name} });
    }
}

public class Purchaser : MonoBehaviour, IStoreListener
{
    public const string ITEM_GEMS_1 = "gems_1";
    public const string ITEM_GEMS_2 = "gems_2";
    public const string ITEM_GEMS_3 = "gems_3";
    public const string ITEM_GEMS_4 = "gems_4";
    public const string ITEM_ENERGY = "energy";
    public const string ITEM_OLLY = "olly";
    public const string ITEM_IRIS = "iris";

    /// <summary>
    /// Gem counts granted by ProcessPurchase, e.g. a validated ITEM_GEMS_3 purchase calls
    /// Shop.CompletePurchase(1200).
    /// </summary>
    public const int VAL_GEMS_1 = 100;
    public const int VAL_GEMS_2 = 550;
    public const int VAL_GEMS_3 = 1200;
    public const int VAL_GEMS_4 = 2600;

    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.
    /// <summary>
    /// Instance used by the static Buy methods; set in Awake and StartPurchaser, cleared in
    /// OnDestroy.
    /// </summary>
    private static Purchaser _main;

    /// <summary>
    /// Seven products: four gem packs registered as Consumable and three items registered as
    /// NonConsumable. Every entry uses the same id string on both stores.
    /// </summary>
    private static readonly StoreItem[] Items =
    {
        new StoreItem(ITEM_GEMS_1, "com.eldevan.inamaze.gems.package1", "com.eldevan.inamaze.gems.package1"),
        new StoreItem(ITEM_GEMS_2, "com.eldevan.inamaze.gems.package2", "com.eldevan.inamaze.gems.package2"),
        new StoreItem(ITEM_GEMS_3, "com.eldevan.inamaze.gems.package3", "com.eldevan.inamaze.gems.package3"),
        new StoreItem(ITEM_GEMS_4, "com.eldevan.inamaze.gems.package4", "com.eldevan.inamaze.gems.package4"),
        new StoreItem(ITEM_ENERGY, "com.eldevan.inamaze.energy.unlimited", "com.eldevan.inamaze.energy.unlimited", ProductType.NonConsumable),
        new StoreItem(ITEM_OLLY, "com.eldevan.inamaze.character.olly", "com.eldevan.inamaze.character.olly", ProductType.NonConsumable),
        new StoreItem(ITEM_IRIS, "com.eldevan.inamaze.character.iris", "com.eldevan.inamaze.character.iris", ProductType.NonConsumable),
    };

    /// <summary>
    /// Static event fired at the end of OnInitialized, after the controller is stored, so listeners
    /// can query prices from then on.
    /// </summary>
    public static readonly UnityEvent OnStoreInitialized = new UnityEvent();
    
    private void Awake()
    {
        _main = this;
    }

    private void OnDestroy()
    {
        _main = null;
    }

    public void StartPurchaser()
    {
        Debug.Log("PURCHASER STARTUP");
        if (_main == null)
            _main = this;
        
        // Initialization starts only while no controller is stored, so calls made after a
        // successful initialization do nothing.
        if(m_StoreController == null)
        {
            
            InitializePurchasing();
        }
    }

    public void InitializePurchasing() 
    {
        if (IsInitialized())
            return;
        Debug.Log("STORE INIT START");
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        for (int i = 0; i < Items.Length; i++)
            Items[i].AddTo(builder);
        // The outcome arrives later, asynchronously, through OnInitialized or OnInitializeFailed
        // on this instance.
        UnityPurchasing.Initialize(this, builder);
    }


    /// <summary>
    /// Both references are set together in OnInitialized, so either being null means initialization
    /// has not completed.
    /// </summary>
    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    /// <summary>
    /// Returns the ISO currency code and the localized price, e.g. "USD 0.99". An unknown id or
    /// missing metadata yields an empty string. Requires the controller to have been stored by
    /// OnInitialized.
    /// </summary>
    public static string GetItemPrice(string productId)
    {
        Product p = m_StoreController.products.WithID(productId);
        if (p != null && p.metadata != null)
        {
            return String.Format("{0} {1}", p.metadata.isoCurrencyCode, p.metadata.localizedPrice);
        }
        return String.Empty;
    }

    public static void BuyGemPackage1()
    {
        _main.BuyProductID(ITEM_GEMS_1);
    }

    public static void BuyGemPackage2()
    {
        _main.BuyProductID(ITEM_GEMS_2);
    }

    public static void BuyGemPackage3()
    {
        _main.BuyProductID(ITEM_GEMS_3);
    }

    public static void BuyGemPackage4()
    {
        _main.BuyProductID(ITEM_GEMS_4);
    }

    /// <summary>
    /// The dialog shown to the player carries a code: 1 when the product is unknown or not
    /// purchasable, 2 when the store is not initialized, 3 when an exception is thrown. A started
    /// purchase reports back through ProcessPurchase or OnPurchaseFailed.
    /// </summary>
    private void BuyProductID(string productId)
    {
        try {
            if (IsInitialized()) {
                Product product = m_StoreController.products.WithID(productId); 
                if (product != null && product.availableToPurchase) {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    m_StoreController.InitiatePurchase(product);
                } else {
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                    Shop.ShowInfoDialog(Local.T._("Store Purchase Error. Please try again later") + " (code 1)");
                }
            } else {
                Debug.Log("BuyProductID FAIL. Not initialized.");
                Shop.ShowInfoDialog(Local.T._("Store Purchase Error. Please try again later") + " (code 2)");
            }
        }catch(Exception ex) {
            Debug.Log("BuyProductID: FAIL. Exception during purchase. " + ex);
            Shop.ShowInfoDialog(Local.T._("Store Purchase Error. Please try again later") + " (code 3)");
        }
    }

    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // Restoring is attempted only on iOS and macOS players; other platforms just log.
        if (Application.platform == RuntimePlatform.IPhonePlayer || 
                Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // The callback only reports whether the restore request ran; restored purchases
            // themselves arrive through ProcessPurchase.
            apple.RestoreTransactions((result) => {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }



    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;

        // Requests a restore through the Apple extension right after initialization, without the
        // platform check that RestorePurchases makes.
        extensions.GetExtension<IAppleExtensions>().RestoreTransactions(result =>
        {
            if (result)
                Debug.Log("Orders restoration succeeded");
            else
                Debug.LogError("Orders restoration failed");
        });

        // Logs the title, description, currency, price and price string of each purchasable
        // product, joined by " - ".
        foreach (Product p in controller.products.all)
        {
            if (p.availableToPurchase)
            {
                Debug.Log(string.Join(" - ",
                                        new[]
                                        {
                                            p.metadata.localizedTitle,
                                            p.metadata.localizedDescription,
                                            p.metadata.isoCurrencyCode,
                                            p.metadata.localizedPrice.ToString(),
                                            p.metadata.localizedPriceString
                                        }));
            }
        }
        
        OnStoreInitialized.Invoke();
    }


    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Only logs. The controller stays null, so IsInitialized stays false and later purchases
        // fail with code 2.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }


    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // The validator checks the receipt against store key data for Google Play and Apple, and
        // against this app's bundle identifier.
        var validator = new CrossPlatformValidator(
            GooglePlayTangle.Data(),
            AppleTangle.Data(),
            Application.bundleIdentifier);
        try
        {
            // Validate throws IAPSecurityException for a receipt that fails the check; a valid
            // receipt yields the product receipts logged below.
            var result = validator.Validate(args.purchasedProduct.receipt);
            
            Debug.Log("Receipt is valid. Contents:");
            foreach (IPurchaseReceipt productReceipt in result)
            {
                Debug.Log(productReceipt.productID);
                Debug.Log(productReceipt.purchaseDate);
                Debug.Log(productReceipt.transactionID);
            }
        }
        catch (IAPSecurityException)
        {
            Debug.LogError("Invalid receipt, not unlocking content");
            Shop.ShowInfoDialog(Local.T._("Store Purchase Error. Please try again later") + " (code 4)");
            // Complete is returned even for an invalid receipt, so the store stops delivering the
            // transaction and no content is granted.
            return PurchaseProcessingResult.Complete;
        }
        
        // Ordinal comparison against the game ids: gem packs grant their VAL_GEMS count through
        // Shop.CompletePurchase, while ITEM_ENERGY, ITEM_OLLY and ITEM_IRIS pass their id to
        // Shop.CompletePurchaseTwo.
        if (string.Equals(args.purchasedProduct.definition.id, ITEM_GEMS_1, StringComparison.Ordinal))
        {
            Debug.LogFormat("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id);
            Shop.CompletePurchase(VAL_GEMS_1);
        }
        else if (string.Equals(args.purchasedProduct.definition.id, ITEM_GEMS_2, StringComparison.Ordinal))
        {
            Debug.LogFormat("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id);
            Shop.CompletePurchase(VAL_GEMS_2);
        }
        else if (string.Equals(args.purchasedProduct.definition.id, ITEM_GEMS_3, StringComparison.Ordinal))
        {
            Debug.LogFormat("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id);
            Shop.CompletePurchase(VAL_GEMS_3);
        }
        else if (string.Equals(args.purchasedProduct.definition.id, ITEM_GEMS_4, StringComparison.Ordinal))
        {
            Debug.LogFormat("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id);
            Shop.CompletePurchase(VAL_GEMS_4);
        }
        else if (string.Equals(args.purchasedProduct.definition.id, ITEM_ENERGY, StringComparison.Ordinal))
        {
            Debug.LogFormat("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id);
            Shop.CompletePurchaseTwo(ITEM_ENERGY);
        }
        else if (string.Equals(args.purchasedProduct.definition.id, ITEM_OLLY, StringComparison.Ordinal))
        {
            Debug.LogFormat("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id);
            Shop.CompletePurchaseTwo(ITEM_OLLY);
        }
        else if (string.Equals(args.purchasedProduct.definition.id, ITEM_IRIS, StringComparison.Ordinal))
        {
            Debug.LogFormat("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id);
            Shop.CompletePurchaseTwo(ITEM_IRIS);
        }
        else
        {
            // Unknown ids show error code 5 and are still marked Complete below.
            Debug.LogErrorFormat("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id);
            Shop.ShowInfoDialog(Local.T._("Store Purchase Error. Please try again later") + " (code 5)");
        }
        
        

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 
        return PurchaseProcessingResult.Complete;
    }


    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
                product.definition.storeSpecificId, failureReason));

        // Code 6 covers every failure the store reports, including a purchase the player
        // cancelled.
        Shop.ShowInfoDialog(Local.T._("Store Purchase Error. Please try again later") + " (code 6)");
    }
}
