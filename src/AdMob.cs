/*
 * Serves Google Mobile Ads banners, interstitials and rewarded videos from one scene object. Awake
 * registers a single Instance, Start initialises the SDK and requests the ad types switched on in
 * the inspector, and each scene load uses build-index lists to decide whether to show the banner
 * and whether to show an interstitial. Update limits how often interstitials appear by counting
 * time after one is shown, and DisableAds turns banners and interstitials off for the session.
 * Rewarded video results reach other code through three static events, raised at end of frame
 * after the SDK callbacks; handlers on OnRewardedVideoShown_Clear are then removed.
 */
using UnityEngine;
using System.Collections;

using GoogleMobileAds.Api;

using UnityEngine.SceneManagement;
using System;

/// <summary>
/// Because the component also runs in the editor, Awake, scene loading and Update check
/// Application.isPlaying before touching ads or the singleton.
/// </summary>
[ExecuteInEditMode]
public class AdMob : MonoBehaviour {
    public delegate void RewardedVideoShownEvent();
    public delegate void RewardedVideoShownEvent_DontClear();
    public delegate void RewardedVideoNotShownEvent();

    /// <summary>
    /// Persistent listeners for a rewarded video; they are never removed by this class, unlike
    /// OnRewardedVideoShown_Clear below.
    /// </summary>
    public static event RewardedVideoShownEvent OnRewardedVideoShown;
    /// <summary>
    /// One-shot listeners: after a rewarded result, a failed load or show, or a Show call with no
    /// loaded video, every handler here is removed.
    /// </summary>
    public static event RewardedVideoShownEvent OnRewardedVideoShown_Clear;
    /// <summary>
    /// Raised only when the rewarded video fails to load or fails to show, one end of frame after
    /// the SDK callback.
    /// </summary>
    public static event RewardedVideoNotShownEvent OnRewardedVideoNotShown;

    public static AdMob Instance;

    private BannerView bannerView;
    private InterstitialAd interstitial;
    private RewardedAd rewardedAd;

    [Header("Main Settings")]
    public bool dntDestroyOnLoad;
    public bool isTesting;
    public bool useVideoAdsIsteadOfInterstitial;
    public bool useVideoIfIntNotAvailable;
    public bool useCustomVideoIfUVideoNotAvailable;
    public bool useMediation;

    public bool reloadBannersIfNotLoaded;

    [Header("Ads Content Rating: G(3+), PG(7+), T(12+), MA(16+)")]
    public AdsRating adsContentRating;

    [Header("Keys Settings")]
    public bool useNormalBanner = true;
    public bool useInterstitialBanner = true;
    public bool useRewardBasedVideo;

    /// <summary>
    /// Seconds that must pass after an interstitial is shown before ShowInterstitialBanner may show
    /// another; Update does the counting.
    /// </summary>
    public float timeBetweenIntBanner = 60f;
    public float bannersCheckTime = 60f;
    /// <summary>
    /// Build indices of scenes that trigger an interstitial on load; an empty array lets Update
    /// start its timer without showing on load.
    /// </summary>
    public int[] scenesToShowIntBanner;
    public int[] scenesToShowNormalBanner;

    private bool adsDisabled = false;
    /// <summary>
    /// Tracks whether the banner counts as visible, so HideNormalBanner only calls Hide after a
    /// show or a load.
    /// </summary>
    private bool normalBannerShowed = false;
    private float interstitialTimer = 0;
    private bool startShowIntBanner;
    private bool sceneInNormalBannerArray;
    /// <summary>
    /// Starts true so the first eligible interstitial can show at once; cleared when one is shown
    /// and set again by Update.
    /// </summary>
    private bool intBannerCanShow = true;

    private string rewardedBasedVideoZoneID = "rewardedVideo";
    private string simpleVideoZoneID = "video";

    [Header("Keys")]
    public string normalBannerID = string.Empty;
    public string interstitialBannerID = string.Empty;
    public string rewardedBasedVideoID = string.Empty;
    public string admobVideoID = string.Empty;

    /// <summary>
    /// The IDs are read only when RequestBanner or RequestInterstitial builds an ad, so new keys
    /// take effect at Start if set before it, or at the next request.
    /// </summary>
    public void SetAdMobKeys(string normalKey, string interstitialKey, string rewardKey = ""){
        this.normalBannerID = normalKey;
        this.interstitialBannerID = interstitialKey;

        // An empty reward key keeps the current rewarded ID instead of blanking it.
        if(rewardKey != string.Empty)
            this.rewardedBasedVideoID = rewardKey;
    }

    void OnEnable(){
        SceneManager.sceneLoaded += OnLevelLoaded;
    }

    void OnDisable(){
        SceneManager.sceneLoaded -= OnLevelLoaded;
    }

    /// <summary>
    /// For example, with scenesToShowIntBanner {2} and scenesToShowNormalBanner {0, 2}, loading
    /// scene 2 tries an interstitial and shows the banner, while scene 1 shows no interstitial and
    /// hides the banner.
    /// </summary>
    void OnLevelLoaded(Scene scene, LoadSceneMode mode){
        if(Application.isPlaying){
            if(useInterstitialBanner){
                if(scenesToShowIntBanner.Length > 0){
                    foreach(int i in scenesToShowIntBanner){
                        if(scene == SceneManager.GetSceneByBuildIndex(i)){
                            startShowIntBanner = true;

                            ShowInterstitialBanner();
                        }
                    }
                }
                else{
                    // With no scene list, nothing is shown on load, but the cooldown timer in
                    // Update is allowed to run.
                    startShowIntBanner = true;
                }
            }
            // An empty normal-banner list leaves the banner as it is in every scene, neither
            // showing nor hiding it.
            if(useNormalBanner && scenesToShowNormalBanner.Length > 0){
                // Reset before the scan so a banner shown for the previous scene is hidden when
                // the new one is not listed.
                sceneInNormalBannerArray = false;

                foreach(int i in scenesToShowNormalBanner){
                    if(scene == SceneManager.GetSceneByBuildIndex(i)){
                        ShowNormalBanner();

                        sceneInNormalBannerArray = true;
                    }
                }

                if(!sceneInNormalBannerArray){
                    HideNormalBanner();
                }
            }
        }
    }
    
    void Awake() {
        InitAwake();
    }

    private void Start(){
        MobileAds.SetiOSAppPauseOnBackground(true);
        
        MobileAds.Initialize("ca-app-pub-XXXXXXXXXXXXXXXX~XXXXXXXXXX");

        // After DisableAds, banners and interstitials are not requested again; rewarded video does
        // not check adsDisabled.
        if(useNormalBanner && !adsDisabled)
            RequestBanner();
        if(useInterstitialBanner && !adsDisabled)
            RequestInterstitial();

        if(useRewardBasedVideo)
            InitRewardBasedVideo();
    }

    /// <summary>
    /// Example: with timeBetweenIntBanner 60, after an interstitial is shown the timer adds
    /// RealTime.deltaTime each frame until it reaches 60, then resets to 0 and allows the next one.
    /// </summary>
    void Update () {
        if(Application.isPlaying){
            // The timer runs only while showing is blocked and after a scene load has set
            // startShowIntBanner, which is never cleared again.
            if(!intBannerCanShow && startShowIntBanner){
                interstitialTimer += RealTime.deltaTime;

                if(interstitialTimer >= timeBetweenIntBanner){
                    interstitialTimer = 0;
                    intBannerCanShow = true;
                }
            }
        }
    }

    private void InitAwake(){
        if(Application.isPlaying){
            if(dntDestroyOnLoad){
                // The object is marked persistent before the duplicate check, so a second copy
                // loaded with a later scene is destroyed while the first keeps Instance.
                DontDestroyOnLoad(gameObject);
    
                if(Instance != null){
                    Destroy(gameObject);
                }
                else{
                    Instance = this;
                }
            }
            else{
                // Without persistence, each newly awakened copy replaces Instance.
                Instance = this;
            }
        }
    }

    /// <summary>
    /// Without mediation, no rewarded ad is created, so ShowVideoBanner does nothing.
    /// </summary>
    private void InitRewardBasedVideo(){
        if(!useMediation){
            Debug.Log("Unity Video Ads commented!");
        }
        else{
            CreateAndLoadRewardedAd();
        }
    }
    
    public void DisableAds(){
        StartCoroutine(WaitEndOfFrame());
    }

    /// <summary>
    /// The flags are set at once so scene-load and show calls in the same frame already see ads as
    /// off; the banner and interstitial are hidden and destroyed only after the frame ends.
    /// </summary>
    private IEnumerator WaitEndOfFrame(){
        Debug.Log("RemoveAds!");

        adsDisabled = true;
        useNormalBanner = false;
        useInterstitialBanner = false;

        yield return new WaitForEndOfFrame();

        // Hiding comes first because HideNormalBanner needs the bannerView that is destroyed on
        // the next line.
        HideNormalBanner();

        if(bannerView != null)
            bannerView.Destroy();
        if(interstitial != null)
            interstitial.Destroy();
    }

    public void ReloadNormalBanner(){
        LoadNormalBanner();
    }

    private void LoadNormalBanner(){
        bannerView.LoadAd(createAdRequest());
    }

    /// <summary>
    /// Any previous banner is destroyed before a new one replaces it; this is also the retry path
    /// used by TryToLoadNormalBanner.
    /// </summary>
    private void RequestBanner(){
        string id = normalBannerID;

        if(bannerView != null){
            bannerView.Destroy();
        }

        // GetDeviceDefaultOrientation returns only PORTRAIT or LANDSCAPE, so one of the two
        // branches always assigns bannerView: a standard banner in portrait, a leaderboard in
        // landscape.
        if(GetDeviceDefaultOrientation() == PORTRAIT){
            bannerView = new BannerView(id, AdSize.Banner, AdPosition.Bottom);
        }
        else if(GetDeviceDefaultOrientation() == LANDSCAPE){
            bannerView = new BannerView(id, AdSize.Leaderboard, AdPosition.Bottom);
        }

        bannerView.OnAdLoaded += HandleAdLoaded;
        bannerView.OnAdFailedToLoad += HandleAdFailedToLoad;

        bannerView.OnAdOpening += HandleAdOpened;

        bannerView.OnAdClosed += HandleAdClosed;

        bannerView.OnAdLeavingApplication += HandleAdLeftApplication;

        bannerView.LoadAd(createAdRequest());
    }

    private void LoadInterstitialBanner(){
        interstitial.LoadAd(createAdRequest());
    }

    /// <summary>
    /// Called at Start, when a show finds no loaded ad, and after each interstitial closes, so a
    /// fresh ad is usually ready for the next show.
    /// </summary>
    private void RequestInterstitial(){
        string id = interstitialBannerID;
        if(interstitial != null){
            interstitial.Destroy();
        }

        interstitial = new InterstitialAd(id);

        interstitial.OnAdLoaded += HandleInterstitialLoaded;
        interstitial.OnAdFailedToLoad += HandleInterstitialFailedToLoad;

        interstitial.OnAdOpening += HandleInterstitialOpened;
        interstitial.OnAdClosed += HandleInterstitialClosed;

        interstitial.OnAdLeavingApplication += HandleInterstitialLeftApplication;

        interstitial.LoadAd(createAdRequest());
    }

    /// <summary>
    /// Each call builds a new RewardedAd from admobVideoID, not rewardedBasedVideoID, replacing the
    /// previous object; it runs at start and after every close.
    /// </summary>
    public void CreateAndLoadRewardedAd(){
        string id = admobVideoID;

        rewardedAd = new RewardedAd(id);

        // Called when an ad request has successfully loaded.
        rewardedAd.OnAdLoaded += HandleRewardedAdLoaded;
        // Called when an ad request failed to load.
        rewardedAd.OnAdFailedToLoad += HandleRewardedAdFailedToLoad;
        // Called when an ad is shown.
        rewardedAd.OnAdOpening += HandleRewardedAdOpening;
        // Called when an ad request failed to show.
        rewardedAd.OnAdFailedToShow += HandleRewardedAdFailedToShow;
        // Called when the user should be rewarded for interacting with the ad.
        rewardedAd.OnUserEarnedReward += HandleUserEarnedReward;
        // Called when the ad is closed.
        rewardedAd.OnAdClosed += HandleRewardedAdClosed;
        
        // Create an ad request.
        AdRequest request = createAdRequest();
        // Load the rewarded ad with the request.
        rewardedAd.LoadAd(request);

        Debug.Log("TryToLoadNewRewardedVideo");
    }

    /// <summary>
    /// Two switches give four request shapes: testing adds the two test devices, and any rating
    /// other than G adds max_ad_content_rating with the enum name, for example AdsRating.T sends
    /// "T".
    /// </summary>
    private AdRequest createAdRequest(){
        // G sends no rating extra, so the request keeps the account's default content rating.
        if(adsContentRating == AdsRating.G){
            if(isTesting)
                return new AdRequest.Builder()
                    .AddTestDevice("SIMULATOR")
                    .AddTestDevice("TEST_DEVICE_ID")
                    .Build();
            else
                return new AdRequest.Builder()
                    .Build();
        }
        else{
            if(isTesting)
                return new AdRequest.Builder()
                    .AddTestDevice("SIMULATOR")
                    .AddTestDevice("TEST_DEVICE_ID")
                    .AddExtra("max_ad_content_rating", adsContentRating.ToString())
                    .Build();
            else
                return new AdRequest.Builder()
                    .AddExtra("max_ad_content_rating", adsContentRating.ToString())
                    .Build();
        }
    }

    /// <summary>
    /// Unlike ShowInterstitial, this obeys the cooldown: showing clears intBannerCanShow, and
    /// Update sets it again after timeBetweenIntBanner seconds.
    /// </summary>
    public void ShowInterstitialBanner(){
        if(useInterstitialBanner && intBannerCanShow && !useVideoAdsIsteadOfInterstitial){
            // Null while the first scene loads: sceneLoaded comes before Start creates the ads.
            if(interstitial != null && interstitial.IsLoaded()){
                intBannerCanShow = false;

                interstitial.Show();
            }
            else
            {
                print("Interstitial is not ready yet.");

                // A show that finds no loaded ad starts a new request, so a later call in the same
                // or another scene can succeed.
                if(reloadBannersIfNotLoaded && !adsDisabled){
                    Debug.Log("Try To Load Interstitial Banner...");
                    RequestInterstitial();
                }
            }
        }
    }

    /// <summary>
    /// Shows without checking or setting the cooldown, so scene-load interstitials still wait their
    /// full interval afterwards.
    /// </summary>
    public void ShowInterstitial(){
        if(useInterstitialBanner && !useVideoAdsIsteadOfInterstitial){
            if(interstitial.IsLoaded()){
                interstitial.Show();
            }
            else
            {
                print("Interstitial is not ready yet.");

                if(reloadBannersIfNotLoaded && !adsDisabled){
                    Debug.Log("Try To Load Interstitial Banner...");
                    RequestInterstitial();
                }
            }
        }
    }

    public void ShowNormalBanner(){
        if(useNormalBanner && bannerView != null){
            bannerView.Show();

            normalBannerShowed = true;
        }
    }

    public void HideNormalBanner(){
        if(normalBannerShowed){
            bannerView.Hide();

            normalBannerShowed = false;
        }
    }

    /// <summary>
    /// Only mediation builds a rewarded ad in InitRewardBasedVideo, so without it this call does
    /// nothing.
    /// </summary>
    public void ShowVideoBanner(){
        if(useMediation){
            ShowRewardedAd();
        }
    }

    private void ShowRewardedAd(){
        if(rewardedAd.IsLoaded()){
            rewardedAd.Show();
        }
        else{
            print("Rewarded ad is not ready yet");

            // No event is raised here; the one-shot listeners are just dropped so they cannot fire
            // for a later video.
            Clear_OnRewardedVideoShown_Clear();
        }
    }

    /// <summary>
    /// Removes every handler from OnRewardedVideoShown_Clear, so one-shot listeners attached for a
    /// video, shown or failed, are not paid out by a later one.
    /// </summary>
    static void Clear_OnRewardedVideoShown_Clear(){
        System.Delegate[] delegates = GetDelegates();
        foreach (System.Delegate d in delegates){
            OnRewardedVideoShown_Clear -= d as RewardedVideoShownEvent;
        }
    }

    /// <summary>
    /// Returns an empty array rather than null when no one-shot listener is attached, so the
    /// removal loop can always iterate.
    /// </summary>
    public static System.Delegate[] GetDelegates(){
        if (OnRewardedVideoShown_Clear != null)
            return OnRewardedVideoShown_Clear.GetInvocationList();
        
        return new System.Delegate[]{};
    }

    void RewardedVideoShown(bool isShown = true){
        StartCoroutine(_RewardedVideoShown(isShown));
    }
    
    /// <summary>
    /// Waiting to the end of the frame moves the events out of the SDK callback and onto Unity's
    /// coroutine schedule.
    /// </summary>
    IEnumerator _RewardedVideoShown(bool isShown = true){
        yield return new WaitForEndOfFrame();

        if(isShown){
            if(OnRewardedVideoShown != null)
                OnRewardedVideoShown();
        
            if(OnRewardedVideoShown_Clear != null)
                OnRewardedVideoShown_Clear();

            // Cleared after invoking, so each one-shot listener is paid for this video only.
            Clear_OnRewardedVideoShown_Clear();
        }
        else{
            if(OnRewardedVideoNotShown != null)
                OnRewardedVideoNotShown();

            Clear_OnRewardedVideoShown_Clear();
        }
    }

    /// <summary>
    /// WaitForSecondsRealtime ignores Time.timeScale, so the retry delay also passes while the game
    /// is paused.
    /// </summary>
    IEnumerator TryToLoadNormalBanner(){
        yield return new WaitForSecondsRealtime(bannersCheckTime);

        Debug.Log("Try To Load Normal Banner...");
        RequestBanner();
    }

    #region Normal Banner callback handlers

    public void HandleAdLoaded(object sender, System.EventArgs args)
    {
        print("HandleAdLoaded event received.");

        // Marks the banner visible once loaded, so a later HideNormalBanner will hide it.
        normalBannerShowed = true;

        // A load that finishes after DisableAds hides the banner straight away.
        if(adsDisabled){
            HideNormalBanner();
        }
    }

    public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        print("HandleFailedToReceiveAd event received with message: " + args.Message);

        normalBannerShowed = false;

        // Each failure schedules one retry after bannersCheckTime seconds; the retry builds a new
        // banner, whose own failure schedules the next.
        if(reloadBannersIfNotLoaded && !adsDisabled){
            StartCoroutine(TryToLoadNormalBanner());
        }
    }

    public void HandleAdOpened(object sender, System.EventArgs args)
    {
        print("HandleAdOpened event received");
    }

    public void HandleAdClosed(object sender, System.EventArgs args)
    {
        print("HandleAdClosed event received");
    }

    public void HandleAdLeftApplication(object sender, System.EventArgs args)
    {
        print("HandleAdLeftApplication event received");
    }

    #endregion

    #region Interstitial Banner callback handlers

    public void HandleInterstitialLoaded(object sender, EventArgs args)
    {
        print("HandleInterstitialLoaded event received.");
    }

    public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        print("HandleInterstitialFailedToLoad event received with message: " + args.Message);
    }

    public void HandleInterstitialOpened(object sender, EventArgs args)
    {
        print("HandleInterstitialOpened event received");
    }

    /// <summary>
    /// A new interstitial is requested as soon as one closes, so the next show does not depend on
    /// the reload-if-not-loaded setting.
    /// </summary>
    public void HandleInterstitialClosed(object sender, EventArgs args)
    {
        RequestInterstitial();

        print("HandleInterstitialClosed event received");
    }

    public void HandleInterstitialLeftApplication(object sender, EventArgs args)
    {
        print("HandleInterstitialLeftApplication event received");
    }

    #endregion

    #region RewardBasedVideo callback handlers
    /// <summary>
    /// Runs after HandleRewardedAdClosed; the reward flag set by HandleUserEarnedReward decides
    /// whether listeners are paid, and a new video is loaded either way.
    /// </summary>
    IEnumerator GiveRewardAndLoadNewVideo(){
        yield return new WaitForEndOfFrame();

        // Closing without earning a reward raises no event and leaves the one-shot listeners
        // attached.
        if(canGiveReward){
            // Cleared before raising events so a later close without a reward cannot pay out
            // again.
            canGiveReward = false;

            RewardedVideoShown(true);
        }

        // Load the rewarded ad with the request.
        Debug.Log("Give Reward And Load New Video");
        CreateAndLoadRewardedAd();
    }

    public void HandleRewardedAdLoaded(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardedAdLoaded event received");
    }

    /// <summary>
    /// A failed load is reported to listeners as a video not shown.
    /// </summary>
    public void HandleRewardedAdFailedToLoad(object sender, AdErrorEventArgs args)
    {
        MonoBehaviour.print(
            "HandleRewardedAdFailedToLoad event received with message: "
            + args.Message);

        RewardedVideoShown(false);
    }

    public void HandleRewardedAdOpening(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardedAdOpening event received");
    }

    public void HandleRewardedAdFailedToShow(object sender, AdErrorEventArgs args)
    {
        MonoBehaviour.print(
            "HandleRewardedAdFailedToShow event received with message: "
                             + args.Message);
        
        RewardedVideoShown(false);
    }

    public void HandleRewardedAdClosed(object sender, EventArgs args)
    {
        StartCoroutine(GiveRewardAndLoadNewVideo());

        MonoBehaviour.print("HandleRewardedAdClosed event received");
    }

    public void HandleUserEarnedReward(object sender, Reward args)
    {
        string type = args.Type;
        double amount = args.Amount;
        MonoBehaviour.print(
            "HandleRewardedAdRewarded event received for "
                        + amount.ToString() + " " + type);

        // Only flags the reward; listeners are told after the ad closes, via
        // GiveRewardAndLoadNewVideo.
        canGiveReward = true;
    }

    #endregion

    /// <summary>
    /// These values match Android's Configuration orientation constants, compared with the
    /// configuration read in GetDeviceDefaultOrientation.
    /// </summary>
    public static int ORIENTATION_UNDEFINED 	= 0;
    public static int ORIENTATION_PORTRAIT 		= 1;
    public static int ORIENTATION_LANDSCAPE 	= 2;

    /// <summary>
    /// These match the values Android's Display.getRotation returns for 0, 90, 180 and 270 degrees.
    /// </summary>
    public static int ROTATION_0   = 0;
    public static int ROTATION_180 = 2;
    public static int ROTATION_270 = 3;
    public static int ROTATION_90  = 1;

    /// <summary>
    /// Return values of GetDeviceDefaultOrientation; only PORTRAIT and LANDSCAPE are ever returned.
    /// </summary>
    public static int PORTRAIT      = 0;
    public static int PORTRAIT_UPSIDEDOWN = 1;
    public static int LANDSCAPE     = 2;
    public static int LANDSCAPE_LEFT = 3;

    /// <summary>
    /// Set by the reward callback and consumed once in GiveRewardAndLoadNewVideo.
    /// </summary>
    private bool canGiveReward = false;

    private AndroidJavaObject mConfig;
    private AndroidJavaObject mWindowManager;

    public int GetDeviceDefaultOrientation()
    {
        // The Java interop exists only on an Android device; elsewhere the banner is sized for portrait.
        if (Application.platform != RuntimePlatform.Android)
            return PORTRAIT;
        // if you call GetDeviceDefaultOrientation() continually in a loop, you
        // will leak because you are repeatedly creating AndroidJavaObject objects without
        // ever allowing the garbage collector to dispose of them by delete'ing their C tuple.
        // To avoid this, we cache the object after the first use and re-use it.
        if (mWindowManager == null || mConfig == null)
        {
            // The activity reference is released when the block ends, but the window service and
            // configuration objects taken from it stay cached in the fields.
            using (AndroidJavaObject activityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity"))
            {
                mWindowManager = activityClass.Call<AndroidJavaObject>("getSystemService", "window");
                mConfig = activityClass.Call<AndroidJavaObject>("getResources").Call<AndroidJavaObject>("getConfiguration");
            }
        }
        // Rotation is read from the display on every call, so it follows the current screen
        // rotation even though the objects are cached.
        int rotation = mWindowManager.Call<AndroidJavaObject>("getDefaultDisplay").Call<int>("getRotation");
        int naturalOrientation = mConfig.Get<int>("orientation");
        // && binds tighter than ||, so this is two cases: rotation 0 or 180 with a landscape
        // configuration (2), or rotation 90 or 270 with a portrait configuration (1); for example
        // rotation 1 with orientation 1 gives LANDSCAPE.
        if ((rotation == ROTATION_0 || rotation == ROTATION_180) &&
            (naturalOrientation == ORIENTATION_LANDSCAPE) ||
            (rotation == ROTATION_90 || rotation == ROTATION_270) &&
            (naturalOrientation == ORIENTATION_PORTRAIT)
            )
            return LANDSCAPE;
        else
            return PORTRAIT;
    }
}
