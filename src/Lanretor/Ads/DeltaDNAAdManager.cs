/*
 * Manages one cached interstitial ad and one cached rewarded ad through the DeltaDNA SmartAds SDK.
 * Each ad kind is preloaded once SmartAds reports that registration succeeded. A Show call uses
 * the cached ad or creates one on the spot. The SDK's open, fail and close callbacks then clear
 * the cached ad, free the shared busy flag, preload a replacement and raise this class's events.
 * Both ad kinds share one busy flag, so only one ad of either kind can be on screen at a time.
 */
using DeltaDNA;
using System;
using UnityEngine;
using Lanretor.Analytics;
using Lanretor.Util;

namespace Lanretor.Ads
{
	public class DeltaDNAAdManager : SingletonBehaviour<DeltaDNAAdManager>
	{
		/// <summary>
		/// Cached ad for the next show call. It is null when none is loaded, and it is cleared
		/// after each close or failed open.
		/// </summary>
		private InterstitialAd _interstitialAd;
		private RewardedAd _rewardedAd;
		/// <summary>
		/// One flag is shared by both ad kinds, so an open interstitial also blocks a rewarded
		/// show, and the reverse. It is set just before Show and cleared only by the failed-to-open
		/// and closed callbacks, not by the opened one.
		/// </summary>
		private bool _isShowingAd;
		private Action _createdInterstitialAd;
		private Action _failedToCreateInterstitialAd;
		private Action _showedInterstitialAd;
		private Action<string> _failedToShowInterstitialAd;
		private Action _closedInterstitialAd;
		private Action _createdRewardedVideoAd;
		private Action _failedToCreateRewardedVideoAd;
		private Action _showedRewardedVideoAd;
		private Action<string> _failedToShowRewardedVideoAd;
		private Action<bool> _closedRewardedVideoAd;

		/// <summary>
		/// When false, the matching Show method returns without doing anything and raises no
		/// failure event. The preload flag controls whether a fresh ad is created at SDK
		/// registration and after each close or failed open.
		/// </summary>
		public bool useInterstitialAds = true;
		public bool preloadInterstitialAds = true;
		public bool useRewardedVideoAds = true;
		public bool preloadRewardedVideoAds = true;

		public bool IsShowingAd { get { return _isShowingAd; } }

		/// <summary>
		/// Each add first removes the same handler, so subscribing twice still leaves one copy,
		/// which is called once. Every event in this class uses this pattern.
		/// </summary>
		public event Action CreatedInterstitialAd
		{
			add
			{
				_createdInterstitialAd -= value;
				_createdInterstitialAd += value;
			}
			remove
			{
				_createdInterstitialAd -= value;
			}
		}

		public event Action FailedToCreateInterstitialAd
		{
			add
			{
				_failedToCreateInterstitialAd -= value;
				_failedToCreateInterstitialAd += value;
			}
			remove
			{
				_failedToCreateInterstitialAd -= value;
			}
		}

		public event Action ShowedInterstitialAd
		{
			add
			{
				_showedInterstitialAd -= value;
				_showedInterstitialAd += value;
			}
			remove
			{
				_showedInterstitialAd -= value;
			}
		}

		public event Action<string> FailedToShowInterstitialAd
		{
			add
			{
				_failedToShowInterstitialAd -= value;
				_failedToShowInterstitialAd += value;
			}
			remove
			{
				_failedToShowInterstitialAd -= value;
			}
		}

		public event Action ClosedInterstitialAd
		{
			add
			{
				_closedInterstitialAd -= value;
				_closedInterstitialAd += value;
			}
			remove
			{
				_closedInterstitialAd -= value;
			}
		}

		public event Action CreatedRewardedVideoAd
		{
			add
			{
				_createdRewardedVideoAd -= value;
				_createdRewardedVideoAd += value;
			}
			remove
			{
				_createdRewardedVideoAd -= value;
			}
		}

		public event Action FailedToCreateRewardedVideoAd
		{
			add
			{
				_failedToCreateRewardedVideoAd -= value;
				_failedToCreateRewardedVideoAd += value;
			}
			remove
			{
				_failedToCreateRewardedVideoAd -= value;
			}
		}

		public event Action ShowedRewardedVideoAd
		{
			add
			{
				_showedRewardedVideoAd -= value;
				_showedRewardedVideoAd += value;
			}
			remove
			{
				_showedRewardedVideoAd -= value;
			}
		}

		public event Action<string> FailedToShowRewardedVideoAd
		{
			add
			{
				_failedToShowRewardedVideoAd -= value;
				_failedToShowRewardedVideoAd += value;
			}
			remove
			{
				_failedToShowRewardedVideoAd -= value;
			}
		}

		public event Action<bool> ClosedRewardedVideoAd
		{
			add
			{
				_closedRewardedVideoAd -= value;
				_closedRewardedVideoAd += value;
			}
			remove
			{
				_closedRewardedVideoAd -= value;
			}
		}

		/// <summary>
		/// Preloading waits for the SmartAds registration callbacks, so ads are created only after
		/// registration succeeds. The failure callbacks do nothing, so the cached ad stays null
		/// until a Show call tries to create one.
		/// </summary>
		protected override void SingleAwake()
		{
			base.SingleAwake();

            DeltaDNA.SmartAds smartAds = DeltaDNA.Singleton<DeltaDNA.SmartAds>.Instance;
			DeltaDNA.Singleton<DeltaDNA.SmartAds>.Instance.OnDidRegisterForInterstitialAds += delegate()
			{
				if (useInterstitialAds && preloadInterstitialAds)
				{
					_interstitialAd = CreateInterstitialAd();
				}
			};
			DeltaDNA.Singleton<DeltaDNA.SmartAds>.Instance.OnDidFailToRegisterForInterstitialAds += delegate(string reason)
			{
            };
			DeltaDNA.Singleton<DeltaDNA.SmartAds>.Instance.OnDidRegisterForRewardedAds += delegate()
			{
				if (useRewardedVideoAds && preloadRewardedVideoAds)
				{
					_rewardedAd = CreateRewardedVideoAd();
				}
			};
			DeltaDNA.Singleton<DeltaDNA.SmartAds>.Instance.OnDidFailToRegisterForRewardedAds += delegate(string reason)
			{
            };

			DeltaDNAManager.Instance.Initialized += OnDDNAInitialized;
        }

		private void OnDDNAInitialized()
		{

		}

		/// <summary>
		/// Creates an ad, hooks its three callbacks to this manager and raises the created or
		/// failed-to-create event. It returns null on failure so callers can fall back.
		/// </summary>
		private InterstitialAd CreateInterstitialAd()
		{
			InterstitialAd interstitialAd = InterstitialAd.Create();
			if (interstitialAd != null)
			{
				interstitialAd.OnInterstitialAdOpened += OnInterstitialAdOpened;
				interstitialAd.OnInterstitialAdFailedToOpen += OnInterstitialAdFailedToOpen;
				interstitialAd.OnInterstitialAdClosed += OnInterstitialAdClosed;
				
				if (_createdInterstitialAd != null)
                {
					_createdInterstitialAd();
				}
				
                return interstitialAd;
			}
			else
			{
				if (_failedToCreateInterstitialAd != null)
				{
					_failedToCreateInterstitialAd();
				}
				
                return null;
			}
		}

		/// <summary>
		/// Refuses while any ad is showing, uses the preloaded ad if there is one, and otherwise
		/// tries to create one on the spot. A failure to create is reported through the
		/// failed-to-show event with a fixed message.
		/// </summary>
		public void ShowInterstitialAd()
		{
			if (useInterstitialAds)
			{
				if (_isShowingAd)
				{
					if (_failedToShowInterstitialAd != null)
					{
						_failedToShowInterstitialAd("Already showing an ad.");
					}
					
                    return;
				}
				
                if (_interstitialAd != null)
				{
					_isShowingAd = true;
					_interstitialAd.Show();
                }
				else
				{
					_interstitialAd = CreateInterstitialAd();
					
                    if (_interstitialAd != null)
					{
						_isShowingAd = true;
						_interstitialAd.Show();
                    }
					else
					{
						if (_failedToShowInterstitialAd != null)
						{
							_failedToShowInterstitialAd("No interstitial ad available");
						}
                    }
				}
			}
		}

        /// <summary>
        /// Only raises the showed event. The busy flag stays set until the ad closes or fails.
        /// </summary>
        void OnInterstitialAdOpened(InterstitialAd ad)
		{
			if (_showedInterstitialAd != null)
            {
				_showedInterstitialAd();
			}
		}

        /// <summary>
        /// Drops the failed ad and frees the busy flag before preloading, so the next Show call can
        /// go ahead. The replacement is created before subscribers hear about the failure.
        /// </summary>
        void OnInterstitialAdFailedToOpen(InterstitialAd ad, string reason)
		{
			_interstitialAd = null;
			_isShowingAd = false;
			
            if (preloadInterstitialAds)
            {
				_interstitialAd = CreateInterstitialAd();
			}
			
            if (_failedToShowInterstitialAd != null)
            {
				_failedToShowInterstitialAd(reason);
			}
		}

        void OnInterstitialAdClosed(InterstitialAd ad)
		{
			// Ordering example with preload on: closing raises the created event for the new ad
			// first and the closed event second, so a closed handler can already call Show on a
			// loaded ad.
			_interstitialAd = null;
			_isShowingAd = false;
			
            if (preloadInterstitialAds)
            {
				_interstitialAd = CreateInterstitialAd();
			}
			
            if (_closedInterstitialAd != null)
            {
				_closedInterstitialAd();
			}
		}

		/// <summary>
		/// Same flow as CreateInterstitialAd, using the rewarded ad callbacks.
		/// </summary>
		private RewardedAd CreateRewardedVideoAd()
		{
			RewardedAd rewardedAd = RewardedAd.Create();
            if (rewardedAd != null)
			{
                rewardedAd.OnRewardedAdOpened += OnRewardedAdOpened;
                rewardedAd.OnRewardedAdFailedToOpen += OnRewardedAdFailedToOpen;
                rewardedAd.OnRewardedAdClosed += OnRewardedAdClosed;
				
				if (_createdRewardedVideoAd != null)
                {
					_createdRewardedVideoAd();
				}
				
                return rewardedAd;
			}
			else
			{
				if (_failedToCreateRewardedVideoAd != null)
				{
					_failedToCreateRewardedVideoAd();
				}
				
                return null;
			}
		}

		/// <summary>
		/// Mirrors ShowInterstitialAd, including the shared busy check, so an interstitial on
		/// screen also makes this fail with the already-showing message.
		/// </summary>
		public void ShowRewardedVideoAd()
		{
			if (useRewardedVideoAds)
			{
				if (_isShowingAd)
				{
					if (_failedToShowRewardedVideoAd != null)
					{
						_failedToShowRewardedVideoAd("Already showing an ad.");
					}
					
                    return;
				}
				
                if (_rewardedAd != null)
				{
					_isShowingAd = true;
					_rewardedAd.Show();
                }
				else
				{
					_rewardedAd = CreateRewardedVideoAd();
					
                    if (_rewardedAd != null)
					{
						_isShowingAd = true;
						_rewardedAd.Show();
                    }
					else
					{
						if (_failedToShowRewardedVideoAd != null)
						{
							_failedToShowRewardedVideoAd("No rewarded video ad available");
						}
                    }
				}
			}
		}

		void OnRewardedAdOpened(RewardedAd ad)
		{
			if (_showedRewardedVideoAd != null)
            {
				_showedRewardedVideoAd();
			}
		}

        void OnRewardedAdFailedToOpen(RewardedAd ad, string reason)
		{
			_rewardedAd = null;
			_isShowingAd = false;
			
            if (preloadRewardedVideoAds)
            {
				_rewardedAd = CreateRewardedVideoAd();
			}
			
            if (_failedToShowRewardedVideoAd != null)
            {
				_failedToShowRewardedVideoAd(reason);
			}
		}

		/// <summary>
		/// completed is passed straight to ClosedRewardedVideoAd subscribers, who decide whether to
		/// grant a reward. The reset and preload steps match the interstitial close.
		/// </summary>
		void OnRewardedAdClosed(RewardedAd ad, bool completed)
		{
			_rewardedAd = null;
			_isShowingAd = false;
			
            if (preloadRewardedVideoAds)
            {
				_rewardedAd = CreateRewardedVideoAd();
			}
			
            if (_closedRewardedVideoAd != null)
            {
				_closedRewardedVideoAd(completed);
			}
		}
	}
}
