using System;
using System.Collections.Generic;

namespace Lanretor.PlayFab
{
	/// <summary>
	/// The player's promo history, which PlayFabPromoManager asks to work out the active items of
	/// each promo set (RMPromoManager keeps it in the save).
	/// </summary>
	public interface IPlayFabPromoDelegate
	{
		/// <summary>How often anything of the set was bought, ever.</summary>
		int TimesPurchasedLifetime(string setID);

		/// <summary>How often anything of the set was bought between the two dates.</summary>
		int TimesPurchasedWithinTimePeriod(string setID, DateTime startDate, DateTime endDate);

		/// <summary>Index in the set of the item shown last; -1 when the set was never shown.</summary>
		int GetLastActiveItemIndex(string setID);

		/// <summary>Product ids of the set that were shown between the two dates.</summary>
		List<string> GetActivePromoItems(string setID, DateTime startDate, DateTime endDate);

		/// <summary>How often the product was bought, in any set.</summary>
		int TimesPurchased(string productID);
	}
}
