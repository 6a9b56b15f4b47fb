/*
 * Decides whether to show a cross-promotion dialog for another app and which app to promote, using
 * session counts and time thresholds read from TAGsManager values and history kept in PlayerPrefs.
 * After a short delay, WaitToStart calls GetPackageID, which applies the throttling rules and then
 * picks a package ID (ordered by ArrangeIDs and filtered through IsAppInstalled). If an ID is
 * picked, it is stored in currentPromoID, recorded in "OpenedPromoIDs" and given a sprite;
 * otherwise the dialog hides itself. The close and promo buttons fade the panel out, and on build
 * index 0 they also let PremenuManager skip ahead.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using timetrap.domain;
using System.Collections;
using System;
using Firebase.Analytics;

public class CrossPromoManager : MonoBehaviour
{
	public GameObject promoImage;
	public Sprite[] promoGraphics;

	string currentPromoID;
	/// <summary>
	/// Set only when the active scene is "Menu"; GetPackageID reads it to skip the session-count
	/// and throttling rules.
	/// </summary>
	bool isMainMenu;

	void Start()
	{
		StartCoroutine(WaitToStart());
	}
	
	IEnumerator WaitToStart()
	{
		// Holds off the decision for two physics steps before anything is read or changed.
		yield return new WaitForFixedUpdate();
		yield return new WaitForFixedUpdate();
		if(SceneManager.GetActiveScene().name == "Menu")
		{
			isMainMenu = true;
			if(GetPackageID())
			{
				// This is a substring check on a comma-joined list, and each entry is added with a
				// trailing comma. Because of the check, an ID is appended only once.
				if(!PlayerPrefs.GetString("OpenedPromoIDs").Contains(currentPromoID))
				{
					PlayerPrefs.SetString("OpenedPromoIDs", PlayerPrefs.GetString("OpenedPromoIDs")+currentPromoID+",");
				}
				
				SetupPromoGraphics();
			}
			else
			{
				//then close the dialog
				gameObject.SetActive(false);
			}
		}
		else
		{
			

			if(GetPackageID())
			{
				if(!PlayerPrefs.GetString("OpenedPromoIDs").Contains(currentPromoID))
				{
					PlayerPrefs.SetString("OpenedPromoIDs", PlayerPrefs.GetString("OpenedPromoIDs")+currentPromoID+",");
				}
				
				SetupPromoGraphics();
			}
			else
			{
				//then close the dialog
				Camera.main.GetComponent<PremenuManager>().SetReadyToSkip(true);
				gameObject.SetActive(false);
			}
		}
		
		
		
	}
	
	public void PressCloseButton()
	{
		gameObject.GetComponent<PanelFadeAnimationScript>().hidePanel = true;
		StartCoroutine(CloseDialog());
		
		if(SceneManager.GetActiveScene().buildIndex == 0)
		{
			Camera.main.GetComponent<PremenuManager>().SetReadyToSkip(true);
		}
	}
	
	public void PressPromoButton()
	{
		string storeLinkURL = string.Empty;
		// The store URL scheme depends on the Android sub-platform. Any other sub-platform leaves
		// the URL empty, so nothing is opened or logged to analytics, but the dialog still closes.
		if(AppController.Instance.subPlatform.Equals(AndroidSubPlatform.GooglePlay))
		{
			storeLinkURL = "market://details?id="+currentPromoID;
		}
		else if(AppController.Instance.subPlatform.Equals(AndroidSubPlatform.SamsungGalaxyApps))
		{
			storeLinkURL = "samsungapps://ProductDetail/"+currentPromoID;
		}
		else if(AppController.Instance.subPlatform.Equals(AndroidSubPlatform.Amazon))
		{
			storeLinkURL = "amzn://apps/android?p="+currentPromoID;
		}
		else if(AppController.Instance.subPlatform.Equals(AndroidSubPlatform.AmazonUnderground))
		{
			storeLinkURL = "amzn://apps/android?p="+currentPromoID;
		}

		if(!string.IsNullOrEmpty(storeLinkURL))
		{
			NortevikUtils.NortevikDebugOut("Open rate url: "+storeLinkURL);
			FirebaseAnalytics.LogEvent("OpenOldCrossPromo", "GameID", currentPromoID);
			Application.OpenURL(storeLinkURL);
		}
		else
		{
			NortevikUtils.NortevikDebugOut("ERROR:: no url to open");
		}
		
		
		gameObject.GetComponent<PanelFadeAnimationScript>().hidePanel = true;
		StartCoroutine(CloseDialog());
		
		if(SceneManager.GetActiveScene().buildIndex == 0)
		{
			Camera.main.GetComponent<PremenuManager>().SetReadyToSkip(true);
		}
	}
	
	public bool GetPackageID()
	{
		if(!PlayerPrefs.HasKey("TimeFromLastPromo"))
		{
			PlayerPrefs.SetString("TimeFromLastPromo", DateTime.Now.ToString());
		}
		
		// Promos are considered only once SessionCount reaches promo_startPromoSessionCount, or
		// always in the menu. Each threshold is parsed from a string on every use.
		if(AppController.Instance.SessionCount >= int.Parse(AppController.Instance.TAGsManager.getTAGsValue(TAGsManager.promo_startPromoSessionCount)) || isMainMenu)
		{
			Debug.Log ("SessionCount > promo_startPromoSessionCount = "+int.Parse(AppController.Instance.TAGsManager.getTAGsValue(TAGsManager.promo_startPromoSessionCount)));
			if(PlayerPrefs.GetInt("SessionsFromLastPromo") < int.Parse(AppController.Instance.TAGsManager.getTAGsValue(TAGsManager.promo_sessionsBetweenPromo)))
			{
				// A promo is skipped only when all of these hold: fewer than
				// promo_sessionsBetweenPromo sessions since the last one, fewer hours than
				// promo_timeBetweenPromo, SessionCount strictly above the start count, and not in
				// the menu. Example with start=3, between=2, hours=24: session 3 shows a promo (3
				// > 3 fails). Sessions 4 and 5 within a day are skipped, raising the counter to 1
				// and then 2. Session 6 shows a promo, since 2 < 2 fails.
				if((float)DateTime.Now.Subtract(DateTime.Parse(PlayerPrefs.GetString("TimeFromLastPromo"))).TotalHours < float.Parse(AppController.Instance.TAGsManager.getTAGsValue(TAGsManager.promo_timeBetweenPromo))
				   && AppController.Instance.SessionCount > int.Parse(AppController.Instance.TAGsManager.getTAGsValue(TAGsManager.promo_startPromoSessionCount))
				   && !isMainMenu)
				{
					PlayerPrefs.SetInt("SessionsFromLastPromo", PlayerPrefs.GetInt("SessionsFromLastPromo") + 1);
					
					return false;
				}
			}
			
			
			
			
			// IDs are split on commas or semicolons, with empty entries dropped, and then
			// reordered so that already-opened IDs move to the back.
			string[] packageIDs = ArrangeIDs(AppController.Instance.TAGsManager.getTAGsValue(TAGsManager.promo_applicationIDForPromo).Split(new string[]{",", ";"}, StringSplitOptions.RemoveEmptyEntries));
			if(packageIDs.Length > 0)
			{
				Debug.Log ("packageID.Length = "+packageIDs.Length+"; packageID : "+packageIDs);
				string delayedID = string.Empty;
				for(int i =0; i < packageIDs.Length; i++)
				{
					// An ID with an existing PlayerPrefs key of the same name counts as shown
					// before. The first such ID that is not installed is kept as a fallback, while
					// an unshown, uninstalled ID wins at once.
					if(PlayerPrefs.HasKey(packageIDs[i]) && !IsAppInstalled(packageIDs[i]))
					{
						Debug.Log("packageID["+i+"] = "+packageIDs[i]+" has been shown before");
						if(delayedID == string.Empty)
						{
							delayedID = packageIDs[i];
						}
					}
					else if(!PlayerPrefs.HasKey(packageIDs[i]) && !IsAppInstalled(packageIDs[i]))
					{
						Debug.Log("packageID["+i+"] = "+packageIDs[i]+" hasn't been shown before\n"
						          +"show promo for "+packageIDs[i]);
						currentPromoID = packageIDs[i];
						// Choosing any promo resets both the time and the session counters, so the
						// throttling in the block above starts again from this moment.
						ResetPromoTimer();
						return true;
					}
					else
					{
						if(IsAppInstalled(packageIDs[i]))
						{
							Debug.Log("packageID["+i+"] = "+packageIDs[i]+" has been already installed");
						}
					}
				}
				if(delayedID != string.Empty)
				{
					Debug.Log("show promo for delayedID = "+delayedID);
					currentPromoID = delayedID;
					ResetPromoTimer();
					return true;
				}
				else
				{
					return false;
				}
			}
			else
			{
				return false;
			}
		}
		else
		{
			return false;
		}
	}
	
	/// <summary>
	/// Sorts the array in place. For each opened ID in stored order, it shifts the later entries
	/// left and puts that ID last. Example: list [A,B,C] with opened "B,A," gives [A,C,B] and then
	/// [C,B,A].
	/// </summary>
	string[] ArrangeIDs(string[] listOfIDs)
	{
		//arrange list of ids from listOfIds to put front that ids which hadn't been shown
		string[] hadBeenShown = PlayerPrefs.GetString("OpenedPromoIDs").Split(new string[]{","}, StringSplitOptions.RemoveEmptyEntries);
		if(hadBeenShown.Length > 0)
		{
			for(int i = 0; i < hadBeenShown.Length; i++)
			{
				for(int j = 0; j < listOfIDs.Length; j++)
				{
					if(hadBeenShown[i] == listOfIDs[j])
					{
						for(int k = j; k < listOfIDs.Length; k++)
						{
							if(k+1 < listOfIDs.Length)
							{
								listOfIDs[k] = listOfIDs[k+1];
							}
						}
						listOfIDs[listOfIDs.Length-1] = hadBeenShown[i];
						break;
					}
				}
			}
		}
		return listOfIDs;
	}
	void ResetPromoTimer()
	{
		PlayerPrefs.SetString("TimeFromLastPromo", DateTime.Now.ToString());
		PlayerPrefs.SetInt("SessionsFromLastPromo", 0);
	}
	
	/// <summary>
	/// Treats a package as installed when the Android package manager returns a launch intent for
	/// it. An exception is logged and counts as not installed.
	/// </summary>
	public bool IsAppInstalled(string bundleID) {        
		AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
		AndroidJavaObject launchIntent = null;
		try
		{
			launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage",bundleID);
		}
		catch (Exception ex) {
			Debug.Log("exception"+ex.Message);
		}	
		if(launchIntent == null)
			return false;
		else
			return true;        
	}
	
	
	/// <summary>
	/// Maps each known package ID to a fixed index in promoGraphics. For an unknown ID, the image
	/// keeps its current sprite.
	/// </summary>
	void SetupPromoGraphics()
	{
		switch(currentPromoID)
		{
		case "com.zenvozo.timetrap":
			promoImage.GetComponent<Image>().sprite = promoGraphics[0];
			break;
		case "com.zenvozo.holmes":
			promoImage.GetComponent<Image>().sprite = promoGraphics[1];
			break;
		case "com.zenvozo.zombies":
			promoImage.GetComponent<Image>().sprite = promoGraphics[2];
			break;
		case "com.zenvozo.hiddenobjectgames.loveromance":
			promoImage.GetComponent<Image>().sprite = promoGraphics[3];
			break;
		case "com.zenvozo.hiddenobjectadventure.aroundtheworld":
			promoImage.GetComponent<Image>().sprite = promoGraphics[4];
			break;
		}
	}
	/// <summary>
	/// Gives the Windows Store product link for the current ID, or an empty string for an unknown
	/// ID.
	/// </summary>
	string GetPromoUrl()
	{
		string url = string.Empty;
		switch(currentPromoID)
		{
		case "com.zenvozo.timetrap":
			url = "ms-windows-store://pdp/?productid=PRODUCT_ID_1";
			break;
		case "com.zenvozo.holmes":
			url = "ms-windows-store://pdp/?productid=PRODUCT_ID_2";
			break;
		case "com.zenvozo.zombies":
			url = "ms-windows-store://pdp/?productid=PRODUCT_ID_3";
			break;
		case "com.zenvozo.hiddenobjectgames.loveromance":
			url = "ms-windows-store://pdp/?productid=PRODUCT_ID_4";
			break;
		case "com.zenvozo.hiddenobjectadventure.aroundtheworld":
			url = "ms-windows-store://pdp/?productid=PRODUCT_ID_5";
			break;
		}
		return url;
	}
	
	/// <summary>
	/// The 0.5 s wait gives the fade animation time to run before the object is deactivated.
	/// </summary>
	IEnumerator CloseDialog() {
		yield return new WaitForSeconds(0.5f);
		gameObject.SetActive(false);
		yield return null;
	}
}
