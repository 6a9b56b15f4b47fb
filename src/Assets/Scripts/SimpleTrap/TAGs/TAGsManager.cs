using Firebase;
using Firebase.RemoteConfig;
using System.Collections.Generic;
using System.Threading.Tasks;
using timetrap.domain;
using UnityEngine;

public class TAGsManager : MonoBehaviour
{
    // public static keys
    public static string TAGs_IS_LOADED = "TAGs_IS_LOADED";
    public static string iap_PreviewHintPackSize = "iap_PreviewHintPackSize";

    public static string feature_PreviewHint_InitialCount = "feature_PreviewHint_InitialCount";
    public static string feature_PreviewHint_DefaultRewards = "feature_PreviewHint_DefaultRewards";
    public static string feature_ScenesBetweenADs = "feature_ScenesBetweenADs";
    public static string feature_HintTimeout = "HintTimeout";

    public static string feature_ADsTestDeviceIDs = "ADsTestDeviceIDs";

    public static string feature_AdmobAndroidID = "AdmobAndroidID";
    public static string feature_AdmobAndroidHighID = "AdmobAndroidHighID";
    public static string feature_AdMobKeywords = "AdMobKeywords";

    public static string feature_ScenesBetweenRateDialog = "feature_ScenesBetweenRateDialog";
    public static string feature_ScenesBetweenOpenAllDialog = "feature_ScenesBetweenOpenAllDialog";
    public static string feature_StartSceneOpenAllDialog = "feature_StartSceneOpenAllDialog";
    public static string feature_RateURL = "feature_RateURL";
    public static string feature_PhotoHintGiftLevels = "feature_PhotoHintGiftLevels";
    public static string feature_PhotoHintGiftCount = "feature_PhotoHintGiftCount";
    public static string feature_TestID = "feature_TestID";

    public static string debug_openAllScenes = "openAllScenes";
    public static string openLocationPoints = "openLocationPoints";

    // public static values
    public static int iap_PreviewHintPackDefaultSize = 10;

    public static string promo_startPromoSessionCount = "promo_startPromoSessionCount";
    public static string promo_sessionsBetweenPromo = "promo_sessionsBetweenPromo";
    public static string promo_timeBetweenPromo = "promo_timeBetweenPromo";
    public static string promo_applicationIDForPromo = "promo_applicationIDForPromo";
    public static string promo_galleryGameID = "promo_galleryGameID";

    // private vars
    private bool firebaseIsInitialized;
    private bool isConfigFetched;

    private Dictionary<string, object> _defaultValues =
        new Dictionary<string, object>();

    private string galleryPriority = string.Empty;

    // Use this for initialization
    void Start()
    {
        AddDefaultValues();

        FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
        {
            DependencyStatus dependencyStatus = task.Result;
            if (dependencyStatus == DependencyStatus.Available)
            {
                firebaseIsInitialized = true;

                Firebase.RemoteConfig.FirebaseRemoteConfig.SetDefaults(_defaultValues);
                InitializeFirebaseComponents();
            }
            else
            {
                Debug.LogError(System.String.Format(
                  "Could not resolve all Firebase dependencies: {0}", dependencyStatus));
                firebaseIsInitialized = false;
            }
        });
    }

    void OnApplicationFocus(bool hasFocus)
    {
        if (firebaseIsInitialized && isConfigFetched)
        {
            if (hasFocus)
            {
                double sinceLastFetched = (System.DateTime.UtcNow - FirebaseRemoteConfig.Info.FetchTime).TotalHours;

                if ((sinceLastFetched > 12))
                {
                    isConfigFetched = false;
                    InitializeFirebaseComponents();
                }
            }
        }
    }

    void InitializeFirebaseComponents()
    {
        Task fetchTask = Task.WhenAll(new Task[] { InitializeRemoteConfig() })
            .ContinueWith(task =>
            {
                Firebase.RemoteConfig.FirebaseRemoteConfig.ActivateFetched();
                isConfigFetched = true;
            });
    }

    Task InitializeRemoteConfig()
    {
        return FirebaseRemoteConfig.FetchAsync(System.TimeSpan.Zero);
    }

    private void AddDefaultValues()
    {
        _defaultValues.Add(NortevikPurchasing.IapId_FastHint, "FastHint:Ever");
        _defaultValues.Add(NortevikPurchasing.IapId_NoAds, "NoAds:Ever");
        _defaultValues.Add(NortevikPurchasing.IapId_UnlockNoAds, "UnlockNoAds:Ever");
        _defaultValues.Add(NortevikPurchasing.IapId_Skip, "Skip:Ever");
        _defaultValues.Add(NortevikPurchasing.IapId_GoldMaster, "FastHint:Ever, Skip:Ever, NoAds:Ever, PreviewHint:Ever");
        _defaultValues.Add(NortevikPurchasing.IapId_LikeABoss, "FastHint:Ever, Skip:Ever, NoAds:Ever, PreviewHint:50");
        _defaultValues.Add(NortevikPurchasing.IapId_PreviewHintPack, "PreviewHint:" + iap_PreviewHintPackDefaultSize.ToString());
        _defaultValues.Add(NortevikPurchasing.IapId_PreviewHintPack + "Size", iap_PreviewHintPackDefaultSize.ToString());
        _defaultValues.Add(NortevikPlayer.FeatureId_PreviewHint + "_InitialCount", "3");
        _defaultValues.Add(NortevikPlayer.FeatureId_PreviewHint + "_DefaultRewards", "0");

        _defaultValues.Add(feature_ScenesBetweenADs, "1");

        _defaultValues.Add(feature_ADsTestDeviceIDs,
            "TEST_DEVICE_ID_1,TEST_DEVICE_ID_2,TEST_DEVICE_ID_3," +
            "TEST_DEVICE_ID_4,TEST_DEVICE_ID_5,TEST_DEVICE_ID_6," +
            "TEST_DEVICE_ID_7,TEST_DEVICE_ID_8,TEST_DEVICE_ID_9");

        _defaultValues.Add(feature_HintTimeout, "30");

        _defaultValues.Add(openLocationPoints, "26:2,38:3,50:4,60:5,66:6");

#if UNITY_ANDROID
        if (Application.platform == RuntimePlatform.Android)
        {
            if (AppController.Instance.subPlatform.Equals(AndroidSubPlatform.GooglePlay))
            {
                _defaultValues.Add(feature_AdmobAndroidID, "YOUR_ADMOB_AD_UNIT_ID_1");
                _defaultValues.Add(feature_AdmobAndroidHighID, "YOUR_ADMOB_AD_UNIT_ID_2");
                _defaultValues.Add(feature_RateURL, "market://details?id=com.zenvozo.timetrap");
            }
            else if (AppController.Instance.subPlatform.Equals(AndroidSubPlatform.SamsungGalaxyApps))
            {
                _defaultValues.Add(feature_AdmobAndroidID, "YOUR_ADMOB_AD_UNIT_ID_3");
                _defaultValues.Add(feature_AdmobAndroidHighID, "YOUR_ADMOB_AD_UNIT_ID_4");
                _defaultValues.Add(feature_RateURL, "samsungapps://ProductDetail/com.zenvozo.timetrap");
            }
            else if (AppController.Instance.subPlatform.Equals(AndroidSubPlatform.Amazon))
            {
                _defaultValues.Add(feature_AdmobAndroidID, "YOUR_ADMOB_AD_UNIT_ID_5");
                _defaultValues.Add(feature_AdmobAndroidHighID, "YOUR_ADMOB_AD_UNIT_ID_6");
                _defaultValues.Add(feature_RateURL, "amzn://apps/android?p=com.zenvozo.amazon.hiddenobjects.timetrap");
            }
            else if (AppController.Instance.subPlatform.Equals(AndroidSubPlatform.AmazonUnderground))
            {
                _defaultValues.Add(feature_AdmobAndroidID, "YOUR_ADMOB_AD_UNIT_ID_7");
                _defaultValues.Add(feature_AdmobAndroidHighID, "YOUR_ADMOB_AD_UNIT_ID_7");
                _defaultValues.Add(feature_RateURL, "amzn://apps/android?p=com.zenvozo.timetrap.underground");
            }
        }
#endif
        if (Application.platform == RuntimePlatform.OSXPlayer)
        {
            _defaultValues.Add(feature_RateURL, "https://itunes.apple.com/app/time-trap-hidden-objects-game/id1143551615?mt=12");
        }
        _defaultValues.Add(feature_ScenesBetweenRateDialog, "6");
        _defaultValues.Add(feature_PhotoHintGiftCount, "3");
        _defaultValues.Add(feature_PhotoHintGiftLevels, "5,14");
        _defaultValues.Add(feature_TestID, "YOUR_TEST_ID; ");
        _defaultValues.Add(feature_AdMobKeywords, string.Empty);
        _defaultValues.Add(debug_openAllScenes, "NO");

        _defaultValues.Add(promo_startPromoSessionCount, "2");
        _defaultValues.Add(promo_sessionsBetweenPromo, "1");
        _defaultValues.Add(promo_timeBetweenPromo, "12");

        _defaultValues.Add(promo_galleryGameID,
        "com.zenvozo.hiddenobjectadventure.vampire,com.zenvozo.hiddenobjectgames.doggy,com.zenvozo.findobjects.monsters,"
        + "com.zenvozo.hiddenobjectadventure.aroundtheworld,com.zenvozo.findthehiddenobjects.captainnemo,"
        + "com.zenvozo.hiddenobjectsfairytale.beauty,com.zenvozo.holmes,com.zenvozo.find.objects.photohunt,"
        + "com.zenvozo.sherlockholmes.trapforhunter,com.zenvozo.hiddenitems.alicethroughthelookingglass,"
        + "com.zenvozo.seekandfind.aliceinwonderland,com.zenvozo.zombies,com.zenvozo.hiddenobjectgames.loveromance,");


        _defaultValues.Add(feature_ScenesBetweenOpenAllDialog, "1");
        _defaultValues.Add(feature_StartSceneOpenAllDialog, "7");

        if (AppController.Instance.subPlatform.Equals(AndroidSubPlatform.Amazon))
        {
            _defaultValues.Add(promo_applicationIDForPromo, "com.zenvozo.holmes");
        }
        else
        {
            _defaultValues.Add(promo_applicationIDForPromo, "com.zenvozo.holmes,com.zenvozo.hiddenobjectgames.loveromance,com.zenvozo.zombies");
        }
    }

    public string getTAGsValue(string key)
    {
        string currTAG = string.Empty;
        if (firebaseIsInitialized)
        {
            currTAG = Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue(key).StringValue;

            if (currTAG == string.Empty)
            {
                currTAG = GetDefaultValue(key);
            }

            Debug.Log("TIMETRAP TAGsManager : TAGs was loaded | currTAG:key = " + currTAG + ":" + key);

            return currTAG;
        }
        else
        {
            return GetDefaultValue(key);
        }
    }

    private string GetDefaultValue(string key)
    {
        Debug.Log("TIMETRAP TAGsManager : TAGs not updated -> load default");

        object currTAG;
        if (_defaultValues.TryGetValue(key, out currTAG))
        {
            Debug.Log("TIMETRAP TAGsManager : _defaultValues | currTAG:key = " + currTAG + ":" + key);
            return currTAG.ToString();
        }

        Debug.Log("ERROR : TIMETRAP TAGsManager : getTAGsValue - " + key + " - no such key in _defaultValues");
        return null;
    }
}
