/// <summary>
/// How a character's Rivr followers changed last time. Kept in the save as
/// RMCharacterPurchaseInfo.FS, whose 2 for a new character is Equal.
/// </summary>
public enum FollowersStatus
{
    Up,
    Down,
    Equal
}
