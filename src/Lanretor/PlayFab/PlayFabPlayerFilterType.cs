namespace Lanretor.PlayFab
{
	/// <summary>
	/// What a gift's recipient filter looks at.
	/// </summary>
	public enum PlayFabPlayerFilterType
	{
		PlayerID,
		FirstLogin,
		LastLogin,
		DaysSinceFirstLogin,
		Platform,
		DeviceType,
		PurchaseCount
	}
}
