namespace Lanretor.Monetization
{
	/// <summary>
	/// Outcome of a receipt validation. Everything but Success means the purchase is not granted.
	/// </summary>
	public enum ValidationResult
	{
		Success,
		Unknown,
		InvalidReceipt,
		ReceiptAlreadyUsed,
		ReceiptDoesNotContainInAppItems,
		ReceiptContainsMultipleInAppItems,
		InvalidBundleID,
		InvalidCurrencyCode,
		ReceiptCancelled,
		InvalidOrMissingKey
	}
}
