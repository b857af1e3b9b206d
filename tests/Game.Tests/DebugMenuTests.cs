using System.Linq;
using UnityEngine;
using Xunit;

public class DebugMenuTests : GameTest
{
	// DebugMenu's column at GUI scale 1 (GUI camera size 384, screen 768 high): 70 x 40 buttons at the right edge,
	// placed by their top in GUI space (y from the top).
	static void Press(float guiTop, float x = 1024f - 35f) { Host.Click(new Vector3(x, 768f - guiTop - 15f, 0f)); }
	const float Reload = 70f, Next = 165f, AddTools = 215f, AddAll = 445f, Save = 495f, Load = 540f;
	const float Slider = 768f * 0.77f + 40f - 10f, ResetTime = 768f * 0.77f + 60f;

	static int[] Stock() { return Enumerable.Range(0, 5).Select(i => ResourceManager.Instance.GetResource((ResourceType)i)).ToArray(); }

	[Fact]
	public void GoldProfileDebugButtonsAddResourcesSetTimeSaveLoadAndChangeLevel()
	{
		StartLevel("f01", null, "Gold");
		BeginLevel();
		Assert.NotNull(Object.FindObjectOfType<DebugMenu>());
		int[] start = Stock();
		Press(AddTools);
		Press(AddAll);
		Assert.Equal(start.Zip(new[] { 10, 5, 5, 0, 0 }, (n, add) => n + add), Stock());   // f01 has no rock or cash

		Press(Slider, 1024f - 175f * 0.5f);   // the middle of the 0..10 slider
		Assert.Equal(5f, Time.timeScale);
		Press(ResetTime);
		Assert.Equal(1f, Time.timeScale);

		int[] saved = Stock();
		Press(Save);
		Assert.Equal("f01", PlayerPrefs.GetString("GoldState"));
		Press(AddTools);
		Press(Load);   // through the loading menu back into the saved level
		Host.RunUntil(() => Application.loadedLevelName == "f01" && ResourceManager.Instance != null, 2f);
		Host.Run(0.5f);
		Assert.Equal(saved, Stock());

		Press(Next);
		Assert.Equal("f02", LoadingMenu.LevelToLoad);
		Host.Frame();
		Assert.Equal("f02", Application.loadedLevelName);
	}

	[Fact]
	public void OnlyGoldProfilesGetTheDebugMenu()
	{
		StartLevel("f01", null, "Ann");
		Assert.Null(Object.FindObjectOfType<DebugMenu>());
		Press(Reload);
		Assert.Equal("f01", Application.loadedLevelName);
	}
}
