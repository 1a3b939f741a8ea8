/*
 * Drives AdAPI's rewarded-video and interstitial paths on the CoreDevice activity and checks,
 * through ordered string logs, which callbacks fire for each load and show. Rewarded calls go to
 * the one RewardedVideoAd that MobileAds returns for the activity, so its LoadCount and pause
 * state can be read directly.
 */
using System.Collections.Generic;
using Android.Gms.Ads;
using Velleza;
using Xunit;

namespace Tests.Core {
	[Collection("Core")]
	public class AdTests {
		[Fact]
		public void RewardedVideoLoadsOnceShowsWhenLoadedFollowsTheActivityAndReportsTheReward() {
			var a = CoreDevice.Activity;
			var log = new List<string>();
			var ads = new AdAPI { OnRewardedReady = () => log.Add("ready"), OnRewardedError = e => log.Add("error:" + e), OnRewardedDismiss = r => log.Add("reward:" + r) };
			var video = (RewardedVideoAd)MobileAds.GetRewardedVideoAdInstance(a);
			// LoadCount is read as a baseline because the ad instance belongs to the shared
			// activity, and earlier tests may already have loaded it.
			int loads = video.LoadCount;
			MobileAds.RewardAmount = 5;
			ads.LoadRewardedVideo("unit");
			// Traced: a second load while one is ready adds no load, the second show has nothing
			// loaded and logs nothing, and the empty unit id fails with code 1. The three loads
			// therefore log "ready", "reward:5", "ready", "reward:0", "error:1".
			ads.LoadRewardedVideo("unit");
			ads.ShowRewardedVideo();
			ads.ShowRewardedVideo();
			ads.LoadRewardedVideo("unit");
			CoreDevice.OnUi(() => MobileAds.WatchToEnd = false);
			ads.ShowRewardedVideo();
			ads.LoadRewardedVideo("");
			CoreDevice.OnUi(() => MobileAds.WatchToEnd = true);
			Assert.Equal(loads + 3, video.LoadCount);
			Assert.Equal(new[] { "ready", "reward:5", "ready", "reward:0", "error:1" }, log);
			CoreDevice.OnUi(a.PerformPause);
			Assert.True(video.IsPaused);
			CoreDevice.OnUi(a.PerformResume);
			Assert.False(video.IsPaused);
			CoreDevice.OnUi(a.PerformDestroy);
			Assert.True(video.IsDestroyed);
			// The activity is created anew: the next load gets a live ad.
			ads.LoadRewardedVideo("unit");
			CoreDevice.Settle();
			Assert.Equal("ready", log[^1]);
		}

		[Fact]
		public void InterstitialReportsThroughItsListenerAndShowsWhenLoaded() {
			var a = CoreDevice.Activity;
			var log = new List<string>();
			// Singleton is shared, so these listener assignments replace whatever an earlier test
			// set.
			var ads = AdAPI.Singleton;
			ads.OnInterstitialReady = () => log.Add("ready");
			ads.OnInterstitialError = e => log.Add("error:" + e);
			int shown = InterstitialAd.ShowCount;
			// A fresh AdAPI with nothing loaded must not show, so ShowCount rises by one only from
			// the show after the successful load.
			new AdAPI().ShowInterstitial();
			ads.LoadInterstitial("unit");
			CoreDevice.Settle();
			ads.ShowInterstitial();
			ads.LoadInterstitial("");
			CoreDevice.Settle();
			ads.ShowInterstitial();
			CoreDevice.Settle();
			Assert.Equal(shown + 1, InterstitialAd.ShowCount);
			Assert.Equal(new[] { "ready", "error:1" }, log);
		}
	}
}
