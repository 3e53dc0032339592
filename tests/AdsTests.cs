using GoogleMobileAds.Api;
using Xunit;

public class AdsTests
{
    [Fact]
    public void InterstitialIsRequestedAgainAfterFailureOrClose()
    {
        var data = Game.NewRun();
        // With an empty unit id the first interstitial is expected to fail, so the next frame must
        // hold another one.
        data.AndroidInterstitialAd = "";
        Host.Run(Host.Frame);
        var failing = data.interstitial;
        Host.Run(Host.Frame);
        Assert.NotSame(failing, data.interstitial);

        data = Game.NewRun();
        Host.Run(2 * Host.Frame);
        var loaded = data.interstitial;
        loaded.Show();
        // Showing alone, with no frame run in between, must already replace the loaded
        // interstitial.
        Assert.NotSame(loaded, data.interstitial);
    }

    [Fact]
    public void RewardedVideoRewardsAndReloadsAfterFailure()
    {
        var data = Game.NewRun();
        Host.Run(Host.Frame);
        data.videoRewarded = 5;
        data.LoadRewardedAd();
        Assert.Equal(0, data.videoRewarded);
        Host.Run(Host.Frame);
        RewardBasedVideoAd.Instance.Show(new Reward { Amount = 2.5 });
        // A reward of 2.5 must give 2, which both truncation and round-half-to-even give.
        Assert.Equal(2, data.videoRewarded);

        data = Game.NewRun();
        data.AndroidRewardedAd = "";
        Host.Run(Host.Frame);
        data.videoRewarded = 5;
        Host.Run(Host.Frame);
        Assert.Equal(0, data.videoRewarded);
    }
}
