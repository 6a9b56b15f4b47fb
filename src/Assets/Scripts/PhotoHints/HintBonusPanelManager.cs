/*
 * Shows a cross-promotion panel that offers a hint reward for downloading another game. Awake
 * picks the first configured promo ID whose app is not installed, then sets the icon, title and
 * reward text and blocks other clicks. If every promo app is already installed, it dismisses the
 * panel at once. DownloadButton opens the store page for the chosen ID, grants the reward and
 * records the ID in PlayerPrefs. It then leaves the panel either by moving to the next level on
 * the end screen or by destroying the panel and re-enabling clicks.
 */
using System.Collections;
using System.Collections.Generic;
using Firebase.Analytics;
using timetrap.domain;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class HintBonusPanelManager : MonoBehaviour
{
	public GameObject titleText;

	public GameObject description1Text;

	public GameObject iconImage;

	/// <summary>
	/// Icons indexed by SetupPromoGraphics, which reads indices 0 to 12, so every listed promo ID
	/// needs 13 entries here.
	/// </summary>
	public Sprite[] iconSprites;

	/// <summary>
	/// Forces the instant-hint reward regardless of scene. It is checked before
	/// showPhotoHintBonusDialog, so it wins if both are set.
	/// </summary>
	public bool showInstantHintBonusDialog;

	public bool showPhotoHintBonusDialog;

	private Text titleTextText;

	private Text description1TextText;

	/// <summary>
	/// Promo ID chosen in Awake, or null when every configured ID is already installed. It feeds
	/// the store link, icon, title key, analytics and the DownloadedGamesID record.
	/// </summary>
	private string currentPromoID;

	/// <summary>
	/// Reward product ID, which decides both the description text and which reward DownloadButton
	/// grants. It stays null when neither the scene index nor the flags select one, and then
	/// nothing is granted.
	/// </summary>
	private string itemID;

	/// <summary>
	/// True when an object named EndScreen exists at Awake. It switches the exit path from
	/// CloseButton to NoButton.
	/// </summary>
	private bool isEndscreenDialog;

	/// <summary>
	/// Keeps CloseButton from starting the scene load twice.
	/// </summary>
	private bool loadSceneInProgress;

	private void Awake()
	{
		Debug.Log("Start HintBonusPanelManager");
		if (GameObject.Find("EndScreen") != null)
		{
			isEndscreenDialog = true;
		}
		// Blocks other clicks while the panel is open; CloseButton undoes this.
		AppController.IgnoreClicking(ignore: true);
		List<string> list = null;
		string[] array = PlayerPrefs.GetString("DownloadedGamesID").Split(',');
		list = new List<string>();
		// The TAG value is expected to end with a separator: its last character is dropped before
		// splitting, so "a,b," becomes ["a", "b"].
		string[] array2 = AppController.Instance.TAGsManager.getTAGsValue(TAGsManager.promo_galleryGameID).Remove(AppController.Instance.TAGsManager.getTAGsValue(TAGsManager.promo_galleryGameID).Length - 1).Split(',');
		foreach (string item in array2)
		{
			list.Add(item);
		}
		// Keeps the first ID whose app is not installed. An installed ID is cleared before moving
		// on, so if all are installed currentPromoID ends as null. Example: ["a", "b"] with only a
		// installed gives "b".
		for (int j = 0; j < list.Count; j++)
		{
			currentPromoID = list[j];
			if (IsAppInstalled(currentPromoID))
			{
				currentPromoID = null;
				continue;
			}
			break;
		}
		SetupPromoGraphics();
		// There is no game left to promote, so the panel is dismissed through the same exit the
		// buttons use.
		if (currentPromoID == null)
		{
			if (isEndscreenDialog)
			{
				NoButton();
			}
			else
			{
				CloseButton();
			}
		}
		titleTextText = titleText.GetComponent<Text>();
		description1TextText = description1Text.GetComponent<Text>();
		// The scene build index picks the default reward. Index 57 only sets the general
		// description and chooses no reward.
		if (SceneManager.GetActiveScene().buildIndex == 8)
		{
			itemID = NortevikPurchasing.IapId_FastHint;
		}
		else if (SceneManager.GetActiveScene().buildIndex == 25)
		{
			itemID = NortevikPurchasing.IapId_PreviewHintPack;
		}
		else if (SceneManager.GetActiveScene().buildIndex == 57)
		{
			description1TextText.text = LanguageController.Instance.GetString("Have you enjoyed the game? Do not leave us! Download our new hit and have fun");
		}
		titleTextText.text = LanguageController.Instance.GetString(GetCurrentGameName());
		// The Inspector flags are checked after the scene index, so they override it.
		if (showInstantHintBonusDialog)
		{
			itemID = NortevikPurchasing.IapId_FastHint;
		}
		else if (showPhotoHintBonusDialog)
		{
			itemID = NortevikPurchasing.IapId_PreviewHintPack;
		}
		// This runs last, so on scene 57 with a flag set, the reward text replaces the general
		// text.
		if (itemID == NortevikPurchasing.IapId_FastHint)
		{
			description1TextText.text = LanguageController.Instance.GetString("Just now! Download our new hit and get Instant Hint as a reward");
		}
		else if (itemID == NortevikPurchasing.IapId_PreviewHintPack)
		{
			description1TextText.text = LanguageController.Instance.GetString("Just now! Download our new hit and get 10 x Preview Hints as a reward");
		}
	}

	/// <summary>
	/// Waits five seconds, then logs a cross-promo event with scene name, build index, reward ID
	/// and promo ID. The values are read after the wait.
	/// </summary>
	private IEnumerator SendAnalytics()
	{
		yield return new WaitForSeconds(5f);
		Parameter[] crossPromoParameters = new Parameter[4]
		{
			new Parameter(FirebaseAnalytics.ParameterLevelName, SceneManager.GetActiveScene().name),
			new Parameter(FirebaseAnalytics.ParameterLevel, SceneManager.GetActiveScene().buildIndex),
			new Parameter("BonusType", itemID),
			new Parameter("GameID", currentPromoID)
		};
		FirebaseAnalytics.LogEvent("OpenNewCrossPromo", crossPromoParameters);
		Debug.Log("Send HintBonusPanelManager Analytics");
	}

	/// <summary>
	/// Checks reachability first; with no connection it shows an error dialog and grants nothing.
	/// Either way, the panel is dismissed at the end.
	/// </summary>
	public void DownloadButton()
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			Debug.LogError("TIMETRAP ShopResiser : Network Not Reachable");
			AppController.Instance.DisplayDialog("alert_error", "No internet connection!");
		}
		else
		{
			// Builds a store deep link from the promo ID for the current sub-platform, with both
			// Amazon variants sharing one scheme. Any other sub-platform leaves the text empty, so
			// nothing is opened or granted.
			string text = string.Empty;
			if (AppController.Instance.subPlatform.Equals(AndroidSubPlatform.GooglePlay))
			{
				text = "market://details?id=" + currentPromoID;
			}
			else if (AppController.Instance.subPlatform.Equals(AndroidSubPlatform.SamsungGalaxyApps))
			{
				text = "samsungapps://ProductDetail/" + currentPromoID;
			}
			else if (AppController.Instance.subPlatform.Equals(AndroidSubPlatform.Amazon))
			{
				text = "amzn://apps/android?p=" + currentPromoID;
			}
			else if (AppController.Instance.subPlatform.Equals(AndroidSubPlatform.AmazonUnderground))
			{
				text = "amzn://apps/android?p=" + currentPromoID;
			}
			if (!string.IsNullOrEmpty(text))
			{
				NortevikUtils.NortevikDebugOut("Open rate url: " + text);
				// Opens the store page and logs the click, then grants the reward chosen by
				// itemID.
				Application.OpenURL(text);
				FirebaseAnalytics.LogEvent("ClickInNewPromo", "GameID", currentPromoID);
				if (itemID == NortevikPurchasing.IapId_FastHint)
				{
					// If the hint cooldown display is present, it is hidden and GameButtonsPanel's
					// hint timer and coroutines are stopped.
					if (GameObject.Find("Hint/timer") != null)
					{
						GameObject.Find("Hint/timer").SetActive(false);
						GameObject.Find("Hint/rewardImage").SetActive(false);
						GameButtonsPanel.Instance.StopsHintBlockTimer();
						GameButtonsPanel.Instance.StopAllCoroutines();
					}
					AppController.Instance.nortevikPlayer.FeatureFastHint = true;
					// Appends to a comma-separated list, so stored "a" plus "b" gives "a,b". The
					// first entry is written without a leading comma.
					if (PlayerPrefs.HasKey("DownloadedGamesID"))
					{
						PlayerPrefs.SetString("DownloadedGamesID", PlayerPrefs.GetString("DownloadedGamesID") + "," + currentPromoID);
					}
					else
					{
						PlayerPrefs.SetString("DownloadedGamesID", currentPromoID);
					}
				}
				else if (itemID == NortevikPurchasing.IapId_PreviewHintPack)
				{
					if (PlayerPrefs.HasKey("DownloadedGamesID"))
					{
						PlayerPrefs.SetString("DownloadedGamesID", PlayerPrefs.GetString("DownloadedGamesID") + "," + currentPromoID);
					}
					else
					{
						PlayerPrefs.SetString("DownloadedGamesID", currentPromoID);
					}
					// Records the ID first, then adds ten preview hints to the player.
					AppController.Instance.nortevikPlayer.AddPreviewHint(10);
				}
			}
			else
			{
				NortevikUtils.NortevikDebugOut("ERROR:: no url to open");
			}
		}
		// NoButton moves to the next level; CloseButton only removes this panel.
		if (isEndscreenDialog)
		{
			NoButton();
		}
		else
		{
			CloseButton();
		}
	}

	/// <summary>
	/// Maps a promo ID to a store product-page URL. An unknown or null ID returns an empty string.
	/// </summary>
	private string GetPromoUrl(string currentPromoID)
	{
		string text = string.Empty;
		switch (currentPromoID)
		{
		case "com.zenvozo.timetrap":
			text = "ms-windows-store://pdp/?productid=9nblggh5l0nh";
			break;
		case "com.zenvozo.holmes":
			text = "ms-windows-store://pdp/?productid=9nn5hk4jp9sv";
			break;
		case "com.zenvozo.zombies":
			text = "ms-windows-store://pdp/?productid=9n4740mmr9kq";
			break;
		case "com.zenvozo.hiddenobjectgames.loveromance":
			text = "ms-windows-store://pdp/?productid=9ncmwzw7fts1";
			break;
		case "com.zenvozo.hiddenobjectadventure.aroundtheworld":
			text = "ms-windows-store://pdp/?productid=9p4rs186113m";
			break;
		case "com.zenvozo.hiddenobjectsfairytale.beauty":
			text = "ms-windows-store://pdp/?productid=9nb0lt076vsq";
			break;
		case "com.zenvozo.hiddenitems.alicethroughthelookingglass":
			text = "ms-windows-store://pdp/?productid=9N4BB8920QBR";
			break;
		case "com.zenvozo.findthehiddenobjects.captainnemo":
			text = "ms-windows-store://pdp/?productid=9P7HNCKZ1VC5";
			break;
		case "com.zenvozo.seekandfind.aliceinwonderland":
			text = "ms-windows-store://pdp/?productid=9N1GZ74H6ZVG";
			break;
		case "com.zenvozo.sherlockholmes.trapforhunter":
			text = "ms-windows-store://pdp/?productid=9PCBN3N55WZ2";
			break;
		case "com.zenvozo.find.objects.photohunt":
			text = "ms-windows-store://pdp/?productid=9N22RQTJD0B3";
			break;
		case "com.zenvozo.findobjects.monsters":
			text = "ms-windows-store://pdp/?productid=9PGZMTM92K7J";
			break;
		}
		return text;
	}

	/// <summary>
	/// Sets the icon for the promo ID. An unknown or null ID leaves the sprite set in the
	/// Inspector.
	/// </summary>
	private void SetupPromoGraphics()
	{
		switch (currentPromoID)
		{
		case "com.zenvozo.hiddenobjectadventure.aroundtheworld":
			iconImage.GetComponent<Image>().sprite = iconSprites[0];
			break;
		case "com.zenvozo.holmes":
			iconImage.GetComponent<Image>().sprite = iconSprites[1];
			break;
		case "com.zenvozo.zombies":
			iconImage.GetComponent<Image>().sprite = iconSprites[2];
			break;
		case "com.zenvozo.hiddenobjectgames.loveromance":
			iconImage.GetComponent<Image>().sprite = iconSprites[3];
			break;
		case "com.zenvozo.hiddenobjectsfairytale.beauty":
			iconImage.GetComponent<Image>().sprite = iconSprites[4];
			break;
		case "com.zenvozo.hiddenitems.alicethroughthelookingglass":
			iconImage.GetComponent<Image>().sprite = iconSprites[5];
			break;
		case "com.zenvozo.seekandfind.aliceinwonderland":
			iconImage.GetComponent<Image>().sprite = iconSprites[6];
			break;
		case "com.zenvozo.findthehiddenobjects.captainnemo":
			iconImage.GetComponent<Image>().sprite = iconSprites[7];
			break;
		case "com.zenvozo.sherlockholmes.trapforhunter":
			iconImage.GetComponent<Image>().sprite = iconSprites[8];
			break;
		case "com.zenvozo.find.objects.photohunt":
			iconImage.GetComponent<Image>().sprite = iconSprites[9];
			break;
		case "com.zenvozo.findobjects.monsters":
			iconImage.GetComponent<Image>().sprite = iconSprites[10];
			break;
		case "com.zenvozo.hiddenobjectgames.doggy":
			iconImage.GetComponent<Image>().sprite = iconSprites[11];
			break;
		case "com.zenvozo.hiddenobjectadventure.vampire":
			iconImage.GetComponent<Image>().sprite = iconSprites[12];
			break;
		}
	}

	/// <summary>
	/// Returns the localization key for the promo game's name. Unknown or null IDs fall back to the
	/// key used for the aroundtheworld ID.
	/// </summary>
	private string GetCurrentGameName()
	{
		switch (currentPromoID)
		{
		case "com.zenvozo.hiddenobjectgames.loveromance":
			return "nortevik_name_CH";
		case "com.zenvozo.holmes":
			return "nortevik_name_HL";
		case "com.zenvozo.zombies":
			return "nortevik_name_HZ";
		case "com.zenvozo.hiddenobjectadventure.aroundtheworld":
			return "nortevik_name_AW";
		case "com.zenvozo.hiddenobjectsfairytale.beauty":
			return "nortevik_name_BB";
		case "com.zenvozo.hiddenitems.alicethroughthelookingglass":
			return "nortevik_name_AG";
		case "com.zenvozo.seekandfind.aliceinwonderland":
			return "nortevik_name_AA";
		case "com.zenvozo.findthehiddenobjects.captainnemo":
			return "nortevik_name_NM";
		case "com.zenvozo.sherlockholmes.trapforhunter":
			return "nortevik_name_TH";
		case "com.zenvozo.find.objects.photohunt":
			return "nortevik_name_PH";
		case "com.zenvozo.findobjects.monsters":
			return "nortevik_name_MS";
		case "com.zenvozo.hiddenobjectgames.doggy":
			return "nortevik_name_DP";
		case "com.zenvozo.hiddenobjectadventure.vampire":
			return "nortevik_name_VM";
		default:
			return "nortevik_name_AW";
		}
	}

	/// <summary>
	/// Asks Android's PackageManager through JNI for a launch intent for the package. A null intent
	/// means the package is not installed. An exception from the call is logged and also treated as
	/// not installed.
	/// </summary>
	public bool IsAppInstalled(string bundleID)
	{
		using AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		using AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		using AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager", new object[0]);
		AndroidJavaObject launchIntent = null;
		try
		{
			launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", new object[1]
			{
				bundleID
			});
		}
		catch (System.Exception ex)
		{
			Debug.Log("exception" + ex.Message);
		}
		if (launchIntent == null)
		{
			return false;
		}
		// Releases the Java reference held for the intent; the using declarations release the
		// others when the method returns.
		launchIntent.Dispose();
		return true;
	}

	/// <summary>
	/// Moves to the next scene by build index via AppController. Unlike CloseButton, it does not
	/// itself re-enable clicking or destroy the panel.
	/// </summary>
	public void NoButton()
	{
		NortevikUtils.NortevikDebugOut("TIMETRAP GameButtonsPanel : Next");
		AppController.Instance.MoveToLevel(SceneManager.GetActiveScene().buildIndex + 1, false);
	}

	public void CloseButton()
	{
		NortevikUtils.NortevikDebugOut("TIMETRAP GameButtonsPanel : Next");
		AppController.IgnoreClicking(ignore: false);
		// Closing also loads scene 1 only on the last scene in the build settings; the flag
		// prevents a second load.
		if (SceneManager.GetActiveScene().buildIndex == SceneManager.sceneCountInBuildSettings - 1 && !loadSceneInProgress)
		{
			// The coroutine runs up to its first yield immediately, so the load has already
			// started before Destroy takes effect later in the frame.
			StartCoroutine(LoadSceneAssync());
		}
		Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// Starts loading scene 1 asynchronously and yields each frame until done. The coroutine stops
	/// when this object is destroyed, but the engine carries on with the load.
	/// </summary>
	private IEnumerator LoadSceneAssync()
	{
		loadSceneInProgress = true;
		AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(1);
		while (!asyncLoad.isDone)
		{
			yield return null;
		}
	}
}
