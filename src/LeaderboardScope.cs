/// <summary>
/// Serializable leaderboard scopes: global all-time, week or day, or friends all-time.
/// </summary>
[System.Serializable]
public enum LeaderboardScope
{
    GlobalAllTime,
    GlobalWeek,
    GlobalDay,
    FriendsAllTime
}
