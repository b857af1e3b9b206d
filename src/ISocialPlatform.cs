/// <summary>
/// Social service contract: sign-in state, signing in and out, showing achievements, and unlocking
/// or reporting them.
/// </summary>
public interface ISocialPlatform
{
    bool IsSignedIn { get; }
    void SignIn();
    void SignOut();

    void ShowAchievements();
    void UnlockAchievement(string trophyRealName, int level);
    void ReportAchievement(string trophyRealName, int level, int value);
}
