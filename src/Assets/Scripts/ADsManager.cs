/*
 * Shows interstitial and rewarded-video ads through the Google Mobile Ads SDK and logs requests
 * and openings to Firebase Analytics. Start initializes the SDK, subscribes to the rewarded-video
 * events and schedules the first rewarded request. Interstitials have three tiers: a failed
 * Highest load requests High, a failed High load requests Low, and every request first destroys
 * whatever interstitials exist through CleanUpInterstitialAd. NortevikShowInterstitial decides
 * whether an interstitial may be shown, and either way the level-load callback
 * helperCallbackLoadLevel follows: at once when nothing is shown, or from Update after the close
 * event raises a flag. A rewarded video grants the bonus picked by the DialogType given to
 * ShowRewardedVideo, once both the reward and close events have arrived.
 */
using System;
using System.Collections;
using System.Linq;
using DG.Tweening;
using Firebase.Analytics;
using GoogleMobileAds.Api;
using SmartLocalization;
using timetrap.domain;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

/// <summary>
/// Every request and show path reads AppController.Instance (TAGsManager for remote string values,
/// nortevikPlayer for counters and feature flags), so that object must exist before any of these
/// methods run.
/// </summary>
public class ADsManager : MonoBehaviour
{
    /// <summary>
    /// Public and static, so any code can change it; debug builds put it in place of the configured
    /// interstitial unit id in all three request methods.
    /// </summary>
    public static string TEST_AD_UNIT_ID = "ca-app-pub-3940256099942544/1033173712";

    #region Variables
    /// <summary>
    /// Raised by HandleInterstitialClosed and consumed by Update, which runs the level callback and
    /// cleanup on the next frame instead of inside the SDK event handler.
    /// </summary>
    private bool isInterstitialClosed = false;

    /// <summary>
    /// Stored by ShowRewardedVideo and read by HandleRewardBasedVideoClosed to choose which bonus
    /// to grant.
    /// </summary>
    private DialogResiser.DialogType currentRewardType;

    /// <summary>
    /// Counts NortevikShowInterstitial calls made while offline; it is never reset here, so the
    /// analytics event fires just once, on the fifth such call.
    /// </summary>
    private int noInternetConnectionCount = 0;

    /// <summary>
    /// Shared SDK instance taken in Start; the rewarded request, show and IsLoaded checks all go
    /// through it.
    /// </summary>
    private RewardBasedVideoAd rewardBasedVideo;
    private GoogleMobileAds.Api.InterstitialAd _InterstitialHighest;
    private GoogleMobileAds.Api.InterstitialAd _InterstitialHigh;
    private GoogleMobileAds.Api.InterstitialAd _InterstitialLow;
    /// <summary>
    /// The three load flags are set by the matching loaded handlers and cleared by
    /// CleanUpInterstitialAd; NortevikShowInterstitial and HandleInterstitialOpened test them in
    /// the order High, Low, Highest.
    /// </summary>
    private bool isHighestInterstitialLoaded = false;
    private bool isHighInterstitialLoaded = false;
    private bool isLowInterstitialLoaded = false;
    private bool isRequestInProgress = false;

    /// <summary>
    /// Set by the rewarded event, then checked and reset by the close handler, so a video closed
    /// before the reward grants nothing.
    /// </summary>
    private bool isRewardedVideoWatched = false;
    #endregion Variables




    // Use this for initialization
    void Start()
    {
        string appId = "ca-app-pub-YOUR_ADMOB_APP_ID";

        // Initialize the Google Mobile Ads SDK.
        MobileAds.Initialize(appId);

        this.rewardBasedVideo = RewardBasedVideoAd.Instance;
        this.rewardBasedVideo.OnAdLoaded += this.HandleRewardBasedVideoLoaded;
        this.rewardBasedVideo.OnAdFailedToLoad += this.HandleRewardBasedVideoFailedToLoad;
        this.rewardBasedVideo.OnAdOpening += this.HandleRewardBasedVideoOpened;
        this.rewardBasedVideo.OnAdStarted += this.HandleRewardBasedVideoStarted;
        this.rewardBasedVideo.OnAdRewarded += this.HandleRewardBasedVideoRewarded;
        this.rewardBasedVideo.OnAdClosed += this.HandleRewardBasedVideoClosed;
        this.rewardBasedVideo.OnAdLeavingApplication += this.HandleRewardBasedVideoLeftApplication;

        // The first rewarded request runs half a second after Start, through a coroutine, instead
        // of right after initialization.
        StartCoroutine(RequestRewardedVideoOnStart());
    }

    /// <summary>
    /// Disabling the component destroys the interstitials; the rewarded-video handlers subscribed
    /// in Start are not removed here.
    /// </summary>
    void OnDisable()
    {
        CleanUpInterstitialAd();
    }

    /// <summary>
    /// Destroys all three tiers, not just the one being replaced, so any new request drops an
    /// already loaded ad of another tier. The null checks make repeated calls harmless, and
    /// clearing the flags keeps NortevikShowInterstitial from calling Show on a destroyed ad.
    /// </summary>
    private void CleanUpInterstitialAd()
    {
        if (_InterstitialHighest != null)
        {
            _InterstitialHighest.Destroy();
            _InterstitialHighest = null;
            isHighestInterstitialLoaded = false;
        }
        if (_InterstitialHigh != null)
        {
            _InterstitialHigh.Destroy();
            _InterstitialHigh = null;
            isHighInterstitialLoaded = false;
        }
        
        if (_InterstitialLow != null)
        {
            _InterstitialLow.Destroy();
            _InterstitialLow = null;
            isLowInterstitialLoaded = false;
        }
    }

    void Update()
    {
        // The flag is cleared before the callback, so each close event leads to exactly one
        // level-load callback.
        if (isInterstitialClosed)
        {
            isInterstitialClosed = false;
            Debug.Log("TIMETRAP ADsManager : Invoke onCloseAction callback");

            AppController.Instance.helperCallbackLoadLevel();

            CleanUpInterstitialAd();
        }
    }


    #region INTERSTITIAL 

    /// <summary>
    /// Requests a Highest-tier interstitial only once enough scenes have passed since the last ad.
    /// The threshold comes from a remote value, and a non-numeric value counts as 1. Example: value
    /// "3" with ScenesPlayedFromLastAD 2 returns with no request, while a count of 3 proceeds. The
    /// unit id is fixed in code.
    /// </summary>
    public void RequestInterstitialHighestAd()
    {
        int maxScenesBetweenAds = 0;
        if (!int.TryParse(AppController.Instance.TAGsManager.getTAGsValue(TAGsManager.feature_ScenesBetweenADs),
            out maxScenesBetweenAds))
        {
            maxScenesBetweenAds = 1;
        }
        Debug.Log("TIMETRAP DEBUG: maxScenesBetweenAds = " + maxScenesBetweenAds);

        // NortevikShowInterstitial resets this counter to 0 when it shows an ad, so the gate
        // closes again after each shown ad.
        if (AppController.Instance.nortevikPlayer.ScenesPlayedFromLastAD < maxScenesBetweenAds)
        {
            Debug.Log("TIMETRAP ADsManager : NortevikShowInterstitial : ScenesPlayedFromLastAD < maxScenesBetweenAds");
            return;
        }

        // create the ad request 
        string adUnitId = "ca-app-pub-YOUR_ADMOB_HIGHEST_INTERSTITIAL_UNIT_ID";

        if (Debug.isDebugBuild)
        {
            adUnitId = TEST_AD_UNIT_ID;
        }

        // An empty id ends the method before cleanup, so any interstitial already loaded is kept.
        if (adUnitId.Equals(string.Empty))
        {
            NortevikUtils.NortevikDebugError("TIMETRAP ADsManager : RequestInterstitialAd | adUnitId is empty");
            return;
        }
        Debug.Log("TIMETRAP ADsManager : RequestHighInterstitialAd with ID - " + adUnitId);

        // Cleanup has to come before the new object is assigned, or the field would be overwritten
        // without the old ad being destroyed.
        this.CleanUpInterstitialAd();


        AdRequest.Builder builder = new AdRequest.Builder();
        // Test device ids and keywords come from remote delimited strings; see AddTestDevices and
        // AddKeywords for the parsing.
        AddTestDevices(builder,
            AppController.Instance.TAGsManager.getTAGsValue(TAGsManager.feature_ADsTestDeviceIDs));
        AddKeywords(builder,
            AppController.Instance.TAGsManager.getTAGsValue(TAGsManager.feature_AdMobKeywords));

        AdRequest request = builder.Build();

        // Initialize an InterstitialAd.
        _InterstitialHighest = new GoogleMobileAds.Api.InterstitialAd(adUnitId);

        // Register for ad events.
        _InterstitialHighest.OnAdLoaded += this.HandleInterstitialHighestLoaded;
        // A failure here moves down to the High tier through
        // HandleInterstitialHighestFailedToLoad.
        _InterstitialHighest.OnAdFailedToLoad += this.HandleInterstitialHighestFailedToLoad;
        _InterstitialHighest.OnAdOpening += this.HandleInterstitialOpened;
        _InterstitialHighest.OnAdClosed += this.HandleInterstitialClosed;
        _InterstitialHighest.OnAdLeavingApplication += this.HandleInterstitialLeftApplication;

        // LoadAd reports its result through the events above; the loaded flag is set later by
        // HandleInterstitialHighestLoaded, not here.
        _InterstitialHighest.LoadAd(request);

        // The analytics event is logged as soon as the load starts, whatever the load outcome,
        // with the unit id, scene name and build index.
        Parameter[] param_RequestInter =
        {
            new Parameter(
                "AdUnitID",
                adUnitId
            ),
            new Parameter(
                FirebaseAnalytics.ParameterLevelName,
                SceneManager.GetActiveScene().name
            ),
            new Parameter(
                FirebaseAnalytics.ParameterLevel,
                SceneManager.GetActiveScene().buildIndex
            )
        };

        FirebaseAnalytics.LogEvent(
            "RequestInterstitialHighestAd",
            param_RequestInter
        );
    }

    /// <summary>
    /// Same scene-count gate and flow as the Highest request, but the unit id is read from a remote
    /// value and not fixed in code.
    /// </summary>
    public void RequestInterstitialHighAd()
    {
        int maxScenesBetweenAds = 0;
        if (!int.TryParse(AppController.Instance.TAGsManager.getTAGsValue(TAGsManager.feature_ScenesBetweenADs),
            out maxScenesBetweenAds))
        {
            maxScenesBetweenAds = 1;
        }
        Debug.Log("TIMETRAP DEBUG: maxScenesBetweenAds = " + maxScenesBetweenAds);

        if (AppController.Instance.nortevikPlayer.ScenesPlayedFromLastAD < maxScenesBetweenAds)
        {
            Debug.Log("TIMETRAP ADsManager : NortevikShowInterstitial : ScenesPlayedFromLastAD < maxScenesBetweenAds");
            return;
        }

        // create the ad request 
        string adUnitId = AppController.Instance.TAGsManager.getTAGsValue(TAGsManager.feature_AdmobAndroidHighID);
        if (Debug.isDebugBuild)
        {
            adUnitId = TEST_AD_UNIT_ID;
        }

        if (adUnitId.Equals(string.Empty))
        {
            NortevikUtils.NortevikDebugError("TIMETRAP ADsManager : RequestInterstitialAd | adUnitId is empty");
            return;
        }
        Debug.Log("TIMETRAP ADsManager : RequestHighInterstitialAd with ID - " + adUnitId);

        this.CleanUpInterstitialAd();


        AdRequest.Builder builder = new AdRequest.Builder();
        AddTestDevices(builder,
            AppController.Instance.TAGsManager.getTAGsValue(TAGsManager.feature_ADsTestDeviceIDs));
        AddKeywords(builder,
            AppController.Instance.TAGsManager.getTAGsValue(TAGsManager.feature_AdMobKeywords));

        AdRequest request = builder.Build();

        // Initialize an InterstitialAd.
        _InterstitialHigh = new GoogleMobileAds.Api.InterstitialAd(adUnitId);

        // Register for ad events.
        _InterstitialHigh.OnAdLoaded += this.HandleInterstitialHighLoaded;
        // A failure here moves down to the Low tier through HandleInterstitialHighFailedToLoad.
        _InterstitialHigh.OnAdFailedToLoad += this.HandleInterstitialHighFailedToLoad;
        _InterstitialHigh.OnAdOpening += this.HandleInterstitialOpened;
        _InterstitialHigh.OnAdClosed += this.HandleInterstitialClosed;
        _InterstitialHigh.OnAdLeavingApplication += this.HandleInterstitialLeftApplication;

        _InterstitialHigh.LoadAd(request);
        
        Parameter[] param_RequestInter =
        {
            new Parameter(
                "AdUnitID",
                adUnitId
            ),
            new Parameter(
                FirebaseAnalytics.ParameterLevelName,
                SceneManager.GetActiveScene().name
            ),
            new Parameter(
                FirebaseAnalytics.ParameterLevel,
                SceneManager.GetActiveScene().buildIndex
            )
        };

        FirebaseAnalytics.LogEvent(
            "RequestInterstitialHighAd",
            param_RequestInter
        );
    }
    /// <summary>
    /// Unlike the other two tiers, this method has no scene-count gate, so once reached from the
    /// High failure path it always sends a request unless the id is empty.
    /// </summary>
    public void RequestInterstitialLowAd()
    {
        // create the ad request 
        string adUnitId = AppController.Instance.TAGsManager.getTAGsValue(TAGsManager.feature_AdmobAndroidID);
        if (Debug.isDebugBuild)
        {
            adUnitId = TEST_AD_UNIT_ID;
        }

        if (adUnitId.Equals(string.Empty))
        {
            NortevikUtils.NortevikDebugError("TIMETRAP ADsManager : RequestInterstitialAd | adUnitId is empty");
            return;
        }

        Debug.Log("TIMETRAP ADsManager : RequestLowInterstitialAd with ID - " + adUnitId);

        this.CleanUpInterstitialAd();

        AdRequest.Builder builder = new AdRequest.Builder();
        AddTestDevices(builder,
            AppController.Instance.TAGsManager.getTAGsValue(TAGsManager.feature_ADsTestDeviceIDs));
        AddKeywords(builder,
            AppController.Instance.TAGsManager.getTAGsValue(TAGsManager.feature_AdMobKeywords));

        AdRequest request = builder.Build();

        // Initialize an InterstitialAd.
        _InterstitialLow = new GoogleMobileAds.Api.InterstitialAd(adUnitId);

        // Register for ad events.
        _InterstitialLow.OnAdLoaded += this.HandleInterstitialLoaded;
        // The Low failure handler only cleans up, which ends the fallback chain.
        _InterstitialLow.OnAdFailedToLoad += this.HandleInterstitialFailedToLoad;
        _InterstitialLow.OnAdOpening += this.HandleInterstitialOpened;
        _InterstitialLow.OnAdClosed += this.HandleInterstitialClosed;
        _InterstitialLow.OnAdLeavingApplication += this.HandleInterstitialLeftApplication;

        _InterstitialLow.LoadAd(request);

        Parameter[] param_RequestInter =
        {
            new Parameter(
                "AdUnitID",
                adUnitId
            ),
            new Parameter(
                FirebaseAnalytics.ParameterLevelName,
                SceneManager.GetActiveScene().name
            ),
            new Parameter(
                FirebaseAnalytics.ParameterLevel,
                SceneManager.GetActiveScene().buildIndex
            )
        };

        FirebaseAnalytics.LogEvent(
            "RequestInterstitialLowAd",
            param_RequestInter
        );
    }
    #endregion

    #region VideoReward 

    /// <summary>
    /// Waits 0.5 seconds, then makes the first rewarded-video request.
    /// </summary>
    private IEnumerator RequestRewardedVideoOnStart()
    {
        yield return new WaitForSeconds(0.5f);
        RequestRewardedVideo();
    }

    public void RequestRewardedVideo()
    {
        // While offline, the method reschedules itself every 30 seconds through Invoke and does
        // nothing else, until the network is reachable.
        if (Application.internetReachability ==  NetworkReachability.NotReachable)
        {
            Debug.LogError("TIMETRAP ADsManager : Network Not Reachable, try in 30 sek");
            Invoke(nameof(RequestRewardedVideo),30f);
            return;
        }
        
        // An already loaded video is kept, so repeated calls from Show and Close do not reload it.
        if (rewardBasedVideo.IsLoaded())
        {
            return;
        }

        // create the ad request 
        string adUnitId = "ca-app-pub-YOUR_ADMOB_REWARDED_UNIT_ID";
        if (Debug.isDebugBuild)
        {
            adUnitId = "ca-app-pub-3940256099942544/5224354917";
        }

        if (adUnitId.Equals(string.Empty))
        {
            NortevikUtils.NortevikDebugError("TIMETRAP ADsManager : RequestInterstitialAd | adUnitId is empty");
            return;
        }

        Debug.Log("TIMETRAP ADsManager : RequestLowInterstitialAd with ID - " + adUnitId);
        
        // Unlike interstitials, rewarded requests add test devices but no keywords.
        AdRequest.Builder builder = new AdRequest.Builder();
        AddTestDevices(builder,
            AppController.Instance.TAGsManager.getTAGsValue(TAGsManager.feature_ADsTestDeviceIDs));

        AdRequest request = builder.Build();
        rewardBasedVideo.LoadAd(request, adUnitId);
    }

    /// <summary>
    /// Returns true and shows the video when one is loaded. Otherwise it starts a new request,
    /// shows an error dialog and returns false, so callers must not grant anything on false.
    /// </summary>
    public bool ShowRewardedVideo(DialogResiser.DialogType type)
    {
        if (rewardBasedVideo.IsLoaded())
        {
            // Must be set before Show, because the close handler reads it to pick the bonus.
            currentRewardType = type;
            rewardBasedVideo.Show();
            return true;
        }
        else
        {
            RequestRewardedVideo();
        }

        AppController.Instance.DisplayDialog("alert_error", "Can't start video…\nMake sure your network connection is active and try again");
        Debug.Log("Reward based video ad is not ready yet");
        return false;
    }
    #endregion

    /// <summary>
    /// Returns true when an interstitial was shown. On false, the level-load callback has already
    /// been called. The checks run in order and only the first failing one writes reason. Example:
    /// offline with NoAds owned gives reason "NoInternetConnection", not "NoAdsEnabled".
    /// </summary>
    public bool NortevikShowInterstitial()
    {
        bool showAds = true;
        string reason = string.Empty;
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            if (showAds)
            {
                reason = "NoInternetConnection";
                noInternetConnectionCount++;
                // Equality and not greater-or-equal, so the event is logged on the fifth offline
                // attempt only.
                if (noInternetConnectionCount == 5)
                {
                    FirebaseAnalytics.LogEvent("NoInternetConnectionForAds");
                }
                showAds = false;
            }
        }

        // Owning either no-ads feature suppresses interstitials.
        if ((AppController.Instance.nortevikPlayer.FeatureNoAds || AppController.Instance.nortevikPlayer.FeatureUnlockNoAds))
        {
            if (showAds)
            {
                reason = "NoAdsEnabled";
                Debug.Log("TIMETRAP ADsManager : NortevikShowInterstitial : user has NoAds feature");
                showAds = false;
            }
        }

        // Nothing is shown unless at least one tier has finished loading.
        if (!isHighInterstitialLoaded && !isLowInterstitialLoaded && !isHighestInterstitialLoaded)
        {
            if (showAds)
            {
                reason = "AdsNotReady";
                Debug.Log("TIMETRAP ADsManager : NortevikShowInterstitial : no ads ready");
                showAds = false;
            }
        }

        // In the scene at build index 56, ads are held back until the PlayerPrefs key
        // isLastDialogShown exists.
        if (SceneManager.GetActiveScene().buildIndex == 56 &&
            !PlayerPrefs.HasKey("isLastDialogShown"))
        {
            if (showAds)
            {
                reason = "ShowLastDialog";

                showAds = false;
            }
        }

        if (showAds)
        {
            Debug.Log("TIMETRAP ADsManager : NortevikShowInterstitial - show ads");
            // The counter is reset before Show, so it is reset even when Show then throws.
            AppController.Instance.nortevikPlayer.ScenesPlayedFromLastAD = 0;
            try
            {
                // Only one ad is shown, picked in the order High, Low, Highest, which differs from
                // the order in which the tiers are requested.
                if (isHighInterstitialLoaded)
                {
                    _InterstitialHigh.Show();
                }
                else if (isLowInterstitialLoaded)
                {
                    _InterstitialLow.Show();
                }
                else if(isHighestInterstitialLoaded)
                {
                    _InterstitialHighest.Show();
                }


            }
            catch (Exception exc)
            {
                // Treating an exception as not shown sends control to the block below, so the
                // level-load callback still runs.
                showAds = false;
                NortevikUtils.NortevikDebugError("TIMETRAP ADsManager : NortevikShowInterstitial | _Interstitial.Show exception: " +
                                       exc.Message);
            }
        }

        // When an ad is shown, the callback is left to Update after the close event; here it runs
        // at once, along with the reason event.
        if (!showAds)
        {
            Debug.Log("TIMETRAP ADsManager : NortevikShowInterstitial - Invoke onCloseAction callback");

            FirebaseAnalytics.LogEvent("AdsNotShowing", "Reason", reason);
            AppController.Instance.helperCallbackLoadLevel();
            return false;
        }

        return true;
    }

    void AddTestDevices(AdRequest.Builder builder, string tagString)
    {
        // Commas, semicolons and spaces all separate ids, and empty entries are dropped. Example:
        // "a, b;;c" adds a, b and c, and an empty string adds nothing.
        string[] devices = tagString.Split(new string[] {",", ";", " "}, StringSplitOptions.RemoveEmptyEntries);
        foreach (string device in devices)
        {
            Debug.Log("TIMETRAP ADsManager : AddTestDevices - " + device);
            builder.AddTestDevice(device);
        }
        Debug.Log("TIMETRAP ADsManager : builder.TestDevices count - " + builder.TestDevices.Count);
    }

    void AddKeywords(AdRequest.Builder builder, string tagString)
    {
        // Parsed the same way as test devices: "x,y z" adds three keywords.
        string[] keywords = tagString.Split(new string[] {",", ";", " "}, StringSplitOptions.RemoveEmptyEntries);
        foreach (string keyword in keywords)
        {
            builder.AddKeyword(keyword);
        }
        Debug.Log("TIMETRAP ADsManager : builder.Keywords count - " + builder.Keywords.Count);
    }

    /// <summary>
    /// Setting this flag is what lets NortevikShowInterstitial pick this tier; the log shows the
    /// date only, not the time.
    /// </summary>
    public void HandleInterstitialHighestLoaded(object sender, EventArgs args)
    {
        isHighestInterstitialLoaded = true;
        DateTime thisDay = DateTime.Now;
        Debug.Log("TIMETRAP ADsManager : Interstitial Highest was loaded at " + thisDay.ToLongDateString());
    }
    public void HandleInterstitialHighLoaded(object sender, EventArgs args)
    {
        isHighInterstitialLoaded = true;
        DateTime thisDay = DateTime.Now;
        Debug.Log("TIMETRAP ADsManager : Interstitial High was loaded at " + thisDay.ToLongDateString());
    }
    
    public void HandleInterstitialLoaded(object sender, EventArgs args)
    {
        isLowInterstitialLoaded = true;
        DateTime thisDay = DateTime.Now;
        Debug.Log("TIMETRAP ADsManager : Interstitial Low was loaded at " + thisDay.ToLongDateString());
    }

    /// <summary>
    /// Cleans up and then tries the High tier, which still goes through its own scene-count gate
    /// and empty-id check.
    /// </summary>
    public void HandleInterstitialHighestFailedToLoad(object sender, AdFailedToLoadEventArgs e)
    {
        Debug.Log("TIMETRAP ADsManager : Interstitial Highest failed Start");
        CleanUpInterstitialAd();
        
        RequestInterstitialHighAd();
        Debug.Log("TIMETRAP ADsManager : Interstitial Highest failed to load: \"" + e.Message + "\"");
    }
    
    /// <summary>
    /// Cleans up and then tries the Low tier, which has no scene-count gate.
    /// </summary>
    public void HandleInterstitialHighFailedToLoad(object sender, AdFailedToLoadEventArgs e)
    {
        Debug.Log("TIMETRAP ADsManager : Interstitial High failed Start");
        CleanUpInterstitialAd();
        
        RequestInterstitialLowAd();
        Debug.Log("TIMETRAP ADsManager : Interstitial High failed to load: \"" + e.Message + "\"");
    }
    
    /// <summary>
    /// Last step of the fallback chain: it cleans up and no further request is made.
    /// </summary>
    public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs e)
    {
        CleanUpInterstitialAd();
        Debug.Log("TIMETRAP ADsManager : Interstitial Low failed to load: \"" + e.Message + "\"");
    }

    /// <summary>
    /// Only raises the flag; Update runs the level callback and cleanup.
    /// </summary>
    public void HandleInterstitialClosed(object sender, EventArgs args)
    {
        Debug.Log("TIMETRAP ADsManager : Interstitial was closed");
        isInterstitialClosed = true;
    }

    /// <summary>
    /// Uses the same flag order as NortevikShowInterstitial, so the logged name matches the tier
    /// that was shown. Under the AdUnitID parameter it logs a tier name rather than the unit id.
    /// </summary>
    public void HandleInterstitialOpened(object sender, EventArgs args)
    {
        Debug.Log("TIMETRAP ADsManager : HandleInterstitialOpened");
        var interstitialName = String.Empty;
        if (isHighInterstitialLoaded)
        {
            interstitialName = "InterstitialHigh";
        }
        else if(isLowInterstitialLoaded)
        {
            interstitialName = "InterstitialLow";
        }
       else if(isHighestInterstitialLoaded)
        {
            interstitialName = "InterstitialHighest";
        }
        Parameter[] param_RequestInter =
        {
            new Parameter(
                "AdUnitID",
                interstitialName
            ),
            new Parameter(
                FirebaseAnalytics.ParameterLevelName,
                SceneManager.GetActiveScene().name
            ),
            new Parameter(
                FirebaseAnalytics.ParameterLevel,
                SceneManager.GetActiveScene().buildIndex
            )
        };

        FirebaseAnalytics.LogEvent(
            "OpenInterstitial",
            param_RequestInter
        );
    }

    void HandleInterstitialClosing(object sender, EventArgs args)
    {
        Debug.Log("TIMETRAP ADsManager : HandleInterstitialClosing");
    }

    /// <summary>
    /// Leaving the app runs the level callback and destroys the interstitials at once, without
    /// waiting for Update.
    /// </summary>
    public void HandleInterstitialLeftApplication(object sender, EventArgs args)
    {
        Debug.Log("TIMETRAP ADsManager : HandleInterstitialLeftApplication - Destroy ads");

        AppController.Instance.helperCallbackLoadLevel();

        CleanUpInterstitialAd();
    }

    #region RewardedVideoEventMethods

    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
        Debug.Log("HandleRewardBasedVideoLoaded event received");
    }

    /// <summary>
    /// No retry is scheduled here; a new request comes from ShowRewardedVideo when nothing is
    /// loaded, or from the close handler.
    /// </summary>
    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.Log("HandleRewardBasedVideoFailedToLoad event received with message: " + args.Message);
    }

    public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
    {
        // Turns the WallGO object on while the video plays; the close handler turns it off again
        // in the branches below.
        GameButtonsPanel.Instance.WallGO.SetActive(true);
        Debug.Log("HandleRewardBasedVideoOpened event received");
    }

    public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
    {
        Debug.Log("HandleRewardBasedVideoStarted event received");
    }

    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        Debug.Log("HandleRewardBasedVideoClosed event received");

        // Grants the bonus only if the rewarded event arrived before the close.
        if (isRewardedVideoWatched)
        {
            switch (currentRewardType)
            {
                // FastHint clears the day-ended hint flag and, when the Hint/timer object exists,
                // hides the timer and reward image and stops the hint timer and every coroutine on
                // the GuiPanel component.
                case DialogResiser.DialogType.FastHint:
                    GameButtonsPanel.Instance.WallGO.SetActive(false);
                    AppController.Instance.IsDayEndedForHintBonus = false;
                    if (GameObject.Find("Hint/timer") != null)
                    {
                        GameObject.Find("Hint/timer").SetActive(false);
                        GameObject.Find("Hint/rewardImage").SetActive(false);
                        GameObject.Find("GuiPanel").GetComponent<GameButtonsPanel>().StopsHintBlockTimer();
                        GameObject.Find("GuiPanel").GetComponent<GameButtonsPanel>().StopAllCoroutines();
                    }

                    break;
                case DialogResiser.DialogType.PreviewHint:
                    GameButtonsPanel.Instance.WallGO.SetActive(false);
                    // PreviewHint adds 3 preview hints to the player.
                    AppController.Instance.nortevikPlayer.AddPreviewHint(3);
                    break;
                case DialogResiser.DialogType.Skip:
                    GameButtonsPanel.Instance.WallGO.SetActive(false);
                    // Skip loads the next scene by build index after a one-second wait.
                    StartCoroutine(LoadSceneAfterWait());
                    break;
                default:
                    break;
            }

            // Reset so that a later video closed without its reward grants nothing.
            isRewardedVideoWatched = false;
        }
        else
        {
            GameButtonsPanel.Instance.WallGO.SetActive(false);
        }

        // Every close, rewarded or not, starts loading the next video.
        RequestRewardedVideo();
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        string type = args.Type;
        double amount = args.Amount;
        // The SDK's reward type and amount are only logged; the bonus itself depends on
        // currentRewardType in the close handler.
        isRewardedVideoWatched = true;
        Debug.Log("HandleRewardBasedVideoRewarded event received for " + amount.ToString() + " " + type);
    }

    public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
        Debug.Log("HandleRewardBasedVideoLeftApplication event received");
    }
    #endregion

    IEnumerator LoadSceneAfterWait()
    {
        yield return new WaitForSeconds(1);
        // Moves to the scene whose build index is one above the active scene's.
        AppController.Instance.MoveToLevel(SceneManager.GetActiveScene().buildIndex + 1, false);
    }
    
}
