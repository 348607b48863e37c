// Stand-ins for the ad and sign-in services: AdMob (GoogleMobileAds.Api), Audience Network
// (AudienceNetwork), Unity Ads (UnityEngine.Advertisements) and Facebook (Facebook.Unity).
// A load succeeds at once; a show prints what it shows, and at the next frame raises the
// callbacks a watched ad raises (rewarded: started, rewarded, closed; interstitial: closed).
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdFailedToLoadEventArgs : EventArgs
    {
    }

    public class Reward : EventArgs
    {
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public enum AdPosition
    {
        Top,
        Bottom
    }

    public class AdRequest
    {
        public class Builder
        {
            public Builder AddTestDevice(string deviceId)
            {
                return this;
            }

            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public static class MobileAds
    {
        public static void Initialize(string appId)
        {
        }

        public static void SetiOSAppPauseOnBackground(bool pause)
        {
        }
    }

    public class AdMobAd
    {
        protected bool loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public bool IsLoaded()
        {
            return loaded;
        }

        protected void Load()
        {
            loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        protected void Watch(string what, Action whileOpen)
        {
            loaded = false;
            Console.WriteLine("AdMob " + what + " shown");
            Engine.Post(() =>
            {
                OnAdOpening?.Invoke(this, EventArgs.Empty);
                whileOpen();
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            });
        }

        public void Destroy()
        {
            loaded = false;
        }
    }

    public class BannerView : AdMobAd
    {
        readonly AdPosition position;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            this.position = position;
        }

        public void LoadAd(AdRequest request)
        {
            Load();
        }

        public void Show()
        {
            Console.WriteLine("AdMob banner shown at " + position);
        }

        public void Hide()
        {
            Console.WriteLine("AdMob banner hidden");
        }
    }

    public class InterstitialAd : AdMobAd
    {
        public InterstitialAd(string adUnitId)
        {
        }

        public void LoadAd(AdRequest request)
        {
            Load();
        }

        public void Show()
        {
            Watch("interstitial", () => { });
        }
    }

    public class RewardBasedVideoAd : AdMobAd
    {
        internal static RewardBasedVideoAd instance;

        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;

        public static RewardBasedVideoAd Instance
        {
            get { return instance ?? (instance = new RewardBasedVideoAd()); }
        }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            Load();
        }

        public void Show()
        {
            Watch("rewarded video", () =>
            {
                OnAdStarted?.Invoke(this, EventArgs.Empty);
                OnAdRewarded?.Invoke(this, new Reward());
            });
        }
    }
}

namespace AudienceNetwork
{
    public delegate void FBAdViewBridgeCallback();
    public delegate void FBAdViewBridgeErrorCallback(string error);
    public delegate void FBInterstitialAdBridgeCallback();
    public delegate void FBInterstitialAdBridgeErrorCallback(string error);

    public enum AdSize
    {
        BANNER_HEIGHT_50
    }

    public enum AdPosition
    {
        TOP,
        BOTTOM
    }

    public static class AdSettings
    {
        public static void AddTestDevice(string deviceId)
        {
        }
    }

    public class AdView
    {
        bool disposed;
        readonly int height;
        public FBAdViewBridgeCallback AdViewDidLoad;
        public FBAdViewBridgeCallback AdViewWillLogImpression;
        public FBAdViewBridgeCallback AdViewDidClick;
        public FBAdViewBridgeErrorCallback AdViewDidFailWithError;

        public AdView(string placementId, AdSize size)
        {
            height = int.Parse(size.ToString().Substring("BANNER_HEIGHT_".Length));
        }

        public void Register(GameObject gameObject)
        {
        }

        public void LoadAd()
        {
            AdViewDidLoad?.Invoke();
        }

        public bool Show(AdPosition position)
        {
            return Show(position == AdPosition.TOP ? 0 : Screen.height - height);
        }

        /// <summary>
        /// Places the banner's top edge y pixels below the top of the screen: it is shown where it
        /// fits on the screen, and hidden where it lies off it, as the game hides it.
        /// </summary>
        public bool Show(double y)
        {
            bool shown = y >= 0 && y + height <= Screen.height;
            Console.WriteLine("Audience Network banner " + (shown ? "shown at y " + y : "hidden"));
            return true;
        }

        public void Dispose()
        {
            disposed = true;
        }

        public static implicit operator bool(AdView adView)
        {
            return adView != null && !adView.disposed;
        }
    }

    public class InterstitialAd
    {
        public FBInterstitialAdBridgeCallback InterstitialAdDidLoad;
        public FBInterstitialAdBridgeCallback InterstitialAdWillLogImpression;
        public FBInterstitialAdBridgeCallback InterstitialAdDidClick;
        public FBInterstitialAdBridgeCallback InterstitialAdDidClose;
        public FBInterstitialAdBridgeErrorCallback InterstitialAdDidFailWithError;

        public InterstitialAd(string placementId)
        {
        }

        public void Register(GameObject gameObject)
        {
        }

        public void LoadAd()
        {
            InterstitialAdDidLoad?.Invoke();
        }

        public bool Show()
        {
            Console.WriteLine("Audience Network interstitial shown");
            Engine.Post(() => InterstitialAdDidClose?.Invoke());
            return true;
        }

        public void Dispose()
        {
        }
    }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        static bool initialized;

        public static bool isSupported
        {
            get { return true; }
        }

        public static void Initialize(string gameId, bool testMode)
        {
            initialized = true;
        }

        public static bool IsReady(string placementId)
        {
            return initialized;
        }

        public static void Show()
        {
            Show("video", null);
        }

        public static void Show(string placementId, ShowOptions options)
        {
            Console.WriteLine("Unity Ads " + placementId + " shown");
            Engine.Post(() => options?.resultCallback?.Invoke(ShowResult.Finished));
        }
    }
}

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public static class FB
    {
        public static bool IsInitialized;

        public static void Init(InitDelegate onInitComplete)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void ActivateApp()
        {
            Console.WriteLine("Facebook ActivateApp");
        }
    }
}
