/*
 * Wraps the Google Mobile Ads rewarded-video and interstitial APIs behind callbacks for the game.
 * A rewarded ad is created once per activity and uses this object as its listener. It follows the
 * activity's pause, resume and destroy events until destroy drops it. Loading, showing and
 * listener setup are posted to the UI thread. The reward amount from OnRewarded is held until the
 * ad closes and is then handed to OnRewardedDismiss. Interstitials are rebuilt on each load and
 * report through a listener that calls the callbacks on Singleton.
 */
using System;
using Android.Gms.Ads;
using Android.Gms.Ads.Reward;
using Velleza;
using Android.Runtime;

namespace Velleza
{
    class AdAPI : Java.Lang.Object, IRewardedVideoAdListener
    {
        /// <summary>
        /// Receives the ad SDK error code, or 0 when creating or requesting the rewarded ad threw
        /// here.
        /// </summary>
        public Action<int> OnRewardedError;
        /// <summary>
        /// Receives the reward amount earned before the ad closed, or 0 if OnRewarded was not
        /// called in between.
        /// </summary>
        public Action<int> OnRewardedDismiss;
        public Action OnRewardedReady;

        /// <summary>
        /// Reward earned by the current showing; cleared on each load and after each close.
        /// </summary>
        int _reward = 0;
        IRewardedVideoAd _rewardedVideoAd = null;
        private void LoadRewardedVideoInternal(string adId)
        {
            // Skips the request while an ad is already loaded, so repeated load calls keep the
            // ready ad.
            if (!_rewardedVideoAd.IsLoaded)
                _rewardedVideoAd.LoadAd(adId, new AdRequest.Builder().Build());
        }

        public void LoadRewardedVideo(string adId)
        {
            // Reset here so a reward left from an earlier ad is not paid on the next close.
            _reward = 0;
            try
            {
                // The first use, or the first use after HandleDestroyEvent, builds the instance
                // and subscribes to the activity lifecycle; later calls only request a new ad.
                if (_rewardedVideoAd == null)
                {
                    _rewardedVideoAd = MobileAds.GetRewardedVideoAdInstance(GameActivity.I);
                    GameActivity.I.RunOnUiThread(() => _rewardedVideoAd.RewardedVideoAdListener = this);

                    GameActivity.PauseEvent += HandlePauseEvent;
                    GameActivity.ResumeEvent += HandleResumeEvent;
                    GameActivity.DestroyEvent += HandleDestroyEvent;
                }
                GameActivity.I.RunOnUiThread(() => LoadRewardedVideoInternal(adId));
            }
            catch (Exception)
            {
                // Dropping the instance makes the next call retry creation and subscription.
                _rewardedVideoAd = null;
                if (OnRewardedError != null)
                    OnRewardedError(0);
            }
        }

        public void ShowRewardedVideo()
        {
            GameActivity.I.RunOnUiThread(() =>
         {
             if (_rewardedVideoAd != null && _rewardedVideoAd.IsLoaded)
                 _rewardedVideoAd.Show();
         });
        }

        /// <summary>
        /// Lifecycle handlers forward the activity's pause, resume and destroy to the rewarded ad,
        /// passing the current activity.
        /// </summary>
        private void HandlePauseEvent()
        {
            _rewardedVideoAd.Pause(GameActivity.I);
        }

        private void HandleResumeEvent()
        {
            _rewardedVideoAd.Resume(GameActivity.I);
        }

        private void HandleDestroyEvent()
        {
            _rewardedVideoAd.Destroy(GameActivity.I);
            // The next load builds a fresh instance for the new activity and subscribes again.
            _rewardedVideoAd = null;
            GameActivity.PauseEvent -= HandlePauseEvent;
            GameActivity.ResumeEvent -= HandleResumeEvent;
            GameActivity.DestroyEvent -= HandleDestroyEvent;
        }

        /// <summary>
        /// Stores the amount only; the caller learns it when the ad closes.
        /// </summary>
        public void OnRewarded(IRewardItem reward)
        {
            _reward = reward.Amount;
        }

        public void OnRewardedVideoAdClosed()
        {
            // Reports the stored amount, then clears it for the next showing.
            if (OnRewardedDismiss != null)
                OnRewardedDismiss(_reward);
            _reward = 0;
        }

        public void OnRewardedVideoAdFailedToLoad(int errorCode)
        {
            if (OnRewardedError != null)
                OnRewardedError(errorCode);
        }

        public void OnRewardedVideoAdLoaded()
        {
            if (OnRewardedReady != null)
                OnRewardedReady();
        }

        public void OnRewardedVideoAdLeftApplication()
        {
        }

        public void OnRewardedVideoAdOpened()
        {
        }

        public void OnRewardedVideoCompleted()
        {
        }

        public void OnRewardedVideoStarted()
        {
        }
        public Action OnInterstitialReady;
        public Action<int> OnInterstitialError;
        Android.Gms.Ads.InterstitialAd _interstitialAd;
        /// <summary>
        /// Each call replaces the previous interstitial with a new one, so ShowInterstitial works
        /// on the most recent one.
        /// </summary>
        public void LoadInterstitial(string adId)
        {
            // Create an ad request.
            AdRequest adRequest = new AdRequest.Builder()
                .Build();

            // Create the interstitial.
            _interstitialAd = new Android.Gms.Ads.InterstitialAd(GameActivity.I);
            _interstitialAd.AdUnitId = adId;
            _interstitialAd.AdListener = new AdListenerImplementation();

            // Begin loading your interstitial.
            GameActivity.I.RunOnUiThread(() => _interstitialAd.LoadAd(adRequest));
        }


        public void ShowInterstitial()
        {
            // The ad loaded now is shown, even if a load right after this call replaces it.
            var interstitialAd = _interstitialAd;
            GameActivity.I.RunOnUiThread(() =>
            {
                if (interstitialAd != null && interstitialAd.IsLoaded)
                    interstitialAd.Show();
            });
        }

        /// <summary>
        /// Created lazily on first access; AdListenerImplementation reports interstitial results
        /// through this instance.
        /// </summary>
        static AdAPI _singleton;
        public static AdAPI Singleton
        {
            get
            {
                if (_singleton == null)
                    _singleton = new AdAPI();
                return _singleton;
            }
        }
    }

    /// <summary>
    /// Forwards interstitial load results to the callbacks on AdAPI.Singleton, whichever AdAPI
    /// created the ad.
    /// </summary>
    class AdListenerImplementation : AdListener
    {
        public override void OnAdLoaded()
        {
            if (AdAPI.Singleton.OnInterstitialReady != null)
                AdAPI.Singleton.OnInterstitialReady();
        }

        public override void OnAdFailedToLoad(int error)
        {
            if (AdAPI.Singleton.OnInterstitialError != null)
                AdAPI.Singleton.OnInterstitialError(error);
        }
    }
}
