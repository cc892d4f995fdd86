/// <summary>
/// The kinds of reaction a Rivr post counts.
/// </summary>
public enum LikeType
{
    Hrt,
    LOL,
    Wow
}
