// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api): ads load, open, reward and close on later frames, and say so in the log.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId) => Debug.Log("GoogleMobileAds: MobileAds.Initialize(" + appId + ")");
    }

    public class AdRequest
    {
        /// <summary>
        /// The builder's test devices and keywords are dropped here; the real AdRequest carries
        /// them to the ad server.
        /// </summary>
        private AdRequest(Builder builder)
        {
        }

        public class Builder
        {
            public List<string> TestDevices { get; } = new List<string>();
            public HashSet<string> Keywords { get; } = new HashSet<string>();

            public Builder AddTestDevice(string deviceId) { TestDevices.Add(deviceId); return this; }
            public Builder AddKeyword(string keyword) { Keywords.Add(keyword); return this; }
            public AdRequest Build() => new AdRequest(this);
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    // What both ad kinds share: loading, answered on a later frame.
    internal sealed class AdState
    {
        internal bool loaded, loading, destroyed;

        internal void Load(string what, Action onLoaded, Action<AdFailedToLoadEventArgs> onFailed)
        {
            Debug.Log("GoogleMobileAds: " + what + ".LoadAd");
            loading = true;
            SdkState.Later(() =>
            {
                loading = false;
                if (destroyed) return;
                // Loads fail here only when the device reports no network; the real SDK can also
                // fail for other reasons, such as no fill.
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    Debug.Log("GoogleMobileAds: " + what + " failed to load: Network Error");
                    onFailed(new AdFailedToLoadEventArgs { Message = "Network Error" });
                    return;
                }
                loaded = true;
                Debug.Log("GoogleMobileAds: " + what + " loaded");
                onLoaded();
            });
        }
    }

    public class InterstitialAd
    {
        private readonly string adUnitId;
        private readonly AdState state = new AdState();

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication { add { } remove { } } // the stand-in never leaves the app

        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
            Debug.Log("GoogleMobileAds: new " + Describe());
        }

        private string Describe() => "InterstitialAd(" + adUnitId + ")";

        public void LoadAd(AdRequest request) =>
            state.Load(Describe(), () => OnAdLoaded?.Invoke(this, EventArgs.Empty), e => OnAdFailedToLoad?.Invoke(this, e));

        public bool IsLoaded() => state.loaded && !state.destroyed;

        public void Show()
        {
            if (!IsLoaded()) { Debug.Log("GoogleMobileAds: " + Describe() + ".Show: not ready"); return; }
            state.loaded = false;
            Debug.Log("GoogleMobileAds: " + Describe() + ".Show: opening");
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            // Closes on a later frame without user input; a real interstitial stays open until the
            // user dismisses it.
            SdkState.Later(() =>
            {
                Debug.Log("GoogleMobileAds: " + Describe() + " closed");
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            });
        }

        public void Destroy()
        {
            Debug.Log("GoogleMobileAds: " + Describe() + ".Destroy");
            state.destroyed = true;
            state.loaded = false;
        }
    }

    public class RewardBasedVideoAd
    {
        private static RewardBasedVideoAd instance;
        private string adUnitId = "";
        private readonly AdState state = new AdState();

        public static RewardBasedVideoAd Instance => instance ?? (instance = new RewardBasedVideoAd());

        internal static void ResetAll() => instance = null;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication { add { } remove { } } // the stand-in never leaves the app

        private RewardBasedVideoAd() { }

        private string Describe() => "RewardBasedVideoAd(" + adUnitId + ")";

        public void LoadAd(AdRequest request, string adUnitId)
        {
            if (state.loading) { Debug.Log("GoogleMobileAds: " + Describe() + ".LoadAd: already loading"); return; }
            this.adUnitId = adUnitId;
            state.Load(Describe(), () => OnAdLoaded?.Invoke(this, EventArgs.Empty), e => OnAdFailedToLoad?.Invoke(this, e));
        }

        public bool IsLoaded() => state.loaded;

        public void Show()
        {
            if (!IsLoaded()) { Debug.Log("GoogleMobileAds: " + Describe() + ".Show: not ready"); return; }
            state.loaded = false;
            Debug.Log("GoogleMobileAds: " + Describe() + ".Show: opening");
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            OnAdStarted?.Invoke(this, EventArgs.Empty);
            SdkState.Later(() =>
            {
                // The reward is fixed and always granted here. The real SDK reports the type and
                // amount set for the ad unit, and only when the video is watched through.
                var reward = new Reward { Type = "Reward", Amount = 1 };
                Debug.Log("GoogleMobileAds: " + Describe() + " rewarded " + reward.Amount + " " + reward.Type);
                OnAdRewarded?.Invoke(this, reward);
                Debug.Log("GoogleMobileAds: " + Describe() + " closed");
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            });
        }
    }
}
