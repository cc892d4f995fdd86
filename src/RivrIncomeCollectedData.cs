/*
 * Reports collected Rivr income as one DDNA event, with coinsReceived, coins and the collect
 * location's AnalyticsValue, and one FB event that carries only the received amount.
 */
using System.Collections.Generic;

public class RivrIncomeCollectedData : AnalyticsData {
	#region Public Variables

	public int coinsReceived;
	public int coins;
	public RivrIncomeCollectLocation gameLocation;

	#endregion

	#region Public Methods

	public override List<DDNAEventData> GetDDNAEvents() {
		return new List<DDNAEventData> { new DDNAEventData {
				// Language and locale are switched off, and the other include flags are left as
				// DDNAEventData sets them.
				eventName = "rivrIncomeCollected",
				includeLanguageAndLocale = false,
				eventParameters = new Dictionary<string, object> {
					{ "coinsReceived", coinsReceived },
					{ "coins", coins },
					{ "gameLocation", gameLocation.AnalyticsValue }
				}
			}
		};
	}

	public override List<FBEventData> GetFBEvents() {
		return new List<FBEventData> { new FBEventData {
				// coinsReceived is renamed to coins_received here, and the balance and location
				// are dropped.
				eventName = "rivr_income_collected",
				eventParameters = new Dictionary<string, object> {
					{ "coins_received", coinsReceived }
				}
			}
		};
	}

	#endregion

	#region Private Variables

	#endregion

	#region Private Methods

	#endregion
}
