/*
 * Wraps the Google Mobile Ads Unity plugin to serve one interstitial, one rewarded video and one
 * banner, choosing iOS or Android IDs by the running platform. A single instance survives scene
 * loads. Start initializes the SDK and hooks the shared rewarded-video object once, while the
 * interstitial and banner objects are rebuilt on every request. Plugin callbacks are forwarded to
 * parameterless C# events that other scripts subscribe to. The Show methods return false when
 * nothing is loaded, so the expected order is request, wait for the matching loaded event, then
 * show.
 */
using System;
using GoogleMobileAds.Api;
using UnityEngine;

public class AdController : MonoBehaviour {
    /// <summary>
    /// Takes no arguments, so subscribers learn only which event happened; plugin event args such
    /// as failure details or reward data are dropped.
    /// </summary>
    public delegate void HandleAd ();

    /// <summary>
    /// Null until the first RequestInterstitial and replaced by a new object on each later request.
    /// </summary>
    private InterstitialAd intAd;

    /// <summary>
    /// Assigned in Init from the plugin's shared instance, so it is null until Start has run;
    /// RequestRewardedAd, ShowRewarded and isRewardedLoaded all need that to have happened.
    /// </summary>
    private RewardBasedVideoAd rewardBasedVideo;

    /// <summary>
    /// Replaced on each RequestBannerAd; DestroyBannerAd leaves the field pointing at the destroyed
    /// view.
    /// </summary>
    private BannerView bannerAd;

    public static AdController Instance;

    /// <summary>
    /// Serialized, so a value set in the inspector overrides these initializers; only the ID
    /// matching IsIOS is ever read.
    /// </summary>
    [SerializeField] private string Android_MobileAdsAppId = "YOUR_ANDROID_ADMOB_APP_ID";
    [SerializeField] private string IOS_MobileAdsAppId = "YOUR_IOS_ADMOB_APP_ID";

    [SerializeField] private string Android_InterstitialAdId = "YOUR_ANDROID_INTERSTITIAL_AD_UNIT_ID";
    [SerializeField] private string Android_RewardedAdId = "YOUR_ANDROID_REWARDED_AD_UNIT_ID";
    [SerializeField] private string Android_BannerAdId = "YOUR_ANDROID_BANNER_AD_UNIT_ID";

    [SerializeField] private string IOS_InterstitialAdId = "YOUR_IOS_INTERSTITIAL_AD_UNIT_ID";
    [SerializeField] private string IOS_RewardedAdId = "YOUR_IOS_REWARDED_AD_UNIT_ID";
    [SerializeField] private string IOS_BannerAdId = "YOUR_IOS_BANNER_AD_UNIT_ID";

    /// <summary>
    /// Every platform other than an iPhone player, the editor included, falls through to the
    /// Android IDs.
    /// </summary>
    private static bool IsIOS => Application.platform == RuntimePlatform.IPhonePlayer;

    /// <summary>
    /// All of these events are null-checked before they are raised, so having no subscribers is
    /// allowed.
    /// </summary>
    public event HandleAd OnIntAdLoaded;

    public event HandleAd OnIntAdOpening;

    public event HandleAd OnIntAdClosed;

    public event HandleAd OnIntAdLeavingApp;

    public event HandleAd OnIntAdFailedToLoad;

    public event HandleAd OnRewardedLoaded;

    public event HandleAd OnRewardedOpening;

    public event HandleAd OnRewardedClosed;

    public event HandleAd OnRewardedLeavingApp;

    public event HandleAd OnRewardedRewarded;

    public event HandleAd OnRewardedFailedToLoad;

    public event HandleAd OnBannerLoaded;

    public event HandleAd OnBannerFailedToLoad;

    public event HandleAd OnBannerClosed;

    public event HandleAd OnBannerLeavingApp;

    public event HandleAd OnBannerOpening;

    /// <summary>
    /// The first instance claims Instance and persists across scenes. A later duplicate destroys
    /// only this component, not its GameObject.
    /// </summary>
    private void Awake () {
        if (Instance == null) {
            Instance = this;
            DontDestroyOnLoad (this);
        } else {
            if (Instance != this) {
                Destroy (this);
            }
        }
    }

    private void Start () {
        Init ();
    }

    /// <summary>
    /// The rewarded handlers are attached here, once, because RewardBasedVideoAd.Instance is one
    /// shared object. Attaching them per request would stack duplicate handlers and raise each
    /// event several times.
    /// </summary>
    private void Init () {
        MobileAds.Initialize (IsIOS ? IOS_MobileAdsAppId : Android_MobileAdsAppId);
        rewardBasedVideo = RewardBasedVideoAd.Instance;
        rewardBasedVideo.OnAdClosed += OnRewardedAdClosed;
        rewardBasedVideo.OnAdLoaded += OnRewardedAdLoaded;
        rewardBasedVideo.OnAdOpening += OnRewardedAdOpening;
        rewardBasedVideo.OnAdFailedToLoad += OnRewardedAdFailedToLoad;
        rewardBasedVideo.OnAdLeavingApplication += OnRewardedAdLeavingApplication;
        rewardBasedVideo.OnAdRewarded += OnRewardedAdRewarded;
    }

    /// <summary>
    /// The previous interstitial is destroyed before its replacement is built, so only one native
    /// ad exists at a time. Each new object gets its own handlers. Loading is asynchronous: the
    /// outcome arrives later through OnIntAdLoaded or OnIntAdFailedToLoad.
    /// </summary>
    public void RequestInterstitial () {
        string adUnitId = IsIOS ? IOS_InterstitialAdId : Android_InterstitialAdId;

        if (intAd != null) {
            intAd.Destroy ();
        }

        intAd = new InterstitialAd (adUnitId);

        intAd.OnAdClosed += OnInterstitialAdClosed;
        intAd.OnAdFailedToLoad += OnInterstitialAdFailedToLoad;
        intAd.OnAdLeavingApplication += OnInterstitialAdLeavingApplication;
        intAd.OnAdLoaded += OnInterstitialAdLoaded;
        intAd.OnAdOpening += OnInterstitialAdOpening;

        AdRequest request = new AdRequest.Builder ().Build ();

        intAd.LoadAd (request);
    }

    /// <summary>
    /// Reuses the single shared rewarded object and the handlers attached in Init; only the unit ID
    /// and a fresh request are supplied here.
    /// </summary>
    public void RequestRewardedAd () {
        string adUnitId = IsIOS ? IOS_RewardedAdId : Android_RewardedAdId;

        AdRequest request = new AdRequest.Builder ().Build ();

        // Load the Rewarded Video ad with the request.
        rewardBasedVideo.LoadAd (request, adUnitId);
    }

    /// <summary>
    /// Any existing banner is destroyed first. The new one uses SmartBanner sizing at the caller's
    /// position, for example AdPosition.Bottom.
    /// </summary>
    public void RequestBannerAd (AdPosition position) {
        if (bannerAd != null) {
            bannerAd.Destroy ();
        }

        string adUnitId = IsIOS ? IOS_BannerAdId : Android_BannerAdId;

        bannerAd = new BannerView (adUnitId, AdSize.SmartBanner, position);
        bannerAd.OnAdClosed += OnBannerAdClosed;
        bannerAd.OnAdFailedToLoad += OnBannerAdFailedToLoad;
        bannerAd.OnAdLeavingApplication += OnBannerAdLeavingApp;
        bannerAd.OnAdLoaded += OnBannerAdLoaded;
        bannerAd.OnAdOpening += OnBannerAdOpening;
        AdRequest request = new AdRequest.Builder ().Build ();

        bannerAd.LoadAd (request);
    }

    /// <summary>
    /// Only the native view is destroyed; the reference stays set, and the next RequestBannerAd
    /// builds a fresh banner anyway.
    /// </summary>
    public void DestroyBannerAd () {
        if (bannerAd != null)
            bannerAd.Destroy ();
    }

    /// <summary>
    /// intAd is created only by RequestInterstitial. Returns false when nothing is requested or
    /// loaded so the caller can carry on without an ad.
    /// </summary>
    public bool ShowInterstitial () {
        if (isInterstitialLoaded ()) {
            intAd.Show ();
            return true;
        } else {
            print ("Not yet loaded");
            return false;
        }
    }

    /// <summary>
    /// The reward is reported separately, through OnRewardedRewarded, and not through
    /// OnRewardedClosed, so callers granting a reward should listen to that event.
    /// </summary>
    public bool ShowRewarded () {
        if (rewardBasedVideo.IsLoaded ()) {
            rewardBasedVideo.Show ();
            return true;
        } else {
            print ("Not yet loaded");
            return false;
        }
    }

    public bool isRewardedLoaded () {
        return rewardBasedVideo.IsLoaded ();
    }
    /// <summary>
    /// The null check makes this return false before any interstitial has been requested, instead
    /// of throwing.
    /// </summary>
    public bool isInterstitialLoaded(){
        return intAd != null && intAd.IsLoaded();
    }

    #region subscribe / unSubscribe

    /// <summary>
    /// Detaches handlers only from the objects currently held. Removing the rewarded handlers
    /// matters because the shared plugin object outlives this component and would otherwise keep
    /// calling into it.
    /// </summary>
    private void OnDestroy () {
        if (intAd != null) {
            intAd.OnAdClosed -= OnInterstitialAdClosed;
            intAd.OnAdLoaded -= OnInterstitialAdLoaded;
            intAd.OnAdOpening -= OnInterstitialAdOpening;
            intAd.OnAdFailedToLoad -= OnInterstitialAdFailedToLoad;
            intAd.OnAdLeavingApplication -= OnInterstitialAdLeavingApplication;
        }

        if (rewardBasedVideo != null) {
            rewardBasedVideo.OnAdClosed -= OnRewardedAdClosed;
            rewardBasedVideo.OnAdLoaded -= OnRewardedAdLoaded;
            rewardBasedVideo.OnAdOpening -= OnRewardedAdOpening;
            rewardBasedVideo.OnAdFailedToLoad -= OnRewardedAdFailedToLoad;
            rewardBasedVideo.OnAdLeavingApplication -= OnRewardedAdLeavingApplication;
            rewardBasedVideo.OnAdRewarded -= OnRewardedAdRewarded;
        }

        if (bannerAd != null) {
            bannerAd.OnAdClosed -= OnBannerAdClosed;
            bannerAd.OnAdFailedToLoad -= OnBannerAdFailedToLoad;
            bannerAd.OnAdLeavingApplication -= OnBannerAdLeavingApp;
            bannerAd.OnAdLoaded -= OnBannerAdLoaded;
            bannerAd.OnAdOpening -= OnBannerAdOpening;
        }
    }
    #endregion

    #region InterstitialCallbacks
    /// <summary>
    /// Each interstitial callback first forwards to its public event and then logs.
    /// </summary>
    private void OnInterstitialAdClosed (object sender, EventArgs e) {
        if (OnIntAdClosed != null)
            OnIntAdClosed ();
        Debug.Log ("Ad Closed");
    }

    private void OnInterstitialAdLoaded (object sender, EventArgs e) {
        if (OnIntAdLoaded != null)
            OnIntAdLoaded ();
        Debug.Log ("Ad Loaded");
    }

    private void OnInterstitialAdOpening (object sender, EventArgs e) {
        if (OnIntAdOpening != null)
            OnIntAdOpening ();
        Debug.Log ("Ad Opening");
    }

    /// <summary>
    /// The failure details in e are not passed on; subscribers only learn that the load failed.
    /// </summary>
    private void OnInterstitialAdFailedToLoad (object sender, AdFailedToLoadEventArgs e) {

        if (OnIntAdFailedToLoad != null)
            OnIntAdFailedToLoad ();
        Debug.Log ("Ad failed to load");
    }
    private void OnInterstitialAdLeavingApplication (object sender, EventArgs e) {

        if (OnIntAdLeavingApp != null)
            OnIntAdLeavingApp ();
        Debug.Log ("user clicked the ad");
    }

    #endregion

    #region RewardedVideoCallbacks
    private void OnRewardedAdClosed (object sender, EventArgs e) {
        if (OnRewardedClosed != null)
            OnRewardedClosed ();
    }

    private void OnRewardedAdLoaded (object sender, EventArgs e) {
        if (OnRewardedLoaded != null)
            OnRewardedLoaded ();
    }

    private void OnRewardedAdOpening (object sender, EventArgs e) {
        if (OnRewardedOpening != null)
            OnRewardedOpening ();
    }

    private void OnRewardedAdFailedToLoad (object sender, AdFailedToLoadEventArgs e) {

        if (OnRewardedFailedToLoad != null)
            OnRewardedFailedToLoad ();
    }

    private void OnRewardedAdLeavingApplication (object sender, EventArgs e) {

        if (OnRewardedLeavingApp != null)
            OnRewardedLeavingApp ();
    }

    /// <summary>
    /// The reward details carried in e are not forwarded; OnRewardedRewarded carries no amount or
    /// type.
    /// </summary>
    private void OnRewardedAdRewarded (object sender, EventArgs e) {

        if (OnRewardedRewarded != null)
            OnRewardedRewarded ();
    }

    #endregion

    #region BannerAdCallbacks

    private void OnBannerAdLoaded (object sender, EventArgs e) {
        if (OnBannerLoaded != null)
            OnBannerLoaded ();
    }

    /// <summary>
    /// Declared with EventArgs, which still accepts the plugin's failed-to-load args; the details
    /// are discarded.
    /// </summary>
    private void OnBannerAdFailedToLoad (object sender, EventArgs e) {

        if (OnBannerFailedToLoad != null)
            OnBannerFailedToLoad ();
    }

    private void OnBannerAdClosed (object sender, EventArgs e) {

        if (OnBannerClosed != null)
            OnBannerClosed ();
    }

    private void OnBannerAdLeavingApp (object sender, EventArgs e) {

        if (OnBannerLeavingApp != null)
            OnBannerLeavingApp ();
    }

    private void OnBannerAdOpening (object sender, EventArgs e) {

        if (OnBannerOpening != null)
            OnBannerOpening ();
    }
    #endregion

}
