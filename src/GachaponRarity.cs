/// <summary>
/// What a gachapon roll gives: a character or a skin (accessory), of one of three rarities. Each
/// has its own odds in RMGachaponOdds.
/// </summary>
public enum GachaponRarity
{
    CommonCharacter,
    RareCharacter,
    EpicCharacter,
    CommonAccessory,
    RareAccessory,
    EpicAccessory
}
