/// <summary>
/// Time range a leaderboard query covers, from today to all time.
/// </summary>
public enum LeaderboardTimeScope
{
    Today = 0,
    Week = 1,
    AllTime = 2
}
