/*
 * Tests the debug menu by clicking its OnGUI controls through Host, found by the text they show.
 * On a profile named Gold, one test adds resources, moves the time-scale slider, saves and reloads
 * the level and moves on to the next level; the other checks that any other profile gets no menu
 * at all.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Job 20: the debug menu's OnGUI controls, pressed by the text they show as the player does.
public class DebugMenuTests : GameTest
{
	static void Press(string text) { Assert.True(Host.ClickGui(text), text); }
	/// <summary>
	/// Reads the stock of the first five ResourceType values, cast from 0 to 4.
	/// </summary>
	static int[] Stock() { return Enumerable.Range(0, 5).Select(i => ResourceManager.Instance.GetResource((ResourceType)i)).ToArray(); }

	[Fact]
	public void GoldProfileDebugButtonsAddResourcesSetTimeSaveLoadAndChangeLevel()
	{
		StartLevel("f01", null, "Gold");
		BeginLevel();
		Assert.Contains(Host.GuiControls, c => c.Kind == "label" && c.Text == "f01");
		Assert.Contains(Host.GuiControls, c => c.Kind == "box" && c.Text == "Timescale: 1.00");
		int[] start = Stock();
		Press("Add / Tools");
		Press("Add / All Res");
		// Each entry is its start value plus the matching amount, so the first goes up by 10 and
		// the last two stay the same.
		Assert.Equal(start.Zip(new[] { 10, 5, 5, 0, 0 }, (n, add) => n + add), Stock());   // f01 has no rock or cash

		Assert.True(Host.SetGuiSlider(5f));
		Assert.Equal(5f, Time.timeScale, 2);
		Press("Reset");
		Assert.Equal(1f, Time.timeScale);

		int[] saved = Stock();
		Press("Save");
		Assert.Equal("f01", PlayerPrefs.GetString("GoldState"));
		Press("Add / Tools");
		Press("Load");   // through the loading menu back into the saved level
		// Waits until the saved level is current and its ResourceManager exists before comparing
		// the stock.
		Host.RunUntil(() => Application.loadedLevelName == "f01" && ResourceManager.Instance != null, 2f);
		Host.Run(0.5f);
		Assert.Equal(saved, Stock());

		Press("Next / Level");
		Assert.Equal("f02", LoadingMenu.LevelToLoad);
		Host.Frame();
		Assert.Equal("f02", Application.loadedLevelName);
	}

	[Fact]
	public void OnlyGoldProfilesGetTheDebugMenu()
	{
		StartLevel("f01", null, "Ann");
		Assert.Null(Object.FindObjectOfType<DebugMenu>());
		Assert.Empty(Host.GuiControls);
		Assert.False(Host.ClickGui("Reload / Level"));
	}
}
