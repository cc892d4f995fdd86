/*
 * Decides which server-defined gifts the current player may claim. FetchClaimableGifts first
 * obtains the server time. It then takes gift definitions from memory, from a file in the
 * temporary cache, or from PlayFab title data, in that order of preference, and rebuilds the
 * claimable list against that time. The shared _isFetching flag lets only one fetch run at a time
 * and is cleared before each callback that ends a fetch. A gift is claimable when it is inside its
 * date window, is not claimed according to the delegate, and passes enough of its player filters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using PlayFab;
using MiniJSON;
using Lanretor.Config;
using Lanretor.Network;
using Lanretor.Data;
using Lanretor.Util;

namespace Lanretor
{
	namespace PlayFab
	{
		[AddComponentMenu("Lanretor/Managers/PlayFab Gift Manager")]
		[RequireComponent(typeof(InternetReachabilityVerifier))]
		public class PlayFabGiftManager : SingletonBehaviour<PlayFabGiftManager>
		{
			/// <summary>
			/// Cache lifetime in seconds; 86400 is one day. It limits both how long the in-memory
			/// gift list is reused and how old the cached file may be.
			/// </summary>
			public double cacheDuration = 86400.0f;
			public string titleDataKey = "Gifts";
			public string cacheDirectory = "Promos";
			public string configFileName = "gifts_config.dat";
			/// <summary>
			/// The time the gift list was last loaded. It is compared with the server time to
			/// decide whether the in-memory list has expired.
			/// </summary>
			public System.DateTime lastUpdateTime;
			public List<PlayFabGift> gifts = new List<PlayFabGift>();
			/// <summary>
			/// The subset of gifts that passes RefreshClaimableGifts; callers receive copies of
			/// this list.
			/// </summary>
			public List<PlayFabGift> claimableGifts = new List<PlayFabGift>();

			/// <summary>
			/// Supplies player facts for the filters and the claimed-gift check. When it is null,
			/// filters that need it fail and no gift counts as claimed.
			/// </summary>
			private IPlayFabGiftDelegate _delegate;
			private PlayFabManager _playFabManager;
			private NetworkManager _networkManager;
			private InternetReachabilityVerifier _reachability;

			/// <summary>
			/// True while a fetch is in progress. A second call made during that time gets an error
			/// instead of starting another request.
			/// </summary>
			private bool _isFetching;

			public IPlayFabGiftDelegate Delegate
			{
				get { return _delegate; }
				set { _delegate = value; }
			}

			/// <summary>
			/// Resolves the reachability component and the two manager singletons, keeping any
			/// references that are already set.
			/// </summary>
			protected override void SingleAwake()
			{
				base.SingleAwake();
				_reachability = GetComponent<InternetReachabilityVerifier>();
				if (_playFabManager == null)
				{
					_playFabManager = PlayFabManager.Instance;
				}
				if (_networkManager == null)
				{
					_networkManager = NetworkManager.Instance;
				}
			}

			public void FetchClaimableGifts(System.Action<PlayFabGiftManager, System.DateTime, List<PlayFabGift>> resultCallback, System.Action<PlayFabGiftManager, string> errorCallback)
			{
				// These three checks run before _isFetching is set, so a rejected call leaves the
				// flag unchanged.
				if (!_playFabManager.IsLoggedIn)
				{
					if (errorCallback != null)
					{
						errorCallback(this, "PlayFab is not logged in");
					}
					return;
				}
				if (!IsOnline())
				{
					if (errorCallback != null)
					{
						errorCallback(this, "Device is offline");
					}
					return;
				}
				if (_isFetching)
				{
					if (errorCallback != null)
					{
						errorCallback(this, "Gift Manager has unfinished fetch operation");
					}
					return;
				}
				_isFetching = true;

				// All cache-age decisions use the server time rather than the device clock.
				_playFabManager.FetchTime((m_lambda, time) => {

					//Convert accurate UTC time to local time.
					var currentDate = time.ToLocalTime ();
					var cacheAge = (currentDate - lastUpdateTime).TotalSeconds;
					// An empty gift list always skips the memory cache, even when it is young. For
					// example, if lastUpdateTime is 10 hours before the server time, cacheAge is
					// 36000 seconds, which is within 86400, so the stored list is reused.
					if (gifts.Count > 0 && cacheAge <= cacheDuration)
					{
						_isFetching = false;
						RefreshClaimableGifts(currentDate);
						if (resultCallback != null)
						{
							// A copy of claimableGifts is passed so that later refreshes do not
							// change the caller's list.
							resultCallback(this, currentDate, new List<PlayFabGift>(claimableGifts));
						}
						return;
					}

					var cachePath = Application.temporaryCachePath + "/" + cacheDirectory;

					if (!Directory.Exists(cachePath))
					{
						Directory.CreateDirectory(cachePath);
					}

					var cachedFilePath = cachePath + "/" + configFileName;
					var answeredFromCache = false;
					if (File.Exists(cachedFilePath))
					{
						// The file's creation time serves as its age. A file at least
						// cacheDuration old is ignored and the data is fetched again.
						var creationTime = File.GetCreationTime(cachedFilePath);
						if ((currentDate - creationTime).TotalSeconds < cacheDuration)
						{
							// A load that succeeds answers with the cached gifts, and the title
							// data is not fetched.
							FileHelper.LoadBinaryData(DirectoryType.TemporaryCache, cacheDirectory, configFileName, (success, data, message) => {
								if (success)
								{
									var jsonData = (string)data;
									if (!string.IsNullOrEmpty(jsonData))
									{
										_isFetching = false;
										answeredFromCache = true;
										// lastUpdateTime takes the file's creation time, so the
										// memory cache expires together with the file instead of a
										// full cacheDuration after this load.
										lastUpdateTime = creationTime;
										IngestGiftData(jsonData);
										RefreshClaimableGifts(currentDate);
										if (resultCallback != null)
										{
											resultCallback(this, currentDate, new List<PlayFabGift>(claimableGifts));
										}
										return;
									}
								}
							});
						}
					}
					if (answeredFromCache)
					{
						return;
					}

					// Reached when no cache answered. The value under titleDataKey is expected to
					// be a JSON object with a "gifts" array.
					_playFabManager.FetchTitleData(new List<string>{titleDataKey}, (m_lambda2, data) => {
						lastUpdateTime = currentDate;
						string giftData;
						if (data.TryGetValue(titleDataKey, out giftData) && Json.Deserialize(giftData) is Dictionary<string, object>)
						{
							// The raw JSON is cached as it came from the server; a value that is no
							// JSON object is neither cached nor used.
							FileHelper.SaveBinaryData(DirectoryType.TemporaryCache, cacheDirectory, configFileName, giftData, null);
							IngestGiftData(giftData);
							RefreshClaimableGifts(currentDate);
							_isFetching = false;
							if (resultCallback != null)
							{
								resultCallback(this, currentDate, new List<PlayFabGift>(claimableGifts));
							}
						}
						else
						{
							var error = "Error parsing gift data.";
							_isFetching = false;
							if (errorCallback != null)
							{
								errorCallback(this, error);
							}
						}
					}, (m_lambda2, error) => {
						_isFetching = false;
						if (errorCallback != null)
						{
							errorCallback(this, error);
						}
					});

				}, (m_lambda, error) => {
					_isFetching = false;
					if (errorCallback != null)
					{
						errorCallback(this, error);
					}
				});
			}

			/// <summary>
			/// Replaces the whole gift list from JSON and drops entries whose min_version is above
			/// the running app version.
			/// </summary>
			void IngestGiftData(string jsonData)
			{
				gifts.Clear();

				var json = Json.Deserialize(jsonData) as Dictionary<string, object>;
				object value;
				if (json.TryGetValue("gifts", out value))
				{
					var giftList = value as List<object>;
					foreach (var obj in giftList)
					{
						var giftData = obj as Dictionary<string, object>;
						if (MeetsMinimumVersionRequirement(giftData))
						{
							var gift = new PlayFabGift(giftData);
							gifts.Add(gift);
						}
					}
				}
			}

			/// <summary>
			/// Rebuilds claimableGifts from gifts for the given time. A gift is skipped when the
			/// time lies outside StartDate to EndDate (both ends included), when the delegate
			/// reports it as claimed, or when fewer than requiredFilters of its filters pass.
			/// </summary>
			void RefreshClaimableGifts(System.DateTime date)
			{
				claimableGifts.Clear();
				foreach(var gift in gifts)
				{
					if (date < gift.StartDate || date > gift.EndDate)
					{
						continue;
					}

					if (_delegate != null && _delegate.HasClaimedGift(gift.giftID))
					{
						continue;
					}

					bool shouldAdd = true;
					var requiredFilters = gift.requiredFilters;
					// The loop stops early once enough filters have passed, or once the remaining
					// filters can no longer reach the requirement. Example: three filters with two
					// required, where the first two fail. After the second filter, remainCount is
					// 1 and 2 > 0 + 1, so the gift is rejected without checking the third.
					if (requiredFilters > 0)
					{
						var fullCount = gift.filters.Count;
						var remainCount = fullCount;
						var passedCount = 0;
						foreach(var filter in gift.filters)
						{
							if (IsFilterPassed(filter, date))
							{
								passedCount++;
							}

							if (passedCount >= requiredFilters)
							{
								break;
							}

							remainCount--;
							if (requiredFilters > passedCount + remainCount)
							{
								shouldAdd = false;
								break;
							}
						}
					}

					if (!shouldAdd)
					{
						continue;
					}

					claimableGifts.Add(gift);
				}
			}

			/// <summary>
			/// Evaluates one filter against the player or the device. Filters that need the
			/// delegate fail when it is null. A value that does not parse as the expected date or
			/// integer also fails the filter. For the comparison filters, any rule other than the
			/// four named ones compares for equality.
			/// </summary>
			bool IsFilterPassed(PlayFabPlayerFilter filter, System.DateTime currentDate)
			{
				if (filter.type == PlayFabPlayerFilterType.PlayerID)
				{
					if (_delegate != null)
					{
						var playFabId = _delegate.GetPlayFabId();
						// The value may list several IDs separated by commas. Surrounding spaces
						// are trimmed, so "id1, id2" matches either ID.
						var values = filter.value.Split(',');
						for (var i=0; i<values.Length; i++)
						{
							var value = values[i].Trim();
							if (value.Equals(playFabId))
							{
								return true;
							}
						}
						return false;
					}
					return false;
				}
				else if (filter.type == PlayFabPlayerFilterType.FirstLogin)
				{
					if (_delegate != null)
					{
						var firstLoginDate = _delegate.GetFirstLoginDate();
						var filterDate = new System.DateTime();
						if (System.DateTime.TryParse(filter.value, out filterDate))
						{
							if (filter.rule == FilterRule.HigherThanValue)
							{
								return firstLoginDate > filterDate;
							}
							else if (filter.rule == FilterRule.HigherOrEqualValue)
							{
								return firstLoginDate >= filterDate;
							}
							else if (filter.rule == FilterRule.LowerThanValue)
							{
								return firstLoginDate < filterDate;
							}
							else if (filter.rule == FilterRule.LowerOrEqualValue)
							{
								return firstLoginDate <= filterDate;
							}
							else
							{
								return firstLoginDate.Equals(filterDate);
							}
						}
					}
					return false;
				}
				else if (filter.type == PlayFabPlayerFilterType.LastLogin)
				{
					// LastLogin compares the filter date with the current server time, not with a
					// value from the delegate.
					var filterDate = new System.DateTime();
					if (System.DateTime.TryParse(filter.value, out filterDate))
					{
						if (filter.rule == FilterRule.HigherThanValue)
						{
							return currentDate > filterDate;
						}
						else if (filter.rule == FilterRule.HigherOrEqualValue)
						{
							return currentDate >= filterDate;
						}
						else if (filter.rule == FilterRule.LowerThanValue)
						{
							return currentDate < filterDate;
						}
						else if (filter.rule == FilterRule.LowerOrEqualValue)
						{
							return currentDate <= filterDate;
						}
						else
						{
							return currentDate.Equals(filterDate);
						}
					}
					return false;
				}
				else if (filter.type == PlayFabPlayerFilterType.DaysSinceFirstLogin)
				{
					if (_delegate != null)
					{
						var firstLogin = _delegate.GetFirstLoginDate();
						// Counts whole days, truncated, so 2.9 days since first login counts as 2.
						var diffTotalDays = (int)((currentDate - firstLogin).TotalDays);
						var filterDaysValue = 0;
						if (Int32.TryParse(filter.value, out filterDaysValue))
						{
							if (filter.rule == FilterRule.HigherThanValue)
							{
								return diffTotalDays > filterDaysValue;
							}
							else if (filter.rule == FilterRule.HigherOrEqualValue)
							{
								return diffTotalDays >= filterDaysValue;
							}
							else if (filter.rule == FilterRule.LowerThanValue)
							{
								return diffTotalDays < filterDaysValue;
							}
							else if (filter.rule == FilterRule.LowerOrEqualValue)
							{
								return diffTotalDays <= filterDaysValue;
							}
							else
							{
								return diffTotalDays == filterDaysValue;
							}
						}
					}
					return false;
				}
				else if (filter.type == PlayFabPlayerFilterType.Platform)
				{
					// The group names "console", "handheld" and "mobile" are checked first. Any
					// other value is converted to a RuntimePlatform and must equal the running
					// platform.
					var platformValue = filter.value.ToLower();
					if (platformValue.Equals("console"))
					{
						return Application.isConsolePlatform;
					}
					else if (platformValue.Equals("handheld") || platformValue.Equals("mobile"))
					{
						return Application.isMobilePlatform;
					}
					else
					{
						var platform = filter.value.ToRunTimePlatform();
						return platform == Application.platform;
					}
				}
				else if (filter.type == PlayFabPlayerFilterType.DeviceType)
				{
					var typeValue = filter.value.ToLower();
					if (typeValue.Equals("handheld") || typeValue.Equals("mobile"))
					{
						return SystemInfo.deviceType == DeviceType.Handheld;
					}
					else if (typeValue.Equals("console"))
					{
						return SystemInfo.deviceType == DeviceType.Console;
					}
					else if (typeValue.Equals("desktop") || typeValue.Equals("pc"))
					{
						return SystemInfo.deviceType == DeviceType.Desktop;
					}
					else
					{
						// Any unrecognized value matches only devices that Unity reports as
						// Unknown.
						return SystemInfo.deviceType == DeviceType.Unknown;
					}
				}
				else if (filter.type == PlayFabPlayerFilterType.PurchaseCount)
				{
					if (_delegate != null)
					{
						var purchaseCount = _delegate.GetPurchaseCount();
						var filterValue = 0;
						if (Int32.TryParse(filter.value, out filterValue))
						{
							if (filter.rule == FilterRule.HigherThanValue)
							{
								return purchaseCount > filterValue;
							}
							else if (filter.rule == FilterRule.HigherOrEqualValue)
							{
								return purchaseCount >= filterValue;
							}
							else if (filter.rule == FilterRule.LowerThanValue)
							{
								return purchaseCount < filterValue;
							}
							else if (filter.rule == FilterRule.LowerOrEqualValue)
							{
								return purchaseCount <= filterValue;
							}
							else
							{
								return purchaseCount == filterValue;
							}
						}
					}
					return false;
				}

				// Filter types not handled above never pass.
				return false;
			}

			/// <summary>
			/// Compares dot-separated version parts from left to right and stops at the first part
			/// that differs. For example, min "1.2.0" against app "1.3" returns true at the second
			/// part. Min "1.2.1" against "1.2" runs past the app's parts and returns false. Equal
			/// versions, or an entry with no min_version, return true. Parts that are not integers
			/// are skipped.
			/// </summary>
			private bool MeetsMinimumVersionRequirement(Dictionary<string, object> data)
			{
				object value;
				if (data.TryGetValue("min_version", out value))
				{
					var minVerString = value.ToString();
					var minVersionNumbers = minVerString.Split('.');
					var appVerNumbers = Application.version.Split('.');

					for (var i=0; i<minVersionNumbers.Length; i++)
					{
						if (i < appVerNumbers.Length)
						{
							var comparingMinVer = 0;
							var comparingAppVer = 0;
							if (Int32.TryParse(minVersionNumbers[i], out comparingMinVer) && Int32.TryParse(appVerNumbers[i], out comparingAppVer))
							{
								if (comparingMinVer > comparingAppVer)
								{
									return false; 
								}
								else if (comparingAppVer > comparingMinVer)
								{
									return true;
								}
							}
						}
						else
						{
							return false;
						}
					}
				}
				return true;
			}
			#region Helpers

			bool IsOnline()
			{
				// Only a verified connection counts as online.
				return _reachability.status == InternetReachabilityVerifier.Status.NetVerified;
			}

			#endregion
		}
	}
}
