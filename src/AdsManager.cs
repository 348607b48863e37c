/*
 * Creates the AdMob, Facebook and Unity ad wrappers on Start, preloads their interstitial and
 * reward ads, shows the banner and activates the Facebook SDK, initialising it first when needed.
 * Interstitial and rewarded requests walk an order of network codes taken from FirebaseManager's
 * remote arrays when present. Each walk starts at a rotating counter, so every call begins one
 * step further along. The first network whose Show returns true wins; if none does, AdMob is tried
 * once more, then the counter advances and the network at the new position is asked to load. The
 * static delegates are the hooks the wrappers invoke when a rewarded video starts, rewards or
 * closes.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
using MiniJSON;

public class AdsManager : Singleton<AdsManager>
{
    /// <summary>
    /// Rotating start index into the interstitial order, brought back to 0 when it reaches the
    /// order's length.
    /// </summary>
    int countInitialization = 0;
    /// <summary>
    /// Rotating start index for the rewarded order, kept the same way.
    /// </summary>
    int countRewardBasedVideo = 0;
    public AdsAdMob theAdsAdmob;
    public AdsUnity theAdsUnity;
    public AdsFacebook theAdsFacebook;
    [HideInInspector]
    public int indextWaitVideoFull = 3;
    [HideInInspector]
    public bool isShowBanner;

    //delegate
    public delegate void DelegateRewardBasedVideo();
    /// <summary>
    /// Static so the wrappers can invoke them without a manager reference; each wrapper checks for
    /// null before calling.
    /// </summary>
    public static DelegateRewardBasedVideo OnRewardBasedVideo;
    public static DelegateRewardBasedVideo OnStartBasedVideo;
    public static DelegateRewardBasedVideo OnCloseBasedVideo;
    // end delegate

    void Start()
    {
        theAdsAdmob = new AdsAdMob();
        theAdsFacebook = new AdsFacebook();
        theAdsUnity = new AdsUnity();
        CallAfterSecond();
    }
    void CallAfterSecond()
    {
        theAdsAdmob.Awake();
        theAdsUnity.Start();
        theAdsAdmob.RequestInterstitial();
        theAdsAdmob.RequestRewardBasedVideo();
        theAdsFacebook.RequestInterstitial();
        theAdsFacebook.RequestRewardAD();
        RequestBannerAds();
        ShowBanner();
        // FB.Init is called only when the SDK is not yet initialised, and ActivateApp runs in both
        // branches.
        if (FB.IsInitialized)
        {
            FB.ActivateApp();
        }
        else
        {
            //Handle FB.Init
            FB.Init(delegate ()
            {
                FB.ActivateApp();
            });
        }
        GameHelper.authenLeaderboard(Config.LEADER_ID);
    }

    public void ShowInterstitialAds()
    {
        string[] mangNumberAds;
        // With no FirebaseManager or an empty remote array, the order falls back to Facebook then
        // AdMob.
        if (FirebaseManager.Instance != null)
        {
            if (FirebaseManager.Instance.arrStringFull.Length > 0)
            {
                mangNumberAds = FirebaseManager.Instance.arrStringFull;
            }
            else
            {
                mangNumberAds = new string[] { "1", "0" };
            }
        }
        else
        {
            mangNumberAds = new string[] { "1", "0" };
        }
        bool adsReady = false;
        // Example: with order {"1","0","2"} and countInitialization 2, the indexes tried are 2,
        // 3%3=0 and 4%3=1, that is Unity, Facebook, AdMob, stopping at the first that shows.
        for (int i = 0; i < mangNumberAds.Length; i++)
        {
            int _typeAds = countInitialization + i;
            if (_typeAds >= mangNumberAds.Length)
            {
                _typeAds = _typeAds % mangNumberAds.Length;
            }
            adsReady = SelectInterstitialAds(mangNumberAds[_typeAds]);
            if (adsReady == true)
            {
                break;
            }
        }
        // Last resort outside the order; its result is ignored.
        if (adsReady == false)
        {
            SelectInterstitialAds("0");
        }
        // With 3 entries the counter cycles 0,1,2,0, and the network at the new index is preloaded
        // for the next call.
        countInitialization++;
        if (countInitialization >= mangNumberAds.Length)
        {
            countInitialization = 0;
        }
        LoadInterstitialAds(mangNumberAds[countInitialization]);
    }
    /// <summary>
    /// Maps codes to wrappers: 0 AdMob, 1 Facebook, 2 Unity. Any other code returns false and the
    /// loop moves on.
    /// </summary>
    bool SelectInterstitialAds(string numberAds)
    {
        switch (numberAds)
        {
            case "0":
                return theAdsAdmob.ShowInterstitial();
            case "1":
                return theAdsFacebook.ShowInterstitial();
            case "2":
                return theAdsUnity.ShowFullAD();
        }
        return false;
    }
    void LoadInterstitialAds(string typeAds)
    {
        // Code 2 and unknown codes request nothing.
        switch (typeAds)
        {
            case "0":
                theAdsAdmob.RequestInterstitial();
                break;
            case "1":
                theAdsFacebook.RequestInterstitial();
                break;
            case "2":
                break;
        }
    }

    /// <summary>
    /// Uses the same rotation as ShowInterstitialAds, with its own counter and a default order of
    /// Unity then AdMob.
    /// </summary>
    public void ShowRewardedVideo()
    {
        string[] mangNumberAds;
        if (FirebaseManager.Instance != null)
        {
            if (FirebaseManager.Instance.arrStringReward.Length > 0)
            {
                mangNumberAds = FirebaseManager.Instance.arrStringReward;
            }
            else
            {
                mangNumberAds = new string[] { "2", "0" };
            }
        }
        else
        {
            mangNumberAds = new string[] { "2", "0" };
        }
        bool adsReady = false;
        for (int i = 0; i < mangNumberAds.Length; i++)
        {
            int _typeAds = countRewardBasedVideo + i;
            if (_typeAds >= mangNumberAds.Length)
            {
                _typeAds = _typeAds % mangNumberAds.Length;
            }
            adsReady = SelectRewardedVideo(mangNumberAds[_typeAds]);
            if (adsReady == true)
            {
                break;
            }
        }
        if (!adsReady)
        {
            adsReady = SelectRewardedVideo("0");
        }
        countRewardBasedVideo++;
        if (countRewardBasedVideo >= mangNumberAds.Length)
        {
            countRewardBasedVideo = 0;
        }
        LoadRewardedVideo(mangNumberAds[countRewardBasedVideo]);
    }
    bool SelectRewardedVideo(string numberAds)
    {
        switch (numberAds)
        {
            case "0":
                return theAdsAdmob.ShowRewardBasedVideo();
            case "1":
                return theAdsFacebook.ShowRewardAD();
            case "2":
                return theAdsUnity.ShowRewardedAd();
        }
        return false;
    }
    void LoadRewardedVideo(string typeAds)
    {
        switch (typeAds)
        {
            case "0":
                theAdsAdmob.RequestRewardBasedVideo();
                break;
            case "1":
                theAdsFacebook.RequestRewardAD();
                break;
            case "2":
                break;
        }
    }

    public void RequestBannerAds()
    {
        theAdsFacebook.RequestBanner(Config.STRBANNER);
    }

    /// <summary>
    /// Clearing the flag also keeps a Facebook banner that finishes loading later from being shown.
    /// </summary>
    public void HideBanner()
    {
        isShowBanner = false;
        theAdsFacebook.HideBanner();
        theAdsAdmob.HideBanner();
    }
    /// <summary>
    /// Tries the Facebook banner, then AdMob. If neither has a view, a new Facebook request is
    /// made, and its load callback shows the banner because isShowBanner is now true.
    /// </summary>
    public void ShowBanner()
    {
        isShowBanner = true;
        if (!theAdsFacebook.ShowBanner())
        {
            if (!theAdsAdmob.ShowBanner())
            {
                RequestBannerAds();
            }
        }
    }
}
