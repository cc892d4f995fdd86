using System;
using System.Collections.Generic;
using Lanretor.Config;

namespace Lanretor.PlayFab
{
	/// <summary>
	/// One promo product from the promo title data: the store product, its shown name, what it
	/// holds, and how often one player may buy it.
	/// </summary>
	public class PlayFabPromoItem
	{
		public string productID;
		public string name;
		public string type;
		public string virtualCurrency;
		public int virtualPrice;
		public Dictionary<string, object> customData = new Dictionary<string, object>();
		public List<PlayFabGameContent> contents = new List<PlayFabGameContent>();

		/// <summary>
		/// 0: no limit.
		/// </summary>
		public int maxPurchases;

		/// <summary>
		/// Reads "product_id", "name" (by language code, else "default"), "type",
		/// "virtual_currency", "virtual_price", "custom_data", "contents" and "max_purchases".
		/// Missing keys leave the defaults.
		/// </summary>
		public PlayFabPromoItem(Dictionary<string, object> data)
		{
			object value;
			if (data.TryGetValue("product_id", out value))
			{
				productID = (string)value;
			}

			if (data.TryGetValue("name", out value))
			{
				name = LocalizedText(value);
			}

			if (data.TryGetValue("type", out value))
			{
				type = (string)value;
			}

			if (data.TryGetValue("virtual_currency", out value))
			{
				virtualCurrency = (string)value;
			}

			if (data.TryGetValue("virtual_price", out value))
			{
				Int32.TryParse(value.ToString(), out virtualPrice);
			}

			if (data.TryGetValue("custom_data", out value) && value is Dictionary<string, object>)
			{
				customData = (Dictionary<string, object>)value;
			}

			if (data.TryGetValue("contents", out value) && value is List<object>)
			{
				foreach (var obj in (List<object>)value)
				{
					contents.Add(new PlayFabGameContent(obj as Dictionary<string, object>));
				}
			}

			if (data.TryGetValue("max_purchases", out value))
			{
				Int32.TryParse(value.ToString(), out maxPurchases);
			}
		}

		/// <summary>
		/// A name given per language code, or plain text.
		/// </summary>
		internal static string LocalizedText(object value)
		{
			var l10nData = value as Dictionary<string, object>;
			if (l10nData == null)
			{
				return value as string;
			}

			object text;
			if (l10nData.TryGetValue(SharedConfiguration.GetSystemLanguageCode(), out text) || l10nData.TryGetValue("default", out text))
			{
				return (string)text;
			}
			return null;
		}
	}
}
