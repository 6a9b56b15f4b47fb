/*
 * Acts as the game's persistent hub: a single component, kept alive across scene loads, that owns
 * the app model, caches its sibling managers and keeps progress counters and flags in PlayerPrefs
 * through properties that read or write the store on access. Each scene load runs
 * OnSceneWasLoaded, which logs a Firebase level-start event, records the level reached, preloads
 * ads and adjusts the new scene's UI. Level changes go through MoveToLevel, which may refuse on a
 * star gate, crossfade music, or show a one-time dialog or interstitial instead of loading;
 * otherwise it hands off to the SafeApplicationLoadLevel coroutine. Static helpers map scene
 * indices to level names, store stars and found items per level, and derive star thresholds from
 * remote tag values.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Text;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using DG.Tweening;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;
using Firebase.Analytics;

namespace timetrap.domain
{
/// <summary>
/// Most of the game reaches this component through the static Instance. Several statics below
/// (SetStarsForLevel, GetLocationPoints, the LevelsData lookups used by MoveToLevel) go through
/// Instance or its cached managers, so they need Awake to have run first.
/// </summary>
public class AppController : MonoBehaviour
{
	#region Public members
	
	/// <summary>
	/// Assigned in Awake and never cleared. Static helpers that dereference it fail if they run
	/// before any AppController has woken.
	/// </summary>
	public static AppController Instance = null;
	
	[HideInInspector]
	public float summaryTouchMoving = 0;
	
	/// <summary>
	/// Selects store-specific behaviour. Play Games sign-in and the test-ID check in
	/// ShouldOpenAllLevels run only for GooglePlay. The one-time bonus dialogs in MoveToLevel
	/// appear only on GooglePlay, Amazon or SamsungGalaxyApps.
	/// </summary>
	public AndroidSubPlatform subPlatform;
	
	[HideInInspector]
	public Vector3 mouseDownPosition = Vector3.zero;
	
	/// <summary>
	/// When set, Awake deletes every PlayerPrefs key before anything reads them. The run then
	/// behaves like a fresh install: SessionCount restarts at 1 and the FirstLaunch key is gone for
	/// the install-tracking loop in Start.
	/// </summary>
	public bool ForceFirstLaunch = false;
	
	/// <summary>
	/// Awake clears this whenever the player is not a development build. While it is false, Awake
	/// disables the TestGUIResize component.
	/// </summary>
	public static bool isDebugBuild = false;
	
	[HideInInspector]
	public bool OpenAllLevels = false;
	
	/// <summary>
	/// Reset to 0 on every scene load.
	/// </summary>
	public int trickCounter = 0;
	
	/// <summary>
	/// Countdown of qualifying forward moves to let through before the open-all dialog shows again;
	/// 0 means show it on the next qualifying move. It lives only in memory, so every launch starts
	/// at 0.
	/// </summary>
	private int showOpenAllDialog = 0;

	[HideInInspector]
	public bool ShouldShowShopOnLoad;

    #endregion	// Public members

	
	
	#region Used prefabs
	
	public UnityEngine.Object RateDialogPrefab;
	public UnityEngine.Object DialogPrefab;
	public UnityEngine.Object UnlockFullStoryPrefab;
	public UnityEngine.Object openAllDialogPrefab;
	public UnityEngine.Object hintBonusPanelPrefab;
	public UnityEngine.Object instantHintBonusPanelPrefab;
	public UnityEngine.Object photoHintBonusPanelPrefab;
	public UnityEngine.Object popUpScorePrefab;
	
	#endregion	// Used prefabs

	#region Private members

	// ScoreValue Around whole game
	private int _ScoreValue = 0;

	/// <summary>
	/// Assignments below zero are clamped, e.g. setting -5 stores 0. cleanUps resets the score to 0
	/// on every scene load, so it only spans one scene.
	/// </summary>
	public int ScoreValue
	{
	   get
	   {
		  return _ScoreValue;
	   }
	   set
	   {
		  if (value < 0)
			 _ScoreValue = 0;
		  else
			 _ScoreValue = value;
	   }
	}

    // ScoreMultiplierValue Around whole game
    private int _ScoreMultiplierValue = 1;

    /// <summary>
    /// Not clamped, unlike ScoreValue. cleanUps restores it to 1 on every scene load.
    /// </summary>
    public int ScoreMultiplierValue
    {
        get
        {
            return _ScoreMultiplierValue;
        }
        set
        {
            _ScoreMultiplierValue = value;
        }
    }

    // SessionsCount Event Analytics Param
    public int SessionCount
    {
        // Reads and writes go straight to PlayerPrefs. The SessionCount++ in Awake is therefore a
        // read, an increment and a saved write.
        get { return PlayerPrefs.GetInt("SessionsCount", 0); }
        set { PlayerPrefs.SetInt("SessionsCount", value); PlayerPrefs.Save(); }
    }

    // ShowLeaderboard Event Analytics Param
    public bool shallShowLeaderboard
    {
        // Stored as an int: 0 reads as false, any other value as true.
        get { int showLeaderboard = PlayerPrefs.GetInt("ShowLeaderboard", 0); return showLeaderboard == 0 ? false : true; }
        set
        {
            // Compares with the stored flag first, so PlayerPrefs is written and saved only when
            // the value actually changes.
            bool cur = shallShowLeaderboard;
            if (cur != value)
            {
                int val = (value == true) ? 1 : 0;
                PlayerPrefs.SetInt("ShowLeaderboard", val);
                PlayerPrefs.Save();
            }
        }
    }

    // PlayedLevelsRateCount Event
    private int _PlayedLevelsRateCount = 0;

    /// <summary>
    /// The backing field is overwritten from PlayerPrefs on every read, so PlayerPrefs is the only
    /// real source of the value. PlayerRatedGame and the Achiv counters below follow the same
    /// pattern, with saved writes.
    /// </summary>
    public int PlayedLevelsRateCount
    {
        get { _PlayedLevelsRateCount = PlayerPrefs.GetInt("PlayedLevelsRateCount", 0); return _PlayedLevelsRateCount; }
        set { PlayerPrefs.SetInt("PlayedLevelsRateCount", value); PlayerPrefs.Save(); }
    }

    // PlayerRatedGame Event
    private int _PlayerRatedGame = 0;

    public int PlayerRatedGame
    {
        get { _PlayerRatedGame = PlayerPrefs.GetInt("PlayerRatedGame", 0); return _PlayerRatedGame; }
        set { PlayerPrefs.SetInt("PlayerRatedGame", value); PlayerPrefs.Save(); }
    }

    // LastPlayedLevel Event Analytics Param
    private int _LastPlayedLevel = 1;
	
    /// <summary>
    /// Values below 2 count as unset. While the cache is below 2 the getter reloads from
    /// PlayerPrefs, defaulting to 2. The setter drops anything under 2, so assigning 1 keeps the
    /// last game scene recorded.
    /// </summary>
    public int LastPlayedLevel
    {
        get
        {
            if (_LastPlayedLevel < 2)
                _LastPlayedLevel = PlayerPrefs.GetInt("LastPlayedLevel", 2);
            return _LastPlayedLevel;
        }
        set
        {
            if (value >= 2)
            {
                _LastPlayedLevel = value;
                PlayerPrefs.SetInt("LastPlayedLevel", value);
                PlayerPrefs.Save();
            }
        }
    }
	
    // LastPlayedGameLevel Event Analytics Param
    private int _LastPlayedGameLevel = 0;
	
	/// <summary>
	/// A cache below 1 triggers a reload from PlayerPrefs with default 1. Unlike LastPlayedLevel,
	/// the setter accepts any value and saves it.
	/// </summary>
	public int LastPlayedGameLevel
    {
        get
        {
            if (_LastPlayedGameLevel < 1)
                _LastPlayedGameLevel = PlayerPrefs.GetInt("LastPlayedGameLevel", 1);
            return _LastPlayedGameLevel;
        }
        set
        {
            _LastPlayedGameLevel = value;
            PlayerPrefs.SetInt("LastPlayedGameLevel", value);
            PlayerPrefs.Save();
        }
    }
	
    // MaxPlayedLevel Event Analytics Param
    private int _MaxPlayedLevel = 0;

    /// <summary>
    /// Only ever grows. The setter compares against the cached field and stores only larger values:
    /// with 10 cached, assigning 7 changes nothing and assigning 12 stores and saves 12. The getter
    /// loads from PlayerPrefs (default 1) while the cache is below 1.
    /// </summary>
    public int MaxPlayedLevel
    {
        get
        {
            if (_MaxPlayedLevel < 1)
                _MaxPlayedLevel = PlayerPrefs.GetInt("MaxPlayedLevel", 1);
            return _MaxPlayedLevel;
        }
        set
        {
            if (_MaxPlayedLevel < value)
            {
                _MaxPlayedLevel = value;
                PlayerPrefs.SetInt("MaxPlayedLevel", value);
                PlayerPrefs.Save();
            }
        }
    }
	
    // HintBonus Event Analytics Param
    public bool IsDayEndedForHintBonus
    {
        // True when no start time is stored or at least 24 hours have passed since it; e.g. a
        // stamp 10 hours old gives 10 < 24, so false. The stamp is written with
        // DateTime.Now.ToString() and read back with DateTime.Parse, both in the current culture's
        // format.
        get
        {
            bool result = true;
            if (PlayerPrefs.HasKey("HintBonusStartTime"))
            {
                if (DateTime.Now.Subtract(DateTime.Parse(PlayerPrefs.GetString("HintBonusStartTime"))).TotalHours < 24)
                    result = false;
            }
            return result;
        }
        set
        {
            // Whatever value is assigned is ignored: any assignment stamps the current local time
            // and restarts the 24-hour window. No Save is called here.
            PlayerPrefs.SetString("HintBonusStartTime", DateTime.Now.ToString());
        }
    }
	
    // Application Version Event Analytics Param
    public string ApplicationVersion
    {
        get { return PlayerPrefs.GetString("ApplicationVersion"); }
        // Written without calling PlayerPrefs.Save, so it persists whenever PlayerPrefs is next
        // flushed.
        set { PlayerPrefs.SetString("ApplicationVersion", value); }
    }

    // GPGS Event Analytics Param
    // AchivMaxStarsLevels Event_Analytics Param: Get or Set level with max stars
    private int _AchivMaxStarsLevels = 0;

    public int AchivMaxStarsLevels
    {
        get { _AchivMaxStarsLevels = PlayerPrefs.GetInt("AchivMaxStarsLevels", 0); return _AchivMaxStarsLevels; }
        set { PlayerPrefs.SetInt("AchivMaxStarsLevels", value); PlayerPrefs.Save(); }
    }

    // GPGS Event Analytics Param
    // AchivLevelsWithoutHint Event_Analytics Param: Get or Set level without hint
    private int _AchivLevelsWithoutHint = 0;
	
	// AchivLevelsWithoutBlackScreen Event_Analytics Param: Get or Set level without black screen
	private int _AchivLevelsWithoutBlackScreen = 0;
	

		
	public int AchivLevelsWithoutHint
	{
		get { _AchivLevelsWithoutHint = PlayerPrefs.GetInt("AchivLevelsWithoutHint", 0); return _AchivLevelsWithoutHint; }
		set { PlayerPrefs.SetInt("AchivLevelsWithoutHint", value); PlayerPrefs.Save(); }
	}
	public int AchivLevelsWithoutBlackScreen
	{
		get { _AchivLevelsWithoutBlackScreen = PlayerPrefs.GetInt("AchivLevelsWithoutBlackScreen", 0); return _AchivLevelsWithoutBlackScreen; }
		set { PlayerPrefs.SetInt("AchivLevelsWithoutBlackScreen", value); PlayerPrefs.Save(); }
	}

	/// <summary>
	/// Re-entry guard for MoveToLevel. It is cleared when the star gate refuses, when a dialog
	/// replaces the load, and at the end of SafeApplicationLoadLevel once the new scene has
	/// finished loading. The interstitial path leaves it set.
	/// </summary>
	private bool loadSceneInProgress;
	private int savedTragetFrameRate = -1;
	private float savedFixedDeltaTime = 0.05f;
    #endregion	// Private members
	

	#region  Controllers configuration

	private GUIParameters _GUIParams;
	private ADsManager _ADsManager;
	/// <summary>
	/// Resolved lazily from the same GameObject. Awake already fills the cache, so the lookup here
	/// only runs again if Awake found no component. The other manager properties below follow the
	/// same pattern.
	/// </summary>
	public ADsManager ADsManager
	{
		get
		{
			if (_ADsManager == null)
			{
				_ADsManager = gameObject.GetComponent<ADsManager>();
			}
			return _ADsManager;
		}
	}
    private NortevikPurchasing _nortevikPurchasing;
    public NortevikPurchasing nortevikPurchasing
    {
        get
        {
			if (_nortevikPurchasing == null)
			{
				_nortevikPurchasing = gameObject.GetComponent<NortevikPurchasing>();
			}
			return _nortevikPurchasing;
        }
    }
	
	private TAGsManager _TAGsManager;
    public TAGsManager TAGsManager
    {
        get
        {
			if (_TAGsManager == null)
			{
				_TAGsManager = gameObject.GetComponent<TAGsManager>();
			}
			return _TAGsManager;
        }
    }
	
	private AudioManager _AudioManager;
    public AudioManager AudioManager
    {
        get
        {
			if (_AudioManager == null)
			{
				_AudioManager = gameObject.GetComponent<AudioManager>();
			}
			return _AudioManager;
        }
    }
	
	private AppModel _model = null;
	
	private int _levelToLoad;
	/// <summary>
	/// The target recorded by MoveToLevel before any dialog or ad is shown. helperCallbackLoadLevel
	/// reads it later to finish the move, and the open-all dialog condition compares it with the
	/// current scene.
	/// </summary>
	public int LevelToLoad
	{
		get
		{
			return _levelToLoad;
		}
	}
	
	/// <summary>
	/// Forwards to the AppModel created in Awake, as does Level, so both need Awake to have run.
	/// </summary>
	public NortevikPlayer nortevikPlayer
	{
		get
		{
		return _model.CurrentPlayer;
		}
	}
	
	public Level Level
	{
		get
		{
		return _model.CurrentLevel;
		}
	}
	
	/// <summary>
	/// Calls Recheck on every access, not just the first, so each read refreshes the parameters
	/// before returning them.
	/// </summary>
	public GUIParameters GUIParams
	{
		get
		{
			if (_GUIParams == null)
                _GUIParams = gameObject.GetComponent<GUIParameters>();
			_GUIParams.Recheck();
			return _GUIParams;
		}
	}
	#endregion	// Controllers configuration


	#region Unity callbacks

	/// <summary>
	/// Order matters here. Prefs are wiped before SessionCount is incremented, so a forced first
	/// launch counts as session 1. Instance, the model and the component caches are set before
	/// subscribing to sceneLoaded, because the handler uses all of them.
	/// </summary>
	private void Awake()
	{
		NortevikUtils.NortevikDebugOut("TIMETRAP AppController : Awake");
		if (!Debug.isDebugBuild)
			isDebugBuild = false;

		if (ForceFirstLaunch)
		{
			NortevikUtils.NortevikDebugOut("TIMETRAP AppController : ForceFirstLaunch - userPrefs DeleteAll");
			PlayerPrefs.DeleteAll();
			PlayerPrefs.Save();
		}

		Instance = this;
		_model = new AppModel();
		_GUIParams = gameObject.GetComponent<GUIParameters>();
		_TAGsManager = gameObject.GetComponent<TAGsManager>();
		_nortevikPurchasing = gameObject.GetComponent<NortevikPurchasing>();
		_AudioManager = gameObject.GetComponent<AudioManager>();
		_ADsManager = gameObject.GetComponent<ADsManager>();

		// TestGUIResize stays enabled only while isDebugBuild is true.
		if (!isDebugBuild)
			gameObject.GetComponent<TestGUIResize>().enabled = false;

		SessionCount++;
		ShouldShowShopOnLoad = false;
		// The handler runs on each later SceneManager load for the lifetime of this object.
		SceneManager.sceneLoaded += OnSceneWasLoaded;
		NortevikUtils.NortevikDebugOut("TIMETRAP AppController : Awake end");
	}

	private void Start()
	{
		NortevikUtils.NortevikDebugOut("TIMETRAP AppController : Start");
		// Keeps this object, and with it every manager component cached above, alive through every
		// scene load.
		DontDestroyOnLoad(gameObject);
		Application.targetFrameRate = 60;

		NortevikUtils.NortevikDebugOut("NORTEVIK Fabric Initialize on start");
		Fabric.Runtime.Fabric.Initialize();

		// Package names checked for installation on this device. Each one found is reported to
		// Firebase Analytics at most once per install through the loop below.
		List<string> ownGames = new List<string>()
		{
			"com.zenvozo.timetrap",
			"com.zenvozo.holmes",
			"com.zenvozo.zombies",
			"com.zenvozo.hiddenobjectgames.loveromance",
			"com.zenvozo.hiddenobjectadventure.aroundtheworld",
			"com.zenvozo.hiddenitems.alicethroughthelookingglass",
			"com.zenvozo.findthehiddenobjects.captainnemo",
			"com.zenvozo.seekandfind.aliceinwonderland",
			"com.zenvozo.sherlockholmes.trapforhunter",
			"com.zenvozo.find.objects.photohunt"
		};
		// Before the FirstLaunch key exists (first run, or after a prefs wipe), every installed
		// package is logged and recorded as PreInstalled. On later runs a package is logged as
		// NewInstalled only if neither list holds it yet. Both lists are ';'-joined strings
		// matched by substring, e.g. ";a;b".
		foreach (string gameID in ownGames)
		{
			if (!IsAppInstalled(gameID))
				continue;

			if (!PlayerPrefs.HasKey("FirstLaunch"))
			{
				Debug.Log("PreInstalled game " + gameID);
				FirebaseAnalytics.LogEvent("PreInstalled", "GameID", gameID);
				PlayerPrefs.SetString("PreInstalled", PlayerPrefs.GetString("PreInstalled") + ";" + gameID);
			}
			else if (!PlayerPrefs.GetString("PreInstalled").Contains(gameID) && !PlayerPrefs.GetString("NewInstalled").Contains(gameID))
			{
				Debug.Log("NewInstalled game " + gameID);
				FirebaseAnalytics.LogEvent("NewInstalled", "GameID", gameID);
				PlayerPrefs.SetString("NewInstalled", PlayerPrefs.GetString("NewInstalled") + ";" + gameID);
			}
		}
		// Set only after the loop, so the first run's checks all see the key as missing. It is not
		// saved explicitly here.
		PlayerPrefs.SetString("FirstLaunch", "true");

		// Only the scene at build index 0 has the "Next" label that gets the localized tap prompt.
		if (SceneManager.GetActiveScene().buildIndex == 0)
		{
			GameObject nextLabel = GameObject.Find("Next");
			if (nextLabel != null)
				nextLabel.GetComponent<Text>().text = LanguageController.Instance.GetString("Tap to continue");
		}

		// Starts OneSignal push handling. Notifications arriving while the app is in focus are
		// shown as system notifications. The opened-notification handler below does nothing.
		OneSignal.StartInit("YOUR_ONESIGNAL_APP_ID", null).HandleNotificationOpened(HandleNotificationOpened).EndInit();
		OneSignal.inFocusDisplayType = OneSignal.OSInFocusDisplayOption.Notification;

		// Play Games is activated and sign-in attempted only on the GooglePlay sub-platform. The
		// result is reported through onProcessAuthentication.
		if (subPlatform == AndroidSubPlatform.GooglePlay)
		{
			NortevikUtils.NortevikDebugOut("TIMETRAP : GPGS : authentication attempt");
			PlayGamesPlatform.Activate();
			Social.localUser.Authenticate(onProcessAuthentication);
		}
	}

	private static void HandleNotificationOpened(OSNotificationOpenedResult result)
	{
	}

	private void onProcessAuthentication(bool success)
	{
		NortevikUtils.NortevikDebugOut("TIMETRAP : GPGS : onProcessAuthentication | success = " + success);
		// Logs the sign-in outcome as the string "true" or "false" under the Activated parameter.
		FirebaseAnalytics.LogEvent("PlayGamesService", "Activated", success ? "true" : "false");
	}

	private void Update()
	{
		// Escape is polled every frame because Unity reports the Android back button as
		// KeyCode.Escape.
		checkAndroidButtonsPress();
	}

	private void OnSceneWasLoaded(Scene scene, LoadSceneMode mode)
	{
		// Uses the active scene's build index rather than the scene argument. PassCount comes from
		// the key "FindGame" plus that index, e.g. "FindGame5", and reads 0 when absent.
		int sceneIndex = SceneManager.GetActiveScene().buildIndex;
		NortevikUtils.NortevikDebugOut("TIMETRAP AppController : OnLevelWasLoaded - " + sceneIndex);

		Parameter[] levelStartParams = new Parameter[]
		{
			new Parameter(FirebaseAnalytics.ParameterLevel, (long)sceneIndex),
			new Parameter("PassCount", (long)PlayerPrefs.GetInt("FindGame" + sceneIndex))
		};
		FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLevelStart, levelStartParams);

		GameObject eventSystemObject = GameObject.Find("EventSystem");
		if (eventSystemObject != null)
		{
			EventSystem eventSystem = eventSystemObject.GetComponent<EventSystem>();
			// A 20-pixel threshold keeps small finger movements on touch screens from starting a
			// drag, so they register as taps.
			if (eventSystem != null)
				eventSystem.pixelDragThreshold = 20;
		}

		trickCounter = 0;
		// Recomputed here so that a test ID or debug tag picked up since the last load takes
		// effect on this scene.
		OpenAllLevels = ShouldOpenAllLevels();
		NortevikUtils.NortevikDebugOut("TIMETRAP AppController : OnLevelWasLoaded | OpenAllLevels == " + OpenAllLevels.ToString());

		if (SceneManager.GetActiveScene().name.Equals("Menu"))
		{
			// Highlights the button of the last game scene, e.g. LastPlayedLevel 5 gives "lvl4".
			// WhiteBox is set only when that button exists in the menu.
			string lastLevelButtonName = "lvl" + (LastPlayedLevel - 1).ToString();
			if (GameObject.Find(lastLevelButtonName) != null)
				Instance.nortevikPlayer.WhiteBox = lastLevelButtonName;

			GameObject selectLevels = GameObject.Find("SelectLevels");
			if (selectLevels != null)
			{
				ScrollRect scroll = selectLevels.GetComponent<ScrollRect>();
				// Scrolls the level list toward the last game level. Example: LastPlayedGameLevel
				// 11 gives 10, so the value is 10/70 ≈ 0.14. LastPlayedGameLevel 21 gives 20/54 ≈
				// 0.37, and 60 gives 59/54, which is clamped to 1. Levels below 6 stay at the
				// start.
				int lastGameLevel = LastPlayedGameLevel - 1;
				if (lastGameLevel < 6)
					scroll.horizontalScrollbar.value = 0f;
				else if (lastGameLevel < 13)
					scroll.horizontalScrollbar.value = Mathf.Clamp(lastGameLevel / 70f, 0f, 1f);
				else
					scroll.horizontalScrollbar.value = Mathf.Clamp(lastGameLevel / 54f, 0f, 1f);
			}
		}
		else if (sceneIndex >= 2)
		{
			// Only game scenes (index 2 and up) reset bonusScore and record progress. Index 0 and
			// the menu leave the counters untouched.
			PlayerPrefs.SetInt("bonusScore", 0);
			LastPlayedLevel = sceneIndex;
			LastPlayedGameLevel = sceneIndex;
			if (sceneIndex > MaxPlayedLevel)
				MaxPlayedLevel = sceneIndex;
		}

		if (sceneIndex == 3)
		{
			// The zoom hint in scene 3 is shown once per install. On the first visit the panel
			// stays and click counting is suspended. On later visits the panel is found by name
			// and hidden, so it must be active in the scene when it loads.
			if (!PlayerPrefs.HasKey("ZoomInfoWasShown"))
			{
				if (GameLogicFind.Instance != null)
					GameLogicFind.Instance.ignoreClickCounting = true;
				PlayerPrefs.SetInt("ZoomInfoWasShown", 1);
			}
			else
			{
				GameObject.Find("ZoomInfoPanel").SetActive(false);
			}
		}

		// Ads are preloaded only for game scenes (index above 1), only when ADsManager exists, and
		// subject to the player's no-ads feature flags.
		if (sceneIndex > 1 && ADsManager != null && (!Instance.nortevikPlayer.FeatureNoAds || !Instance.nortevikPlayer.FeatureUnlockNoAds))
		{
			ADsManager.RequestInterstitialHighestAd();
			ADsManager.RequestRewardedVideo();
		}
		else
		{
			NortevikUtils.NortevikDebugOut("TIMETRAP AppController : no ADs need to load");
		}

		// UI adjustments run after progress is recorded. Re-zooming applies only on phones
		// (IsTablet false), and cleanUps resets the score and multiplier for the new scene.
		TryRecolorTextMessage();
		FixZooming();
		if (!Instance.GUIParams.IsTablet)
			TryToReZoom();
		cleanUps();
		DebugChecks();
	}

	private void OnApplicationPause(bool pauseStatus)
	{
		NortevikUtils.NortevikDebugOut("TIMETRAP AppController : OnApplicationPause = " + pauseStatus.ToString());
	}

	#endregion	// Unity callbacks


	#region Scene helpers

	/// <summary>
	/// Each missing step (FirstScreen, its Down child, a Text under it) ends the method quietly.
	/// The text then gets the default colour and best-fit sizing between 10 and 40, plus a
	/// half-transparent black outline offset by (1, -1).
	/// </summary>
	private void TryRecolorTextMessage()
	{
		GameObject firstScreen = GameObject.Find("FirstScreen");
		if (firstScreen == null)
			return;

		Transform down = firstScreen.transform.Find("Down");
		if (down == null)
			return;

		Text message = down.gameObject.GetComponentInChildren<Text>();
		if (message == null)
			return;

		message.color = Instance.GUIParams.TextParams.DefaultTextColor;
		message.resizeTextForBestFit = true;
		message.verticalOverflow = VerticalWrapMode.Truncate;
		message.resizeTextMinSize = 10;
		message.resizeTextMaxSize = 40;

		Outline outline = message.gameObject.AddComponent<Outline>();
		outline.effectColor = new Color(0f, 0f, 0f, 0.5f);
		outline.effectDistance = new Vector2(1f, -1f);
		outline.useGraphicAlpha = true;
	}

	/// <summary>
	/// Sets the level canvas to the phone start scale from GUIParams. It does nothing when the
	/// scene has no LevelCanvas or it lacks a ZoomCanvas.
	/// </summary>
	private void TryToReZoom()
	{
		GameObject levelCanvas = GameObject.Find("LevelCanvas");
		if (levelCanvas == null)
			return;

		ZoomCanvas zoom = levelCanvas.GetComponent<ZoomCanvas>();
		if (zoom != null)
			zoom.SetScaleFactor(GUIParams.PhoneLevelInitScale);
	}

	private void FixZooming()
	{
		GameObject levelCanvas = GameObject.Find("LevelCanvas");
		if (levelCanvas == null)
			return;

		ScrollRect scroll = levelCanvas.GetComponent<ScrollRect>();
		if (scroll != null)
		{
			scroll.movementType = ScrollRect.MovementType.Clamped;
			scroll.inertia = true;
			// Clamped movement stops panning at the content edges. With a deceleration rate of
			// 0.02, inertial velocity falls to 2% after one second, so a fling stops almost at
			// once.
			scroll.decelerationRate = 0.02f;
		}
	}

	private void cleanUps()
	{
		// Called on every scene load, so score and multiplier never carry over between scenes.
		ScoreValue = 0;
		ScoreMultiplierValue = 1;
	}

	private void DebugChecks()
	{
	}

	/// <summary>
	/// Handles the Android back press: shop dialogs are closed first, then GameButtonsPanel handles
	/// the press if the scene has one.
	/// </summary>
	private void checkAndroidButtonsPress()
	{
		if (!Input.GetKeyDown(KeyCode.Escape))
			return;

		NortevikUtils.NortevikDebugOut("TIMETRAP AppController : checkAndroidButtonsPress - Android \"Back\" button pressed");
		closeDialogsIfNeeded();
		if (GameButtonsPanel.Instance != null)
			GameButtonsPanel.Instance.HandleAndroidBackButtonPress();
	}

	#endregion	// Scene helpers


	#region Dialogs and level loading

	/// <summary>
	/// Needs a DialogCanvas in the scene. Zero offsets with unit scale make the dialog fill its
	/// parent, and DialogPanelManager receives the title and text unchanged.
	/// </summary>
	public void DisplayDialog(string title, string info)
	{
		GameObject dialog = Instantiate(DialogPrefab) as GameObject;
		dialog.name = "Dialog";
		dialog.transform.SetParent(GameObject.Find("DialogCanvas").transform);

		RectTransform rect = dialog.GetComponent<RectTransform>();
		rect.localPosition = Vector3.zero;
		rect.offsetMax = Vector2.zero;
		rect.offsetMin = Vector2.zero;
		rect.localScale = Vector3.one;

		dialog.GetComponent<DialogPanelManager>().SetDialog(title, info);
	}

	/// <summary>
	/// Closes the shop under DialogCanvas only while it is active. In the menu it also closes any
	/// object named ShopDialog.
	/// </summary>
	public void closeDialogsIfNeeded()
	{
		GameObject dialogCanvas = GameObject.Find("DialogCanvas");
		if (dialogCanvas != null)
		{
			Transform shop = dialogCanvas.transform.Find("Shop");
			if (shop != null && shop.gameObject.activeSelf)
				shop.gameObject.GetComponent<ShopResiser>().CloseDialog();
		}

		if (SceneManager.GetActiveScene().name.Equals("Menu"))
		{
			GameObject shopDialog = GameObject.Find("ShopDialog");
			if (shopDialog != null)
				shopDialog.GetComponent<ShopResiser>().CloseDialog();
		}
	}

	/// <summary>
	/// Entry point for every level change. Exactly one outcome follows: refusal, a one-time dialog,
	/// a direct load, or an interstitial when tryToShowAds is set. The guard stops a second call
	/// while one move is still pending.
	/// </summary>
	public void MoveToLevel(int levelNum, bool tryToShowAds = false)
	{
		if (loadSceneInProgress)
			return;
		loadSceneInProgress = true;

		if (levelNum > 1)
		{
			// The gate uses the scene before the target. For example, levelNum 24 looks up index
			// 23, "scenehiddenlight", whose threshold comes from position 0 of openLocationPoints.
			// If the stored starsCount is lower, an alert is shown and nothing loads. A threshold
			// of 0 never blocks.
			int minStars = GetMinStarsForLevel(GetLevelNameByIndex(levelNum - 1));
			if (minStars != 0 && minStars > PlayerPrefs.GetInt("starsCount"))
			{
				loadSceneInProgress = false;
				Instance.DisplayDialog("alert_error", "Get more stars and fill up your collection!");
				return;
			}
		}

		int currentIndex = SceneManager.GetActiveScene().buildIndex;
		// Music crossfade. Going to the menu (1) from any scene but 0 fades game music out and
		// menu music in. Leaving the menu for another scene does the reverse.
		if (levelNum == 1 && currentIndex != 0)
		{
			AudioManager.fadeOut(AudioManager.BackgroundSource, 2f, 0f);
			AudioManager.fadeIn(AudioManager.MenuSource, 3f, 1f);
		}
		else if (currentIndex == 1)
		{
			AudioManager.fadeOut(AudioManager.MenuSource, 2f, 1f);
			AudioManager.fadeIn(AudioManager.BackgroundSource, 3f, 0f);
		}

		_levelToLoad = levelNum;

		// The one-time dialogs below appear only on these store sub-platforms.
		bool storePlatform = Instance.subPlatform == AndroidSubPlatform.GooglePlay
			|| Instance.subPlatform == AndroidSubPlatform.Amazon
			|| Instance.subPlatform == AndroidSubPlatform.SamsungGalaxyApps;

		// Leaving scene 8 for a game scene shows the instant-hint bonus dialog once per install,
		// and only if the player lacks FeatureFastHint. When the inner check fails, the level
		// loads directly and the flag stays unset, so the check repeats on later moves.
		if (currentIndex == 8 && !PlayerPrefs.HasKey("isInstantHintBonusShown") && storePlatform)
		{
			if (!nortevikPlayer.FeatureFastHint && levelNum != 1 && GameObject.Find("InstantHintBonusDialog") == null)
			{
				// Each dialog branch clears the guard, so a later MoveToLevel call can start the
				// load.
				loadSceneInProgress = false;
				PlayerPrefs.SetInt("isInstantHintBonusShown", 1);

				GameObject bonusDialog = Instantiate(hintBonusPanelPrefab) as GameObject;
				bonusDialog.name = "InstantHintBonusDialog";
				bonusDialog.transform.SetParent(GameObject.Find("DialogCanvas").transform);
				RectTransform bonusRect = bonusDialog.GetComponent<RectTransform>();
				bonusRect.offsetMin = Vector2.zero;
				bonusRect.offsetMax = Vector2.zero;
				bonusRect.localScale = Vector3.one;

				Parameter[] dialogParams = new Parameter[]
				{
					new Parameter(FirebaseAnalytics.ParameterLevelName, SceneManager.GetActiveScene().name),
					new Parameter(FirebaseAnalytics.ParameterLevel, (long)currentIndex)
				};
				FirebaseAnalytics.LogEvent("OpenInstantHintBonusDialog", dialogParams);
			}
			else
			{
				StartCoroutine(SafeApplicationLoadLevel(levelNum));
			}
			return;
		}

		// Leaving scene 25 for a game scene shows the photo-hint bonus dialog once per install,
		// without the FeatureFastHint check used for scene 8.
		if (currentIndex == 25 && !PlayerPrefs.HasKey("isPhotoHintBonusShown") && storePlatform)
		{
			if (GameObject.Find("PhotoHintBonusDialog") == null && levelNum != 1)
			{
				loadSceneInProgress = false;
				PlayerPrefs.SetInt("isPhotoHintBonusShown", 1);

				GameObject bonusDialog = Instantiate(hintBonusPanelPrefab) as GameObject;
				bonusDialog.name = "PhotoHintBonusDialog";
				bonusDialog.transform.SetParent(GameObject.Find("DialogCanvas").transform);
				RectTransform bonusRect = bonusDialog.GetComponent<RectTransform>();
				bonusRect.offsetMin = Vector2.zero;
				bonusRect.offsetMax = Vector2.zero;
				bonusRect.localScale = Vector3.one;

				Parameter[] dialogParams = new Parameter[]
				{
					new Parameter(FirebaseAnalytics.ParameterLevelName, SceneManager.GetActiveScene().name),
					new Parameter(FirebaseAnalytics.ParameterLevel, (long)currentIndex)
				};
				FirebaseAnalytics.LogEvent("OpenPhotoHintBonusDialog", dialogParams);
			}
			else
			{
				StartCoroutine(SafeApplicationLoadLevel(levelNum));
			}
			return;
		}

		// Leaving scene 57 shows the last dialog once per install, even when heading to the menu.
		// If it is already on screen, the level loads instead.
		if (currentIndex == 57 && !PlayerPrefs.HasKey("isLastDialogShown") && storePlatform)
		{
			if (GameObject.Find("LastDialog") == null)
			{
				loadSceneInProgress = false;
				PlayerPrefs.SetInt("isLastDialogShown", 1);

				GameObject lastDialog = Instantiate(hintBonusPanelPrefab) as GameObject;
				lastDialog.name = "LastDialog";
				lastDialog.transform.SetParent(GameObject.Find("DialogCanvas").transform);
				RectTransform lastRect = lastDialog.GetComponent<RectTransform>();
				lastRect.offsetMin = Vector2.zero;
				lastRect.offsetMax = Vector2.zero;
				lastRect.localScale = Vector3.one;
				Debug.Log("Show LastDialog");

				Parameter[] dialogParams = new Parameter[]
				{
					new Parameter(FirebaseAnalytics.ParameterLevelName, SceneManager.GetActiveScene().name),
					new Parameter(FirebaseAnalytics.ParameterLevel, (long)currentIndex)
				};
				FirebaseAnalytics.LogEvent("OpenLastDialog", dialogParams);
				Debug.Log("Send LastDialog Analytics");
			}
			else
			{
				StartCoroutine(SafeApplicationLoadLevel(levelNum));
			}
			return;
		}

		// Both tag values go through int.Parse, so a missing or non-numeric value throws. The
		// dialog applies only on forward moves from a scene at least one past the start scene, for
		// players without FeatureOpenAll, on the ads path, and while fewer than 2 dialogs have
		// been shown.
		int openAllStartScene = int.Parse(TAGsManager.getTAGsValue(global::TAGsManager.feature_StartSceneOpenAllDialog));
		if (currentIndex >= openAllStartScene + 1
			&& LevelToLoad > currentIndex
			&& !nortevikPlayer.FeatureOpenAll
			&& tryToShowAds
			&& PlayerPrefs.GetInt("openAllDialogCount") < 2)
		{
			// Countdown example with the tag set to 3: the first qualifying move shows the dialog
			// (count 1, countdown 3). The next three moves count down to 0 and load. The following
			// move shows it again (count 2). After that the count condition fails and moves fall
			// through to the ad path.
			if (showOpenAllDialog == 0)
			{
				loadSceneInProgress = false;
				PlayerPrefs.SetInt("openAllDialogCount", PlayerPrefs.GetInt("openAllDialogCount") + 1);
				showOpenAllDialog = int.Parse(TAGsManager.getTAGsValue(global::TAGsManager.feature_ScenesBetweenOpenAllDialog));

				GameObject openAllDialog = Instantiate(openAllDialogPrefab) as GameObject;
				openAllDialog.name = "OpenAllDialog";
				openAllDialog.transform.SetParent(GameObject.Find("DialogCanvas").transform);
				RectTransform openAllRect = openAllDialog.GetComponent<RectTransform>();
				openAllRect.offsetMin = Vector2.zero;
				openAllRect.offsetMax = Vector2.zero;
				openAllRect.localScale = Vector3.one;
			}
			else
			{
				showOpenAllDialog--;
				StartCoroutine(SafeApplicationLoadLevel(levelNum));
			}
			return;
		}

		// The ad path starts no load and leaves loadSceneInProgress set. helperCallbackLoadLevel
		// can later finish the move with the stored _levelToLoad.
		if (tryToShowAds)
			Instance.ADsManager.NortevikShowInterstitial();
		else
			StartCoroutine(SafeApplicationLoadLevel(levelNum));
	}

	public void helperCallbackLoadLevel()
	{
		NortevikUtils.NortevikDebugOut("NORTEVIK AppController : helperCallbackLoadLevel" + _levelToLoad);
		// Loads the target stored by the last MoveToLevel call; the coroutine clears
		// loadSceneInProgress when the scene is ready.
		StartCoroutine(SafeApplicationLoadLevel(_levelToLoad));
	}

	/// <summary>
	/// Shows the activity indicator and waits 0.1 s so frames with the indicator are drawn before
	/// the async load starts. In the menu it needs an "lvl1" object with SelectLevel. It clears the
	/// guard only after the load completes.
	/// </summary>
	private IEnumerator SafeApplicationLoadLevel(int levelNum)
	{
		if (GameButtonsPanel.Instance != null)
			GameButtonsPanel.Instance.activityIndicator.SetActive(true);

		if (SceneManager.GetActiveScene().buildIndex == 1)
			GameObject.Find("lvl1").GetComponent<SelectLevel>().activityIndicator.SetActive(true);

		yield return new WaitForSeconds(0.1f);

		NortevikUtils.NortevikDebugWarning("TIMETRAP AppController : SafeApplicationLoadLevel" + levelNum);
		// Indices outside the build settings fall back to the menu, e.g. asking for 60 with 58
		// scenes in the build loads scene 1.
		int sceneToLoad = levelNum < SceneManager.sceneCountInBuildSettings ? levelNum : 1;
		AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(sceneToLoad);
		while (!asyncLoad.isDone)
			yield return null;
		loadSceneInProgress = false;
	}

	/// <summary>
	/// Returns early when the scenes-between tag is not an integer. Otherwise it opens the rate
	/// dialog only if the player has not rated and enough levels were played since the last prompt,
	/// and it resets that counter before showing.
	/// </summary>
	public void CheckRateDialog()
	{
		NortevikUtils.NortevikDebugOut("TIMETRAP AppController : CheckRateDialog");

		int scenesBetweenRate;
		if (!int.TryParse(TAGsManager.getTAGsValue(global::TAGsManager.feature_ScenesBetweenRateDialog), out scenesBetweenRate))
		{
			NortevikUtils.NortevikDebugWarning("TIMETRAP AppController : CheckRateDialog | feature_ScenesBetweenRateDialog is empty");
			return;
		}

		if (PlayerRatedGame == 0 && PlayedLevelsRateCount >= scenesBetweenRate)
		{
			NortevikUtils.NortevikDebugOut("TIMETRAP AppController : CheckRateDialog - Open");
			PlayedLevelsRateCount = 0;

			GameObject rateDialog = GameObject.Find("RateDialog");
			// Reuses an existing RateDialog or creates one stretched over DialogCanvas. If the
			// canvas is missing, the new dialog stays unparented but is still opened.
			if (rateDialog == null)
			{
				rateDialog = Instantiate(RateDialogPrefab) as GameObject;
				rateDialog.name = "RateDialog";
				GameObject dialogCanvas = GameObject.Find("DialogCanvas");
				if (dialogCanvas != null)
				{
					rateDialog.transform.SetParent(dialogCanvas.transform, false);
					RectTransform rateRect = rateDialog.GetComponent<RectTransform>();
					rateRect.anchorMin = new Vector2(0f, 0f);
					rateRect.anchorMax = new Vector2(1f, 1f);
					rateRect.pivot = new Vector2(0.5f, 0.5f);
				}
			}
			rateDialog.GetComponent<RateResiser>().OpenRateDialog();
		}

		NortevikUtils.NortevikDebugOut("TIMETRAP AppController : CheckRateDialog - return");
	}

	/// <summary>
	/// Checks in order: the current flag, then the debug tag set to exactly "YES", then, on
	/// GooglePlay only, whether the signed-in Play Games user id is among the test IDs. It returns
	/// false at the first failed step.
	/// </summary>
	public bool ShouldOpenAllLevels()
	{
		if (OpenAllLevels)
			return true;

		string openAllScenes = Instance.TAGsManager.getTAGsValue(global::TAGsManager.debug_openAllScenes);
		if (openAllScenes != null && openAllScenes.Equals("YES"))
			return true;

		if (subPlatform != AndroidSubPlatform.GooglePlay)
			return false;

		if (!PlayGamesPlatform.Instance.localUser.authenticated)
			return false;

		string userID = PlayGamesPlatform.Instance.localUser.id;
		NortevikUtils.NortevikDebugOut("TIMETRAP AppController : ShouldOpenAllLevels | userID = " + userID);
		if (userID == null)
			return false;

		string allIDs = Instance.TAGsManager.getTAGsValue(global::TAGsManager.feature_TestID);
		NortevikUtils.NortevikDebugOut("TIMETRAP AppController : ShouldOpenAllLevels | allIDs = " + allIDs);
		// Test IDs may be separated by commas, semicolons or spaces, with empty pieces dropped,
		// e.g. "a, b;c" gives a, b and c. Matching is exact and case-sensitive.
		string[] testIDs = allIDs.Split(new string[] { ",", ";", " " }, StringSplitOptions.RemoveEmptyEntries);
		foreach (string testID in testIDs)
		{
			if (userID.Equals(testID))
				return true;
		}
		return false;
	}

	/// <summary>
	/// Uses the Android PackageManager through JNI. A package counts as installed only when it has
	/// a launch intent. Exceptions from the lookup are logged and treated as not installed.
	/// </summary>
	public static bool IsAppInstalled(string bundleID)
	{
		AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
		Debug.Log(" ********LaunchOtherApp ");

		AndroidJavaObject launchIntent = null;
		try
		{
			launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", bundleID);
		}
		catch (Exception e)
		{
			Debug.Log("exception" + e.Message);
		}
		return launchIntent != null;
	}

	#endregion	// Dialogs and level loading
	
	
	#region Methods to retrieve number of played items
	

	public static void SetMaxPlayedItemsCountForLevel(int levelNum, int maxPlayedItemsCount)
    {
        string key = "MaxPlayedItemsCount_" + levelNum.ToString();
        PlayerPrefs.SetInt(key, maxPlayedItemsCount);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Returns -1 when no maximum was ever stored for the level, so callers can tell "never set"
    /// apart from 0.
    /// </summary>
    public static int GetMaxPlayedItemsCountForLevel(int levelNum)
    {
        string key = "MaxPlayedItemsCount_" + levelNum.ToString();
        int maxPlayedItemsCount = PlayerPrefs.GetInt(key, -1);
        return maxPlayedItemsCount;
    }
	
	public static int GetPlayedItemsCountForLevel(int levelNum)
    {
        string key = "PlayedItemsCount_" + levelNum.ToString();
        // Returns 0 when nothing has been recorded for the level.
        int playedItemsCount = PlayerPrefs.GetInt(key, 0);
        return playedItemsCount;
    }
	
	/// <summary>
	/// Names are stored comma-wrapped and concatenated, e.g. ",key,,lamp,". Wrapping makes the
	/// Contains check match whole names only, so "lamp" does not match ",lamps,". Only names not
	/// already stored are appended and added to the count.
	/// </summary>
	public static void SetPlayedItemsForLevel(int levelNum, List<string> listOfItemsNames)
    {
        string key = "PlayedItems_" + levelNum.ToString();
        string keyCount = "PlayedItemsCount_" + levelNum.ToString();
        string playedItemsString = PlayerPrefs.GetString(key);
        int newItemsCount = 0;
		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < listOfItemsNames.Count; i++)
        {
            if (false == playedItemsString.Contains("," + listOfItemsNames[i] + ","))
            {
                sb.Append("," + listOfItemsNames[i] + ",");
                newItemsCount++;
            }
        }
        string sbStr = sb.ToString();
        Debug.Log("saved played items: " + sbStr);
        PlayerPrefs.SetString(key, PlayerPrefs.GetString(key) + sbStr);
        PlayerPrefs.SetInt(keyCount, PlayerPrefs.GetInt(keyCount) + newItemsCount);
        PlayerPrefs.Save();
    }
	
	public static List<string> GetPlayedItemsForLevel(int levelNum)
    {
        List<string> playedItems = new List<string>();
        string key = "PlayedItems_" + levelNum.ToString();
        if (PlayerPrefs.HasKey(key))
        {
            string playedItemsString = PlayerPrefs.GetString(key);
            // Splitting on commas with empties removed turns ",key,,lamp," back into key and lamp.
            // A level with no stored key gives an empty list.
            string[] playedItemsStringToParse = playedItemsString.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            playedItems.AddRange(playedItemsStringToParse);
        }
        return playedItems;
    }
	
	#endregion // Methods to retrieve number of played items
	
	
    #region Methods used to get/the number of stars

    public static void SetStarsForLevel(int levelNum, int stars)
    {
		int cur = PlayerPrefs.GetInt("Stars_L" + levelNum.ToString());
		// The achievement counter rises only when a level first reaches 3 stars: stored 2 with 3
		// given adds one, while stored 3 with 3 given does not.
		if ( cur != 3 && stars == 3 )
		{
			Instance.AchivMaxStarsLevels ++;
		}
		
        // The stored rating only rises, e.g. stored 3 with 1 given keeps 3.
        if (cur < stars)
        {
            PlayerPrefs.SetInt("Stars_L" + levelNum.ToString(), stars);
            PlayerPrefs.Save();
        }
    }

    public static int GetStarsForLevel(int levelNum)
    {
        return PlayerPrefs.GetInt("Stars_L" + levelNum.ToString());
    }

    #endregion  // Methods used to get/the number of stars



	#region Call backs from controlles
	
	// Levels that without hints
	private static List<string> HideHintList = new List<string>()
	{
		"fake_scene"
	};

    // Chek if hint array contains current level
    public static bool ShowHintForLevel(string levelName)
    {
		// Returns false only for names in HideHintList. Matching is exact and case-sensitive.
		if (HideHintList.Contains(levelName))
		{
			return false;
		}
        return true;
    }

	// Get current ID for leaderboard
	public static string GetLeaderboardID( int lvlNum )
	{
        Debug.Log("Get LeaderboardID for lvl " + lvlNum);
		// Only the listed scene indices have a leaderboard. Every other index returns null, which
		// ShowLeaderboard reports as a warning.
		switch ( lvlNum )
		{
			case 3: return "YOUR_LEADERBOARD_ID_3";
			case 4: return "YOUR_LEADERBOARD_ID_4";
			case 5: return "YOUR_LEADERBOARD_ID_5";
			case 6: return "YOUR_LEADERBOARD_ID_6";
			case 7: return "YOUR_LEADERBOARD_ID_7";
			case 8: return "YOUR_LEADERBOARD_ID_8";
			case 9: return "YOUR_LEADERBOARD_ID_9";
			case 11: return "YOUR_LEADERBOARD_ID_11";
			case 13: return "YOUR_LEADERBOARD_ID_13";
			case 15: return "YOUR_LEADERBOARD_ID_15";
			case 17: return "YOUR_LEADERBOARD_ID_17";
			case 20: return "YOUR_LEADERBOARD_ID_20";
			case 23: return "YOUR_LEADERBOARD_ID_23";
			case 24: return "YOUR_LEADERBOARD_ID_24";
			case 25: return "YOUR_LEADERBOARD_ID_25";
			case 27: return "YOUR_LEADERBOARD_ID_27";
			case 28: return "YOUR_LEADERBOARD_ID_28";
			case 30: return "YOUR_LEADERBOARD_ID_30";
			case 32: return "YOUR_LEADERBOARD_ID_32";
			case 33: return "YOUR_LEADERBOARD_ID_33";
			case 34: return "YOUR_LEADERBOARD_ID_34";
			case 35: return "YOUR_LEADERBOARD_ID_35";
			case 37: return "YOUR_LEADERBOARD_ID_37";
			case 39: return "YOUR_LEADERBOARD_ID_39";
			case 41: return "YOUR_LEADERBOARD_ID_41";
			case 42: return "YOUR_LEADERBOARD_ID_42";
			case 43: return "YOUR_LEADERBOARD_ID_43";
			case 45: return "YOUR_LEADERBOARD_ID_45";
			case 47: return "YOUR_LEADERBOARD_ID_47";
			case 48: return "YOUR_LEADERBOARD_ID_48";
			case 49: return "YOUR_LEADERBOARD_ID_49";
			case 51: return "YOUR_LEADERBOARD_ID_51";
			case 53: return "YOUR_LEADERBOARD_ID_53";
			case 54: return "YOUR_LEADERBOARD_ID_54";
			case 56: return "YOUR_LEADERBOARD_ID_56";
		
		}
		
		return null;
	}
	
	public static void ShowLeaderboard( int lvlNum )
	{
		string lbID = GetLeaderboardID(lvlNum);
		if ( lbID != null )
		{
			NortevikUtils.NortevikDebugOut("TIMETRAP AppController : ShowLeaderboard | " + lvlNum + " : " + lbID);
			// Opens the Play Games leaderboard screen for that id.
			PlayGamesPlatform.Instance.ShowLeaderboardUI(lbID);
		}
		else
		{
			NortevikUtils.NortevikDebugWarning("TIMETRAP AppController : ShowLeaderboard | Failed to show leaderboard for lvl" + lvlNum);
		}
	}
	
	
	#region call back to get level stars and points count
	/// <summary>
	/// Keyed by level name via GetLevelNameByIndex for indices 1 to 56. The dictionary initializer
	/// throws on duplicate keys, so the names returned for these indices must stay distinct.
	/// </summary>
	public static Dictionary<string, LevelParameters> LevelsData = new Dictionary<string, LevelParameters>()
	{
		#region new data for level
		
		{GetLevelNameByIndex(1), new LevelParameters(10000, 180, -1, 1)},
		{GetLevelNameByIndex(2), new LevelParameters(14000, 180, 1000, 14)},
		{GetLevelNameByIndex(3), new LevelParameters(14000, 180, 1000, 14)},
		{GetLevelNameByIndex(4), new LevelParameters(10000, 60, -1, 30)},
		{GetLevelNameByIndex(5), new LevelParameters(14000, 180, 1000, 14)},
		{GetLevelNameByIndex(6), new LevelParameters(14000, 180, 1000, 14)},
		{GetLevelNameByIndex(7), new LevelParameters(14000, 180, 1000, 14)},
		{GetLevelNameByIndex(8), new LevelParameters(10000, 165, -1, 30)},
		{GetLevelNameByIndex(9), new LevelParameters(10000, 180, -1, 30)},
		{GetLevelNameByIndex(10), new LevelParameters(14000, 180, 1000, 14)},
		{GetLevelNameByIndex(11), new LevelParameters(10000, 180, -1, 10)},
		{GetLevelNameByIndex(12), new LevelParameters(10000, 165, -1, 10)},
		{GetLevelNameByIndex(13), new LevelParameters(10000, 180, -1, 1)},
		{GetLevelNameByIndex(14), new LevelParameters(14000, 180, 1000, 14)},
		{GetLevelNameByIndex(15), new LevelParameters(10000, 180, -1, 14)},
		{GetLevelNameByIndex(16), new LevelParameters(10000, 100, -1, 10)},
		{GetLevelNameByIndex(17), new LevelParameters(14000, 180, -1, 14)},
		{GetLevelNameByIndex(18), new LevelParameters(14000, 180, -1, 14)},
		{GetLevelNameByIndex(19), new LevelParameters(14000, 180, 1000, 14)},
		{GetLevelNameByIndex(20), new LevelParameters(14000, 180, -1, 14)},
		{GetLevelNameByIndex(21), new LevelParameters(14000, 180, -1, 14)},
		{GetLevelNameByIndex(22), new LevelParameters(14000, 180, 1000, 14)},
		{GetLevelNameByIndex(23), new LevelParameters(14000, 180, 1000, 14)},
		{GetLevelNameByIndex(24), new LevelParameters(16000, 180, 1000, 14)},
		{GetLevelNameByIndex(25), new LevelParameters(14000, 180, -1, 14)},
		{GetLevelNameByIndex(26), new LevelParameters(14000, 180, 1000, 14)},
		{GetLevelNameByIndex(27), new LevelParameters(10000, 165, -1, 30)},
		{GetLevelNameByIndex(28), new LevelParameters(14000, 180, -1, 14)},
		{GetLevelNameByIndex(29), new LevelParameters(14000, 180, 1000, 14)},
		{GetLevelNameByIndex(30), new LevelParameters(14000, 180, -1, 14)},
		{GetLevelNameByIndex(31), new LevelParameters(14000, 180, 1000, 14)},
		{GetLevelNameByIndex(32), new LevelParameters(14000, 180, 1000, 14)},
		{GetLevelNameByIndex(33), new LevelParameters(14000, 180, 1000, 14)},
		{GetLevelNameByIndex(34), new LevelParameters(10000, 165, -1, 30)},
		{GetLevelNameByIndex(35), new LevelParameters(14000, 180, -1, 14)},
		{GetLevelNameByIndex(36), new LevelParameters(10000, 165, -1, 30)},
		{GetLevelNameByIndex(37), new LevelParameters(14000, 180, -1, 14)},
		{GetLevelNameByIndex(38), new LevelParameters(14000, 180, 1000, 14)},
		{GetLevelNameByIndex(39), new LevelParameters(14000, 180, -1, 14)},
		{GetLevelNameByIndex(40), new LevelParameters(14000, 180, 1000, 14)},
		{GetLevelNameByIndex(41), new LevelParameters(14000, 180, 1000, 14)},
		{GetLevelNameByIndex(42), new LevelParameters(10000, 165, -1, 30)},
		{GetLevelNameByIndex(43), new LevelParameters(14000, 180, -1, 14)},
		{GetLevelNameByIndex(44), new LevelParameters(14000, 180, 1000, 14)},
		{GetLevelNameByIndex(45), new LevelParameters(14000, 180, -1, 14)},
		{GetLevelNameByIndex(46), new LevelParameters(14000, 180, 1000, 14)},
		{GetLevelNameByIndex(47), new LevelParameters(14000, 180, 1000, 14)},
		{GetLevelNameByIndex(48), new LevelParameters(14000, 180, 1000, 14)},
		{GetLevelNameByIndex(49), new LevelParameters(14000, 180, -1, 14)},
		{GetLevelNameByIndex(50), new LevelParameters(10000, 165, -1, 30)},
		{GetLevelNameByIndex(51), new LevelParameters(14000, 180, -1, 14)},
		{GetLevelNameByIndex(52), new LevelParameters(14000, 180, 1000, 14)},
		{GetLevelNameByIndex(53), new LevelParameters(10000, 165, -1, 30)},
		{GetLevelNameByIndex(54), new LevelParameters(14000, 180, -1, 14)},
		{GetLevelNameByIndex(55), new LevelParameters(14000, 180, 1000, 14)},
		{GetLevelNameByIndex(56), new LevelParameters(14000, 180, -1, 14)}

		
		#endregion
	};
	
	
	public static LevelParameters getLevelParameters(string levelName)
	{
		LevelParameters result = null;
		// Unknown names are logged as errors and get a LevelParameters with every value -1 instead
		// of null.
		if (!LevelsData.TryGetValue(levelName, out result))
		{
			NortevikUtils.NortevikDebugError("TIMETRAP AppController : getLevelParameters failed to load params for level \"" + levelName + "\"");
			result = new LevelParameters(-1, -1, -1, -1);
		}
		return result;
	}
	
	
	public static int GetMinStarsForLevel(string levelName)
    {
		// The threshold is computed once and cached in PlayerPrefs under "MinStarsFor" plus the
		// name, so later star gains do not change it. Only five level names map to positions 0 to
		// 4 of openLocationPoints; every other name caches 0, which never blocks MoveToLevel.
		if (PlayerPrefs.HasKey("MinStarsFor" + levelName))
		{
			return PlayerPrefs.GetInt("MinStarsFor" + levelName);
		}
		
		if (levelName == "scenehiddenlight") // position 1
		{
			int curPoints = GetLocationPoints(0);
			PlayerPrefs.SetInt("MinStarsFor"+levelName, curPoints);
			return curPoints;
		}
		if (levelName == "FRINGEfrozentime")  // position 2
		{
			int curPoints = GetLocationPoints(1);
			PlayerPrefs.SetInt("MinStarsFor"+levelName, curPoints);
			return curPoints;
		}
		if (levelName == "homeinside")        // position 3
		{
			int curPoints = GetLocationPoints(2);
			PlayerPrefs.SetInt("MinStarsFor"+levelName, curPoints);
			return curPoints;
		}
		if (levelName == "archive_room02")   // position 4
		{
			int curPoints = GetLocationPoints(3);
			PlayerPrefs.SetInt("MinStarsFor"+levelName, curPoints);
			return curPoints;
		}
		if (levelName == "Last_point_funnel_pazzl")   //position 5
		{
			int curPoints = GetLocationPoints(4);
			PlayerPrefs.SetInt("MinStarsFor"+levelName, curPoints);
			return curPoints;
		}
		
		PlayerPrefs.SetInt("MinStarsFor"+levelName, 0);
		return 0;
    }
	
	/// <summary>
	/// openLocationPoints holds comma-separated "cap:extra" pairs, and the result is the smaller of
	/// cap and starsCount plus extra. Example: entry "40:15" with starsCount 20 gives min(40, 35) =
	/// 35. It reads the manager field directly, so Awake must have run, and a short list or
	/// non-numeric part throws.
	/// </summary>
	public static int GetLocationPoints(int index)
	{
		return Mathf.Min(int.Parse(Instance._TAGsManager.getTAGsValue("openLocationPoints").Split(',')[index].Split(':')[0]), 
						 PlayerPrefs.GetInt("starsCount") + int.Parse(Instance._TAGsManager.getTAGsValue("openLocationPoints").Split(',')[index].Split(':')[1]));
	}
	
	#endregion	// call back to get level stars and points count
	
	#region utils methods
	
	// Get string level name by index
	public static string GetLevelNameByIndex(int index)
    {
		string levelName = null;
        // Mirrors GetIndexByLevelName; e.g. 23 gives "scenehiddenlight" and back. Indices outside
        // 1 to 56 fall back to "Level01hidden", the name of index 2.
        switch (index)
        {
			case 1: levelName = "View1"; break;
			case 2: levelName = "Level01hidden"; break;
			case 3: levelName = "Catacomb"; break;
			case 4: levelName = "fuse02"; break;					
			case 5: levelName = "basement"; break;					
			case 6: levelName = "stairwell"; break;					
			case 7: levelName = "corridor"; break;		
			case 8: levelName = "office_011_pazzl"; break;
			case 9: levelName = "office01an"; break;					
			case 10:levelName ="office02";break;					
			case 11:levelName = "corridor22"; break;					
			case 12:levelName = "Safe_room_pazzl"; break;
			case 13:levelName = "Saferoom011"; break;					
			case 14:levelName = "Hiddentree"; break;					
			case 15:levelName = "Saferoom012"; break;					
			case 16:levelName = "snakesafe";break;					
			case 17:levelName = "corridor23"; break;					
			case 18:levelName = "office012";break;						
			case 19:levelName = "office";break;					
			case 20:levelName = "corridor24";break;					
			case 21:levelName = "Saferoom02";break;					
			case 22:levelName = "secretroom";break;					
			case 23:levelName = "scenehiddenlight"; break;
			case 24:levelName = "difference01"; break;
			case 25:levelName = "corridor3"; break;					
			case 26:levelName = "street"; break;					
			case 27:levelName = "FRINGE_pazzl"; break;
			case 28:levelName = "FRINGE1"; break;					
			case 29:levelName = "Fringenear"; break;					
			case 30:levelName = "FRINGE2"; break;					
			case 31:levelName = "tvtrash";break;					
			case 32:levelName = "FRINGEfrozentime";break;					
			case 33:levelName = "End";break;						
			case 34:levelName ="Thron_pazzl";break;					
			case 35:levelName = "Thron";break;					
			case 36:levelName = "Roadview_pazzl";break;					
			case 37:levelName = "Roadview1";break;					
			case 38:levelName = "Motorcycle";break;					
			case 39:levelName = "Roadview2";break;					
			case 40:levelName = "Homeoutside";break;	
			case 41:levelName = "homeinside";break;		
			case 42:levelName = "Roadend_pazzl";break;					
			case 43:levelName = "Roadend1";break;					
			case 44:levelName = "Skeleton";break;					
			case 45:levelName = "Roadend2";break;					
			case 46:levelName = "archivestairs";break;					
			case 47:levelName = "archive_elevator_01";break;					
			case 48:levelName = "archive_room02";break;					
			case 49:levelName = "Roadend3";break;					
			case 50:levelName = "Last_point_plane_pazzl";break;					
			case 51:levelName = "Last_point_plane";break;					
			case 52:levelName = "airplane";break;					
			case 53:levelName = "Last_point_funnel_pazzl";break;					
			case 54:levelName = "Last_point_funnel";break;					
			case 55:levelName = "buldozer";break;					
			case 56:levelName = "END_all";break;
			default:levelName = "Level01hidden";break;

        }
		
		return levelName;
	}
	
	// Get int level index by name
	public static int GetIndexByLevelName(string name)
    {
		// Unknown names, including "Menu", map to 2, matching the fallback of GetLevelNameByIndex.
		int levelIndex = 2;
        switch (name)
        {
            case "View1": levelIndex = 1;break;
			case "Level01hidden": levelIndex = 2; break;
			case "Catacomb": levelIndex = 3; break;
			case "fuse02": levelIndex = 4; break;					
			case "basement": levelIndex = 5; break;					
			case "stairwell": levelIndex = 6; break;					
			case "corridor": levelIndex =7;break;					
			case "office_011_pazzl": levelIndex = 8; break;
            case "office01an": levelIndex = 9; break;					
			case "office02":	levelIndex = 10;	break;					
			case "corridor22":	levelIndex = 11;	break;	
            case "Safe_room_pazzl":  levelIndex = 12; break;
            case "Saferoom011":	levelIndex = 13; break;					
			case "Hiddentree":	levelIndex = 14; break;					
			case "Saferoom012":	levelIndex = 15; break;					
			case "snakesafe":	levelIndex = 16;	break;					
			case "corridor23":	levelIndex = 17; break;					
			case "office012":	levelIndex = 18;	break;						
			case "office":	levelIndex = 19;	break;					
			case "corridor24":	levelIndex = 20;	break;					
			case "Saferoom02":	levelIndex = 21;	break;					
			case "secretroom":	levelIndex = 22;	break;					
			case "scenehiddenlight": levelIndex = 23; break;
			case "difference01": levelIndex = 24; break;
			case "corridor3": levelIndex = 25; break;					
			case "street": levelIndex = 26; break;					
			case "FRINGE_pazzl": levelIndex = 27; break;
            case "FRINGE1":	levelIndex = 28; break;					
			case "Fringenear":	levelIndex = 29; break;					
			case "FRINGE2":	levelIndex = 30; break;					
			case "tvtrash":	levelIndex = 31;	break;					
			case "FRINGEfrozentime":	levelIndex = 32;	break;					
			case "End":	levelIndex = 33;	break;						
			case "Thron_pazzl":	levelIndex = 34;	break;					
			case "Thron":	levelIndex = 35;	break;					
			case "Roadview_pazzl":	levelIndex = 36;	break;					
			case "Roadview1":	levelIndex = 37;	break;					
			case "Motorcycle":	levelIndex = 38;	break;					
			case "Roadview2":	levelIndex = 39;	break;	
			case "Homeoutside":levelIndex = 40;break;
			case "homeinside":levelIndex = 41;break;		
			case "Roadend_pazzl":	levelIndex = 42;	break;					
			case "Roadend1":	levelIndex = 43;	break;					
			case "Skeleton":	levelIndex = 44;	break;					
			case "Roadend2":	levelIndex = 45;	break;					
			case "archivestairs":	levelIndex = 46;	break;					
			case "archive_elevator_01":	levelIndex = 47;	break;					
			case "archive_room02":	levelIndex = 48;	break;					
			case "Roadend3":	levelIndex = 49;	break;					
			case "Last_point_plane_pazzl":	levelIndex = 50;	break;					
			case "Last_point_plane":	levelIndex = 51;	break;					
			case "airplane":	levelIndex = 52;	break;					
			case "Last_point_funnel_pazzl":	levelIndex = 53;	break;					
			case "Last_point_funnel":	levelIndex = 54;	break;					
			case "buldozer":	levelIndex = 55;	break;					
			case "END_all":	levelIndex = 56;	break;
        }
		
		return levelIndex;
	}

  	#endregion	// utils methods

	#endregion	// Call backs from controlles
  
    /// <summary>
    /// Sets the click-counting flag on whichever game-logic singletons exist in the current scene.
    /// For the differences mode, the flag lives on its DifferenceTimer component.
    /// </summary>
    public static void IgnoreClicking(bool ignore)
    {
       if (GameLogicFind.Instance != null)
          {
             Debug.Log("Ignore Clicking Find: " + ignore);
             GameLogicFind.Instance.ignoreClickCounting = ignore;
          }
       
       if (GameLogicFindPair.Instance != null)
          {
             Debug.Log("Ignore Clicking FindPair: " + ignore);			
             GameLogicFindPair.Instance.ignoreClickCounting = ignore;
          }
       
       if (GameLogicDifference.Instance != null)
          {
             Debug.Log("Ignore Clicking Difference: " + ignore);
             GameLogicDifference.Instance.gameObject.GetComponent<DifferenceTimer>().ignoreClickCounting = ignore;
          }
     }
  }
}
