/// <summary>
/// Forwards sign-in, achievement display, unlock and progress calls to a GPGPlatform created in
/// Awake after base.Awake. Each call returns quietly while that object is null, and IsSignedIn is
/// then false.
/// </summary>
public class SocialManager : Singleton<SocialManager>
{
    private ISocialPlatform m_PlatformImpl;

	public override void Awake()
    {
		base.Awake();
    	m_PlatformImpl = new GPGPlatform();
	}
	
    public bool IsSignedIn
    {
	    get
		{
			return m_PlatformImpl != null && m_PlatformImpl.IsSignedIn;
        }
    }

    public void SignIn()
    {
		if (m_PlatformImpl == null) return;

		m_PlatformImpl.SignIn();
    }

	public void ShowAchievements()
    {
		if (m_PlatformImpl == null) return;

		m_PlatformImpl.ShowAchievements();
	}

	public void UnlockAchievement(string trophyRealName, int level = 1)
	{
        if (m_PlatformImpl == null) return;

		m_PlatformImpl.UnlockAchievement(trophyRealName, level);
	}

	public void ReportAchievement(string trophyRealName, int value)
	{
        if (m_PlatformImpl == null) return;
    
		// The same value is sent once for each of levels 1, 2 and 3 of the trophy.
		m_PlatformImpl.ReportAchievement(trophyRealName, 1, value);
		m_PlatformImpl.ReportAchievement(trophyRealName, 2, value);
		m_PlatformImpl.ReportAchievement(trophyRealName, 3, value);
	}
}
