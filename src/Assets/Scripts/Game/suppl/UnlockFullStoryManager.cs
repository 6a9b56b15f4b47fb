/*
 * Runs an unlock dialog. On start it fills the title and four description labels with localized
 * strings and puts the product price on the buy button. The buy handler either shows a
 * no-connection dialog or starts a purchase of the product id chosen in Start; in both cases it
 * then sends an analytics event with the active scene's build index. The continue handler asks
 * AppController to load the next level.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UnlockFullStoryManager : MonoBehaviour {
	public GameObject titleText;
	public GameObject description1Text;
	public GameObject description2Text;
	public GameObject description3Text;
	public GameObject description4Text;
	public GameObject getItButton;

	private Text titleTextText;
	private Text description1TextText;
	private Text description2TextText;
	private Text description3TextText;
	private Text description4TextText;
	private Text getItButtonText;

	private string itemID;

	private void Start() {
        
		// The same id drives both the price label and the purchase, so changing it here changes
		// both.
		itemID = NortevikPurchasing.IapId_UnlockNoAds;

		titleTextText = titleText.GetComponent<Text>();
		description1TextText = description1Text.GetComponent<Text>();
		description2TextText = description2Text.GetComponent<Text>();
		description3TextText = description3Text.GetComponent<Text>();
		description4TextText = description4Text.GetComponent<Text>();
		// The button's label is found on a child object.
		getItButtonText = getItButton.GetComponentInChildren<Text>();

		titleTextText.text = LanguageController.Instance.GetString("Unlock Full Story");
		description1TextText.text = LanguageController.Instance.GetString("Every location is opened");
		description2TextText.text = LanguageController.Instance.GetString("And no ads anymore!");
		description3TextText.text = LanguageController.Instance.GetString("Or watch video");
		description4TextText.text = LanguageController.Instance.GetString("And go on for free!");
		getItButtonText.text = timetrap.domain.AppController.Instance.nortevikPurchasing.productById(itemID).Price;
	}

	public void GetItButton() {
		Debug.Log ("TIMETRAP ShopResiser : ShopItemClick - " + itemID); 
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			Debug.LogError("TIMETRAP ShopResiser : Network Not Reachable");
			timetrap.domain.AppController.Instance.DisplayDialog("alert_error", "No internet connection!");
		} else {
			timetrap.domain.AppController.Instance.nortevikPurchasing.BuyItem(itemID);
		}
		// Sent whether or not the network check passed, so the event counts presses rather than
		// purchases.
		string message = "Buy button pressed from UnlockFullStory dialog";
		System.Collections.Generic.Dictionary<string, object> testParameters = new System.Collections.Generic.Dictionary<string, object>();
		testParameters.Add("location", SceneManager.GetActiveScene().buildIndex);
		UnityEngine.Analytics.Analytics.CustomEvent(message, testParameters);
	}
	
	public void CountinueButton() {
		NortevikUtils.NortevikDebugOut("TIMETRAP GameButtonsPanel : Next");      
		timetrap.domain.AppController.Instance.helperCallbackLoadLevel();
	}
}
