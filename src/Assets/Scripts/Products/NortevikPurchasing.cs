/*
 * Acts as the Unity IAP store listener and keeps a product list that all its callbacks share.
 * Awake fills the list from JSON cached in PlayerPrefs under each product id, writing defaults the
 * first time. Start then runs a coroutine that registers each listed product with store-specific
 * ids and begins asynchronous initialization. OnInitialized overwrites the cached entries with
 * store titles, prices and receipt ownership and saves them, so the next launch starts from store
 * data. BuyItem starts purchases only after initialization, and ProcessPurchase or
 * OnPurchaseFailed then update ownership, game features and the shop dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using timetrap.domain;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;


public class NortevikPurchasing : MonoBehaviour , IStoreListener
{
    /// <summary>
    /// Each id serves as the list key, the PlayerPrefs key of its cached JSON and the general id
    /// given to the builder, so all three must agree.
    /// </summary>
    public static string IapId_NoAds = "IAP_NoAds";
    public static string IapId_FastHint = "IAP_FastHint";
    public static string IapId_Skip = "IAP_Skip";
    public static string IapId_PreviewHint = "IAP_PreviewHint";
    public static string IapId_PreviewHintPack = "IAP_PreviewHintPack";
    public static string IapId_GoldMaster = "IAP_GoldMaster";
    public static string IapId_LikeABoss = "IAP_LikeABoss";
    public static string IapId_UnlockNoAds = "IAP_UnlockNoAds";
    public static string IapId_OpenAll = "IAP_OpenAll";

    private IStoreController controller;											// The Unity Purchasing system.
    private IExtensionProvider extensions;											// The store-specific Purchasing subsystems.
    /// <summary>
    /// Filled once in Awake, in configuration order. productById and every callback read these same
    /// entries.
    /// </summary>
    private List<NortevikProduct> _configuredIapsList = new List<NortevikProduct>();

    /// <summary>
    /// Set while a builder initialization is pending and cleared by either initialization callback,
    /// so the coroutine does not start a second one.
    /// </summary>
    private bool initInProcess = false;
    private bool InitializationFaild;
    private InitializationFailureReason failureReason;

    /// <summary>
    /// ToArray returns a new array on each call, but its elements are the same objects as in the
    /// list, so changing a returned product changes the shared entry.
    /// </summary>
    public NortevikProduct[] configuredIaps{get{ return _configuredIapsList.ToArray(); }}

    /// <summary>
    /// Scans the whole list without stopping and returns the last product with a matching id, or
    /// null when none matches. Awake configures each id once, so at most one can match.
    /// </summary>
    public NortevikProduct productById(string productId){
        NortevikProduct p = null;
        foreach(NortevikProduct a in _configuredIapsList){
            if(a.ProductId == productId){
                p = a;
            }
        }
        return p;
    }

    void Awake()
    {
        NortevikUtils.NortevikDebugOut("Configure NortevikPurchasing for the platform: " + AppController.Instance.subPlatform);

        // The gold master product is left out on the AmazonUnderground Android build. The
        // coroutine then skips registering it, because productById returns null.
        if(!(Application.platform == RuntimePlatform.Android && AppController.Instance.subPlatform.Equals(AndroidSubPlatform.AmazonUnderground))){
            configIap(IapId_GoldMaster, new NortevikProduct(IapId_GoldMaster, "Master Pack: All-included", "Time Machine, Instant Hint and UNLIMITED Preview Hint", "$2.99", false, true));
        }
        configIap(IapId_FastHint, new NortevikProduct(IapId_FastHint, "Instant Hint", "Make hint rechargeable in short seconds", "$0.99", false, true));
        configIap(IapId_Skip, new NortevikProduct(IapId_Skip, "Time Machine", "Go to the next challenge with a single tap", "$0.99", false, true));
        configIap(IapId_PreviewHintPack, new NortevikProduct(IapId_PreviewHintPack, "Preview Hints Pack", "10 x  Preview Hints", "$0.99", false, true));
        configIap(IapId_OpenAll, new NortevikProduct(IapId_OpenAll, "Unlock Full Adventure", "Every location is opened", "$0.99", false, true));
        configIap(IapId_UnlockNoAds, new NortevikProduct(IapId_UnlockNoAds, "Unlock Full Story", "And no ads anymore!", "$0.99", false, true));
        PlayerPrefs.Save();
    }

    /// <summary>
    /// A cached JSON entry takes priority over defaultConfig, so changed defaults reach only
    /// installs that have no saved entry for that id.
    /// </summary>
    private void configIap(string productId, NortevikProduct defaultConfig){
        string json;
        if(PlayerPrefs.HasKey(productId)){
            json = PlayerPrefs.GetString(productId);
            NortevikProduct p = NortevikProduct.NortevikProductFromJSON(json);
            // ProductId is reset from the key after parsing, so the key decides the id whatever
            // the stored JSON holds.
            p.ProductId = productId;
            _configuredIapsList.Add(p);
        }else{
            // The default is serialized before ProductId is assigned here, so the stored JSON
            // reflects the object as passed in. The read branch above resets the id on load
            // anyway.
            json = JsonUtility.ToJson(defaultConfig);
            PlayerPrefs.SetString(productId, json);
            PlayerPrefs.Save();
            defaultConfig.ProductId = productId;
            _configuredIapsList.Add(defaultConfig);
        }
        NortevikUtils.NortevikDebugWarning("TIMETRAP : NortevikPurchasing : IAP Config : " + json);
    }

    void Start()
    {
        // Start runs after this object's Awake, so the product list is complete when the coroutine
        // checks it.
        StartCoroutine(startInitialization());
    }

    private bool IsInitialized()
    {
        return controller != null && extensions != null;
    }

    private IEnumerator startInitialization()
    {
        // If a controller already exists or an initialization is pending, the coroutine waits one
        // frame and ends without touching the builder.
        if (controller != null || initInProcess)
        {
            yield return null;
        }
        else
        {
            // Waits one frame before building, so setup begins on the frame after Start.
            yield return null;

            initInProcess = true;
            NortevikUtils.NortevikDebugOut("TIMETRAP : NortevikPurchasing : start initialization");
            bool isAmazonUnderground = Application.platform == RuntimePlatform.Android && AppController.Instance.subPlatform.Equals(AndroidSubPlatform.AmazonUnderground);
            // Each product below is added only if Awake configured it. Each one maps its general
            // id to one store-specific id per store name.
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());// Create a builder, first passing in a suitable Purchasing module

            if (productById(IapId_FastHint) != null)
            {
                var productIDs = new IDs();
                // The Underground build gets its own single id, while every other build registers
                // one id per listed store.
                if (isAmazonUnderground)
                {
                    productIDs.Add("com.zenvozo.timetrap.fasthint_Underground", new string[] { "AmazonApps" });
                }
                else
                {
                    productIDs.Add("com.zenvozo.TimeTrap.FastHint", new string[] {"WinRT"});
                    productIDs.Add("com.zenvozo.timetrap.fasthint", new string[] { "GooglePlay" });
                    productIDs.Add("com.zenvozo.timetrap.fasthint", new string[] { "SamsungApps" });
                    productIDs.Add("com.zenvozo.timetrap.fasthint", new string[] { "FacebookStore" });
                    productIDs.Add("com.zenvozo.amazon.hiddenobjects.timetrap.fasthint", new string[] { "AmazonApps" });
                    productIDs.Add("com.zenvozo.TimeTrapX.FastHint", new string[] { "MacAppStore" });
                }

                // For a non-consumable, ownership is later read from hasReceipt, which
                // OnInitialized turns into Owned.
                builder.AddProduct(IapId_FastHint, ProductType.NonConsumable, productIDs); //NonConsumable
            }

            if (productById(IapId_Skip) != null)
            {
                IDs skipProductIDs;
                if (isAmazonUnderground)
                {
                    skipProductIDs = new IDs();
                    skipProductIDs.Add("com.zenvozo.timetrap.skip_Underground", new string[] { "AmazonApps" });
                }
                else
                {
                    skipProductIDs = new IDs
                    {
                        {"com.zenvozo.TimeTrap.Skip", "WinRT"},
                        {"com.zenvozo.timetrap.skip", GooglePlay.Name},
						{"com.zenvozo.timetrap.skip", SamsungApps.Name},
						{"com.zenvozo.timetrap.skip", FacebookStore.Name},
                        {"com.zenvozo.amazon.hiddenobjects.timetrap.skip", AmazonApps.Name},
						{ "com.zenvozo.TimeTrapX.Skip2", MacAppStore.Name }
                    };
                }

                builder.AddProduct(IapId_Skip, ProductType.NonConsumable, skipProductIDs); //NonConsumable
            }

            if (productById(IapId_GoldMaster) != null)
            {
                // Registered with the same id set on every build. On the Underground build Awake
                // never configures it, so this block is skipped there.
                builder.AddProduct(IapId_GoldMaster, ProductType.NonConsumable, new IDs
                {
                        {"com.zenvozo.TimeTrap.GoldMaster", "WinRT"},
                        {"com.zenvozo.timetrap.goldmaster", GooglePlay.Name},
						{"com.zenvozo.timetrap.goldmaster", SamsungApps.Name},
						{"com.zenvozo.timetrap.goldmaster", FacebookStore.Name},
                        {"com.zenvozo.amazon.hiddenobjects.timetrap.goldmaster", AmazonApps.Name},
				 { "com.zenvozo.TimeTrapX.GoldMaster", MacAppStore.Name }
                }
                    // Product.id                                   OS
                ); //NonConsumable
            }

            if (productById(IapId_PreviewHintPack) != null)
            {
                var packProductIDs = new IDs();
                if (isAmazonUnderground)
                {
                    packProductIDs.Add("com.zenvozo.timetrap.previewhintpack_Underground", new string[] { "AmazonApps" });
                }
                else
                {
                    packProductIDs = new IDs
                    {
                        {"com.zenvozo.TimeTrap.PreviewHintPack", "WinRT"},
                        {"com.zenvozo.timetrap.previewhintpack", GooglePlay.Name},
						{"com.zenvozo.timetrap.previewhintpack", SamsungApps.Name},
						{"com.zenvozo.timetrap.previewhintpack", FacebookStore.Name},
                        {"com.zenvozo.amazon.hiddenobjects.timetrap.previewhintpack", AmazonApps.Name},
						{ "com.zenvozo.TimeTrapX.PreviewHintPack", MacAppStore.Name }
                    };
                }

                // Registered as consumable, so OnInitialized and ProcessPurchase never mark it
                // Owned and it can be bought again.
                builder.AddProduct(IapId_PreviewHintPack, ProductType.Consumable, packProductIDs);
            }

            if (productById(IapId_OpenAll) != null)
            {
                builder.AddProduct(IapId_OpenAll, ProductType.NonConsumable, new IDs
                {
						{ "com.zenvozo.TimeTrapX.OpenAll", MacAppStore.Name },
                        {"com.zenvozo.timetrap.openall", GooglePlay.Name},
				{"com.zenvozo.timetrap.openall", FacebookStore.Name},

                }
                   // Product.id                                   OS                         
                ); //NonConsumable
            }

            if (productById(IapId_UnlockNoAds) != null)
            {
                builder.AddProduct(IapId_UnlockNoAds, ProductType.NonConsumable, new IDs
                {
                        {"com.zenvozo.timetrap.unlocknoads", GooglePlay.Name},
                }
                ); //NonConsumable
            }

            // Setup continues asynchronously. initInProcess stays true until OnInitialized or
            // OnInitializeFailed is called on this object.
            UnityPurchasing.Initialize(this, builder);// Kick off the remainder of the set-up with an asynchrounous call, passing the configuration and this class    // object.
        }
    }

    //                  1. initialization complete
    /// Called when Unity IAP is ready to make purchases.

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        NortevikUtils.NortevikDebugWarning("TIMETRAP : NortevikPurchasing : initialized Ok");
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        this.controller = controller;	// Overall Purchasing system, configured with products for this application.
        this.extensions = extensions;	// Store specific subsystem, for accessing device-specific store features.

        // In the Windows and macOS editors the cached values are left as they are, nothing is
        // saved here, and no features are enabled from receipts.
        if (Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.OSXEditor) {
            foreach(NortevikProduct iap in _configuredIapsList){
                // WithID gives null for products the controller does not know. Those products are
                // marked unavailable but are still saved.
                Product p = controller.products.WithID(iap.ProductId);
                if(p == null){
                    iap.Avaliable = false;
                }else{
                    // Removes every parenthesized part of the store title and then trims; for
                    // example, 'Time Machine (Some Game)' becomes 'Time Machine'.
                    iap.Title = Regex.Replace(p.metadata.localizedTitle, @"\((.*?)\)", String.Empty ).Trim();
                    // Without a store description, the current description is used as a key into
                    // LanguageController. Otherwise only Environment.NewLine sequences are removed
                    // from the store text.
                    if(p.metadata.localizedDescription != null)
                        iap.Description = p.metadata.localizedDescription.Replace(Environment.NewLine, String.Empty);
                    else
                        iap.Description = LanguageController.Instance.GetString(iap.Description);
                    iap.Price = p.metadata.localizedPriceString;
                    iap.Avaliable = p.availableToPurchase;
                    // Ownership comes from the receipt for non-consumables only; consumables are
                    // always reset to not owned.
                    if(p.definition.type != ProductType.Consumable){
                        iap.Owned = p.hasReceipt;
                    }else{
                        iap.Owned = false;
                    }
                    if(iap.Owned){
                        NortevikUtils.NortevikDebugWarning("TIMETRAP : NortevikPurchasing : Owned " + iap.ProductId);
                        // Runs for every owned item on each successful initialization, so features
                        // bought earlier are enabled again from their receipts.
                        AppController.Instance.nortevikPlayer.EnableFeaturesForIapItem(iap.ProductId);
                    }
                }
                // Saves the merged product under its id so the next Awake loads these store values
                // through configIap.
                string json = JsonUtility.ToJson(iap);
                PlayerPrefs.SetString(iap.ProductId, json);
                PlayerPrefs.Save();
            }
            PlayerPrefs.Save();
        }
        

        // Clears both flags. With controller now set, IsInitialized returns true and the
        // coroutine's guard returns early.
        InitializationFaild = false;
        initInProcess = false;
    }

    //                  2. initialization faild
    /// Called when Unity IAP encounters an unrecoverable initialization error.
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Only logs the error and records the reason. Because controller stays null, BuyItem and
        // RestoreTransactions keep reporting that purchasing is not initialized.
        switch (error)
        {
            case InitializationFailureReason.AppNotKnown:
                NortevikUtils.NortevikDebugError("TIMETRAP : ERROR : NortevikPurchasing : The store reported the app as unknown");
                break;

            case InitializationFailureReason.NoProductsAvailable:
                NortevikUtils.NortevikDebugError("TIMETRAP : ERROR : NortevikPurchasing : No products available for purchase");
                break;

            case InitializationFailureReason.PurchasingUnavailable:
                NortevikUtils.NortevikDebugError("TIMETRAP : ERROR : NortevikPurchasing : In App Purchases disabled in device settings");
                break;

            default:
                NortevikUtils.NortevikDebugError("TIMETRAP : ERROR : NortevikPurchasing : unknown error");
                break;
        }

        failureReason = error;
        InitializationFaild = true;
        initInProcess = false;
    }

    //                  3. purchase OK
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        // definition.id is the general id registered with the builder, so it matches the IapId
        // values and the list entries.
        String productID = e.purchasedProduct.definition.id;
        NortevikUtils.NortevikDebugWarning("TIMETRAP : NortevikPurchasing : purchased " + productID);
        NortevikProduct iap = productById(productID);
        if (iap != null)
        {
            if (e.purchasedProduct.definition.type != ProductType.Consumable)
            {
                iap.Owned = true;
            }
        }

        // Features are enabled for any purchased id, even one that is missing from the list.
        AppController.Instance.nortevikPlayer.EnableFeaturesForIapItem(productID);

        if (iap != null)
        {
            if (productID == IapId_UnlockNoAds)
            {
                // Buying UnlockNoAds from scene build index 2 or higher loads the next scene by
                // index and returns at once, skipping the shop dialog updates. BuyItem likewise
                // leaves the shop items enabled in that case.
                if (SceneManager.GetActiveScene().buildIndex >= 2)
                {
                    AppController.Instance.MoveToLevel(SceneManager.GetActiveScene().buildIndex + 1, false);
                    return PurchaseProcessingResult.Complete;
                }
            }

            if (iap != null && iap.Owned)
            {
                ShopResiser.findDialogueAndSetItemIsPurchased(productID, true);

                if (iap.ProductId == IapId_FastHint)
                {
                    // GameObject.Find returns only active objects, so the hint timer is stopped
                    // only while it is showing. StopAllCoroutines halts every coroutine started on
                    // GameButtonsPanel, not just the timer.
                    if (GameObject.Find("Hint/timer") != null)
                    {
                        GameObject.Find("Hint/timer").SetActive(false);
                        GameObject.Find("Hint/rewardImage").SetActive(false);
                        GameButtonsPanel.Instance.StopsHintBlockTimer();
                        GameButtonsPanel.Instance.StopAllCoroutines();
                    }
                }

                if (iap.ProductId == IapId_OpenAll)
                {
                    // A set HotDeal flag grants 10 preview hints once with the OpenAll purchase
                    // and is then cleared. OnPurchaseFailed also clears it when OpenAll fails.
                    if (PlayerPrefs.GetInt("HotDeal") == 1)
                    {
                        AppController.Instance.nortevikPlayer.AddPreviewHint(10);
                        PlayerPrefs.SetInt("HotDeal", 0);
                    }

                    // The level is loaded only when an active OpenAllDialog is found.
                    if (GameObject.Find("OpenAllDialog") != null)
                    {
                        AppController.Instance.helperCallbackLoadLevel();
                    }
                }

                if (iap.ProductId == IapId_GoldMaster)
                {
                    if (GameObject.Find("OpenAllDialog") != null)
                    {
                        AppController.Instance.helperCallbackLoadLevel();
                    }
                }
            }
            // Re-enables the shop items that BuyItem disabled before the purchase started.
            // Consumables reach this line even though they skip the owned block above.
            ShopResiser.findDialogueAndEnableItems(true);
        }
        // Complete tells Unity IAP that the purchase is fully handled and need not be delivered
        // again.
        return PurchaseProcessingResult.Complete;
    }


    /// Called when a purchase fails.
    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
        // This local variable shadows the failureReason field. Any reason not matched by the
        // switch keeps the text 'unknown'.
        var failureReason = "unknown";
        if (i.definition.id == IapId_OpenAll)
        {
            // Once cleared, the bonus hints are not granted on a later OpenAll purchase unless the
            // flag is set again.
            if (PlayerPrefs.GetInt("HotDeal") == 1)
            {
                PlayerPrefs.SetInt("HotDeal", 0);
            }
        }

        switch (p)
        {
            case PurchaseFailureReason.ExistingPurchasePending:
                failureReason = "A purchase was already in progress when a new purchase was requested.";
                break;

            case PurchaseFailureReason.PaymentDeclined:
                failureReason = "There was a problem with the payment.";
                break;

            case PurchaseFailureReason.ProductUnavailable:
                failureReason = "The product is not available to purchase on the store.";
                break;

            case PurchaseFailureReason.PurchasingUnavailable:
                failureReason = "The system purchasing feature is unavailable.";
                break;

            case PurchaseFailureReason.SignatureInvalid:
                failureReason = "Signature validation of the purchase's receipt failed.";
                break;

            case PurchaseFailureReason.UserCancelled:
                failureReason = "The user opted to cancel rather than proceed with the purchase.";
                break;
        }
        NortevikUtils.NortevikDebugError("TIMETRAP : ERROR : NortevikPurchasing : purchase failed " + i.definition.id + " reason: " + failureReason);
        // Shop items are re-enabled on every failure, matching the disable in BuyItem.
        ShopResiser.findDialogueAndEnableItems(true);
    }


    /// <summary>
    /// Starts a purchase only when purchasing is initialized and the store reports the product as
    /// available. Otherwise it only logs, leaving the shop items as they were.
    /// </summary>
    public void BuyItem(string productId)
    {
        // If Purchasing has been initialized ...
        if (IsInitialized())
        {
            // ... look up the Product reference with the general product identifier and the Purchasing system's products collection.
            Product product = controller.products.WithID(productId);

            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase)
            {
                NortevikUtils.NortevikDebugWarning(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed asynchronously.
                if (!(productId == IapId_UnlockNoAds && SceneManager.GetActiveScene().buildIndex >= 2))
                {
                    // Skipped for UnlockNoAds in scene build index 2 or higher, because
                    // ProcessPurchase returns early on that path and never re-enables the items.
                    ShopResiser.findDialogueAndEnableItems(false);
                }
                // The result arrives later through ProcessPurchase or OnPurchaseFailed.
                controller.InitiatePurchase(product);
            }
            // Otherwise ...
            else
            {
                NortevikUtils.NortevikDebugError(string.Format("TIMETRAP : ERROR : BuyProductID : Not purchasable product '{0}'", productId));
            }
        }

        // Otherwise ...
        else
        {
            // ... report the fact Purchasing has not succeeded initializing yet.
            NortevikUtils.NortevikDebugError("TIMETRAP : ERROR : BuyProductID  : Purchase FAIL. Not initialized.");
        }
    }

    public bool isRestoreAvailable()
    {
        return false;
    }

    public void RestoreTransactions()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
            NortevikUtils.NortevikDebugError("ERROR : BuyProductID  : Restore FAIL. Not initialized.");
            return;
        }
    }
}
