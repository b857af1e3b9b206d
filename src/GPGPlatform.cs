/*
 * Implements ISocialPlatform on top of the PlayGameServices plugin. Sign-in state and the sign-in
 * and sign-out actions pass straight through to the plugin. Achievement calls first resolve a
 * trophy name and level to a platform achievement id through BalanceManager. The constructor
 * enables plugin debug logging and subscribes to GPGManager's static events. The handlers log
 * results and, after a successful sign-in, reload achievement and leaderboard data.
 */
using UnityEngine;
using System;

public class GPGPlatform : ISocialPlatform
{
    /// <summary>
    /// Handlers are added each time an instance is constructed, and this class never removes them.
    /// </summary>
    public GPGPlatform()
    {
        // turn on the plugin's debug logging to see what's going on under the hood
        PlayGameServices.enableDebugLog( true );

        // listen for events
        GPGManager.authenticationSucceededEvent += OnAuthenticationSucceeded;
        GPGManager.authenticationFailedEvent += OnAuthenticationFailed;
        GPGManager.unlockAchievementSucceededEvent += OnUnlockAchievementSucceeded;
        GPGManager.incrementAchievementSucceededEvent += OnIncrementAchievementSucceeded;
    }

    private static readonly String GPG_CLIENT_ID = "YOUR_CLIENT_ID.apps.googleusercontent.com";

    public bool IsSignedIn
    {
        get
        {
            return PlayGameServices.isSignedIn();
        }
    }

    public void SignIn()
    {
        PlayGameServices.authenticate();
    }

    public void SignOut()
    {
        PlayGameServices.signOut();
    }

    /// <summary>
    /// Levels 1, 2 and 3 select the bronze, silver and gold Android ids. Any other level, an
    /// unknown trophy or an empty id makes the call a silent no-op.
    /// </summary>
    public void UnlockAchievement( string trophyRealName, int level )
    {
        var td = BalanceManager.Instance.GetTrophyByRealId( trophyRealName );
        if ( td == null )
            return;

        string trophyId = null;
        switch ( level )
        {
            case 1:
                trophyId = td.TrophyBronzeAndroidID;
                break;
            case 2:
                trophyId = td.TrophySilverAndroidID;
                break;
            case 3:
                trophyId = td.TrophyGoldAndroidID;
                break;
        }

        if ( string.IsNullOrEmpty( trophyId ) )
            return;
        
        PlayGameServices.unlockAchievement( trophyId, true );
    }
	
	/// <summary>
	/// Sends value as an increment of steps, not as an absolute total. For example, level 2 with
	/// value 3 sends incrementAchievement(silverId, 3).
	/// </summary>
	public void ReportAchievement( string trophyRealName, int level, int value )
	{
		if ( value <= 0 )
			return;
		
		var td = BalanceManager.Instance.GetTrophyByRealId( trophyRealName );
		if ( td == null )
			return;
		
		string trophyId = null;
		int maxValue = 0;
		switch ( level )
		{
        case 1:
			trophyId = td.TrophyBronzeAndroidID;
			maxValue = td.TrophyForBronze;
			break;
		case 2:
			trophyId = td.TrophySilverAndroidID;
			maxValue = td.TrophyForSilver;
			break;
		case 3:
			trophyId = td.TrophyGoldAndroidID;
			maxValue = td.TrophyForGold;
			break;
		}

        // maxValue only gates the call: a level whose threshold is zero or below is skipped, and
        // value is not capped by it.
        if ( string.IsNullOrEmpty( trophyId ) || maxValue <= 0 )
            return;
        
        PlayGameServices.incrementAchievement( trophyId, value );
	}

    public void ShowAchievements()
    {
        PlayGameServices.showAchievements();
    }

    #region gpg event handlers

    private void OnAuthenticationSucceeded(string userId)
    {
        Debug.Log("GPG: player authenticated");
        PlayGameServices.reloadAchievementAndLeaderboardData();
    }

    private void OnAuthenticationFailed(string error)
    {
        Debug.Log("GPG: player auuthentication failed: " + error);
    }
    
    private void OnUnlockAchievementSucceeded(string id, bool newlyUnlocked)
    {
        Debug.Log("GPG: achievement reported: " + id);
    }
    
    private void OnIncrementAchievementSucceeded(string id, bool newly)
    {
        Debug.Log("GPG: achievement increment reported: " + id);
    }

    #endregion

    /// <summary>
    /// Linear scan that returns the first entry whose achievementId equals the given id by ordinal
    /// string comparison, or null when none matches.
    /// </summary>
    private GPGAchievementMetadata GetAchievementMetadata( string trophyAndroidID )
    {
        var meta = PlayGameServices.getAllAchievementMetadata();
        foreach ( var m in meta )
        {
            if ( m.achievementId == trophyAndroidID )
            {
                return m;
            }
        }

        return null;
    }
}
