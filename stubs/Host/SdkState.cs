// Stand-in host support for the SDK stand-ins: resets their static state between tests and runs their answers on a later frame.
using System;

namespace UnityEngine
{
    internal static class SdkState
    {
        private static int generation;

        // Runs a at the next frame, unless Reset was called in between (answers of a finished test are dropped).
        internal static void Later(Action a)
        {
            int g = generation;
            Engine.Post(() => { if (g == generation) a(); });
        }

        internal static void Reset()
        {
            generation++;
            global::DG.Tweening.DOTween.ResetAll();
            global::SmartLocalization.LanguageManager.ResetAll();
            Purchasing.StandInStore.ResetAll();
            global::GoogleMobileAds.Api.RewardBasedVideoAd.ResetAll();
            SocialPlatforms.Local.ResetAll();
            global::GooglePlayGames.PlayGamesPlatform.ResetPlatform();
            global::Firebase.RemoteConfig.FirebaseRemoteConfig.ResetAll();
            global::OneSignal.ResetAll();
        }
    }
}
