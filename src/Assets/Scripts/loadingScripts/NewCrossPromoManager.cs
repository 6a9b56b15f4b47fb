/*
 * Opens and closes a cross-promotion gallery panel and sends players to store pages. Opening logs
 * an analytics event, blocks clicks, and after 0.1 s shows the panel. At the same time it hides
 * whichever canvases are assigned and either enables a promo camera or lowers the main camera's
 * depth; closing reverses each step. A promo button builds a store link for the current Android
 * sub-platform, logs it with the game ID and opens it. Two lookup methods map promo IDs to store
 * page addresses for other platforms.
 */
using System.Collections;
using System.Collections.Generic;
using Firebase.Analytics;
using timetrap.domain;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

public class NewCrossPromoManager : MonoBehaviour {

    public GameObject thisPanel;
	public GameObject dialogCanvas;
	public GameObject guiCanvas;
	public GameObject BackCanvas;
	public GameObject LevelCanvas;
	public GameObject promoCamera;



	void Start () {
	
	}
	
	void Update () {
		
	}

	/// <summary>
	/// Clicks are blocked before the 0.1 s delay and stay blocked while the panel is open;
	/// PressCloseButton decides whether to re-enable them.
	/// </summary>
	public void PressOpenButton() {
		FirebaseAnalytics.LogEvent("OpenGallery", FirebaseAnalytics.ParameterLevelName, SceneManager.GetActiveScene().name);
		AppController.IgnoreClicking(true);
		StartCoroutine(OpenPanel());
	}

	IEnumerator OpenPanel () {
		yield return new WaitForSeconds(0.1f);
		thisPanel.SetActive(true);
		AppController.Instance.AudioManager.PlayMenuButton();
		if(dialogCanvas != null)
            dialogCanvas.SetActive(false);
		
		if(guiCanvas != null)
            guiCanvas.SetActive(false);
		
		if(BackCanvas != null)
            BackCanvas.SetActive(false);

		if(LevelCanvas != null)
            LevelCanvas.SetActive(false);


		// Without a promo camera, the main camera drops to depth -1 only when
		// GameLogicDifference.Instance exists. PressCloseButton restores it to -20 under the same
		// condition.
		if(promoCamera != null){
			promoCamera.SetActive(true);
		}
		else if (GameLogicDifference.Instance != null) {
			Camera.main.depth = -1;
		}
	}

	public void PressCloseButton() {
		AppController.Instance.AudioManager.PlayMenuButton();
		if(dialogCanvas != null)
            dialogCanvas.SetActive(true);

		if(guiCanvas != null)
            guiCanvas.SetActive(true);
		
		if(BackCanvas != null)
            BackCanvas.SetActive(true);

		if(LevelCanvas != null)
            LevelCanvas.SetActive(true);

		if(promoCamera != null){
			promoCamera.SetActive(false);
		}
		else if (GameLogicDifference.Instance != null) {
			Camera.main.depth = -20;
		}
		// If an active object named "EndScreen" is found, clicks stay blocked after the gallery
		// closes.
		if(GameObject.Find ("EndScreen") == null) {
			AppController.IgnoreClicking(false);
		}
        thisPanel.SetActive(false);
	}

	public void PressPromoButton(string currentPromoID)
	{
		AppController.Instance.AudioManager.PlayMenuButton();
		string storeLinkURL = string.Empty;
		// Both Amazon values use the same link scheme. Any other sub-platform leaves the link
		// empty, which logs an error and opens nothing.
		if(AppController.Instance.subPlatform.Equals(AndroidSubPlatform.GooglePlay)) {
			storeLinkURL = "market://details?id=" + currentPromoID;
		} else if(AppController.Instance.subPlatform.Equals(AndroidSubPlatform.SamsungGalaxyApps)) {
			storeLinkURL = "samsungapps://ProductDetail/" + currentPromoID;
		}
         else if(AppController.Instance.subPlatform.Equals(AndroidSubPlatform.Amazon)) {
			storeLinkURL = "amzn://apps/android?p=" + currentPromoID;

		}else if(AppController.Instance.subPlatform.Equals(AndroidSubPlatform.AmazonUnderground)) {
			storeLinkURL = "amzn://apps/android?p=" + currentPromoID;
		}

		if (!string.IsNullOrEmpty(storeLinkURL))
        {
            NortevikUtils.NortevikDebugOut("Open rate url: " + storeLinkURL);
            // The analytics event records the scene name and the promoted game ID before the link
            // opens.
            Parameter[] parameters = {
                new Parameter(FirebaseAnalytics.ParameterLevelName, SceneManager.GetActiveScene().name),
                new Parameter("GameID", currentPromoID)
            };
            FirebaseAnalytics.LogEvent("OpenGalleryCrossPromo", parameters);

            Application.OpenURL(storeLinkURL);
        }
        else{
            NortevikUtils.NortevikDebugOut("ERROR:: no url to open");
        }
	}

	/// <summary>
	/// Returns an empty string for any unlisted ID, and one listed ID also maps to empty, so an
	/// empty result must be handled.
	/// </summary>
	private string GetPromoUrl(string currentPromoID) {
		string result = string.Empty;
		switch (currentPromoID) {
			case "com.zenvozo.timetrap":
				result = "ms-windows-store://pdp/?productid=9nblggh5l0nh";
                break;
			case "com.zenvozo.holmes":
				result = "ms-windows-store://pdp/?productid=9nn5hk4jp9sv";
                break;
            case "com.zenvozo.zombies":
                result = "ms-windows-store://pdp/?productid=9n4740mmr9kq";
                break;
            case "com.zenvozo.hiddenobjectgames.loveromance":
                result = "ms-windows-store://pdp/?productid=9ncmwzw7fts1";
                break;
            case "com.zenvozo.hiddenobjectadventure.aroundtheworld":
                result = "ms-windows-store://pdp/?productid=9p4rs186113m";
                break;
            case "com.zenvozo.hiddenobjectsfairytale.beauty":
                result = "ms-windows-store://pdp/?productid=9nb0lt076vsq";
                break;
			case "com.zenvozo.hiddenitems.alicethroughthelookingglass":
                result = "ms-windows-store://pdp/?productid=9N4BB8920QBR";
                break;
			case "com.zenvozo.findthehiddenobjects.captainnemo":
                result = "ms-windows-store://pdp/?productid=9P7HNCKZ1VC5";
                break;
			case "com.zenvozo.seekandfind.aliceinwonderland":
                result = "ms-windows-store://pdp/?productid=9N1GZ74H6ZVG";
                break;
            case "com.zenvozo.sherlockholmes.trapforhunter":
                result = "ms-windows-store://pdp/?productid=9PCBN3N55WZ2";
                break;
			case "com.zenvozo.find.objects.photohunt":
                result = "ms-windows-store://pdp/?productid=9N22RQTJD0B3";
                break;
			case "com.zenvozo.findobjects.monsters":
                result = "ms-windows-store://pdp/?productid=9PGZMTM92K7J";
                break;
			case "com.zenvozo.hiddenobjectadventure.vampire":
                result = string.Empty;
                break;
		}
		return result;
	}

	/// <summary>
	/// Covers five IDs; every other ID gives an empty string.
	/// </summary>
	private string GetPromoUrlForMacOS(string currentPromoID) {
		string result = string.Empty;
		switch (currentPromoID) {
			case "com.zenvozo.timetrap":
				result = "https://itunes.apple.com/us/app/time-trap-hidden-objects-game/id1143551615?mt=12";
                break;
			case "com.zenvozo.holmes":
				result = "https://itunes.apple.com/us/app/detective-sherlock-holmes-hidden-object-games/id1251328032?mt=12";
                break;
            case "com.zenvozo.zombies":
                result = "https://itunes.apple.com/us/app/hidden-objects-zombies-escape/id1289199462?mt=12";
                break;
            case "com.zenvozo.hiddenobjectgames.loveromance":
                result = "https://itunes.apple.com/us/app/romance-hidden-object-games/id1276494555?mt=12";
                break;
            case "com.zenvozo.hiddenobjectadventure.aroundtheworld":
                result = "https://itunes.apple.com/us/app/around-the-world-in-80-days/id1302124359?mt=12";
                break;
		}
		return result;
	}
}
