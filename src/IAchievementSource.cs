/// <summary>
/// Told by an achievement row when its reward has been claimed.
/// </summary>
public interface IAchievementSource
{
    void DidClaimAchievement();
}
