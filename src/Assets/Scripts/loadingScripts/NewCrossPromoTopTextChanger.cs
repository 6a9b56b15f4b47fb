/*
 * Keeps a text label showing the localized name of the game currently centred in the cover-flow
 * gallery. Start reads the gallery's game IDs from a promo tag. Update polls the scroll view's
 * closest-button index and rewrites the label only when that index changes.
 */
using timetrap.domain;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NewCrossPromoTopTextChanger : MonoBehaviour {

	private CoverFlowScroll currentScrollScript;
	private Text textField;
	private int currentGameIndex;
	private string[] galleryGameIDs;

	// Use this for initialization
	void Start () {
		// Requires an active object named "SelectLevelScrollView" carrying a CoverFlowScroll when
		// Start runs.
		currentScrollScript = GameObject.Find("SelectLevelScrollView").GetComponent<CoverFlowScroll>();
		textField = gameObject.GetComponent<Text>();
		currentGameIndex = currentScrollScript.minDistanceButtonIndex;
		// Drops the tag value's last character before splitting on commas, so "a,b," gives
		// ["a","b"]. The scroll index must stay below that array's length.
		galleryGameIDs = AppController.Instance.TAGsManager.getTAGsValue(TAGsManager.promo_galleryGameID)
								.Remove(AppController.Instance.TAGsManager.getTAGsValue(TAGsManager.promo_galleryGameID).Length-1)
        						.Split(',');
		textField.text = LanguageController.Instance.GetString(GetCurrentGameName(galleryGameIDs[currentGameIndex]));

	}

	// Update is called once per frame
	void Update () {
		if(currentGameIndex != currentScrollScript.minDistanceButtonIndex) {
			currentGameIndex = currentScrollScript.minDistanceButtonIndex;
			textField.text = LanguageController.Instance.GetString(GetCurrentGameName(galleryGameIDs[currentGameIndex]));
		}
	}

	/// <summary>
	/// Maps promo IDs to name keys for LanguageController; unknown IDs fall back to the same key as
	/// the first case.
	/// </summary>
	private string GetCurrentGameName(string currentPromoID) {
		switch (currentPromoID) {
			case "com.zenvozo.hiddenobjectgames.loveromance":
				return "nortevik_name_CH";
        	case "com.zenvozo.holmes":
				return "nortevik_name_HL";
        	case "com.zenvozo.zombies":
				return "nortevik_name_HZ";
        	case "com.zenvozo.hiddenobjectadventure.aroundtheworld":
				return "nortevik_name_AW";
        	case "com.zenvozo.timetrap":
				return "nortevik_name_TT";
	        case "com.zenvozo.findthehiddenobjects.captainnemo":
				return "nortevik_name_NM";
        	case "com.zenvozo.hiddenobjectsfairytale.beauty":
				return "nortevik_name_BB";
        	case "com.zenvozo.hiddenitems.alicethroughthelookingglass":
				return "nortevik_name_AG";
        	case "com.zenvozo.seekandfind.aliceinwonderland":
				return "nortevik_name_AA";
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
				return "nortevik_name_CH";
		}
	}
}
