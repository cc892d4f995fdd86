/// <summary>
/// Told when a leaderboard row is tapped.
/// </summary>
public interface ILeaderboardSource
{
    void DidClickLeaderboardItem(LeaderboardItem item);
}
