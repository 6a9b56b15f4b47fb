/*
 * Defines the Soomla store catalogue and turns completed purchases into player features. The
 * catalogue holds lifetime goods, a single-use preview hint and a preview-hint pack. Constructing
 * TimeTrapStoreAssets builds the goods from the static IAPData entries, swapping some product IDs
 * and prices on one sub-platform, and reads the pack size from a TAG value; GetGoods then hands
 * those goods to the store. IsValidPurchase screens incoming SKUs, ProceedPurchase routes a bought
 * item to a TAG feature string, and EnableFeatures and ParseFeature apply that string to
 * AppController.Instance.Player. GoogleMobileAdsHandler sends purchases completed through the ads
 * library into the same validation and hint-granting code.
 */
using System.Collections.Generic;

using UnityEngine;

using timetrap.domain;

using Soomla.Store;

using GoogleMobileAds.Api;

public class TimeTrapStoreAssets : IStoreAssets {

    /// <summary>
    /// Filled only by initIAPs from the constructor, so these stay null until a TimeTrapStoreAssets
    /// instance is created, and each new instance rebuilds them.
    /// </summary>
    public static VirtualGood IAP_FastHint;
    public static VirtualGood IAP_NoAds;
    public static VirtualGood IAP_Skip;
    public static VirtualGood IAP_LikeABoss;
    public static VirtualGood IAP_GoldMaster;
    public static VirtualGood IAP_PreviewHintOnce;
    public static VirtualGood IAP_PreviewHintPack;

    public TimeTrapStoreAssets() {
        initIAPs();
    }

    /// <summary>
    /// Static initializers run in textual order, so these names must stay above the IAPData entries
    /// that read them, and IAPDataArray must stay below its entries, or they would be read as null
    /// or default.
    /// </summary>
    public static string Feature_NoAds = "NoAds";
    public static string Feature_FastHint = "FastHint";
    public static string Feature_Skip = "Skip";
    public static string Feature_PreviewHint = "PreviewHint";

    /// <summary>
    /// Each entry gives item ID, market product ID, default price and a name string; initIAPs takes
    /// the IDs and prices of the goods from these.
    /// </summary>
    public static IAPData IAPData_FastHint = new IAPData("FAST_HINT", "com.zenvozo.timetrap.fasthint", 0.99f, Feature_FastHint);
    public static IAPData IAPData_NoAds = new IAPData("NO_ADS", "com.zenvozo.timetrap.noads", 0.99f, Feature_NoAds);
    public static IAPData IAPData_Skip = new IAPData("SKIP", "com.zenvozo.timetrap.skip", 0.99f, Feature_Skip);

    public static IAPData IAPData_LikeABoss = new IAPData("LIKE_A_BOSS", "com.zenvozo.timetrap.likeaboss", 1.99f, "LikeABoss");
    public static IAPData IAPData_GoldMaster = new IAPData("GOLD_MASTER", "com.zenvozo.timetrap.goldmaster", 1.99f, "GoldMaster");

    /// <summary>
    /// The preview hint is bought with a virtual item rather than through the market, and it is not
    /// listed in IAPDataArray, so IsValidPurchase does not match its product ID.
    /// </summary>
    public static IAPData IAPData_PreviewHint = new IAPData("PREVIEW_HINT", " ", 0.01f, Feature_PreviewHint);

    public static IAPData IAPData_PreviewHintPack = new IAPData("PREVIEW_HINT_PACK", "com.zenvozo.timetrap.previewhintpack", 0.99f, "PreviewHintPack");

    /// <summary>
    /// IsValidPurchase scans these in this order and stops at the first ProductID match.
    /// </summary>
    public static IAPData[] IAPDataArray =
        {
            IAPData_FastHint,
            IAPData_NoAds,
            IAPData_Skip,

            IAPData_LikeABoss,
            IAPData_GoldMaster,
            
            IAPData_PreviewHintPack,
        };
        
    /// <summary>
    /// Decides whether a market SKU may be bought: test SKUs are judged by name, a listed product
    /// ID must also exist in StoreInfo, and an owned lifetime good is refused. Examples:
    /// "android.test.purchased" gives true, "android.test.refunded" logs a warning and gives false,
    /// and an unlisted SKU gives false. sku must not be null, since StartsWith is called on it.
    /// </summary>
    public static bool IsValidPurchase(string sku) {

        if (sku.StartsWith("android.test")) {

            if (sku.Equals("android.test.purchased")) {
                Debug.Log("TIMETRAP TimeTrapStoreAssets : IsValidPurchase | android.test.purchased");
                return true;
            }

            if (sku.Equals("android.test.canceled")) {
                Debug.Log("TIMETRAP TimeTrapStoreAssets : IsValidPurchase | android.test.canceled");
                return false;
            }
        
            Debug.LogWarning("TIMETRAP TimeTrapStoreAssets : IsValidPurchase | Wrong test sku - " + sku);
            return false;        
        }

        foreach (IAPData iapData in IAPDataArray) {

            if (sku.Equals(iapData.ProductID)) {

                PurchasableVirtualItem item = StoreInfo.GetPurchasableItemWithProductId(iapData.ProductID);

                if (null != item) {

                    // A lifetime good is owned at most once, so a balance of 1 means a repeat
                    // purchase and is rejected; other goods such as the pack skip this check.
                    if(item is LifetimeVG && StoreInventory.GetItemBalance(item.ItemId) == 1) {
                        Debug.Log("TIMETRAP TimeTrapStoreAssets : IsValidPurchase | " + iapData.ProductID + " is already purchased");
                        return false;
                    }

                    Debug.Log("TIMETRAP TimeTrapStoreAssets : IsValidPurchase | " + iapData.ProductID + " true");
                    return true;
                }

                Debug.LogWarning("TIMETRAP TimeTrapStoreAssets : IsValidPurchase | cannot find " + iapData.ProductID + " in StoreInfo");
                return false;
            }            
        }       
        
        Debug.LogWarning("TIMETRAP TimeTrapStoreAssets : IsValidPurchase | sku \"" + sku + "\" was not found in TimeTrapStoreAssets.IAPDataArray");
        return false;
    }

    /// <summary>
    /// Builds every VirtualGood from the IAPData entries; it reads AppController.Instance, so that
    /// singleton must exist before the store assets are created.
    /// </summary>
    private void initIAPs() {

        Debug.Log("TIMETRAP TimeTrapStoreAssets : initIAPs start");

        // On this sub-platform the fast hint, skip and pack get separate product IDs with a
        // default price of 0, replacing the static entries before the goods below are built from
        // them.
        if (AppController.Instance.subPlatform.Equals(AndroidSubPlatform.AmazonUnderground)) {
            IAPData_FastHint = new IAPData("FAST_HINT", "com.zenvozo.timetrap.fasthint_Underground", 0f, Feature_FastHint);
            IAPData_Skip = new IAPData("SKIP", "com.zenvozo.timetrap.skip_Underground", 0f, Feature_Skip);
            IAPData_PreviewHint = new IAPData("PREVIEW_HINT", " ", 0.01f, Feature_PreviewHint);
            IAPData_PreviewHintPack = new IAPData("PREVIEW_HINT_PACK", "com.zenvozo.timetrap.previewhintpack_Underground", 0f, "PreviewHintPack");
        }

        IAP_FastHint = new LifetimeVG(
            Feature_FastHint, // string name
            "Gives test item forever FastHint", // string description
            IAPData_FastHint.ItemID, // string itemId
            new PurchaseWithMarket(IAPData_FastHint.ProductID, IAPData_FastHint.DefaultPrice)
        );
        IAP_NoAds = new LifetimeVG(
            Feature_NoAds, // string name
            "Gives test item forever NoAds", // string description
            IAPData_NoAds.ItemID, // string itemId
            new PurchaseWithMarket(IAPData_NoAds.ProductID, IAPData_NoAds.DefaultPrice)
            );
        IAP_Skip = new LifetimeVG(Feature_Skip, // string name
            "Gives test item forever Skip", // string description
            IAPData_Skip.ItemID, // string itemId
            new PurchaseWithMarket(IAPData_Skip.ProductID, IAPData_Skip.DefaultPrice)
            );

        IAP_LikeABoss = new LifetimeVG(
            "LikeABoss", // string name
            "Gives test item forever LikeABoss", // string description
            IAPData_LikeABoss.ItemID, // string itemId
            new PurchaseWithMarket(IAPData_LikeABoss.ProductID, IAPData_LikeABoss.DefaultPrice)
            );
        IAP_GoldMaster = new LifetimeVG(
            "GoldMaster", // string name
            "Gives test item forever GoldMaster", // string description
            IAPData_GoldMaster.ItemID, // string itemId
            new PurchaseWithMarket(IAPData_GoldMaster.ProductID, IAPData_GoldMaster.DefaultPrice)
            );

        // Its item ID is the one the pack below names as its associated item, so pack purchases
        // and ProceedPurchaseFromADs both add to this good's balance.
        IAP_PreviewHintOnce = new SingleUseVG(
            "PREVIEW_HINT", // string name
            "PREVIEW HINT", // string description
            IAPData_PreviewHint.ItemID, // string itemId
            new PurchaseWithVirtualItem(IAPData_PreviewHint.ItemID, 1)
            );

        int size;

        // The pack size comes from a TAG value: "5 " trims and parses to 5, while an empty or
        // non-numeric value falls back to TAGsManager.iap_PreviewHintPackDefaultSize.
        if(!System.Int32.TryParse(AppController.Instance.TAGsManager.getTAGsValue(TAGsManager.iap_PreviewHintPackSize).Trim(), out size)) {
            size = TAGsManager.iap_PreviewHintPackDefaultSize;   
        }

        // A Soomla SingleUsePackVG grants packAmount units of its associated single-use good per
        // purchase, so one pack of size 5 raises the PREVIEW_HINT balance by 5.
        IAP_PreviewHintPack = new SingleUsePackVG(
            IAPData_PreviewHint.ItemID, // string associatedItemId
            size, // int packAmount
            "Prewiev Hint Pack", // string name
            "A pack of " + size + " Prewiev Hints", // string description
            IAPData_PreviewHintPack.ItemID, //string itemID
            new PurchaseWithMarket(IAPData_PreviewHintPack.ProductID, IAPData_PreviewHintPack.DefaultPrice)
            );

        Debug.Log("TIMETRAP TimeTrapStoreAssets : initIAPs end");
    }

    /// <summary>
    /// Entry point after a market purchase: marks a lifetime item as purchased in the shop dialog
    /// when GetShopDialogScript returns one, then applies the item's effect.
    /// </summary>
    public static void ProceedPurchase(PurchasableVirtualItem pvi) {
        ShopResiser dialog = IAPManager.GetShopDialogScript();
        if (null != dialog && pvi is LifetimeVG) {
                dialog.SetItemIsPurchased(pvi.ItemId, true);
        }

        ProceedPurchaseInternal(pvi);
    }

    /// <summary>
    /// Chooses the effect by item ID: NoAds is set directly, the other lifetime goods apply the
    /// feature string held in their own TAG, and an ID matching none of the branches is logged as
    /// an error.
    /// </summary>
    public static void ProceedPurchaseInternal(PurchasableVirtualItem pvi) {

        Debug.Log("TIMETRAP : TimeTrapStoreAssets : ProceedPurchaseInternal : " + pvi.ItemId);

        if (pvi.ItemId.Equals(IAPData_NoAds.ItemID)) {
            AppController.Instance.Player.FeatureNoAds = true;
        } else if (pvi.ItemId.Equals(IAPData_FastHint.ItemID)) {
            EnableFeatures(AppController.Instance.TAGsManager.getTAGsValue(TAGsManager.iap_FastHint));
        } else if (pvi.ItemId.Equals(IAPData_Skip.ItemID)) {
            EnableFeatures(AppController.Instance.TAGsManager.getTAGsValue(TAGsManager.iap_Skip));
        } else if (pvi.ItemId.Equals(IAPData_LikeABoss.ItemID)) {
            EnableFeatures(AppController.Instance.TAGsManager.getTAGsValue(TAGsManager.iap_LikeABoss));
        } else if (pvi.ItemId.Equals(IAPData_GoldMaster.ItemID)) {
            EnableFeatures(AppController.Instance.TAGsManager.getTAGsValue(TAGsManager.iap_GoldMaster));
        } else if (pvi.ItemId.Equals(IAPData_PreviewHintPack.ItemID)) {
            
        } else {
            Debug.LogError("TIMETRAP TimeTrapStoreAssets : Error - Unknown pvi.ItemId " + pvi.ItemId);
        }
    }

    /// <summary>
    /// Grants hints for a purchase completed through the ads library: only the pack's product ID is
    /// acted on, adding the TAG-sized amount (or the default size) straight to the PREVIEW_HINT
    /// balance; any other product ID is only logged.
    /// </summary>
    public static void ProceedPurchaseFromADs(string productId) {
        Debug.Log("TIMETRAP TimeTrapStoreAssets : ProceedPurchaseFromADs | productId = " + productId);
        if (productId.Equals(IAPData_PreviewHintPack.ProductID)) {

            int size;

            if (!System.Int32.TryParse(AppController.Instance.TAGsManager.getTAGsValue(TAGsManager.iap_PreviewHintPackSize).Trim(), out size)) {
                size = TAGsManager.iap_PreviewHintPackDefaultSize;
            }

            StoreInventory.GiveItem(IAPData_PreviewHint.ItemID, size);

            Debug.Log("TIMETRAP TimeTrapStoreAssets : ProceedPurchaseFromADs | GiveItem " + productId + " " + size + " count");
        }
    }

    /// <summary>
    /// Applies a comma-separated list of key:value pairs. Example: "FastHint:Ever, PreviewHint:3"
    /// sets FeatureFastHint and adds 3 preview hints. An empty string splits into one empty piece,
    /// which ParseFeature logs as an error, and so does the empty piece after a trailing comma.
    /// </summary>
    public static void EnableFeatures(string featuresString) {

        if(null == featuresString) {
            Debug.LogError("TIMETRAP TimeTrapStoreAssets : EnableFeatures - featuresString is null ");
            return;
        }

        // Only the whole string is trimmed here; ParseFeature trims the key and value of each
        // piece.
        List<string> features = new List<string>(featuresString.Trim().Split(new char[] { ',' }));        

        foreach (string featureString in features) {
            ParseFeature(featureString);
        }
    }

    /// <summary>
    /// Compares trimmed keys and values case-sensitively. A piece with no colon or with more than
    /// one, such as "a:b:c", is logged as an error. A well-formed pair with an unknown key is
    /// ignored without a log of its own. So is any value other than "Ever" for the three on/off
    /// features.
    /// </summary>
    public static void ParseFeature(string featureString) {

        string[] featureArray = featureString.Split(new char[] { ':' });

        if (featureArray.Length == 2) {

            string key = featureArray[0].Trim();
            string val = featureArray[1].Trim();

            Debug.Log("TIMETRAP TimeTrapStoreAssets : ParseFeature " + key + " with value " + val);


            if (key.Equals(Feature_NoAds) && val.Equals("Ever")) {
                Debug.Log("TIMETRAP TimeTrapStoreAssets : ParseFeature - FeatureNoAds = true");
                AppController.Instance.Player.FeatureNoAds = true;
            } else  if (key.Equals(Feature_FastHint) && val.Equals("Ever")) {
                Debug.Log("TIMETRAP TimeTrapStoreAssets : ParseFeature - FeatureFastHint = true");
                AppController.Instance.Player.FeatureFastHint = true;
                // Turning on fast hint also sets GameButtonsPanel.Instance.timeout to 0, so that
                // panel instance must exist whenever this feature is applied.
                GameButtonsPanel.Instance.timeout = 0f;
            } else if (key.Equals(Feature_Skip) && val.Equals("Ever")) {
                Debug.Log("TIMETRAP TimeTrapStoreAssets : ParseFeature - FeatureSkip = true");
                AppController.Instance.Player.FeatureSkip = true;
            } else if (key.Equals(Feature_PreviewHint)) {
                if (val.Equals("Ever")) {
                    Debug.Log("TIMETRAP TimeTrapStoreAssets : ParseFeature - Feature_PreviewHint = Ever");
                    // "Ever" stores this fixed count in place of the current one instead of adding
                    // to it.
                    AppController.Instance.Player.FeaturePreviewHint = 1073741823;
                } else {
                    int count;
                    // Any other value must parse as an integer and is added to the current count,
                    // so "3" adds 3 and "-2" is passed on as -2.
                    if (int.TryParse(val, out count)) {
                        Debug.Log("TIMETRAP TimeTrapStoreAssets : ParseFeature - Feature_PreviewHint = " + count);
                        AppController.Instance.Player.AddPreviewHint(count);
                    } else {
                        Debug.LogError("TIMETRAP TimeTrapStoreAssets : ParseFeature - Feature_PreviewHint unable to parce value \"" + val + "\"");
                    }
                }
            }
        } else {
            Debug.LogError("TIMETRAP TimeTrapStoreAssets : ParseFeature - featureArray.Length != 2 : " + featureString);
        }
    }

    public int GetVersion() {
        return 0;
    }

    /// <summary>
    /// Currencies, currency packs and categories are all empty arrays, so the catalogue consists
    /// only of what GetGoods returns.
    /// </summary>
    public VirtualCurrency[] GetCurrencies() {
        return new VirtualCurrency[]{};
    }

    public VirtualCurrencyPack[] GetCurrencyPacks() {
        return new VirtualCurrencyPack[]{};
    }

    /// <summary>
    /// Returns the seven goods built by initIAPs; as an instance method it runs only after the
    /// constructor has filled them.
    /// </summary>
    public VirtualGood[] GetGoods() {

        Debug.Log("TIMETRAP TimeTrapStoreAssets : GetGoods");

        return new VirtualGood[] { IAP_FastHint, IAP_NoAds, IAP_Skip, IAP_LikeABoss, IAP_GoldMaster, IAP_PreviewHintOnce, IAP_PreviewHintPack };
    }

    public VirtualCategory[] GetCategories() {
        return new VirtualCategory[]{};
    }
}



/// <summary>
/// Adapter for the Google Mobile Ads in-app purchase processor that routes its validation and
/// completed purchases into TimeTrapStoreAssets.
/// </summary>
public class GoogleMobileAdsHandler : IDefaultInAppPurchaseProcessor {

    public GoogleMobileAdsHandler() {
        Debug.Log("TIMETRAP GoogleMobileAdsHandler : CREATE");
    }

    public void ProcessCompletedInAppPurchase(IInAppPurchaseResult result) {

        Debug.Log("TIMETRAP GoogleMobileAdsHandler :  ProcessCompletedInAppPurchase | result = " + result.ProductId);

        // The purchase is finished with the ads library before the hints are granted, so if
        // ProceedPurchaseFromADs throws, the purchase is already closed.
        result.FinishPurchase();

        TimeTrapStoreAssets.ProceedPurchaseFromADs(result.ProductId);
    }

    /// <summary>
    /// Delegates to TimeTrapStoreAssets.IsValidPurchase, so the same test-SKU, listed-product and
    /// already-owned rules apply here.
    /// </summary>
    public bool IsValidPurchase(string sku) {
        bool flag = TimeTrapStoreAssets.IsValidPurchase(sku);
        Debug.Log("TIMETRAP GoogleMobileAdsHandler : IsValidPurchase - " + flag);
        return flag;
    }

    public string AndroidPublicKey {
        get { 
            Debug.Log("TIMETRAP GoogleMobileAdsHandler : AndroidPublicKey requested");
            return "YOUR_ANDROID_PUBLIC_KEY";
        }
    }
}
