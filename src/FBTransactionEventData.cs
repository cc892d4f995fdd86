/// <summary>
/// Extends an FB event with the currency code and float amount of a purchase.
/// </summary>
public class FBTransactionEventData : FBEventData {
	#region Public Variables

	public string currency;
	public float amount;

	#endregion

	#region Public Methods

	#endregion

	#region Private Variables

	#endregion

	#region Private Methods

	#endregion
}
