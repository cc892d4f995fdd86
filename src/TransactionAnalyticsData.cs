/*
 * Base for analytics records tied to a store purchase. The constructor stores the product, and
 * subclasses must build one DDNA and one FB transaction event from it.
 */
using UnityEngine.Purchasing;

public abstract class TransactionAnalyticsData : AnalyticsData {
	#region Public Variables

	public Product purchasedProduct;

	#endregion

	#region Public Methods

	public abstract DDNATransactionEventData GetDDNATransactionEvent();

	public abstract FBTransactionEventData GetFBTransactionEvent();

	public TransactionAnalyticsData(Product unityProduct) {
		purchasedProduct = unityProduct;
	}

	#endregion

	#region Private Variables

	#endregion

	#region Private Methods

	#endregion
}
