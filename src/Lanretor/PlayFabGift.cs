/*
 * Builds a gift definition from one parsed JSON gift entry. It holds localized title, message and
 * sender texts, an active date window, the content items the gift grants, and the recipient
 * filters together with how many of them must pass. Each nested content and filter dictionary is
 * passed to the constructor of its own type. The gift manager reads StartDate, EndDate, filters
 * and requiredFilters to decide whether the gift is claimable.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Lanretor.Config;

namespace Lanretor
{
	namespace PlayFab
	{
		[Serializable()]
		public class PlayFabGift
		{
			public string giftID;
			public string title;
			public string message;
			public string sender;
			public int requiredFilters;
			public string startDate;
			public string endDate;
			public List<PlayFabPlayerFilter> filters = new List<PlayFabPlayerFilter>();
			public List<PlayFabGameContent> contents = new List<PlayFabGameContent>();

			private DateTime _startDate;
			private DateTime _endDate;

			public PlayFabGift(Dictionary<string, object> data)
			{
				var languageCode = SharedConfiguration.GetSystemLanguageCode();

				object value;
				if (data.TryGetValue("gift_id", out value))
				{
					giftID = (string)value;
				}

				if (data.TryGetValue("title", out value))
				{
					var l10nTitleData = value as Dictionary<string, object>;
					// Each localized text takes the system language's entry first, then "default";
					// if neither exists, the field stays null.
					if (l10nTitleData.TryGetValue(languageCode, out value))
					{
						title = (string)value;
					}
					else if (l10nTitleData.TryGetValue("default", out value))
					{
						title = (string)value;
					}
				}

				if (data.TryGetValue("message", out value))
				{
					var l10nMessageData = value as Dictionary<string, object>;
					if (l10nMessageData.TryGetValue(languageCode, out value))
					{
						message = (string)value;
					}
					else if (l10nMessageData.TryGetValue("default", out value))
					{
						message = (string)value;
					}
				}

				if (data.TryGetValue("sender", out value))
				{
					var l10nSenderData = value as Dictionary<string, object>;
					if (l10nSenderData.TryGetValue(languageCode, out value))
					{
						sender = (string)value;
					}
					else if (l10nSenderData.TryGetValue("default", out value))
					{
						sender = (string)value;
					}
				}

				if (data.TryGetValue("start_date", out value))
				{
					startDate = (string)value;
					DateTime date;
					if (DateTime.TryParse(startDate, out date))
					{
						_startDate = date;
					}
				}
				else
				{
					// A missing start date gives the gift no lower bound.
					_startDate = DateTime.MinValue;
				}

				if (data.TryGetValue("end_date", out value))
				{
					endDate = (string)value;
					DateTime date;
					if (DateTime.TryParse(endDate, out date))
					{
						_endDate = date;
					}
				}
				else
				{
					// A missing end date leaves the window open at its upper end. A present string
					// that fails to parse leaves _endDate at DateTime's default value.
					_endDate = DateTime.MaxValue;
				}

				if (data.TryGetValue("contents", out value))
				{
					var contentList = value as List<object>;
					foreach (var obj in contentList)
					{
						var contentData = obj as Dictionary<string, object>;
						var content = new PlayFabGameContent(contentData);
						contents.Add(content);
					}
				}

				// Filters are read before required_filters so that the value "all" can count them.
				if (data.TryGetValue("recipient_filters", out value))
				{
					var filterList = value as List<object>;
					foreach (var obj in filterList)
					{
						var filterData = obj as Dictionary<string, object>;
						var filter = new PlayFabPlayerFilter(filterData);
						filters.Add(filter);
					}
				}

				if (data.TryGetValue("required_filters", out value))
				{
					var requiredFiltersString = value.ToString();
					if (requiredFiltersString.ToLower().Equals("all"))
					{
						// For example, with three recipient filters, "all" in any letter case
						// becomes 3, so every filter must pass.
						requiredFilters = filters.Count;
					}
					else
					{
						// A non-numeric value leaves requiredFilters at 0, which the manager
						// treats as no filter requirement.
						Int32.TryParse(requiredFiltersString, out requiredFilters);
					}
				}
			}

			public DateTime StartDate
			{
				get { return _startDate; }
			}

			public DateTime EndDate
			{
				get { return _endDate; }
			}
		}
	}
}
