/*
 * Initialises Unity Ads with the configured game id, in test mode when MODE_TEST is 1, and shows
 * the rewardedVideo placement for both the manager's full-screen path and its rewarded path. Both
 * show methods return false when the placement is not ready, so AdsManager can move on to the next
 * network. Only the rewarded path fires the manager's start, reward and close delegates.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class AdsUnity
{
    [HideInInspector]
    public bool isShow;
    public AdsUnity()
    {
    }

    public void Start()
    {
        // Initialisation is skipped entirely where Advertisement.isSupported is false.
        if (Advertisement.isSupported)
        {
            Advertisement.Initialize(Config.UNITY_ID_APP, Config.MODE_TEST == 1);
        }
    }

    // Implements a simple ad player using Unity Ads.
    public void ShowVideo()
    {
        Advertisement.Show();
    }
    /// <summary>
    /// Full-screen requests use the rewardedVideo placement too, but their result handler fires no
    /// delegates.
    /// </summary>
    public bool ShowFullAD()
    {
        if (Advertisement.IsReady("rewardedVideo"))
        {
            var options = new ShowOptions { resultCallback = HandleShowResultFull };
            Advertisement.Show("rewardedVideo", options);
            return true;
        }
        else
        {
            return false;
        }
    }

    void HandleShowResultFull(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:

                break;
            case ShowResult.Skipped:

                break;
            case ShowResult.Failed:
                break;
        }
    }

    public bool ShowRewardedAd()
    {
        if (Advertisement.IsReady("rewardedVideo"))
        {
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
            if (AdsManager.OnStartBasedVideo != null)
            {
                AdsManager.OnStartBasedVideo();
            }
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// The reward fires only on Finished, while OnCloseBasedVideo runs after every result, skipped
    /// and failed included.
    /// </summary>
    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                if (AdsManager.OnRewardBasedVideo != null)
                {
                    AdsManager.OnRewardBasedVideo();
                }
                break;
            case ShowResult.Skipped:

                break;
            case ShowResult.Failed:
                break;
        }
        if (AdsManager.OnCloseBasedVideo != null)
        {
            AdsManager.OnCloseBasedVideo();
        }
    }
}
