using System;

namespace Lanretor.PlayFab
{
	/// <summary>
	/// Player facts that PlayFabGiftManager needs to decide which gifts the player may claim.
	/// </summary>
	public interface IPlayFabGiftDelegate
	{
		bool HasClaimedGift(string giftID);
		string GetPlayFabId();
		int GetPurchaseCount();
		DateTime GetFirstLoginDate();
	}
}
