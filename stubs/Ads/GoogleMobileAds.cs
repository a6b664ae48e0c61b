// Stand-in for the Google Mobile Ads Unity plugin (GoogleMobileAds.Api, v3.x API as AdManager
// calls it). Ads behave as an ad service that always has an ad: LoadAd answers OnAdLoaded on a
// later frame; an interstitial's Show opens it (OnAdOpening) and the player closes it
// (OnAdClosed) about a second later. BannerView.isShowing and InterstitialAd.isShowing tell the
// host whether a banner or an interstitial is on screen.
using System;
using System.Collections.Generic;

// The stand-in's ad service always fills, so the failure and leaving events are never raised.
#pragma warning disable CS0067

namespace GoogleMobileAds.Api
{
    public enum AdPosition
    {
        TopLeft
    }

    public enum Gender
    {
        Male
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    /// <summary>
    /// The stand-in's ads do not depend on targeting, so the builder only keeps the chain going.
    /// </summary>
    public class AdRequest
    {
        public const string TestDeviceSimulator = "SIMULATOR";

        public class Builder
        {
            public Builder AddTestDevice(string deviceId)
            {
                return this;
            }

            public Builder AddKeyword(string keyword)
            {
                return this;
            }

            public Builder SetGender(Gender gender)
            {
                return this;
            }

            public Builder SetBirthday(DateTime birthday)
            {
                return this;
            }

            public Builder TagForChildDirectedTreatment(bool tag)
            {
                return this;
            }

            public Builder AddExtra(string key, string value)
            {
                return this;
            }

            public AdRequest Build()
            {
                return new AdRequest();
            }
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

    public class BannerView
    {
        static readonly List<BannerView> onScreen = new List<BannerView>();

        /// <summary>
        /// True while a banner is shown and not destroyed (for the host to print).
        /// </summary>
        public static bool isShowing
        {
            get { return onScreen.Count > 0; }
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        bool destroyed;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
        }

        public void LoadAd(AdRequest request)
        {
            ServiceCallbacks.Later(() =>
            {
                if (!destroyed && OnAdLoaded != null)
                {
                    OnAdLoaded(this, EventArgs.Empty);
                }
            });
        }

        public void Show()
        {
            if (!destroyed && !onScreen.Contains(this))
            {
                onScreen.Add(this);
            }
        }

        public void Destroy()
        {
            destroyed = true;
            onScreen.Remove(this);
        }
    }

    public class InterstitialAd
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        static int open;
        bool loaded;

        /// <summary>
        /// True while an interstitial covers the screen (for the host to print).
        /// </summary>
        public static bool isShowing
        {
            get { return open > 0; }
        }

        public InterstitialAd(string adUnitId)
        {
        }

        public void LoadAd(AdRequest request)
        {
            ServiceCallbacks.Later(() =>
            {
                loaded = true;
                if (OnAdLoaded != null)
                {
                    OnAdLoaded(this, EventArgs.Empty);
                }
            });
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        /// <summary>
        /// The stand-in holds nothing native, so there is nothing to release.
        /// </summary>
        public void Destroy()
        {
        }

        /// <summary>
        /// An ad is shown once; showing one that has not loaded does nothing. The player closes
        /// it after about a second (30 frames).
        /// </summary>
        public void Show()
        {
            if (!loaded)
            {
                return;
            }
            loaded = false;
            ServiceCallbacks.Later(() =>
            {
                open++;
                if (OnAdOpening != null)
                {
                    OnAdOpening(this, EventArgs.Empty);
                }
                CloseAfter(30);
            });
        }

        void CloseAfter(int frames)
        {
            ServiceCallbacks.Later(() =>
            {
                if (frames > 1)
                {
                    CloseAfter(frames - 1);
                    return;
                }
                open--;
                if (OnAdClosed != null)
                {
                    OnAdClosed(this, EventArgs.Empty);
                }
            });
        }
    }

    public class RewardBasedVideoAd
    {
    }
}
