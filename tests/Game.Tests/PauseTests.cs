using System;
using UnityEngine;
using Xunit;

// Job 10: the pause menu of a level (MenuButton, Escape, a system pause) and its buttons.
public class PauseTests : GameTest
{
	// The pause menu's settings dialog (PauseMenu reads it in Update): an OK button is all it needs here.
	internal static void WithSettings(LevelScene s)
	{
		GameObject set = LevelScene.Obj("settingsMenu", null, typeof(SettingsMenu));
		set.layer = LevelScene.GuiLayer;
		GameObject ok = LevelScene.Obj("profileMenuButtonOK", set.transform, typeof(SpriteRenderer), typeof(GuiBehavior), typeof(PolygonCollider2D));
		ok.transform.localPosition = new Vector3(0f, -250f, 0f);
		LevelScene.Obj("label", ok.transform, typeof(TextMesh));
		s.Prefabs["pauseMenu"].GetComponent<PauseMenu>().m_SettingsMenuPrefab = Host.Prefab(set);
	}

	static PauseMenu Pause { get { return UnityEngine.Object.FindObjectOfType<PauseMenu>(); } }
	static void Click(string name) { Assert.True(Host.ClickObject(GameObject.Find(name))); Host.Frame(); }

	static void Play()
	{
		MenuScenes.Register();
		LevelScene.Start("f01", WithSettings);
		LevelScene.BeginLevel();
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
		Assert.Equal("Resume", MenuScenes.Label("pauseButtonResume"));

		Click("pauseButtonResume");
		Assert.False(Pause.Visible);
		Assert.Equal(1f, Time.timeScale);
		Host.Run(2f);
		Assert.True(GameWorld.Instance.TimeLeft < left - 1.5f);
	}

	// A system pause opens the menu only while the level runs; Escape closes it. (Escape also opens it through
	// MenuButton.Update, but PauseMenu.Update, later in the same frame, reads the same key-up and closes it again.)
	[Fact]
	public void ASystemPauseOpensThePauseMenuAndEscapeClosesIt()
	{
		MenuScenes.Register();
		LevelScene.Start("f01", WithSettings);
		Host.Pause(true);
		Assert.False(Pause.Visible);   // not before the level starts
		LevelScene.BeginLevel();
		Host.Pause(true);
		Assert.True(Pause.Visible);
		Assert.Equal(0f, Time.timeScale);
		Host.Pause(false);
		Assert.True(Pause.Visible);
		Host.KeyUp(KeyCode.Escape);
		Assert.False(Pause.Visible);
		Assert.Equal(1f, Time.timeScale);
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
		Assert.NotEqual("", MenuScenes.Label("confirmText"));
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
