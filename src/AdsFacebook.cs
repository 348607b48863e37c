/*
 * Wraps the Audience Network banner, the interstitial and a second interstitial used as the
 * rewarded slot, each held in one field so that a request is skipped while its ad object exists.
 * Each request registers the ad with the AdsManager singleton's game object, hooks the load, fail
 * and close callbacks, then calls LoadAd. The load callbacks set isLoadedFull or isLoadedReward,
 * and the Show methods read and clear those flags. On a failure the ad is disposed and nulled so
 * the next request rebuilds it, and on close the full and reward ads are disposed and requested
 * again at once. When a banner fails to load, the same position string is handed to the AdMob
 * wrapper's RequestBanner.
 */
using UnityEngine;
using AudienceNetwork;
/// <summary>
/// SU DUNG ADS FACEBOOK AUDIENCE
/// </summary>
public class AdsFacebook
{
    /// <summary>
    /// Null until RequestBanner creates it, and set back to null after a load failure.
    /// </summary>
    public AdView adView;
    public InterstitialAd interstitialAd;
    /// <summary>
    /// Also an InterstitialAd, loaded from the FB_REWARD placement; its close event is what fires
    /// the reward delegate.
    /// </summary>
    public InterstitialAd rewardAd;
    /// <summary>
    /// Set by the load callback and cleared by ShowInterstitial, so one completed load allows one
    /// show.
    /// </summary>
    public bool isLoadedFull = false;
    public bool isLoadedReward = false;
    /// <summary>
    /// Used both when the banner loads and by ShowBanner; only the strings TOP and BOTTOM change
    /// it, so any other string keeps the previous value.
    /// </summary>
    public AdPosition currentAdViewPosition = AdPosition.BOTTOM;
    public AdsFacebook()
    {
    }
    //-----------------------FaceBook Banner---------------------
    public void RequestBanner(string strBanner)
    {
        // Test-device registration runs before the early return, so it happens on every call, even
        // when a banner already exists.
        if (Config.MODE_TEST == 1)
        {
            string deviceTest = GameHelper.GetDeviceTestFb();
            if (deviceTest.Length > 0)
            {
                Debug.Log("=====IdTest FacebookBanner: " + deviceTest);
                AudienceNetwork.AdSettings.AddTestDevice(deviceTest);
            }
        }
        switch (strBanner)
        {
            case "TOP":
                currentAdViewPosition = AdPosition.TOP;
                break;
            case "BOTTOM":
                currentAdViewPosition = AdPosition.BOTTOM;
                break;
        }
        // Create the banner's ad view
        if (adView) return;
        // Reached only when no banner exists. The position switch above has already run, so an
        // existing banner keeps its view, but ShowBanner will use the new position.
        adView = new AdView(Config.FB_BANNER, AdSize.BANNER_HEIGHT_50);
        adView.Register(Singleton<AdsManager>.Instance.gameObject);
        // When loading finishes, the manager's isShowBanner flag decides between showing at the
        // chosen position and Show(10000), the same call HideBanner makes.
        adView.AdViewDidLoad = (delegate ()
        {
            if (Singleton<AdsManager>.Instance.isShowBanner)
            {
                adView.Show(currentAdViewPosition);
            }
            else
            {
                adView.Show(10000);
            }
        });

        // AdMob takes over with the same position string, then this view is disposed and nulled so
        // a later RequestBanner starts over.
        adView.AdViewDidFailWithError = (delegate (string error)
        {
            if (Config.MODE_TEST == 1)
            {
                Debug.Log("=====FBBanner Loi: " + error);
            }
            Singleton<AdsManager>.Instance.theAdsAdmob.RequestBanner(strBanner);
            adView.Dispose();
            adView = null;
        });

        adView.AdViewWillLogImpression = (delegate ()
        {
        });

        adView.AdViewDidClick = (delegate ()
        {
        });

        // Call LoadAd as late as possible before showing the ad view.
        adView.LoadAd();
    }
    public void HideBanner()
    {
        if (adView)
        {
            adView.Show(10000);
        }
    }
    /// <summary>
    /// Returns false when no banner object exists, which lets AdsManager.ShowBanner try AdMob next.
    /// </summary>
    public bool ShowBanner()
    {
        if (adView)
        {
            adView.Show(currentAdViewPosition);
            return true;
        }
        return false;
    }
    //-----------------------FaceBook Banner---------------------

    //-----------------------FaceBook Full Ads---------------------
    public void RequestInterstitial()
    {
        if (Config.MODE_TEST == 1)
        {
            string deviceTest = GameHelper.GetDeviceTestFb();
            if (deviceTest.Length > 0)
            {
                Debug.Log("=====IdTest Facebook Full: " + deviceTest);
                AudienceNetwork.AdSettings.AddTestDevice(deviceTest);
            }
        }
        // Only one interstitial object exists at a time, so a pending or loaded one makes this
        // call a no-op.
        if (interstitialAd != null) return;
        interstitialAd = new InterstitialAd(Config.FB_FULL);
        interstitialAd.Register(Singleton<AdsManager>.Instance.gameObject);
        interstitialAd.InterstitialAdDidLoad = (delegate ()
        {
            isLoadedFull = true;
        });
        // Disposes without retrying; the next request comes from ShowInterstitial or from
        // AdsManager.LoadInterstitialAds.
        interstitialAd.InterstitialAdDidFailWithError = delegate (string error)
        {
            if (Config.MODE_TEST == 1)
            {
                Debug.Log("=====FBFull Loi: " + error);
            }
            interstitialAd.Dispose();
            interstitialAd = null;
        };

        interstitialAd.InterstitialAdWillLogImpression = (delegate ()
        {
        });

        interstitialAd.InterstitialAdDidClick = (delegate ()
        {
        });

        // Closing disposes the ad and requests a new one at once, so a fresh load starts right
        // after each show.
        interstitialAd.InterstitialAdDidClose = (delegate ()
        {
            interstitialAd.Dispose();
            interstitialAd = null;
            RequestInterstitial();
        });
        // Call LoadAd as late as possible before showing the ad view.
        interstitialAd.LoadAd();
    }
    /// <summary>
    /// Shows only when a load has completed since the last show; otherwise it starts a request and
    /// returns false so the manager can try the next network.
    /// </summary>
    public bool ShowInterstitial()
    {
        if (isLoadedFull)
        {
            interstitialAd.Show();
            isLoadedFull = false;
            return true;
        }
        else
        {
            RequestInterstitial();
            return false;
        }
    }
    //-----------------------FaceBook Full Ads---------------------

    //-----------------------FaceBook Reward Ads---------------------
    public void RequestRewardAD()
    {
        if (Config.MODE_TEST == 1)
        {
            string deviceTest = GameHelper.GetDeviceTestFb();
            if (deviceTest.Length > 0)
            {
                Debug.Log("=====IdTest FacebookReward: " + deviceTest);
                AudienceNetwork.AdSettings.AddTestDevice(deviceTest);
            }
        }
        if (rewardAd != null) return;
        // An empty placement id stops the request here and leaves rewardAd null, so ShowRewardAD
        // keeps returning false.
        if (Config.FB_REWARD.Length == 0) return;
        rewardAd = new InterstitialAd(Config.FB_REWARD);
        rewardAd.Register(Singleton<AdsManager>.Instance.gameObject);
        rewardAd.InterstitialAdDidLoad = (delegate ()
        {
            isLoadedReward = true;
        });
        rewardAd.InterstitialAdDidFailWithError = delegate (string error)
        {
            rewardAd.Dispose();
            rewardAd = null;
        };

        rewardAd.InterstitialAdWillLogImpression = (delegate ()
        {
        });

        rewardAd.InterstitialAdDidClick = (delegate ()
        {
        });

        // Closing is treated as the reward event: OnRewardBasedVideo runs before the ad is
        // disposed and requested again.
        rewardAd.InterstitialAdDidClose = (delegate ()
        {
            if (AdsManager.OnRewardBasedVideo != null)
            {
                AdsManager.OnRewardBasedVideo();
            }
            rewardAd.Dispose();
            rewardAd = null;
            RequestRewardAD();
        });
        // Call LoadAd as late as possible before showing the ad view.
        rewardAd.LoadAd();
    }
    /// <summary>
    /// OnStartBasedVideo fires right after Show is called; the matching reward comes later from the
    /// close handler.
    /// </summary>
    public bool ShowRewardAD()
    {
        if (isLoadedReward)
        {
            rewardAd.Show();
            isLoadedReward = false;
            if (AdsManager.OnStartBasedVideo != null)
            {
                AdsManager.OnStartBasedVideo();
            }
            return true;
        }
        else
        {
            RequestRewardAD();
            return false;
        }
    }
    //-----------------------FaceBook Reward Ads----------------------
}
