/// <summary>
/// Carries one DDNA purchase record. The constructor fixes eventName to "transaction" and keeps the
/// store product, while callers fill transactionName and the two product lists, which start empty.
/// </summary>
public class DDNATransactionEventData : DDNAEventData {
	#region Public Variables

	public string transactionName;
	public UnityEngine.Purchasing.Product purchasedProduct;
	public DeltaDNA.Product productsReceived = new DeltaDNA.Product();
	public DeltaDNA.Product productsSpent = new DeltaDNA.Product();

	#endregion

	#region Public Methods

	public DDNATransactionEventData(UnityEngine.Purchasing.Product unityProduct) {
		eventName = "transaction";
		purchasedProduct = unityProduct;
	}

	#endregion

	#region Private Variables

	#endregion

	#region Private Methods

	#endregion
}
