/// <summary>
/// Leaderboard time scopes; Unknown is -1, then Today 1, ThisWeek 2, AllTime 3.
/// </summary>
public enum GPGLeaderboardTimeScope
{
    Unknown = -1,
    Today = 1,
    ThisWeek,
    AllTime
}
