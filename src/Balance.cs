using Characters;

/// <summary>
/// The game's tuning constants. The first commit does not hold their values; the ones below are
/// choices, made so that every part of the game can be reached in play (marked "choice").
/// </summary>
public static class Balance
{
    /// <summary>
    /// Coins per gachapon roll. Choice: a few runs' worth of coins.
    /// </summary>
    public const int GACHAPON_COST = 100;

    /// <summary>
    /// Tint of a character model that is not owned yet (0 is untinted). Choice.
    /// </summary>
    public const float SELECTED_TINT_ALPHA = 0.5f;

    /// <summary>
    /// The stunt bar is full at this value; a stunt adds 12.5 to 100 (Trick.ComboBarValue gives
    /// percent values), so a full bar takes one to eight stunts.
    /// </summary>
    public const float MAXBOAT_TRICK_VALUE = 100f;

    /// <summary>
    /// Post-game rewarded ads a player may watch per day. Choice.
    /// </summary>
    public const int MAX_DAILY_POST_AD_VIEWS = 3;

    /// <summary>
    /// Games to play before a trial character is offered. Choice.
    /// </summary>
    public const int TRIAL_COUNTER_ACCEPT = 3;

    /// <summary>
    /// Games to play before the Rivr tutorial is shown. Choice.
    /// </summary>
    public const int TUTORIAL_RIVR_GAMES_UNTIL = 3;

    // Base gachapon odds (RMGachaponOdds), skins (accessories) and characters by rarity. Choice:
    // together they make 1, with skins more likely than characters and rarer tiers less likely.
    public const float GO_COMMON_SKIN_BASE = 0.40f;
    public const float GO_RARE_SKIN_BASE = 0.20f;
    public const float GO_EPIC_SKIN_BASE = 0.10f;
    public const float GO_COMMON_CHAR_BASE = 0.15f;
    public const float GO_RARE_CHAR_BASE = 0.10f;
    public const float GO_EPIC_CHAR_BASE = 0.05f;

    /// <summary>
    /// Piggy-bank coins given for a gachapon prize that the player already owns, by the prize's
    /// rarity. Choice: rarer duplicates give more, and every tier gives something.
    /// </summary>
    public static int GachaDuplicatePiggyBank(CharacterRarity rarity)
    {
        switch (rarity)
        {
            case CharacterRarity.Rare:
                return 50;
            case CharacterRarity.Epic:
                return 100;
            case CharacterRarity.Legendary:
                return 200;
            default:
                return 25;
        }
    }
}
