using System;
using System.Collections.Generic;

namespace Lanretor.PlayFab
{
	/// <summary>
	/// One promo set from the promo title data: products offered in turn, one at a time, from
	/// startDate to the set's end. With periodHours the time is cut into periods and each period
	/// may show the next product. PlayFabPromoManager fills endDate (the end of the current
	/// period), activeItems and lastShownIndex.
	/// </summary>
	public class PlayFabPromoItemSet
	{
		public string setID;
		public string name;
		public DateTime startDate = DateTime.MinValue;
		public DateTime endDate = DateTime.MaxValue;
		public double periodHours;
		public List<string> items = new List<string>();

		/// <summary>
		/// Purchases allowed from the set: ever, and within one period. 0: no limit.
		/// </summary>
		public int maxPurchases;
		public int maxPurchasesPerPeriod;

		public List<string> activeItems = new List<string>();
		public int lastShownIndex = -1;

		/// <summary>
		/// Reads "set_id", "name" (by language code, else "default"), "start_date", "end_date",
		/// "period_hours", "items" (product ids), "max_purchases" and "max_purchases_per_period".
		/// A date that does not parse leaves the open default.
		/// </summary>
		public PlayFabPromoItemSet(Dictionary<string, object> data)
		{
			object value;
			if (data.TryGetValue("set_id", out value))
			{
				setID = (string)value;
			}

			if (data.TryGetValue("name", out value))
			{
				name = PlayFabPromoItem.LocalizedText(value);
			}

			DateTime date;
			if (data.TryGetValue("start_date", out value) && DateTime.TryParse(value.ToString(), out date))
			{
				startDate = date;
			}

			if (data.TryGetValue("end_date", out value) && DateTime.TryParse(value.ToString(), out date))
			{
				endDate = date;
			}

			if (data.TryGetValue("period_hours", out value))
			{
				Double.TryParse(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out periodHours);
			}

			if (data.TryGetValue("items", out value) && value is List<object>)
			{
				foreach (var obj in (List<object>)value)
				{
					items.Add(obj.ToString());
				}
			}

			if (data.TryGetValue("max_purchases", out value))
			{
				Int32.TryParse(value.ToString(), out maxPurchases);
			}

			if (data.TryGetValue("max_purchases_per_period", out value))
			{
				Int32.TryParse(value.ToString(), out maxPurchasesPerPeriod);
			}
		}
	}
}
