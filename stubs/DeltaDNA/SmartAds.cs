// Stand-in for the DeltaDNA SmartAds module (plain ad service, in-process): registration for both kinds of ad
// succeeds after the first session starts; an ad that is shown opens on the next frame of the engine loop and
// closes on the frame after (a rewarded ad closes completed).
using System;
using StandIns;

namespace DeltaDNA
{
    public class SmartAds : Singleton<SmartAds>
    {
        public event Action OnDidRegisterForInterstitialAds;
        public event Action<string> OnDidFailToRegisterForInterstitialAds;
        public event Action OnDidRegisterForRewardedAds;
        public event Action<string> OnDidFailToRegisterForRewardedAds;

        private SmartAds()
        {
        }

        internal void Register()
        {
            if (OnDidRegisterForInterstitialAds != null) { OnDidRegisterForInterstitialAds(); }
            if (OnDidRegisterForRewardedAds != null) { OnDidRegisterForRewardedAds(); }
        }
    }

    public class InterstitialAd
    {
        public event Action<InterstitialAd> OnInterstitialAdOpened;
        public event Action<InterstitialAd, string> OnInterstitialAdFailedToOpen;
        public event Action<InterstitialAd> OnInterstitialAdClosed;

        public static InterstitialAd Create()
        {
            return new InterstitialAd();
        }

        public void Show()
        {
            ServiceQueue.Post(() =>
            {
                if (OnInterstitialAdOpened != null) { OnInterstitialAdOpened(this); }

                ServiceQueue.Post(() =>
                {
                    if (OnInterstitialAdClosed != null) { OnInterstitialAdClosed(this); }
                });
            });
        }
    }

    public class RewardedAd
    {
        public event Action<RewardedAd> OnRewardedAdOpened;
        public event Action<RewardedAd, string> OnRewardedAdFailedToOpen;
        public event Action<RewardedAd, bool> OnRewardedAdClosed;

        public static RewardedAd Create()
        {
            return new RewardedAd();
        }

        public void Show()
        {
            ServiceQueue.Post(() =>
            {
                if (OnRewardedAdOpened != null) { OnRewardedAdOpened(this); }

                ServiceQueue.Post(() =>
                {
                    if (OnRewardedAdClosed != null) { OnRewardedAdClosed(this, true); }
                });
            });
        }
    }
}
