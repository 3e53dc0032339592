// Stand-in for Google Mobile Ads (GoogleMobileAds.Api), an ad service: no ad is fetched or shown.
// A load answers on the next engine frame: a blank ad unit id fails, any other loads. A shown ad is
// closed, and a shown video watched to the end, at once.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new();
        }

        /// <summary>Whether an ad for the unit id loads; raises failed when it doesn't.</summary>
        internal static bool Loads(object ad, string adUnitId, EventHandler<AdFailedToLoadEventArgs> failed)
        {
            if (!string.IsNullOrWhiteSpace(adUnitId)) return true;
            failed?.Invoke(ad, new AdFailedToLoadEventArgs { Message = "No ad unit id" });
            return false;
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message;
    }

    public class Reward : EventArgs
    {
        public string Type;
        public double Amount;
    }

    public class InterstitialAd
    {
        readonly string adUnitId;
        bool loaded;

        public InterstitialAd(string adUnitId) => this.adUnitId = adUnitId;

        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler OnAdClosed;

        public void LoadAd(AdRequest request) => Engine.NextFrame(() => loaded = AdRequest.Loads(this, adUnitId, OnAdFailedToLoad));

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class RewardBasedVideoAd
    {
        internal static RewardBasedVideoAd shared;
        bool loaded;

        /// <summary>One shared instance for the run.</summary>
        public static RewardBasedVideoAd Instance => shared ??= new();

        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<Reward> OnAdRewarded;

        public void LoadAd(AdRequest request, string adUnitId) => Engine.NextFrame(() => loaded = AdRequest.Loads(this, adUnitId, OnAdFailedToLoad));

        /// <summary>The player watches the video to the end and earns the reward that the host hands in.</summary>
        public void Show(Reward reward)
        {
            if (!loaded) return;
            loaded = false;
            OnAdRewarded?.Invoke(this, reward);
        }
    }
}
