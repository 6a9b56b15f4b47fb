/*
 * Player settings and purchased features, stored in PlayerPrefs under fixed keys. Most values are
 * read back from PlayerPrefs on each access; only the two volumes are cached after the first read.
 * Purchases start in EnableFeaturesForIapItem, which gets a comma-separated tag list from the
 * TAGsManager or, when that is empty, from a built-in product table. It then hands each "Id:Value"
 * entry to EnableFeature, which sets the matching feature property. Boolean feature setters write
 * and save only when the stored value changes. NortevikProduct is a serializable record that can
 * be filled from JSON.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using timetrap.domain;
using UnityEngine.SceneManagement;


public class NortevikPlayer 
{

	/// <summary>
	/// Guards the one-time grant of the starting three preview hints within this instance's
	/// lifetime.
	/// </summary>
	bool initialPreviewHintsGranted = false;

	public int NubScenesBetweenADs = 3;
	private string _playerName;
	private bool _firstLaunch = false;
	public static string FeatureId_NoAds = "NoAds";
	public static string FeatureId_OpenAll = "OpenAll";	
	public static string FeatureId_FastHint = "FastHint";	
	public static string FeatureId_Skip = "Skip";	
	public static string FeatureId_PreviewHint = "PreviewHint";	

	public static string FeatureId_UnlockNoAds = "UnlockNoAds";	

	private int _scenesPlayedFromLastAD;
	private string _whiteBox;

	private float _menuScrollBar = 0;
    
	/// <summary>
	/// -1 marks the volume as not yet loaded; any negative value makes the getter reload from
	/// PlayerPrefs.
	/// </summary>
	private float _MusicVolume = -1;
    private float _SoundVolume = -1;

	//=======================================================================
    public string PlayerName    
    {
        get { return _playerName; }
    }

	public bool FirstLaunch {
		get
		{
			// True only while the FirstLaunch key is absent; the stored number itself is never
			// read.
			bool ret = !PlayerPrefs.HasKey("FirstLaunch");
			NortevikUtils.NortevikDebugOut("TIMETRAP Player : HasKey(\"FirstLaunch\") = " + ret);
			return (ret);
		}
		set
		{
			PlayerPrefs.SetInt("FirstLaunch", (int) Convert.ToUInt32(value));
		}
    }

	//=======================================================================
	//=======================================================================
	public bool FeatureNoAds {
		get
		{
			int ret = PlayerPrefs.GetInt(FeatureId_NoAds, 0);
			return (ret != 0);
		}
		set
		{

			// Comparing with the stored value first avoids writing and saving PlayerPrefs when
			// nothing changes; the other boolean features follow the same pattern.
			bool prev_value = FeatureNoAds;
			if (prev_value != value) {
				NortevikUtils.NortevikDebugOut("TIMETRAP : PlayerPrefs set NoAds to " + value);
				int value_int = value ? 1 : 0;
				PlayerPrefs.SetInt(FeatureId_NoAds, value_int);
				PlayerPrefs.Save();
			}
		}
	}

	public bool FeatureUnlockNoAds {
		get
		{
			int ret = PlayerPrefs.GetInt(FeatureId_UnlockNoAds, 0);
			return (ret != 0);
		}
		set
		{
			
			bool prev_value = FeatureUnlockNoAds;
			if (prev_value != value) {
				NortevikUtils.NortevikDebugOut("TIMETRAP : PlayerPrefs set UnlockNoAds to " + value);
				int value_int = value ? 1 : 0;
				PlayerPrefs.SetInt(FeatureId_UnlockNoAds, value_int);
				PlayerPrefs.Save();
			}
		}
	}
	//=======================================================================
	public bool FeatureFastHint {
		get
		{
			int ret = PlayerPrefs.GetInt(FeatureId_FastHint, 0);
			return (ret != 0);
		}
		set
		{
			
			bool prev_value = FeatureFastHint;
			if (prev_value != value) {
				NortevikUtils.NortevikDebugOut("TIMETRAP : PlayerPrefs set FastHint to " + value);
				int value_int = value ? 1 : 0;
				PlayerPrefs.SetInt(FeatureId_FastHint, value_int);
				PlayerPrefs.Save();
			}
		}
	}
	//=======================================================================

	public bool FeatureSkip {
		get
		{
			int ret = PlayerPrefs.GetInt(FeatureId_Skip, 0);
			return (ret != 0);
		}
		set
		{
			
			bool prev_value = FeatureSkip;
			if (prev_value != value) {
				NortevikUtils.NortevikDebugOut("TIMETRAP : PlayerPrefs set Skip to " + value);
				int value_int = value ? 1 : 0;
				PlayerPrefs.SetInt(FeatureId_Skip, value_int);
				PlayerPrefs.Save();
			}
		}
	}
	//=======================================================================
	public bool FeatureOpenAll {
		get
		{
			int ret = PlayerPrefs.GetInt(FeatureId_OpenAll, 0);
			return (ret != 0);
		}
		set
		{
			
			bool prev_value = FeatureOpenAll;
			if (prev_value != value) {
				NortevikUtils.NortevikDebugOut("NORTEVIK : PlayerPrefs set OpenAll to " + value);
				int value_int = value ? 1 : 0;
				PlayerPrefs.SetInt(FeatureId_OpenAll, value_int);
				PlayerPrefs.Save();
			}
		}
	}
	//=======================================================================

	public int FeaturePreviewHint {
		get
		{
			// When no count is stored yet, the player gets three hints: the first read persists 3
			// and later reads return the stored value.
			if (!PlayerPrefs.HasKey(FeatureId_PreviewHint)) {
				NortevikUtils.NortevikDebugOut("TIMETRAP : PlayerPrefs : PreviewHint set to initial value (3) ");
				if (!initialPreviewHintsGranted) {
					PlayerPrefs.SetInt(FeatureId_PreviewHint, 3);
					PlayerPrefs.Save();
					initialPreviewHintsGranted = true;
				}
				return 3;
			}
			int ret = PlayerPrefs.GetInt(FeatureId_PreviewHint, 0);
			return ret;
		}
		set
		{
			// Reading FeaturePreviewHint here may itself grant the initial three hints before the
			// new value is compared.
			int prev_value = Math.Max(FeaturePreviewHint, 0);
			// Clamps to 0..Int32.MaxValue/2 (1073741823), so taking more hints than owned leaves
			// zero.
			value = Math.Max(0, Math.Min(value, Int32.MaxValue/2));
			// Keeps an unlimited grant unlimited: with 1073741823 stored, taking one hint gives
			// 1073741822, still above MaxValue/4 (536870911), so the value snaps back to
			// 1073741823.
			if (prev_value > Int32.MaxValue/4 && value > Int32.MaxValue/4) {
				value = Int32.MaxValue/2;
			}
			if (prev_value != value) {
				NortevikUtils.NortevikDebugOut("TIMETRAP : PlayerPrefs set PreviewHint to " + value);
				PlayerPrefs.SetInt(FeatureId_PreviewHint, value);
				PlayerPrefs.Save();
			}
		}
	}
	public void TakePreviewHint(int count)
	{
		FeaturePreviewHint = FeaturePreviewHint - count;
	}
	public void AddPreviewHint(int count)
	{
		FeaturePreviewHint = FeaturePreviewHint + count;
	}
	//=======================================================================
	public void EnableFeature(string featureString)
	{
		// Expects exactly one colon, as in "PreviewHint:10"; surrounding spaces are trimmed, so
		// entries split from ", "-separated lists still match.
		string[] featureArray = featureString.Trim().Split(':');
		if (featureArray.Length == 2) {
			string featureId = featureArray[0].Trim();
			string featureValue = featureArray[1].Trim();
			NortevikUtils.NortevikDebugOut("NortevikFeatures : EnableFeature " + featureId + " with value " + featureValue);
			// Boolean features ignore the value part; "NoAds:Ever" and "NoAds:0" both switch the
			// feature on.
			if (featureId.Equals(FeatureId_NoAds)) {
				NortevikUtils.NortevikDebugOut("Set NoAds to true");
				this.FeatureNoAds = true;
			} else if (featureId.Equals(FeatureId_OpenAll)) {
				NortevikUtils.NortevikDebugOut("Set OpenAll to true");
				this.FeatureOpenAll = true;
				// Opening everything raises MaxPlayedLevel to the number of scenes in the build
				// settings.
				AppController.Instance.MaxPlayedLevel = SceneManager.sceneCountInBuildSettings;
			} else if (featureId.Equals(FeatureId_FastHint)) {
				NortevikUtils.NortevikDebugOut("Set FastHint to true");
				this.FeatureFastHint = true;
			} else if (featureId.Equals(FeatureId_Skip)) {
				NortevikUtils.NortevikDebugOut("Set Skip to true");
				this.FeatureSkip = true;
			} else if (featureId.Equals(FeatureId_PreviewHint)) {
				// "Ever" sets the unlimited count; any other value must parse as an integer and is
				// added to the current count, so "PreviewHint:50" adds 50 and a negative number
				// subtracts.
				if (featureValue.Equals("Ever")) {
					this.FeaturePreviewHint = Int32.MaxValue/2;
				} else {
					int hintAdd = 10;
					if (int.TryParse(featureValue, out hintAdd)) {
						this.AddPreviewHint(hintAdd);
					} else {
						NortevikUtils.NortevikDebugError("ERROR : NortevikFeatures :  unable to parce value \"" + featureValue + "\"");
					}
				}
			} else if (featureId.Equals(FeatureId_UnlockNoAds)) {
				NortevikUtils.NortevikDebugOut("Set UnlockNoAds to true");
				this.FeatureUnlockNoAds = true;
				// Unlocking also turns NoAds on and opens all levels, like OpenAll but without
				// setting the OpenAll flag.
				this.FeatureNoAds = true;

				AppController.Instance.MaxPlayedLevel = SceneManager.sceneCountInBuildSettings;

			} else {
				NortevikUtils.NortevikDebugError("Unknown feature id:" + featureId);
			}
		} else {
			NortevikUtils.NortevikDebugError("\"ERROR : NortevikFeatures :  featureArray.Length != 2 : " + featureString);
		}
	}
	/// <summary>
	/// Fallback mapping from store product ids to feature tag lists, used when the TAGsManager
	/// returns nothing; unknown ids log an error and yield an empty string.
	/// </summary>
	private string defaultTagsForProductId(string productId)
	{
		if (productId.Equals("IAP_NoAds")) {
			return "NoAds:Ever";
		}
		if (productId.Equals("IAP_FastHint")) {
			return "FastHint:Ever";
		}
		if (productId.Equals("IAP_Skip")) {
			return "Skip:Ever";
		}
		if (productId.Equals("IAP_PreviewHint")) {
			return "PreviewHint:Ever";
		}
		if (productId.Equals("IAP_PreviewHintPack")) {
			return "PreviewHint:10";
		}
		if (productId.Equals("IAP_GoldMaster")) {
			// Bundles list several comma-separated tags; each is enabled separately by
			// EnableFeaturesForIapItem.
			return "FastHint:Ever, OpenAll:Ever, Skip:Ever, UnlockNoAds:Ever, PreviewHint:Ever";
		}
		if (productId.Equals("IAP_OpenAll")) {
			return "OpenAll:Ever";
		}

		if (productId.Equals("IAP_LikeABoss")) {
			return "FastHint:Ever, Skip:Ever, NoAds:Ever, PreviewHint:50";
		}
		if (productId.Equals("IAP_UnlockNoAds")) {
			return "UnlockNoAds:Ever";
		}
		NortevikUtils.NortevikDebugError("ERROR: unknown productId: " + productId);
		return string.Empty;
	}
	//=======================================================================
	public void EnableFeaturesForIapItem(string productId)
	{
		string tagsValue = AppController.Instance.TAGsManager.getTAGsValue(productId);
		// Null or empty tag text falls back to the built-in table.
		if ((tagsValue == null) || (tagsValue.Length == 0)) {
			NortevikUtils.NortevikDebugWarning("TIMETRAP : NortevikPlayer : no tags for the itemId " + productId);
			tagsValue = defaultTagsForProductId(productId);
		}
		NortevikUtils.NortevikDebugWarning("TIMETRAP : NortevikPlayer : EnableFeatures : itemId=" + productId + " tags=" + tagsValue);
		// An empty tag string splits into one empty entry, which EnableFeature rejects in its
		// wrong-length branch.
		List<string> featuresArray = new List<string>(tagsValue.Trim().Split(','));
		foreach (string features in featuresArray) {
			this.EnableFeature(features);
		}
		return;
	}
	//=======================================================================
	public int ScenesPlayedFromLastAD 
	{
		get
		{
			// Always re-reads PlayerPrefs; the field just mirrors the last value read.
			_scenesPlayedFromLastAD = PlayerPrefs.GetInt ("ScenesPlayedFromLastAD", 0);
			return (_scenesPlayedFromLastAD);
		}
		set
		{				
			PlayerPrefs.SetInt("ScenesPlayedFromLastAD", value);
			PlayerPrefs.Save();
		}
	}

	//=======================================================================
	public string WhiteBox 
	{
		get
		{
			// Seeds "lvl1" into PlayerPrefs on first read so later reads return the stored value.
			if ( !PlayerPrefs.HasKey("WhiteBox") )
			{
				PlayerPrefs.SetString( "WhiteBox" , "lvl1" );
			}
			return(PlayerPrefs.GetString("WhiteBox"));
		}
		set
		{
			_whiteBox = value;
			PlayerPrefs.SetString("WhiteBox", _whiteBox);
		}
	}  

	//=======================================================================
	public float MenuScrollBar
	{
		get
		{
			// Seeds 0 on first read, like WhiteBox.
			if ( !PlayerPrefs.HasKey("MenuScrollBar") )
			{
				PlayerPrefs.SetFloat( "MenuScrollBar" , 0.0f );
			}
			return(PlayerPrefs.GetFloat("MenuScrollBar"));
		}
		set
		{
			_menuScrollBar = value;
			PlayerPrefs.SetFloat("MenuScrollBar", _menuScrollBar);
		}
	}  
	
	//=======================================================================
	public float MusicVolume 
	{
		get
		{
			// Loads once with a default of 0.5; later reads come from the field until a negative
			// value is assigned.
			if ( _MusicVolume < 0 )
			{
				_MusicVolume = PlayerPrefs.GetFloat("MusicVolume", 0.5f);
			}
			return(_MusicVolume);
		}
		set
		{
            _MusicVolume = value;
			PlayerPrefs.SetFloat("MusicVolume", value);
		}
	}
	//=======================================================================
	public float SoundVolume 
	{
		get
		{
			if ( _SoundVolume < 0 )
			{
				_SoundVolume = PlayerPrefs.GetFloat("SoundVolume", 0.5f);
			}
			return(_SoundVolume);
		}
		set
		{
            _SoundVolume = value;
			PlayerPrefs.SetFloat("SoundVolume", value);
		}
	}
	//=======================================================================
}



/// <summary>
/// Serializable so JsonUtility can fill its public fields by name from JSON.
/// </summary>
[Serializable]
public class NortevikProduct
{
	public string ProductId;
	public string Title;
	public string Description;
	public string Price;
	public bool Owned;
	public bool Avaliable;

    public NortevikProduct(string ProductId, string Title, string Description, string Price, bool Owned, bool Avaliable)
    {
        this.ProductId = ProductId;
        this.Title = Title;
        this.Description = Description;
        this.Price = Price;
        this.Owned = Owned;
        this.Avaliable = Avaliable;
    }

    /// <summary>
    /// Field names in the JSON must match ProductId, Title, Description, Price, Owned and Avaliable
    /// exactly.
    /// </summary>
    public static NortevikProduct NortevikProductFromJSON(string jsonString)
    {
        return JsonUtility.FromJson<NortevikProduct>(jsonString);
    }
}
