/*
 * Wraps Google Mobile Ads banner, interstitial and rewarded video ads behind request, show, hide
 * and destroy calls. Each Request method builds its ad object once, attaches handlers and starts a
 * load with a request from CreateAdRequest. Each Show method shows the ad only if it has loaded;
 * otherwise it starts a request and returns false. Failure handlers discard the ad object so the
 * next request builds a new one, and closing an interstitial or rewarded video at once requests
 * the next one. Rewarded video start, reward and close events are passed on to AdsManager's static
 * callbacks.
 */
using UnityEngine;

using GoogleMobileAds.Api;
using System;

public class AdsAdMob {
	/// <summary>
	/// A null ad field means nothing has been requested yet or the ad was discarded. The banner is
	/// cleared only when it fails to load; the interstitial and rewarded video are also cleared
	/// when closed.
	/// </summary>
	public BannerView bannerView;
	public InterstitialAd interstitial;
    public RewardBasedVideoAd rewardBasedVideo;

    /// <summary>
    /// Read only when a new BannerView is built, so changing it while a banner exists does not move
    /// that banner.
    /// </summary>
    private AdPosition currentPositionBanner;

    public void Awake() {
        // On iOS, the SDK pauses the app while a full-screen ad is on screen.
        MobileAds.SetiOSAppPauseOnBackground(true);
        MobileAds.Initialize(Config.ADMOB_ID_APP);
    }

    public void RequestRewardBasedVideo() {
        // An existing reference means the handlers are attached and a load is pending or done;
        // returning here stops them being attached twice.
        if (rewardBasedVideo != null) {
            return;
        }

        // Get singleton reward based video ad reference.
        this.rewardBasedVideo = RewardBasedVideoAd.Instance;
        // RewardBasedVideoAd is a singleton, so handlers should only be registered once.
        this.rewardBasedVideo.OnAdLoaded += this.HandleRewardBasedVideoLoaded;
        this.rewardBasedVideo.OnAdFailedToLoad += this.HandleRewardBasedVideoFailedToLoad;
        this.rewardBasedVideo.OnAdOpening += this.HandleRewardBasedVideoOpened;
        this.rewardBasedVideo.OnAdStarted += this.HandleRewardBasedVideoStarted;
        this.rewardBasedVideo.OnAdRewarded += this.HandleRewardBasedVideoRewarded;
        this.rewardBasedVideo.OnAdClosed += this.HandleRewardBasedVideoClosed;
        this.rewardBasedVideo.OnAdLeavingApplication += this.HandleRewardBasedVideoLeftApplication;

        this.rewardBasedVideo.LoadAd(this.CreateAdRequest(), Config.ADMOB_REWARD);
    }

    private AdRequest CreateAdRequest() {
        // In test mode with a non-empty device id, the request marks that device as a test device.
        // Any other case, including test mode with an empty id, builds a plain request.
        if (Config.MODE_TEST == 1) {
            string deviceId = GameHelper.GetDeviceTestAdmob();
            if (deviceId.Length > 0) {
                Debug.Log("=====IdTest Admob: " + deviceId);
                return new AdRequest.Builder().AddTestDevice(deviceId).Build();
            }
        }
        return new AdRequest.Builder().Build();
    }

    /// <summary>
    /// Returns true only when a loaded video is shown now. Otherwise it starts a request (a no-op
    /// if one exists) and returns false, so the caller has to try again later.
    /// </summary>
    public bool ShowRewardBasedVideo() {
        if (rewardBasedVideo != null && rewardBasedVideo.IsLoaded()) {
            rewardBasedVideo.Show();
            return true;
        } else {
            RequestRewardBasedVideo();
        }
        return false;
    }

	public void RequestBanner(string strBanner) {
        // Any string other than "TOP" or "BOTTOM" keeps the previous position, or the field's
        // default value if none was set.
        switch (strBanner) {
            case "TOP":
                currentPositionBanner = AdPosition.Top;
                break;
            case "BOTTOM":
                currentPositionBanner = AdPosition.Bottom;
                break;
        }

        // If a banner already exists, the new position is stored but not applied, and no second
        // banner is made.
        if (bannerView != null) {
            return;
        }
        bannerView = new BannerView(Config.ADMOB_BANNER, AdSize.Banner, currentPositionBanner);
        this.bannerView.OnAdLoaded += this.HandleAdLoaded;
        this.bannerView.OnAdFailedToLoad += this.HandleAdFailedToLoad;
        this.bannerView.OnAdOpening += this.HandleAdOpened;
        this.bannerView.OnAdClosed += this.HandleAdClosed;
        this.bannerView.OnAdLeavingApplication += this.HandleAdLeftApplication;

        // The banner is not shown here; HandleAdLoaded sets its visibility once loading ends.
        bannerView.LoadAd(this.CreateAdRequest());
    }

    public void HideBanner() {
        if (bannerView != null) {
            bannerView.Hide();
        }
    }

    /// <summary>
    /// Returns false when no banner exists. It does not request one.
    /// </summary>
    public bool ShowBanner() {
        if (bannerView != null) {
            bannerView.Show();
            return true;
        }
        return false;
    }

    public void DestroyBanner() {
        bannerView.Destroy();
    }

    public void RequestInterstitial() {
        if (interstitial != null) {
            return;
        }

        interstitial = new InterstitialAd(Config.ADMOB_FULL);
        // Called when an ad request has successfully loaded.
        this.interstitial.OnAdLoaded += this.HandleInterstitialLoaded;
        // Called when an ad request failed to load.
        this.interstitial.OnAdFailedToLoad += this.HandleInterstitialFailedToLoad;
        // Called when an ad is shown.
        this.interstitial.OnAdOpening += this.HandleInterstitialOpened;
        // Called when the ad is closed.
        this.interstitial.OnAdClosed += this.HandleInterstitialClosed;
        // Called when the ad click caused the user to leave the application.
        this.interstitial.OnAdLeavingApplication += this.HandleInterstitialLeftApplication;

        // Loads with the full-screen unit id. The interstitial is shown only later, through
        // ShowInterstitial.
        interstitial.LoadAd(this.CreateAdRequest());
    }

    /// <summary>
    /// Same pattern as ShowRewardBasedVideo: shows and returns true only if an interstitial has
    /// loaded; otherwise requests one and returns false.
    /// </summary>
    public bool ShowInterstitial() {
        if (interstitial != null && interstitial.IsLoaded()) {
            interstitial.Show();
            return true;
        } else {
            RequestInterstitial();
        }
        return false;
    }

    public void DestroyInterstitial() {
        interstitial.Destroy();
    }

    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args) {
    }

    /// <summary>
    /// Detaches every handler before dropping the reference. The shared instance would otherwise
    /// keep calling into this object, and the next request would attach the handlers a second time.
    /// No retry is made here.
    /// </summary>
    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args) {
        this.rewardBasedVideo.OnAdLoaded -= this.HandleRewardBasedVideoLoaded;
        this.rewardBasedVideo.OnAdFailedToLoad -= this.HandleRewardBasedVideoFailedToLoad;
        this.rewardBasedVideo.OnAdOpening -= this.HandleRewardBasedVideoOpened;
        this.rewardBasedVideo.OnAdStarted -= this.HandleRewardBasedVideoStarted;
        this.rewardBasedVideo.OnAdRewarded -= this.HandleRewardBasedVideoRewarded;
        this.rewardBasedVideo.OnAdClosed -= this.HandleRewardBasedVideoClosed;
        this.rewardBasedVideo.OnAdLeavingApplication -= this.HandleRewardBasedVideoLeftApplication;
        rewardBasedVideo = null;
    }

    public void HandleRewardBasedVideoOpened(object sender, EventArgs args) {
    }

    /// <summary>
    /// Each AdsManager callback is invoked only if something has subscribed to it.
    /// </summary>
    public void HandleRewardBasedVideoStarted(object sender, EventArgs args) {
        if (AdsManager.OnStartBasedVideo != null) {
            AdsManager.OnStartBasedVideo();
        }
    }

    /// <summary>
    /// Notifies AdsManager first. It then detaches the handlers and clears the field, so
    /// RequestRewardBasedVideo gets past its null guard, attaches fresh handlers and preloads the
    /// next video.
    /// </summary>
    public void HandleRewardBasedVideoClosed(object sender, EventArgs args) {
        if (AdsManager.OnCloseBasedVideo != null) {
            AdsManager.OnCloseBasedVideo();
        }

        this.rewardBasedVideo.OnAdRewarded -= this.HandleRewardBasedVideoRewarded;
        this.rewardBasedVideo.OnAdLoaded -= this.HandleRewardBasedVideoLoaded;
        this.rewardBasedVideo.OnAdFailedToLoad -= this.HandleRewardBasedVideoFailedToLoad;
        this.rewardBasedVideo.OnAdOpening -= this.HandleRewardBasedVideoOpened;
        this.rewardBasedVideo.OnAdStarted -= this.HandleRewardBasedVideoStarted;
        this.rewardBasedVideo.OnAdRewarded -= this.HandleRewardBasedVideoRewarded;
        this.rewardBasedVideo.OnAdClosed -= this.HandleRewardBasedVideoClosed;
        this.rewardBasedVideo.OnAdLeavingApplication -= this.HandleRewardBasedVideoLeftApplication;

        this.rewardBasedVideo = null;
        RequestRewardBasedVideo();
    }

    /// <summary>
    /// The Reward amount and type are ignored; subscribers only learn that a reward was earned.
    /// </summary>
    public void HandleRewardBasedVideoRewarded(object sender, Reward args) {
        if(AdsManager.OnRewardBasedVideo != null) {
            AdsManager.OnRewardBasedVideo();
        }
    }

    public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args) {
    }

    /// <summary>
    /// After loading, the banner's visibility follows AdsManager.isShowBanner, overriding any Show
    /// or Hide called while it was still loading.
    /// </summary>
    public void HandleAdLoaded(object sender, EventArgs args) {
        if (Singleton<AdsManager>.Instance.isShowBanner) {
            bannerView.Show();
        } else {
            bannerView.Hide();
        }
    }

    /// <summary>
    /// Destroys and clears the banner so a later RequestBanner builds a new one. Nothing retries
    /// automatically.
    /// </summary>
    public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args) {
        bannerView.Destroy();
        bannerView = null;
    }

    public void HandleAdOpened(object sender, EventArgs args) {
    }

    public void HandleAdClosed(object sender, EventArgs args) {
    }

    public void HandleAdLeftApplication(object sender, EventArgs args) {
    }

    public void HandleInterstitialLoaded(object sender, EventArgs args) {
    }

    /// <summary>
    /// No retry here; the next ShowInterstitial call starts a new request.
    /// </summary>
    public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args) {
        interstitial.Destroy();
        interstitial = null;
    }

    public void HandleInterstitialOpened(object sender, EventArgs args) {
    }

    /// <summary>
    /// A shown interstitial is destroyed, and a new one is requested at once so that one is ready
    /// for the next ShowInterstitial.
    /// </summary>
    public void HandleInterstitialClosed(object sender, EventArgs args) {
        interstitial.Destroy();
        interstitial = null;
        RequestInterstitial();
    }

    public void HandleInterstitialLeftApplication(object sender, EventArgs args) {
    }
}
