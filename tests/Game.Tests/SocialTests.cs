using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SocialTests : GameTest
{
	public SocialTests()
	{
		PlayGameServices.signOut();
		PlayGameServices.UnlockedAchievements.Clear();
		PlayGameServices.AchievementSteps.Clear();
		PlayGameServices.AchievementsShownCount = 0;
	}

	[Fact]
	public void SignInThenTrophiesReachTheAchievementsOfTheTrophyData()
	{
		SocialManager social = Singleton<SocialManager>.Instance;
		Assert.False(social.IsSignedIn);
		social.SignIn();
		Assert.True(social.IsSignedIn);

		// Unlock picks the id of the level (gold here); unknown trophies reach nothing.
		social.UnlockAchievement("trophyRealF01", SaveData.TrophyValue.Gold);
		social.UnlockAchievement("trophyRealNone", SaveData.TrophyValue.Gold);
		Assert.Equal(new[] { "android_f01_gold" }, PlayGameServices.UnlockedAchievements);

		// Reports add steps to each level whose threshold is set: crows 1/25/100, g11 only gold.
		social.ReportAchievement("trophyRealCrows", 1);
		social.ReportAchievement("trophyRealCrows", 2);
		social.ReportAchievement("trophyRealG11", 1);
		var expected = new Dictionary<string, int> {
			{ "android_crows_bronze", 3 }, { "android_crows_silver", 3 }, { "android_crows_gold", 3 }, { "android_g11_gold", 1 } };
		Assert.Equal(expected, PlayGameServices.AchievementSteps);

		// The trophy menu shows the achievements to a signed-in player.
		Profile("Ann");
		Host.LoadScene("trophyMenu");
		Host.Frame();
		Assert.Equal(1, PlayGameServices.AchievementsShownCount);
	}

	[Fact]
	public void The77thTrophyUnlocksTheAllTrophiesAchievement()
	{
		Profile("Ann");
		SaveData data = SaveManager.Instance.ProfileData;
		data.TrophyEarnedCount = 75;
		data.UnlockTrophy("trophyRealF01", SaveData.TrophyValue.Gold);
		Assert.Empty(PlayGameServices.UnlockedAchievements);
		data.UnlockTrophy("trophyRealM11", SaveData.TrophyValue.Gold);
		Assert.Equal(SaveData.TrophyValue.Gold, data.GetTrophyLevel("trophyRealAllTrophies"));
		Assert.Equal(new[] { "android_alltrophies_gold" }, PlayGameServices.UnlockedAchievements);
	}

	// Time gained up to twenty minutes left (1200 s) unlocks the twenty-minutes trophy and achievement.
	[Fact]
	public void TwentyMinutesLeftUnlockTheTwentyMinutesTrophy()
	{
		Singleton<SocialManager>.Instance.SignIn();
		StartLevel("f01");   // 5 minutes
		BeginLevel();
		Singleton<ResourceManager>.Instance.AddSpecialResources(new[] { 0, 800, 0, 0, 0 });
		Assert.Equal(0, SaveManager.Instance.ProfileData.GetTrophyLevel("trophyRealTwentyMinutes"));
		Singleton<ResourceManager>.Instance.AddSpecialResources(new[] { 0, 200, 0, 0, 0 });
		Assert.Equal(3, SaveManager.Instance.ProfileData.GetTrophyLevel("trophyRealTwentyMinutes"));
		Assert.Contains("android_twentyminutes_gold", PlayGameServices.UnlockedAchievements);
	}
}
