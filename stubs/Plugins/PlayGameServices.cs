// Stand-in for Play Game Services (Prime31 plugin, outside sign-in and achievement service):
// sign-in succeeds locally; unlocked achievements, the increments made and how often the achievements screen
// was shown are kept in public statics; each call raises its GPGManager event as it completes (synchronously).
using System;
using System.Collections.Generic;
using UnityEngine;

public static class PlayGameServices
{
	const string LocalPlayerId = "local-player";

	static bool s_DebugLog;
	static bool s_SignedIn;

	/// <summary>Ids of the achievements unlocked.</summary>
	public static readonly List<string> UnlockedAchievements = new List<string>();

	/// <summary>How many times the achievements screen was shown.</summary>
	public static int AchievementsShownCount;

	/// <summary>Steps added to each achievement through incrementAchievement.</summary>
	public static readonly Dictionary<string, int> AchievementSteps = new Dictionary<string, int>();

	public static void enableDebugLog(bool shouldEnable)
	{
		s_DebugLog = shouldEnable;
	}

	public static void authenticate()
	{
		s_SignedIn = true;
		Log("signed in as " + LocalPlayerId);
		GPGManager.RaiseAuthenticationSucceeded(LocalPlayerId);
	}

	public static void signOut()
	{
		s_SignedIn = false;
		Log("signed out");
	}

	public static bool isSignedIn()
	{
		return s_SignedIn;
	}

	public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
	{
		bool newlyUnlocked = !UnlockedAchievements.Contains(achievementId);
		if (newlyUnlocked)
			UnlockedAchievements.Add(achievementId);
		Log("achievement unlocked: " + achievementId);
		GPGManager.RaiseUnlockAchievementSucceeded(achievementId, newlyUnlocked);
	}

	public static void incrementAchievement(string achievementId, int numSteps)
	{
		int steps;
		AchievementSteps.TryGetValue(achievementId, out steps);
		AchievementSteps[achievementId] = steps + numSteps;
		Log("achievement " + achievementId + " incremented by " + numSteps);
		GPGManager.RaiseIncrementAchievementSucceeded(achievementId, false);
	}

	public static void showAchievements()
	{
		AchievementsShownCount++;
		Debug.Log("PlayGameServices: achievements screen shown");
	}

	public static void reloadAchievementAndLeaderboardData()
	{
		Log("achievement and leaderboard data reloaded");
	}

	/// <summary>Metadata of the achievements this stand-in has heard of (unlocked or incremented).</summary>
	public static List<GPGAchievementMetadata> getAllAchievementMetadata()
	{
		List<GPGAchievementMetadata> all = new List<GPGAchievementMetadata>();
		foreach (string id in UnlockedAchievements)
			all.Add(new GPGAchievementMetadata { achievementId = id });
		foreach (string id in AchievementSteps.Keys)
		{
			if (!UnlockedAchievements.Contains(id))
				all.Add(new GPGAchievementMetadata { achievementId = id, completedSteps = AchievementSteps[id] });
		}
		return all;
	}

	static void Log(string message)
	{
		if (s_DebugLog)
			Debug.Log("PlayGameServices: " + message);
	}
}

public static class GPGManager
{
	public static event Action<string> authenticationSucceededEvent;
	public static event Action<string> authenticationFailedEvent;
	public static event Action<string, bool> unlockAchievementSucceededEvent;
	public static event Action<string, bool> incrementAchievementSucceededEvent;

	internal static void RaiseAuthenticationSucceeded(string playerId)
	{
		if (authenticationSucceededEvent != null)
			authenticationSucceededEvent(playerId);
	}

	internal static void RaiseUnlockAchievementSucceeded(string achievementId, bool newlyUnlocked)
	{
		if (unlockAchievementSucceededEvent != null)
			unlockAchievementSucceededEvent(achievementId, newlyUnlocked);
	}

	internal static void RaiseIncrementAchievementSucceeded(string achievementId, bool newlyUnlocked)
	{
		if (incrementAchievementSucceededEvent != null)
			incrementAchievementSucceededEvent(achievementId, newlyUnlocked);
	}
}
