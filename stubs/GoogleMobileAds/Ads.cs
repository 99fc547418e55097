// Stand-in for the Google Mobile Ads SDK (an ad service, not rebuilt): LoadAd loads at once and
// raises OnAdLoaded (OnAdFailedToLoad while MobileAds.Offline is set, or once destroyed); Show
// prints that the ad was shown and raises OnAdOpening, OnAdRewarded for a rewarded video, then
// OnAdClosed; Click stands for the player tapping the ad and leaving the app.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        // A device without a network: every load fails.
        public static bool Offline;
        public static void Initialize(string appId) => Debug.Log("[ads] initialized " + appId);
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public enum AdPosition { Top, Bottom }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message;
    }

    public abstract class Ad
    {
        public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdClosed, OnAdLeavingApplication;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        protected string adUnitId;
        bool loaded, destroyed;

        public bool IsLoaded() => loaded;

        protected void Load()
        {
            loaded = !destroyed && !MobileAds.Offline;
            if (loaded) OnAdLoaded?.Invoke(this, EventArgs.Empty);
            else OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = destroyed ? "Ad destroyed" : "No network" });
        }

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Debug.Log("[ad] " + GetType().Name + " shown: " + adUnitId);
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            Rewarded();
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void Rewarded() { }

        public void Click() => OnAdLeavingApplication?.Invoke(this, EventArgs.Empty);

        public void Destroy() => loaded = !(destroyed = true);
    }

    public class InterstitialAd : Ad
    {
        public InterstitialAd(string adUnitId) => this.adUnitId = adUnitId;
        public void LoadAd(AdRequest request) => Load();
    }

    public class BannerView : Ad
    {
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) => this.adUnitId = adUnitId;
        public void LoadAd(AdRequest request) => Load();
    }

    public class RewardBasedVideoAd : Ad
    {
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();
        public event EventHandler<EventArgs> OnAdRewarded;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            this.adUnitId = adUnitId;
            Load();
        }

        protected override void Rewarded() => OnAdRewarded?.Invoke(this, EventArgs.Empty);
    }
}
