using System;
using UnityEngine.Purchasing;

namespace Lanretor.Monetization
{
	/// <summary>
	/// Checks a store purchase's receipt (PlayFabManager does it on the game server). The callback
	/// gets the product and the outcome; only Success lets PurchaseManager grant it.
	/// </summary>
	public interface IPurchaseValidator
	{
		void ValidatePurchase(Product purchasedProduct, Action<Product, ValidationResult> result);
	}
}
