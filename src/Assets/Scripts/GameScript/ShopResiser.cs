/*
 * Runs the in-app purchase shop panel. The first OpenShopDialog call fills one prefab slot in
 * shopItemsList per configured product and wires its click handler. Later opens reuse those slots.
 * Purchase and restore requests are sent to the purchasing controller only when the network is
 * reachable. Purchase results and busy states come back through the two static find-dialogue
 * methods. These locate whichever shop instance is present in the current scene, then update item
 * ownership or button interactivity.
 */
using timetrap.domain;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;

public class ShopResiser : MonoBehaviour {


	public GameObject ButtonClose;
    public GameObject ButtonRestore;
    public GameObject ActivityIndicator;
    public GameObject instantHintBonusPanelPrefab;
    public GameObject photoHintBonusPanelPrefab;

	public List<GameObject> shopItemsList;

	/// <summary>
	/// Stays true after the first setup, so products are laid out and click listeners are added
	/// only once per instance.
	/// </summary>
	private bool wasOpenedBefore = false;


	// Use this for initialization
	void Start () {
		hideActivityIndicator();
	}

	void SetupShopDialog(){

		wasOpenedBefore = true;

		Text tempButtonRestoreText = ButtonRestore.GetComponentInChildren<Text>();
		// The restore button is hidden on every platform except Android, but only when it has a
		// Text child.
		if (Application.platform != RuntimePlatform.Android && tempButtonRestoreText != null) {
			ButtonRestore.SetActive (false);
		}
		
		if (tempButtonRestoreText != null && tempButtonRestoreText.enabled) {
			tempButtonRestoreText.text = LanguageController.Instance.GetString ("Restore purchases").Replace ("##", string.Empty);
		}

		
		int productIndex = 0;

		// Products are assigned to slots in order. shopItemsList needs at least as many entries as
		// there are configured products, or the index runs past its end.
		foreach (NortevikProduct nortevikProduct in AppController.Instance.nortevikPurchasing.configuredIaps)
		{

			SetupItem (shopItemsList [productIndex ++], false, nortevikProduct);
		}

	}

	/// <summary>
	/// Builds one product tile. Ownership is the store's Owned flag, or true when the player's own
	/// feature flags already grant that product.
	/// </summary>
	void SetupItem(GameObject shopItem, bool isHighlited, NortevikProduct product){

        Debug.Log("Start setup item " + product.Title);
		
		
		shopItem.SetActive(true);
		
		string price = product.Price;
		string title = product.Title;
		string description = product.Description;
		bool purchased = product.Owned;

        if (product.ProductId.Equals(NortevikPurchasing.IapId_FastHint) && AppController.Instance.nortevikPlayer.FeatureFastHint)
        {
            Debug.Log("TIMETRAP : ShopResiser : FastHint is already enabeled");
            purchased = true;
        }
        else if (product.ProductId.Equals(NortevikPurchasing.IapId_NoAds) && AppController.Instance.nortevikPlayer.FeatureNoAds)
        {
            Debug.Log("TIMETRAP : ShopResiser : No Ads is already enabeled");
            purchased = true;
        }
        else if (product.ProductId.Equals(NortevikPurchasing.IapId_Skip) && AppController.Instance.nortevikPlayer.FeatureSkip)
        {
            Debug.Log("TIMETRAP : ShopResiser : Skip is already enabeled");
            purchased = true;
        }
        else if (product.ProductId.Equals(NortevikPurchasing.IapId_PreviewHintPack) && AppController.Instance.nortevikPlayer.FeaturePreviewHint > 999)
        {
            Debug.Log("TIMETRAP : ShopResiser : PreviewHint is already enabeled forever");
            purchased = true;
        }
        else if (product.ProductId.Equals(NortevikPurchasing.IapId_GoldMaster) &&
           AppController.Instance.nortevikPlayer.FeatureFastHint &&
           AppController.Instance.nortevikPlayer.FeatureSkip &&
           AppController.Instance.nortevikPlayer.FeaturePreviewHint > 999)
        {
            Debug.Log("TIMETRAP : ShopResiser : LakeABoss is already enabeled by promo");
            purchased = true;
        }
        else if (product.ProductId.Equals(NortevikPurchasing.IapId_UnlockNoAds) && AppController.Instance.nortevikPlayer.FeatureUnlockNoAds)
        {
            Debug.Log("TIMETRAP : ShopResiser : UnlockNoAds is already enabeled");
            purchased = true;
        }

        if (purchased)
        {
            Debug.Log("TIMETRAP : ShopResiser : marked as purchased: " + product.ProductId);
        }
        string TempItemId = product.ProductId;

        // Drops a leading "IAP_" so the tile gets the bare name as its last argument, for example
        // "IAP_X" becomes "X". Ids without the prefix pass through unchanged.
        if (TempItemId.StartsWith("IAP_"))
        {
            TempItemId = TempItemId.Substring(4);
        }

        shopItem.GetComponent<ShopItemResizer>().SetupShopItem(
			purchased, 
            product.ProductId,
			title, 
			description,
			price, 
            TempItemId
		);

		// The closure reads IsPurchased at click time rather than the purchased value captured
		// here. A later SetIsPurchased call therefore blocks re-buying without the listener being
		// rebuilt.
		shopItem.GetComponent<Button>().onClick.AddListener(() =>{

			if(!shopItem.GetComponent<ShopItemResizer>().IsPurchased){
                ShopItemClick(product.ProductId);
			}else{
                Debug.Log("TIMETRAP : ShopResiser : onClick - " + product.ProductId + " is already purchased");
			}
			
		});
	}

	public void ShopItemClick(string itemID){

        AppController.Instance.AudioManager.PlayMenuButton();

        Debug.Log ("TIMETRAP ShopResiser : ShopItemClick - " + itemID);

		// When offline, an error dialog is shown and BuyItem is never called.
		if(Application.internetReachability == NetworkReachability.NotReachable){
			Debug.LogError  ("TIMETRAP ShopResiser : Network Not Reachable");

            AppController.Instance.DisplayDialog("alert_error", "No internet connection!");

		}else{
             AppController.Instance.nortevikPurchasing.BuyItem(itemID);
        }
	}

    /// <summary>
    /// The highlightedItemId argument is not read. Clicks elsewhere are blocked while the shop is
    /// open and released again in CloseDialog.
    /// </summary>
    public void OpenShopDialog(string highlightedItemId = null)
    {
        gameObject.SetActive(true);
        hideActivityIndicator();

        if (!wasOpenedBefore)
        {
            SetupShopDialog();
        }

        AppController.IgnoreClicking(true);
    }

	public void CloseDialog(){

        AppController.Instance.AudioManager.PlayMenuButton();

        // Sets the fade script's hidePanel flag so the panel can fade out. The object itself is
        // deactivated later by the coroutine.
        gameObject.GetComponent<PanelFadeAnimationScript>().hidePanel = true;

        hideActivityIndicator();

        Debug.Log("TIMETRAP ShopResiser : CloseDialog");

        AppController.IgnoreClicking(false);

        StartCoroutine(CloseDialogAfterAnimation());

    }

    IEnumerator CloseDialogAfterAnimation()
    {
        // The 0.8 second wait gives the fade time to finish before the panel is deactivated.
        yield return new WaitForSeconds(0.8f);

        gameObject.SetActive(false);
        
        yield return null;
    }

    public void ButtonRestorePressed(){
        AppController.Instance.AudioManager.PlayMenuButton();

        Debug.Log ("TIMETRAP ShopResiser : ButtonRestorePressed");

		if(Application.internetReachability == NetworkReachability.NotReachable){
            
            AppController.Instance.DisplayDialog("alert_error", "No internet connection!");
		}else{
            AppController.Instance.nortevikPurchasing.RestoreTransactions();
		}
	}

	public void ButtonClosePressed(){
        AppController.Instance.AudioManager.PlayMenuButton();

        CloseDialog ();
	}

	/// <summary>
	/// Updates the first tile whose ItemID equals itemID and then stops. If no tile matches,
	/// nothing changes.
	/// </summary>
	void SetItemIsPurchased(string itemID, bool isPurchased){
    
        
                for(int i = 0; i < shopItemsList.Count; i++){
                    GameObject shopItem = shopItemsList[i];
                    ShopItemResizer tempShopItemResizer = shopItem.GetComponent<ShopItemResizer>();

                        if(tempShopItemResizer.ItemID.Equals(itemID))
                        {
                            tempShopItemResizer.SetIsPurchased(isPurchased);
                            Debug.LogWarning("TIMETRAP : SetItemIsPurchased - " + itemID + ":" + isPurchased);
                            break;
                        }
                   
           
        }

    }

	/// <summary>
	/// In the game scene the shop comes from GameButtonsPanel.Instance.ShopGO. Otherwise it is
	/// looked up by the name "ShopDialog", and GameObject.Find returns only active objects, so a
	/// closed shop in the main scene is not found.
	/// </summary>
	public static void findDialogueAndSetItemIsPurchased(string itemID, bool isPurchased) {
		//First check if we are on the Game Scene
		ShopResiser tempShopResizer = null;

        

        if (null != GameButtonsPanel.Instance)
        {

            var tempShopGO = GameButtonsPanel.Instance.ShopGO;

            tempShopResizer = tempShopGO.GetComponent<ShopResiser>();	
		}else{
			//We are still in the MAin scene

            GameObject tempShopGO = GameObject.Find ("ShopDialog");

			//If we found the parent of the shop
			if(null != tempShopGO){
				tempShopResizer = tempShopGO.GetComponent<ShopResiser>();	
			}
		}

		if(tempShopResizer != null){

			

			//Send the right information
			tempShopResizer.SetItemIsPurchased(itemID, isPurchased);
            // After the reported item is set, every product already granted by the player's flags
            // is re-marked as purchased. This keeps bundle-derived ownership in step with the
            // result.
            if (AppController.Instance.nortevikPlayer.FeatureFastHint)
            {
                tempShopResizer.SetItemIsPurchased(NortevikPurchasing.IapId_FastHint, true);
            }
            if (AppController.Instance.nortevikPlayer.FeatureNoAds)
            {
                tempShopResizer.SetItemIsPurchased(NortevikPurchasing.IapId_UnlockNoAds, true);
            }
            if (AppController.Instance.nortevikPlayer.FeatureUnlockNoAds)
            {
                tempShopResizer.SetItemIsPurchased(NortevikPurchasing.IapId_UnlockNoAds, true);
            }
            if (AppController.Instance.nortevikPlayer.FeatureSkip)
            {
                tempShopResizer.SetItemIsPurchased(NortevikPurchasing.IapId_Skip, true);
            }
            if (AppController.Instance.nortevikPlayer.FeaturePreviewHint > 999)
            {
                tempShopResizer.SetItemIsPurchased(NortevikPurchasing.IapId_PreviewHintPack, true);
            }


        }else{
			Debug.LogWarning("TIMETRAP : ShopResiser : findDialogueAndSetItemIsPurchased : Can't find dialogue");
		}

	}

    public void showActivityIndicator(){

        if(ActivityIndicator != null){
            ActivityIndicator.SetActive(true);
        }else{
            Debug.LogError("TIMETRAP : ShopResiser : showActivityIndicator: can't find the AI object");
        }
    }

    public void hideActivityIndicator(){

        if(ActivityIndicator != null){
            ActivityIndicator.SetActive(false);
        }
    }

    /// <summary>
    /// Disabling shows the spinner first and enabling hides it last, so the spinner is visible
    /// exactly while the tiles cannot be clicked. Tiles without a Button are skipped.
    /// </summary>
    public void enableItems(bool value){
        Debug.LogWarning("TIMETRAP : ShopResiser : findDialogueAndEnableItems: " + value);

        if(!value){
            showActivityIndicator();
        }

        for(int i = 0; i < shopItemsList.Count; i++){
            GameObject shopItem = shopItemsList[i];

            if(shopItem.GetComponent<Button>() != null){
                shopItem.GetComponent<Button>().interactable = value;
            }
        }

        if(value){
            hideActivityIndicator();
        }
    }

	/// <summary>
	/// Finds the shop the same way as findDialogueAndSetItemIsPurchased. It does nothing when no
	/// shop is found.
	/// </summary>
	public static void findDialogueAndEnableItems(bool value) {
        Debug.LogWarning("TIMETRAP : ShopResiser(static) : findDialogueAndEnableItems: " + value);

		ShopResiser tempShopResizer = null;

        if (null != GameButtonsPanel.Instance)
        {

            var tempShopGO = GameButtonsPanel.Instance.ShopGO;

            tempShopResizer = tempShopGO.GetComponent<ShopResiser>();
        }else{
			//We are still in the MAin scene

            GameObject tempShopGO = GameObject.Find ("ShopDialog");

			//If we found the parent of the shop
			if(null != tempShopGO){
				tempShopResizer = tempShopGO.GetComponent<ShopResiser>();	
			}
		}

		if(tempShopResizer != null){
			tempShopResizer.enableItems(value);
			
		}

	}


}
