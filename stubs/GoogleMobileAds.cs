// Stand-in for Google Mobile Ads (GoogleMobileAds.Api), an ad service: no ad is fetched or shown.
// A load answers on the next engine frame: a blank ad unit id fails, any other loads. A shown ad is
// closed, and a shown video watched to the end, at once.
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder { public AdRequest Build() => new(); }
    }

    public class AdFailedToLoadEventArgs : EventArgs { }

    public class Reward : EventArgs { public double Amount; }

    /// <summary>What both kinds of ad share, not a type of the real library.</summary>
    public class Ad
    {
        bool loaded;

        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        internal void Load(string adUnitId) => Engine.NextFrame(() =>
        {
            loaded = !string.IsNullOrWhiteSpace(adUnitId);
            if (!loaded) OnAdFailedToLoad?.Invoke(this, new());
        });

        /// <summary>Whether a loaded ad is there to show; showing uses it up.</summary>
        internal bool Shown()
        {
            var wasLoaded = loaded;
            loaded = false;
            return wasLoaded;
        }
    }

    public class InterstitialAd(string adUnitId) : Ad
    {
        public event EventHandler OnAdClosed;

        public void LoadAd(AdRequest request) => Load(adUnitId);

        public void Show()
        {
            if (Shown()) OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Nothing native is held here to release.</summary>
        public void Destroy() { }
    }

    public class RewardBasedVideoAd : Ad
    {
        internal static RewardBasedVideoAd shared;

        /// <summary>One shared instance for the run.</summary>
        public static RewardBasedVideoAd Instance => shared ??= new();

        public event EventHandler<Reward> OnAdRewarded;

        public void LoadAd(AdRequest request, string adUnitId) => Load(adUnitId);

        /// <summary>The player watches the video to the end and earns the reward that the host hands in.</summary>
        public void Show(Reward reward)
        {
            if (Shown()) OnAdRewarded?.Invoke(this, reward);
        }
    }
}
