// Stand-in for the Google Mobile Ads SDK (Android.Gms.Ads): no ad network is reached. An ad loads
// when asked (an empty ad unit id fails as an invalid request), reports through the listener it was
// given, and on show plays one ad; a rewarded ad watched to the end grants MobileAds.RewardAmount.
using System;
using Android.Content;
using Android.Gms.Ads.Reward;

namespace Android.Gms.Ads
{
	public class AdRequest
	{
		public const int ErrorCodeInvalidRequest = 1;

		public class Builder
		{
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public static class MobileAds
	{
		/// <summary>The reward a rewarded ad grants when it is watched to the end.</summary>
		public static int RewardAmount = 1;

		/// <summary>Whether the viewer watches a shown ad to its end, or closes it early.</summary>
		public static bool WatchToEnd = true;

		static RewardedVideoAd _rewardedVideoAd;

		/// <summary>The app's one rewarded video ad; a destroyed one is replaced by a new one.</summary>
		public static IRewardedVideoAd GetRewardedVideoAdInstance(Context context) {
			return _rewardedVideoAd != null && !_rewardedVideoAd.IsDestroyed ? _rewardedVideoAd : (_rewardedVideoAd = new RewardedVideoAd());
		}
	}

	public class AdListener : Java.Lang.Object
	{
		public virtual void OnAdLoaded() { }
		public virtual void OnAdFailedToLoad(int errorCode) { }
	}

	public class InterstitialAd
	{
		public InterstitialAd(Context context) { }

		public string AdUnitId { get; set; }
		public AdListener AdListener { get; set; }
		public bool IsLoaded { get; private set; }
		/// <summary>How many interstitials were shown in this process.</summary>
		public static int ShowCount { get; private set; }

		public void LoadAd(AdRequest request) {
			IsLoaded = !string.IsNullOrEmpty(AdUnitId);
			if (IsLoaded) AdListener?.OnAdLoaded();
			else AdListener?.OnAdFailedToLoad(AdRequest.ErrorCodeInvalidRequest);
		}

		public void Show() {
			if (!IsLoaded) return;
			IsLoaded = false;
			ShowCount++;
		}
	}

	public class RewardedVideoAd : IRewardedVideoAd
	{
		public IRewardedVideoAdListener RewardedVideoAdListener { get; set; }
		public bool IsLoaded { get; private set; }
		public bool IsPaused { get; private set; }
		public bool IsDestroyed { get; private set; }
		public int LoadCount { get; private set; }

		public void LoadAd(string adUnitId, AdRequest request) {
			if (IsDestroyed) return;
			LoadCount++;
			IsLoaded = !string.IsNullOrEmpty(adUnitId);
			if (IsLoaded) RewardedVideoAdListener?.OnRewardedVideoAdLoaded();
			else RewardedVideoAdListener?.OnRewardedVideoAdFailedToLoad(AdRequest.ErrorCodeInvalidRequest);
		}

		public void Show() {
			if (!IsLoaded) return;
			IsLoaded = false;
			var listener = RewardedVideoAdListener;
			if (listener == null) return;
			listener.OnRewardedVideoAdOpened();
			listener.OnRewardedVideoStarted();
			if (MobileAds.WatchToEnd) {
				listener.OnRewardedVideoCompleted();
				listener.OnRewarded(new RewardItem(MobileAds.RewardAmount));
			}
			listener.OnRewardedVideoAdClosed();
		}

		public void Pause(Context context) { IsPaused = true; }
		public void Resume(Context context) { IsPaused = false; }
		public void Destroy(Context context) { IsDestroyed = true; IsLoaded = false; RewardedVideoAdListener = null; }
	}

	class RewardItem : IRewardItem
	{
		public RewardItem(int amount) { Amount = amount; }
		public int Amount { get; }
	}
}

namespace Android.Gms.Ads.Reward
{
	public interface IRewardItem
	{
		int Amount { get; }
	}

	public interface IRewardedVideoAd
	{
		IRewardedVideoAdListener RewardedVideoAdListener { get; set; }
		bool IsLoaded { get; }
		void LoadAd(string adUnitId, AdRequest request);
		void Show();
		void Pause(Context context);
		void Resume(Context context);
		void Destroy(Context context);
	}

	public interface IRewardedVideoAdListener
	{
		void OnRewarded(IRewardItem reward);
		void OnRewardedVideoAdClosed();
		void OnRewardedVideoAdFailedToLoad(int errorCode);
		void OnRewardedVideoAdLoaded();
		void OnRewardedVideoAdLeftApplication();
		void OnRewardedVideoAdOpened();
		void OnRewardedVideoCompleted();
		void OnRewardedVideoStarted();
	}
}
