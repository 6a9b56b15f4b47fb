using UnityEngine;
using Soomla.Store;
using timetrap;
using timetrap.domain;
using System.Collections.Generic;
using System;

#if UNITY_IPHONE || UNITY_ANDROID
public class IAPManager : MonoBehaviour
{
	void Start()
	{
		Debug.Log ("TIMETRAP IAPManager : Start start");
		StoreEvents.OnSoomlaStoreInitialized += OnSoomlaStoreInitialized;
		StoreEvents.OnMarketItemsRefreshStarted += OnMarketItemsRefreshStarted;
		StoreEvents.OnMarketItemsRefreshFinished += OnMarketItemsRefreshFinished;
		StoreEvents.OnMarketItemsRefreshFailed += OnMarketItemsRefreshFailed;
		StoreEvents.OnMarketRefund += OnMarketRefund;
		StoreEvents.OnRestoreTransactionsStarted += OnRestoreTransactionsStarted;
		StoreEvents.OnRestoreTransactionsFinished += OnRestoreTransactionsFinished;
		StoreEvents.OnMarketPurchaseStarted += OnMarketPurchaseStarted;
		StoreEvents.OnMarketPurchase += OnMarketPurchase;
		StoreEvents.OnMarketPurchaseCancelled += OnMarketPurchaseCancelled;
		StoreEvents.OnItemPurchaseStarted += OnItemPurchaseStarted;
		StoreEvents.OnItemPurchased += OnItemPurchased;
		StoreEvents.OnGoodBalanceChanged += OnGoodBalanceChanged;
		StoreEvents.OnUnexpectedStoreError += OnUnexpectedErrorInStore;

		SoomlaStore.Initialize (new TimeTrapStoreAssets());

		if (AppController.Instance.Player.FirstLaunch) 
		{
			doOnFirstLaunch();
		}
		else 
		{
			Debug.Log ("TIMETRAP IAPManager : Player.FirstLaunch == false");
		}

		Debug.Log ("TIMETRAP IAPManager : Start end");
	}

	public void OnSoomlaStoreInitialized() 
	{
		Debug.Log ("TIMETRAP IAPManager : OnSoomlaStoreInitialized | StartIabServiceInBg");
		SoomlaStore.StartIabServiceInBg();
	}

	public void OnMarketItemsRefreshStarted() 
	{
		Debug.Log ("TIMETRAP IAPManager : OnMarketItemsRefreshStarted");
	}

	public void OnMarketItemsRefreshFinished (List<MarketItem> items)
	{
		Debug.Log ("TIMETRAP IAPManager : OnMarketItemsRefreshFinished");
	}

	public void OnMarketItemsRefreshFailed(string error)
	{
		Debug.LogError ("TIMETRAP IAPManager : OnMarketItemsRefreshFailed - " + error);
	}

	// restore
	public void OnRestoreTransactionsStarted() 
	{
		Debug.Log ("TIMETRAP IAPManager : OnRestoreTransactionsStarted");
	}

	public void OnRestoreTransactionsFinished(bool success) 
	{
		if (success) 
		{
			Debug.Log("TIMETRAP IAPManager : OnRestoreTransactionsFinished");

			RecheckPVI (TimeTrapStoreAssets.IAP_FastHint);
			RecheckPVI (TimeTrapStoreAssets.IAP_NoAds);
			RecheckPVI (TimeTrapStoreAssets.IAP_Skip);
			RecheckPVI (TimeTrapStoreAssets.IAP_LikeABoss);
			RecheckPVI (TimeTrapStoreAssets.IAP_GoldMaster);
		}
		else 
		{
			Debug.LogError ("TIMETRAP IAPManager : OnRestoreTransactionsFinished failed");
		}

		Handheld.StopActivityIndicator ();
	}

	// purchase
	public void OnMarketPurchaseStarted(PurchasableVirtualItem pvi) 
	{
		Debug.Log ("TIMETRAP IAPManager : OnMarketPurchaseStarted - " + pvi.ItemId);
	}

	public void OnMarketPurchase(PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra) 
	{
		Debug.Log ("TIMETRAP IAPManager : OnMarketPurchase - " + pvi.ItemId);
	}

	public void OnMarketPurchaseCancelled(PurchasableVirtualItem pvi) 
	{
		ShopResiser shopScript = GetShopDialogScript ();
		if (shopScript != null)
		{
			shopScript.SetShopItemsInteractable (true);
		}

		if (null == pvi || pvi.ItemId == null) 
		{
			Debug.LogError ("TIMETRAP IAPManager : OnMarketPurchaseCancelled - pvi or ItemId is null");
			return;
		}

		Debug.Log ("TIMETRAP IAPManager : OnMarketPurchaseCancelled - " + pvi.ItemId);
	}

	//refund
	public void OnMarketRefund(PurchasableVirtualItem pvi) 
	{
		Debug.Log ("TIMETRAP IAPManager : OnMarketRefund - " + pvi.ItemId);

		//take from all
		AppController.Instance.Player.FeatureSkip = false;
		AppController.Instance.Player.FeatureFastHint = false;
		AppController.Instance.Player.FeatureNoAds = false;

		//takeaway from current purchase
		if (pvi.ItemId.Equals (TimeTrapStoreAssets.IAP_GoldMaster.ItemId)) 
		{
			AppController.Instance.Player.TakePreviewHint (50);
		}

		//refund of the like a boss
		if (pvi.ItemId.Equals (TimeTrapStoreAssets.IAP_LikeABoss.ItemId)) 
		{
			int initialHintCount;
			if(int.TryParse(AppController.Instance.TAGsManager.getTAGsValue(TAGsManager.feature_PreviewHint_InitialCount), out initialHintCount))
			{
				AppController.Instance.Player.FeaturePreviewHint = initialHintCount;
			}
			else
			{
				AppController.Instance.Player.FeaturePreviewHint = 3;
			}
		}

		RecheckPVI (TimeTrapStoreAssets.IAP_FastHint);
		RecheckPVI (TimeTrapStoreAssets.IAP_NoAds);
		RecheckPVI (TimeTrapStoreAssets.IAP_Skip);
		RecheckPVI (TimeTrapStoreAssets.IAP_LikeABoss);
		RecheckPVI (TimeTrapStoreAssets.IAP_GoldMaster);
	}

	private void RecheckPVI(PurchasableVirtualItem pvi)
	{
		if(StoreInventory.GetItemBalance(pvi.ItemId) > 0)
		{
			Debug.Log("TIMETRAP IAPManager : RecheckPVI - " + pvi.ItemId);
			TimeTrapStoreAssets.ProceedPurchaseInternal(pvi);
		}
	}

	// purchase
	public void OnItemPurchaseStarted(PurchasableVirtualItem pvi) 
	{
		Debug.Log ("TIMETRAP IAPManager : OnItemPurchaseStarted - " + pvi.ItemId);
	}

	//complete
	public void OnItemPurchased(PurchasableVirtualItem pvi, string payload) 
	{
		Debug.Log ("TIMETRAP IAPManager : OnItemPurchased - " + pvi.ItemId);

		TimeTrapStoreAssets.ProceedPurchase (pvi);

		ShopResiser shopScript = GetShopDialogScript ();
		if (shopScript != null)
		{
			shopScript.SetShopItemsInteractable (true);
		}
	}

	//give hint once
	public void OnGoodBalanceChanged(VirtualGood good, int balance, int amountAdded) 
	{
		Debug.Log	("TIMETRAP IAPManager : onGoodBalanceChanged - ID:" + good.ID + " | balance:" + balance + " | amountAdded:" + amountAdded);

		if (good.ItemId.Equals (TimeTrapStoreAssets.IAP_PreviewHintOnce.ItemId)) 
		{
			if(null != GameLogicFind.Instance)
			{
				GameLogicFind.Instance.scope.text = GUIHelper.GetScopeString (balance);
			}

			if(null != GameLogicPuzzle.Instance)
			{
				GameLogicPuzzle.Instance.scope.text = GUIHelper.GetScopeString (balance);
			}
		}
	}

	//error
	public void OnUnexpectedErrorInStore(int errorCode)
	{
		Debug.LogError ("TIMETRAP IAPManager : OnUnexpectedErrorInStore - code " + errorCode);

		Handheld.StopActivityIndicator ();

		ShopResiser shopScript = GetShopDialogScript ();
		if (shopScript != null)
		{
			shopScript.SetShopItemsInteractable (true);
		}
	}

	public void RestoreTransactions()
	{
		try
		{
			Debug.Log("TIMETRAP IAPManager : RestoreTransactions");
			SoomlaStore.RestoreTransactions();
		}
		catch (Exception ex)
		{
			Debug.Log ("TIMETRAP IAPManager : " + ex.Message);

			Handheld.StopActivityIndicator ();
		}
	}

	public void BuyItem(string itemID)
	{
		try
		{
			Debug.Log("TIMETRAP IAPManager : BuyItem \"" + itemID + "\"");

			StoreInventory.BuyItem(itemID);
		}
		catch(Exception ex)
		{
			Debug.Log ("TIMETRAP IAPManager : BuyItem error - " + ex.Message);
		}
	}

	private void doOnFirstLaunch()
	{
		Debug.Log ("TIMETRAP IAPManager : doOnFirstLaunch");

		AppController.Instance.Player.FirstLaunch = false;

		Debug.Log ("TIMETRAP this.Player.FeaturePreviewHint old value = " + AppController.Instance.Player.FeaturePreviewHint);
		String str = AppController.Instance.TAGsManager.getTAGsValue(TAGsManager.feature_PreviewHint_InitialCount);
		Debug.Log ("TIMETRAP this.Player.FeaturePreviewHint str = " + str);
		int valueHint;
		if (!int.TryParse(str, out valueHint))
		{
			valueHint = 3;
		}
		Debug.Log ("TIMETRAP this.Player.FeaturePreviewHint value = " + valueHint.ToString() );
		AppController.Instance.Player.FeaturePreviewHint = valueHint;
		Debug.Log ("TIMETRAP this.Player.FeaturePreviewHint new value = " + AppController.Instance.Player.FeaturePreviewHint);
	}

	public static ShopResiser GetShopDialogScript()
	{
		if (null != GameButtonsPanel.Instance)
		{
			return GameButtonsPanel.Instance.ShopGO.GetComponent<ShopResiser> ();
		}
		else
		{
			GameObject menuShop = GameObject.Find ("ShopDialog");
			if (null != menuShop)
			{
				return menuShop.GetComponent<ShopResiser> ();
			}
			else
			{
				Debug.LogWarning ("TIMETRAP IAPManager : GetShopDialogScript - Menu shopDialog is Null");
			}
		}

		return null;
	}

}
#endif
