/*
 * Reports a bought Rivr upgrade. The DDNA event carries the character and upgrade IDs, level,
 * coinsSpent, coins and the discounted flag. The FB event carries only the two IDs under
 * snake_case keys, and both builders read the public fields at call time.
 */
using System.Collections.Generic;

public class RivrUpgradePurchasedData : AnalyticsData {
	#region Public Variables

	public string characterID;
	public string upgradeID;
	public int upgradeLevel;
	public int coinsSpent;
	public int coins;
	public bool discounted;

	#endregion

	#region Public Methods

	public override List<DDNAEventData> GetDDNAEvents() {
		return new List<DDNAEventData> { new DDNAEventData {
				// A null characterID or upgradeID is stored as a null value rather than throwing,
				// because Dictionary accepts null values. Only a repeated key would throw.
				eventName = "rivrUpgradePurchased",
				includeLanguageAndLocale = false,
				eventParameters = new Dictionary<string, object> {
					{ "characterID", characterID },
					{ "upgradeID", upgradeID },
					{ "upgradeLevel", upgradeLevel },
					{ "coinsSpent", coinsSpent },
					{ "discounted", discounted },
					{ "coins", coins }
				}
			}
		};
	}

	public override List<FBEventData> GetFBEvents() {
		return new List<FBEventData> { new FBEventData {
				// The FB event keeps the two IDs and drops level, cost, balance and discount.
				eventName = "rivr_upgrade_purchased",
				eventParameters = new Dictionary<string, object> {
					{ "character_id", characterID },
					{ "upgrade_id", upgradeID }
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
