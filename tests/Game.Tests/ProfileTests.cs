using System.IO;
using UnityEngine;
using Xunit;

public class ProfileTests : GameTest
{
	[Fact]
	public void NewProfileIsSavedWithFirstLevelUnlocked()
	{
		SaveManager save = Singleton<SaveManager>.Instance;
		save.AddPlayer("Ann");
		save.CurrentPlayer = "Ann";

		Assert.Equal(1, PlayerPrefs.GetInt("playerCount"));
		Assert.Equal("Ann", PlayerPrefs.GetString("playerName1"));
		Assert.Equal("Ann", PlayerPrefs.GetString("currentPlayer"));
		Assert.True(File.Exists(Path.Combine(DataPath, "Saves", "Ann.sav")));
		Assert.True(save.ProfileData.GetLevelData("f01").LevelUnlocked);
	}
}
