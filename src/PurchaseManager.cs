/*
 * Registers the game's products with Unity IAP, starts purchases by id and sends each completed
 * purchase to the object that applies it. Awake keeps the first instance. Start on that instance
 * builds the catalog and calls UnityPurchasing.Initialize, and OnInitialized stores the controller
 * and extensions. Every buy, restore, receipt check and price read is gated on that controller, so
 * before it arrives they only log or return. ProcessPurchase splits ids on the island prefix, and
 * the static helpers copy receipts into PlayerPrefs keys and gold prices into static strings.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;


/// <summary>
/// Sets up the store with the game's products and passes a processed purchase to the matching
/// IAP_*_Answer on GameManager (boosters, gold tiers, banner removal) or on MainMenuManager
/// (islands). Lives on the persistent object.
/// </summary>
public class PurchaseManager : MonoBehaviour, IStoreListener
{
    // Boosters, bought once.
    private const string PRODUCT_CHANCE_TO_FLEE_100 = "chancetoflee100";
    private const string PRODUCT_MERCENARIES_BOOSTER_50 = "mercenariesbooster50";
    private const string PRODUCT_CHANCE_TO_FIND_NORMAL_ITEM = "chancetofindnormalitem";
    private const string PRODUCT_DOUBLE_INCOME = "doubleincome";
    private const string PRODUCT_CARAVAN_SPEED_BOOSTER = "caravanspeedbooster";
    private const string PRODUCT_REMOVE_BANNER = "removebanner";

    // Gold, bought again and again.
    private const string PRODUCT_GOLD_TIER1 = "goldtier1";
    private const string PRODUCT_GOLD_TIER2 = "goldtier2";
    private const string PRODUCT_GOLD_TIER3 = "goldtier3";
    private const string PRODUCT_GOLD_TIER4 = "goldtier4";

    // Islands 2 to 5, bought once; the number is the island's.
    private const string PRODUCT_UNLOCK_ISLAND = "unlockisland";

    /// <summary>
    /// The gold tiers' localized prices, filled by SetPublicPrices. Empty until the store gives a
    /// price.
    /// </summary>
    public static string PRICE_GOLD_TIER1 = string.Empty;
    public static string PRICE_GOLD_TIER2 = string.Empty;
    public static string PRICE_GOLD_TIER3 = string.Empty;
    public static string PRICE_GOLD_TIER4 = string.Empty;

    /// <summary>
    /// Null until OnInitialized sets it; IsInitialized tests it, so it is the gate for every store
    /// read and purchase.
    /// </summary>
    private IStoreController storeController;
    /// <summary>
    /// Read only by RestorePurchases, which asks it for the Apple extension.
    /// </summary>
    private IExtensionProvider storeExtensionProvider;

    #region Singleton

    /// <summary>
    /// Static so the static helpers can reach storeController without a reference; they read it as
    /// Instance.storeController.
    /// </summary>
    public static PurchaseManager Instance = null;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            // A second PurchaseManager removes its whole GameObject, so only the first one can
            // register with the store.
            Destroy(gameObject);
        }
    }

    #endregion

    void Start()
    {
        // Also checked here so an object being destroyed as a duplicate never starts a second
        // store initialization.
        if (Instance == this)
        {
            InitializePurchasing();
        }
    }

    private void InitializePurchasing()
    {
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        builder.AddProduct(PRODUCT_CHANCE_TO_FLEE_100, ProductType.NonConsumable);
        builder.AddProduct(PRODUCT_MERCENARIES_BOOSTER_50, ProductType.NonConsumable);
        builder.AddProduct(PRODUCT_CHANCE_TO_FIND_NORMAL_ITEM, ProductType.NonConsumable);
        builder.AddProduct(PRODUCT_DOUBLE_INCOME, ProductType.NonConsumable);
        builder.AddProduct(PRODUCT_CARAVAN_SPEED_BOOSTER, ProductType.NonConsumable);
        builder.AddProduct(PRODUCT_REMOVE_BANNER, ProductType.NonConsumable);

        builder.AddProduct(PRODUCT_GOLD_TIER1, ProductType.Consumable);
        builder.AddProduct(PRODUCT_GOLD_TIER2, ProductType.Consumable);
        builder.AddProduct(PRODUCT_GOLD_TIER3, ProductType.Consumable);
        builder.AddProduct(PRODUCT_GOLD_TIER4, ProductType.Consumable);

        // Concatenating the int gives "unlockisland2" through "unlockisland5"; BuyUnlockIsland2–5,
        // CheckBoughtIslands and the AnswerIsland cases build the same ids, so all four must keep
        // the same range and format.
        for (int island = 2; island <= 5; island++)
        {
            builder.AddProduct(PRODUCT_UNLOCK_ISLAND + island, ProductType.NonConsumable);
        }

        // Initialization finishes later, in OnInitialized or OnInitializeFailed; until then
        // IsInitialized stays false.
        UnityPurchasing.Initialize(this, builder);
    }

    private static bool IsInitialized()
    {
        // Both checks are needed because the helpers dereference Instance first and then its
        // controller.
        return Instance != null && Instance.storeController != null;
    }

    #region Buy

    public void Buy100ChanceToFlee()
    {
        BuyProductID(PRODUCT_CHANCE_TO_FLEE_100);
    }

    public void BuyMercenariesBooster50()
    {
        BuyProductID(PRODUCT_MERCENARIES_BOOSTER_50);
    }

    public void BuyChanceToFindNormalBooster()
    {
        BuyProductID(PRODUCT_CHANCE_TO_FIND_NORMAL_ITEM);
    }

    public void BuyDoubleIncome()
    {
        BuyProductID(PRODUCT_DOUBLE_INCOME);
    }

    public void BuyCaravanSpeedBooster()
    {
        BuyProductID(PRODUCT_CARAVAN_SPEED_BOOSTER);
    }

    public void BuyRemoveBanner()
    {
        BuyProductID(PRODUCT_REMOVE_BANNER);
    }

    public void BuyGoldTier1()
    {
        BuyProductID(PRODUCT_GOLD_TIER1);
    }

    public void BuyGoldTier2()
    {
        BuyProductID(PRODUCT_GOLD_TIER2);
    }

    public void BuyGoldTier3()
    {
        BuyProductID(PRODUCT_GOLD_TIER3);
    }

    public void BuyGoldTier4()
    {
        BuyProductID(PRODUCT_GOLD_TIER4);
    }

    public void BuyUnlockIsland2()
    {
        BuyProductID(PRODUCT_UNLOCK_ISLAND + 2);
    }

    public void BuyUnlockIsland3()
    {
        BuyProductID(PRODUCT_UNLOCK_ISLAND + 3);
    }

    public void BuyUnlockIsland4()
    {
        BuyProductID(PRODUCT_UNLOCK_ISLAND + 4);
    }

    public void BuyUnlockIsland5()
    {
        BuyProductID(PRODUCT_UNLOCK_ISLAND + 5);
    }

    /// <summary>
    /// The result does not come back from here but later, through ProcessPurchase on success or
    /// OnPurchaseFailed on failure.
    /// </summary>
    private void BuyProductID(string productId)
    {
        if (!IsInitialized())
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
            return;
        }

        // WithID finds only ids added in InitializePurchasing; any other id takes the "not found"
        // branch and no purchase starts.
        Product product = storeController.products.WithID(productId);
        if (product == null)
        {
            Debug.Log("BuyProductID FAIL. Product not found: " + productId);
            return;
        }

        Debug.Log("Purchasing product: " + productId);
        storeController.InitiatePurchase(product);
    }

    #endregion

    #region Restore and bought products

    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // The lambda runs once the restore ends, whatever the result, so the checks below read the
        // receipts as they are after the restore.
        storeExtensionProvider.GetExtension<IAppleExtensions>().RestoreTransactions((result) =>
        {
            Debug.Log("RestorePurchases: " + result);
            // What the store holds is written to the same keys a purchase writes.
            CheckBoughtProducts();
            // Both checks share the IsInitialized gate, which the early return above has already
            // passed.
            CheckBoughtIslands();
        });
    }

    /// <summary>
    /// Writes the ProductBought* key of each booster and of the banner removal that carries a
    /// receipt. Does nothing before the store is initialized.
    /// </summary>
    public static void CheckBoughtProducts()
    {
        if (!IsInitialized())
        {
            return;
        }

        // MarkIfBought only ever writes "true" and never clears a key, so running these checks
        // again cannot undo a key that is already set.
        MarkIfBought(PRODUCT_CHANCE_TO_FLEE_100, "ProductBoughtChanceToFlee100");
        MarkIfBought(PRODUCT_MERCENARIES_BOOSTER_50, "ProductBoughtMercenariesBooster50");
        MarkIfBought(PRODUCT_CHANCE_TO_FIND_NORMAL_ITEM, "ProductBoughtChanceToFindNormalItem");
        MarkIfBought(PRODUCT_DOUBLE_INCOME, "ProductBoughtDoubleIncome");
        MarkIfBought(PRODUCT_CARAVAN_SPEED_BOOSTER, "ProductBoughtCaravanSpeedBooster");
        MarkIfBought(PRODUCT_REMOVE_BANNER, "ProductBoughtRemoveBanner");
    }

    /// <summary>
    /// Writes UnlockedIsland&lt;n&gt; for each island with a receipt. Does nothing before the
    /// store is initialized.
    /// </summary>
    public static void CheckBoughtIslands()
    {
        if (!IsInitialized())
        {
            return;
        }

        for (int island = 2; island <= 5; island++)
        {
            // For island 3 this checks "unlockisland3" and writes PlayerPrefs key
            // "UnlockedIsland3" with the value "true".
            MarkIfBought(PRODUCT_UNLOCK_ISLAND + island, "UnlockedIsland" + island);
        }
    }

    private static void MarkIfBought(string productId, string key)
    {
        // No IsInitialized check here: both callers test it first, and that test guarantees
        // Instance and storeController are non-null.
        Product product = Instance.storeController.products.WithID(productId);
        // Only products with a receipt are marked; an id the catalog lacks returns null and is
        // skipped.
        if (product != null && product.hasReceipt)
        {
            PlayerPrefs.SetString(key, "true");
        }
    }

    /// <summary>
    /// Fills PRICE_GOLD_TIER1..4 from the store. Leaves them as they are before the store is
    /// initialized.
    /// </summary>
    public static void SetPublicPrices()
    {
        if (!IsInitialized())
        {
            return;
        }

        // Each tier is read on its own, so a tier the store does not know gets an empty string
        // while the others are still filled.
        PRICE_GOLD_TIER1 = LocalizedPrice(PRODUCT_GOLD_TIER1);
        PRICE_GOLD_TIER2 = LocalizedPrice(PRODUCT_GOLD_TIER2);
        PRICE_GOLD_TIER3 = LocalizedPrice(PRODUCT_GOLD_TIER3);
        PRICE_GOLD_TIER4 = LocalizedPrice(PRODUCT_GOLD_TIER4);
    }

    private static string LocalizedPrice(string productId)
    {
        Product product = Instance.storeController.products.WithID(productId);
        // An unknown id yields string.Empty, the same as the fields' starting value, so a UI
        // cannot tell "not loaded" from "not found".
        return product != null ? product.metadata.localizedPriceString : string.Empty;
    }

    #endregion

    #region IStoreListener

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");
        // From here on IsInitialized is true, and the buy, restore and price methods start
        // working.
        storeController = controller;
        storeExtensionProvider = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // The controller stays null after a failure, so every gated method keeps returning early.
        Debug.Log("OnInitializeFailed InitializationFailureReason: " + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        string productId = args.purchasedProduct.definition.id;
        Debug.Log("ProcessPurchase: PASS. Product: " + productId);

        // An ordinal prefix test: "unlockisland4" goes to AnswerIsland, and every other id goes to
        // AnswerGame, including ids that no case there matches.
        if (productId.StartsWith(PRODUCT_UNLOCK_ISLAND, StringComparison.Ordinal))
        {
            AnswerIsland(productId);
        }
        else
        {
            AnswerGame(productId);
        }

        // Complete tells the store the purchase is finished, including when AnswerGame or
        // AnswerIsland returned early without applying anything.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log("OnPurchaseFailed: FAIL. Product: " + product.definition.id + ", PurchaseFailureReason: " + failureReason);
    }

    #endregion

    private void AnswerGame(string productId)
    {
        GameManager gameManager = GameManager.instance;
        if (gameManager == null)
        {
            // The receipt stays with the store; CheckBoughtProducts applies a bought product on
            // the next island.
            Debug.Log("ProcessPurchase: no island open for " + productId);
            return;
        }

        // There is no default case, so an id that is not listed falls through with no effect and
        // is still completed by the caller.
        switch (productId)
        {
            case PRODUCT_CHANCE_TO_FLEE_100:
                gameManager.IAP_Buy100ChanceToFlee_Answer();
                break;
            case PRODUCT_MERCENARIES_BOOSTER_50:
                gameManager.IAP_BuyMercenariesBooster50_Answer();
                break;
            case PRODUCT_CHANCE_TO_FIND_NORMAL_ITEM:
                gameManager.IAP_BuyChanceToFindNormalBooster_Answer();
                break;
            case PRODUCT_DOUBLE_INCOME:
                gameManager.IAP_BuyDoubleIncome_Answer();
                break;
            case PRODUCT_CARAVAN_SPEED_BOOSTER:
                gameManager.IAP_BuyCaravanSpeedBooster_Answer();
                break;
            case PRODUCT_REMOVE_BANNER:
                gameManager.IAP_RemoveBanner_Answer();
                break;
            case PRODUCT_GOLD_TIER1:
                gameManager.IAP_BuyGoldTier1_Answer();
                break;
            case PRODUCT_GOLD_TIER2:
                gameManager.IAP_BuyGoldTier2_Answer();
                break;
            case PRODUCT_GOLD_TIER3:
                gameManager.IAP_BuyGoldTier3_Answer();
                break;
            case PRODUCT_GOLD_TIER4:
                gameManager.IAP_BuyGoldTier4_Answer();
                break;
        }
    }

    private void AnswerIsland(string productId)
    {
        // The manager is looked up in the loaded scenes when the purchase arrives rather than
        // being held as a field, so it is found only while an island map object is active.
        MainMenuManager mainMenuManager = FindObjectOfType<MainMenuManager>();
        if (mainMenuManager == null)
        {
            Debug.Log("ProcessPurchase: no island map open for " + productId);
            return;
        }

        switch (productId)
        {
            // A const string joined to a literal is a compile-time constant, which is why these
            // concatenations are valid case labels; they must match the ids built in
            // InitializePurchasing.
            case PRODUCT_UNLOCK_ISLAND + "2":
                mainMenuManager.IAP_BuyUnlockIsland2_Answer();
                break;
            case PRODUCT_UNLOCK_ISLAND + "3":
                mainMenuManager.IAP_BuyUnlockIsland3_Answer();
                break;
            case PRODUCT_UNLOCK_ISLAND + "4":
                mainMenuManager.IAP_BuyUnlockIsland4_Answer();
                break;
            case PRODUCT_UNLOCK_ISLAND + "5":
                mainMenuManager.IAP_BuyUnlockIsland5_Answer();
                break;
        }
    }
}
