using UnityEngine;

/// <summary>
/// Defile : ガチャの確率などを持つ変数 流石に収納数をここにおくのは怖いので分離
/// </summary>
[System.Serializable]
public class RMGachaponOdds{

	// Karma values determine your odds of getting rarities
	public double RareFreebieCount;
	public double EpicFreebieCount;
	
	// Odds stored here
	public float CommonAccOdds = Balance.GO_COMMON_SKIN_BASE;
	/// <summary>
	/// The field initializers and the constructor set the same base values; change both places
	/// together.
	/// </summary>
	public float RareAccOdds = Balance.GO_RARE_SKIN_BASE;
	public float EpicAccOdds = Balance.GO_EPIC_SKIN_BASE;
	
	public float CommonCharOdds = Balance.GO_COMMON_CHAR_BASE;
	public float RareCharOdds = Balance.GO_RARE_CHAR_BASE;
	public float EpicCharOdds = Balance.GO_EPIC_CHAR_BASE;
	
	// constructor
    public RMGachaponOdds () {
        // Reset them to base when player runs game again
        this.CommonAccOdds = Balance.GO_COMMON_SKIN_BASE;
		this.RareAccOdds = Balance.GO_RARE_SKIN_BASE;
		this.EpicAccOdds = Balance.GO_EPIC_SKIN_BASE;

		this.CommonCharOdds = Balance.GO_COMMON_CHAR_BASE;
		this.RareCharOdds = Balance.GO_RARE_CHAR_BASE;
		this.EpicCharOdds = Balance.GO_EPIC_CHAR_BASE;

        // Freebie counts restart at zero each time an instance is created.
        this.RareFreebieCount = 0;
        this.EpicFreebieCount = 0;
    }
}
