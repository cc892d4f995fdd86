using System;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;
using Lanretor.Util;

namespace Lanretor.PlayFab
{
	/// <summary>
	/// Reads the promo title data ({"promo_items": [...], "promo_sets": [...]}) and works out, at
	/// server time, which product each running promo set offers, asking its Delegate what the
	/// player has seen and bought.
	/// </summary>
	[AddComponentMenu("Lanretor/Managers/PlayFab Promo Manager")]
	[RequireComponent(typeof(InternetReachabilityVerifier))]
	public class PlayFabPromoManager : SingletonBehaviour<PlayFabPromoManager>
	{
		public string titleDataKey = "Promos";

		/// <summary>
		/// Every promo product of the title data, by product id.
		/// </summary>
		public Dictionary<string, PlayFabPromoItem> availablePromoItemsDict = new Dictionary<string, PlayFabPromoItem>();

		/// <summary>
		/// The running sets of the last fetch, with their active items.
		/// </summary>
		public List<PlayFabPromoItemSet> promoItemSets = new List<PlayFabPromoItemSet>();

		private IPlayFabPromoDelegate _delegate;
		private PlayFabManager _playFabManager;
		private InternetReachabilityVerifier _reachability;

		private bool _isFetching;

		public IPlayFabPromoDelegate Delegate
		{
			get { return _delegate; }
			set { _delegate = value; }
		}

		protected override void SingleAwake()
		{
			base.SingleAwake();
			_reachability = GetComponent<InternetReachabilityVerifier>();
			if (_playFabManager == null)
			{
				_playFabManager = PlayFabManager.Instance;
			}
		}

		/// <summary>
		/// Calls back with the server time (local) and the running sets. One fetch at a time: a
		/// call while one is pending gets the error callback.
		/// </summary>
		public void FetchPromoItems(Action<PlayFabPromoManager, DateTime, List<PlayFabPromoItemSet>> resultCallback, Action<PlayFabPromoManager, string> errorCallback)
		{
			string refusal = null;
			if (!_playFabManager.IsLoggedIn)
			{
				refusal = "PlayFab is not logged in";
			}
			else if (_reachability.status != InternetReachabilityVerifier.Status.NetVerified)
			{
				refusal = "Device is offline";
			}
			else if (_isFetching)
			{
				refusal = "Promo Manager has unfinished fetch operation";
			}

			if (refusal != null)
			{
				if (errorCallback != null)
				{
					errorCallback(this, refusal);
				}
				return;
			}

			_isFetching = true;
			_playFabManager.FetchTime((m, time) => {
				var currentDate = time.ToLocalTime();
				_playFabManager.FetchTitleData(new List<string>{titleDataKey}, (m2, data) => {
					_isFetching = false;
					string promoData;
					if (!data.TryGetValue(titleDataKey, out promoData) || !IngestPromoData(promoData))
					{
						if (errorCallback != null)
						{
							errorCallback(this, "Error parsing promo data.");
						}
						return;
					}

					RefreshActiveItems(currentDate);
					if (resultCallback != null)
					{
						resultCallback(this, currentDate, new List<PlayFabPromoItemSet>(promoItemSets));
					}
				}, (m2, error) => {
					_isFetching = false;
					if (errorCallback != null)
					{
						errorCallback(this, error);
					}
				});
			}, (m, error) => {
				_isFetching = false;
				if (errorCallback != null)
				{
					errorCallback(this, error);
				}
			});
		}

		/// <summary>
		/// Replaces the items and sets; false when the text is no JSON object.
		/// </summary>
		bool IngestPromoData(string jsonData)
		{
			var json = Json.Deserialize(jsonData) as Dictionary<string, object>;
			if (json == null)
			{
				return false;
			}

			availablePromoItemsDict.Clear();
			promoItemSets.Clear();

			object value;
			if (json.TryGetValue("promo_items", out value) && value is List<object>)
			{
				foreach (var obj in (List<object>)value)
				{
					var item = new PlayFabPromoItem(obj as Dictionary<string, object>);
					if (!string.IsNullOrEmpty(item.productID))
					{
						availablePromoItemsDict[item.productID] = item;
					}
				}
			}

			if (json.TryGetValue("promo_sets", out value) && value is List<object>)
			{
				foreach (var obj in (List<object>)value)
				{
					promoItemSets.Add(new PlayFabPromoItemSet(obj as Dictionary<string, object>));
				}
			}
			return true;
		}

		/// <summary>
		/// Drops the sets that are not running at the date and fills the others' period end and
		/// active items. A product shown earlier in the same period stays; otherwise the set
		/// moves on to its next product (after the last shown one) that may still be bought. A
		/// set whose purchase limit is reached offers nothing until its next period.
		/// </summary>
		void RefreshActiveItems(DateTime date)
		{
			promoItemSets.RemoveAll(set => date < set.startDate || date > set.endDate);

			foreach (var set in promoItemSets)
			{
				DateTime periodStart = set.startDate;
				if (set.periodHours > 0 && set.startDate > DateTime.MinValue)
				{
					double periods = Math.Floor((date - set.startDate).TotalHours / set.periodHours);
					periodStart = set.startDate.AddHours(periods * set.periodHours);
					DateTime periodEnd = periodStart.AddHours(set.periodHours);
					if (periodEnd < set.endDate)
					{
						set.endDate = periodEnd;
					}
				}

				set.activeItems = new List<string>();
				set.lastShownIndex = _delegate != null ? _delegate.GetLastActiveItemIndex(set.setID) : -1;

				if (_delegate != null)
				{
					if (set.maxPurchases > 0 && _delegate.TimesPurchasedLifetime(set.setID) >= set.maxPurchases)
					{
						continue;
					}
					if (set.maxPurchasesPerPeriod > 0 && _delegate.TimesPurchasedWithinTimePeriod(set.setID, periodStart, set.endDate) >= set.maxPurchasesPerPeriod)
					{
						continue;
					}

					foreach (var productID in _delegate.GetActivePromoItems(set.setID, periodStart, set.endDate))
					{
						if (set.items.Contains(productID) && CanBuy(productID))
						{
							set.activeItems.Add(productID);
						}
					}
					if (set.activeItems.Count > 0)
					{
						set.lastShownIndex = set.items.IndexOf(set.activeItems[0]);
						continue;
					}
				}

				int count = set.items.Count;
				for (int i = 1; i <= count; i++)
				{
					int index = (Math.Max(set.lastShownIndex, -1) + i) % count;
					if (CanBuy(set.items[index]))
					{
						set.activeItems.Add(set.items[index]);
						set.lastShownIndex = index;
						break;
					}
				}
			}
		}

		/// <summary>
		/// A product of the title data whose own purchase limit is not reached.
		/// </summary>
		bool CanBuy(string productID)
		{
			PlayFabPromoItem item;
			if (!availablePromoItemsDict.TryGetValue(productID, out item))
			{
				return false;
			}
			return item.maxPurchases <= 0 || _delegate == null || _delegate.TimesPurchased(productID) < item.maxPurchases;
		}
	}
}
