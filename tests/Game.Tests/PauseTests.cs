using System;
using UnityEngine;
using Xunit;

// Job 10: the pause menu of a level (MenuButton, Escape, a system pause) and its buttons.
public class PauseTests : GameTest
{
	static PauseMenu Pause { get { return UnityEngine.Object.FindObjectOfType<PauseMenu>(); } }
	static void Click(string name) { Assert.True(Host.ClickObject(GameObject.Find(name))); Host.Frame(); }

	static void Play()
	{
		StartLevel("f01");
		BeginLevel();
	}

	[Fact]
	public void MenuButtonStopsTheClockAndResumeRestartsIt()
	{
		Play();
		Click("menuButton(Clone)");
		Assert.True(Pause.Visible);
		Assert.Equal(0f, Time.timeScale);
		float left = GameWorld.Instance.TimeLeft;
		Host.Run(2f);
		Assert.Equal(left, GameWorld.Instance.TimeLeft);
		Assert.Equal("Resume", Label("pauseButtonResume"));

		Click("pauseButtonResume");
		Assert.False(Pause.Visible);
		Assert.Equal(1f, Time.timeScale);
		Host.Run(2f);
		Assert.True(GameWorld.Instance.TimeLeft < left - 1.5f);
	}

	// A system pause or Escape opens the menu only while the level runs; Escape closes it.
	[Fact]
	public void ASystemPauseOpensThePauseMenuAndEscapeClosesIt()
	{
		StartLevel("f01");
		Host.Pause(true);
		Assert.False(Pause.Visible);   // not before the level starts
		Host.KeyUp(KeyCode.Escape);
		Assert.True(IngameMenu.Instance.MenuVisible);   // nothing was paused: the briefing keeps the game stopped
		BeginLevel();
		Host.Pause(true);
		Assert.True(Pause.Visible);
		Assert.Equal(0f, Time.timeScale);
		Host.Pause(false);
		Assert.True(Pause.Visible);
		Host.KeyUp(KeyCode.Escape);
		Assert.False(Pause.Visible);
		Assert.Equal(1f, Time.timeScale);
		Host.KeyUp(KeyCode.Escape);
		Assert.True(Pause.Visible);
		Assert.Equal(0f, Time.timeScale);
	}

	[Theory]
	[InlineData("pauseButtonMap", "levelMenu")]
	[InlineData("pauseButtonMainMenu", "mainMenu")]
	[InlineData("pauseButtonRestart", "f01")]
	public void LeavingTheLevelAsksFirst(string button, string scene)
	{
		Play();
		Click("menuButton(Clone)");
		Click(button);
		Click("confirmNo");   // no: back in the pause menu, still in the level
		Assert.True(Pause.Visible);
		Click(button);
		Assert.NotEqual("", Label("confirmText"));
		Click("confirmYes");
		Host.RunUntil(() => Application.loadedLevelName == scene, 1f);
		Assert.Equal(scene, Application.loadedLevelName);
		Host.Run(0.5f);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void SettingsOpenFromThePauseMenuAndGiveItBackItsButtons()
	{
		Play();
		Click("menuButton(Clone)");
		Click("pauseButtonSettings");
		SettingsMenu settings = UnityEngine.Object.FindObjectOfType<SettingsMenu>();
		Assert.True(settings.Visible);
		Assert.False(GameObject.Find("pauseButtonResume").GetComponent<Collider2D>().enabled);
		Click("profileMenuButtonOK");
		Assert.False(settings.Visible);
		Assert.True(GameObject.Find("pauseButtonResume").GetComponent<Collider2D>().enabled);
		Assert.True(PlayerPrefs.HasKey("musicVolume"));
	}
}
