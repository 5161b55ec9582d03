// Stand-in for the Google Mobile Ads plug-in: requests load at once; Show opens, rewards and closes; one line per ad shown.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId)
        {
        }

        public static void SetApplicationMuted(bool muted)
        {
        }
    }

    public class AdRequest
    {
        private AdRequest()
        {
        }

        public class Builder
        {
            /// <summary>
            /// The device id is ignored here; the plug-in's builder adds it to the request so that
            /// device is served test ads.
            /// </summary>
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

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize(320, 50);

        public int Width { get; private set; }
        public int Height { get; private set; }

        public AdSize(int width, int height)
        {
            Width = width;
            Height = height;
        }
    }

    public enum AdPosition
    {
        Bottom
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class CustomNativeEventArgs : EventArgs
    {
    }

    // Raises an ad event the way the plug-in's main-thread dispatch does: a handler's exception is logged, not thrown.
    internal static class AdEvents
    {
        public static void Raise(EventHandler<EventArgs> handler, object sender)
        {
            Raise(handler, sender, EventArgs.Empty);
        }

        public static void Raise<T>(EventHandler<T> handler, object sender, T args)
        {
            if (handler == null)
            {
                return;
            }
            try
            {
                handler(sender, args);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    public class BannerView
    {
        private bool loaded;
        private bool shown;
        private bool destroyed;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
        }

        /// <summary>
        /// Loads at once and raises OnAdLoaded before returning, whereas the plug-in loads over the
        /// network and reports later; OnAdFailedToLoad is never raised here.
        /// </summary>
        public void LoadAd(AdRequest request)
        {
            if (destroyed)
            {
                return;
            }
            loaded = true;
            AdEvents.Raise(OnAdLoaded, this);
        }

        public void Show()
        {
            if (destroyed || !loaded || shown)
            {
                return;
            }
            shown = true;
            Console.WriteLine("Ad: banner shown");
        }

        public void Hide()
        {
            shown = false;
        }

        public void Destroy()
        {
            shown = false;
            destroyed = true;
        }
    }

    public class InterstitialAd
    {
        private bool loaded;
        private bool destroyed;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public InterstitialAd(string adUnitId)
        {
        }

        public void LoadAd(AdRequest request)
        {
            if (destroyed)
            {
                return;
            }
            loaded = true;
            AdEvents.Raise(OnAdLoaded, this);
        }

        public bool IsLoaded()
        {
            return loaded && !destroyed;
        }

        /// <summary>
        /// OnAdOpening and OnAdClosed are both raised inside Show, before it returns; with the
        /// plug-in, OnAdClosed comes only once the user dismisses the ad.
        /// </summary>
        public void Show()
        {
            if (!IsLoaded())
            {
                return;
            }
            loaded = false;
            Console.WriteLine("Ad: interstitial shown");
            AdEvents.Raise(OnAdOpening, this);
            AdEvents.Raise(OnAdClosed, this);
        }

        public void Destroy()
        {
            loaded = false;
            destroyed = true;
        }
    }

    public class RewardBasedVideoAd
    {
        private static RewardBasedVideoAd instance;
        private bool loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        static RewardBasedVideoAd()
        {
            // A fresh game gets a fresh shared ad, without the handlers of the objects just destroyed.
            Engine.OnReset += () => instance = null;
        }

        public static RewardBasedVideoAd Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new RewardBasedVideoAd();
                }
                return instance;
            }
        }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            loaded = true;
            AdEvents.Raise(OnAdLoaded, this);
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (!loaded)
            {
                return;
            }
            loaded = false;
            Console.WriteLine("Ad: rewarded video shown");
            AdEvents.Raise(OnAdOpening, this);
            AdEvents.Raise(OnAdStarted, this);
            // The reward is always of type "reward" and amount 1 here; the plug-in reports the
            // type and amount set up for the ad unit.
            AdEvents.Raise(OnAdRewarded, this, new Reward { Type = "reward", Amount = 1 });
            AdEvents.Raise(OnAdClosed, this);
        }
    }
}
