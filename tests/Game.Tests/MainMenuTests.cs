using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

// Jobs 3–6 (profiles, settings, credits, start, quit) through the player's mainMenu scene, with clicks and typing.
public class MainMenuTests : GameTest
{
	// The main menu of the player, with a profile "Ann" (level states and scenes after it load empty).
	SaveManager MainMenuWithAnn()
	{
		Profile("Ann");
		Host.LoadScene("mainMenu");
		Host.Run(1f);
		return Singleton<SaveManager>.Instance;   // MainMenu's, read from the disk
	}

	static GameObject Find(string name) { return GameObject.Find(name); }
	static string Text(string name) { return Find(name).GetComponentInChildren<TextMesh>().text; }
	static bool Enabled(string name) { return Find(name).GetComponent<Collider2D>().enabled; }
	static void Click(string name, float seconds = 1f) { Assert.True(Host.ClickObject(Find(name))); Host.Run(seconds); }
	static void Drag(string name, float dx) { Vector3 from = Host.ScreenPoint(Find(name)).Value; Host.Drag(from, from + new Vector3(dx, 0f, 0f), 5); Host.Frame(); }
	static float Volume(string source) { return Find("Fadeable Audio Source [" + source + "]").audio.volume; }
	string Saved(string file) { return Path.Combine(DataPath, file); }

	void SaveLevelState(string player, string level)
	{
		Directory.CreateDirectory(Saved("States"));
		File.WriteAllBytes(Saved("States/" + player + ".state"), new byte[0]);
		PlayerPrefs.SetString(player + "State", level);
	}

	[Fact]
	public void ProfilesAreCreatedSelectedAndDeletedThroughThePlayerList()
	{
		MainMenuWithAnn();
		Click("mmChangePlayerButton");
		Click("playerListCreateBtn");
		Assert.True(Host.Type("Bob", true));
		Click("playerCreateBtn");
		Assert.Equal(2, PlayerPrefs.GetInt("playerCount"));
		Assert.Equal("Bob", PlayerPrefs.GetString("playerName2"));
		Assert.Equal("Bob", PlayerPrefs.GetString("currentPlayer"));
		Assert.True(File.Exists(Saved("Saves/Bob.sav")));
		Assert.Contains("Bob", Text("mmWelcome"));
		Assert.Equal("Bob", Text("playerSlot2"));   // the list is back, with the new profile

		Click("playerSlot1");
		Click("playerListSelectBtn");
		Assert.Equal("Ann", PlayerPrefs.GetString("currentPlayer"));
		Assert.Contains("Ann", Text("mmWelcome"));
		Assert.True(Enabled("mmStartButton"));

		// Deleting the current player Ann (with a level state): Bob moves up; currentPlayer is only cleared at 0 profiles.
		SaveLevelState("Ann", "f03");
		Click("mmChangePlayerButton");
		Click("playerListDeleteBtn");
		Assert.Equal(2, PlayerPrefs.GetInt("playerCount"));   // not before the confirm
		Click("confirmYes");
		Assert.Equal(1, PlayerPrefs.GetInt("playerCount"));
		Assert.Equal("Bob", PlayerPrefs.GetString("playerName1"));
		Assert.False(PlayerPrefs.HasKey("playerName2"));
		Assert.False(File.Exists(Saved("Saves/Ann.sav")));
		Assert.False(File.Exists(Saved("States/Ann.state")));
		Assert.False(PlayerPrefs.HasKey("AnnState"));
		Assert.Equal("Ann", PlayerPrefs.GetString("currentPlayer"));
		Assert.Null(Find("playerSlot2"));   // hidden
		Host.KeyUp(KeyCode.Escape);   // none selected: Escape, like Select, does nothing
		Assert.True(Enabled("playerSlot1"));

		Click("playerSlot1");
		Click("playerListSelectBtn");
		Assert.Contains("Bob", Text("mmWelcome"));

		Click("mmChangePlayerButton");
		Click("playerListDeleteBtn");
		Click("confirmYes");
		Assert.Equal(0, PlayerPrefs.GetInt("playerCount"));
		Assert.Equal("", PlayerPrefs.GetString("currentPlayer"));
		Assert.False(File.Exists(Saved("Saves/Bob.sav")));
		Assert.False(Find("playerCreateBtn").GetComponent<GuiBehavior>().Clickable);   // the create menu asks for a new one
		Assert.True(Enabled("playerCreateBox"));
		Assert.False(Enabled("playerListSelectBtn"));   // the list takes no input behind the create menu
		Host.KeyUp(KeyCode.Escape);
		Assert.True(Enabled("playerCreateBox"));
	}

	// Settings name a player but the saves folder is gone: the profile is made anew at startup.
	[Fact]
	public void StartupMakesTheSavesFolderForTheCurrentPlayer()
	{
		MainMenuWithAnn();
		Directory.Delete(Saved("Saves"), true);
		Host.Reset();
		BootScenes.Register();
		Host.LoadScene("mainMenu");
		Host.Run(1f);
		Assert.True(File.Exists(Saved("Saves/Ann.sav")));
		Click("mmStartButton");
		Assert.Equal("cutsceneMenu", Application.loadedLevelName);
	}

	[Fact]
	public void SettingsGoThroughSaveManagerToTheAudio()
	{
		MainMenuWithAnn();
		Host.Run(2f);   // the menu music and ambient have faded in
		Assert.Equal(0.8f * 0.5f, Volume("mm_music"), 3);   // clip volume 80 x default music volume
		Assert.Equal(0.7f, Volume("mm_ambient"), 3);
		Click("mmOptionsButton");
		Assert.False(Enabled("mmStartButton"));

		// The music slider spans 300 px around x = -100: dragging to x = -40 sets 0.7.
		Drag("profileMenuSettingsMusic", 60f);
		Assert.Equal(0.7f, PlayerPrefs.GetFloat("musicVolume"), 3);
		Assert.Equal(0.8f * 0.7f, Volume("mm_music"), 3);
		Drag("profileMenuSettingsFX", -500f);   // past the left end
		Assert.Equal(0f, PlayerPrefs.GetFloat("soundVolume"));
		Assert.Equal(0f, PlayerPrefs.GetFloat("ambientVolume"));
		Assert.Equal(0f, Volume("mm_ambient"));

		Click("profileMenuSettingsMusicMute");
		Click("profileMenuSettingsFXMute");
		Assert.Equal(1, PlayerPrefs.GetInt("muteMusic"));
		Assert.Equal(1, PlayerPrefs.GetInt("muteSound"));
		Assert.Equal(0f, Volume("mm_music"));
		Assert.True(AudioManager.Instance.MuteFX);

		Click("profileMenuButtonDefault");
		Assert.Equal(0, PlayerPrefs.GetInt("muteMusic"));
		Assert.Equal(0, PlayerPrefs.GetInt("muteSound"));
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("musicVolume"));
		Assert.Equal(1f, PlayerPrefs.GetFloat("soundVolume"));
		Assert.Equal(0.8f * 0.5f, Volume("mm_music"), 3);
		Assert.Equal(0.7f, Volume("mm_ambient"), 3);

		Click("profileMenuButtonOK");
		Assert.True(Enabled("mmStartButton"));
		Assert.False(Enabled("profileMenuButtonOK"));
	}

	static string[] CreditsShown()
	{
		return Object.FindObjectOfType<CreditsMenu>().GetComponentsInChildren<TextMesh>()
			.Where(t => t.name.StartsWith("creditsText") && t.renderer.enabled && t.renderer.material.color.a > 0.5f)
			.Select(t => t.text).ToArray();
	}

	[Fact]
	public void CreditsTurnPagesOnTimeAndOnATapAndGoBack()
	{
		MainMenuWithAnn();
		Click("mmCreditsButton", 0.5f);
		Assert.Equal(new[] { "Credits", "A small farm team", "Made with care" }, CreditsShown());
		Assert.False(Enabled("mmStartButton"));
		Host.Run(6f);
		Assert.Equal(3, CreditsShown().Length);
		Host.Run(1.5f);   // 7 s a page
		Assert.Equal(new[] { "Thanks", "Thank you for playing!" }, CreditsShown());
		Click("background");   // past the last page: closed
		Assert.False(Object.FindObjectOfType<CreditsMenu>().Visible);
		Assert.True(Enabled("mmStartButton"));

		Click("mmCreditsButton", 0.5f);
		Assert.Equal("Credits", CreditsShown()[0]);
		Click("background", 0.5f);
		Assert.Equal(new[] { "Thanks", "Thank you for playing!" }, CreditsShown());
		Click("btnBack");
		Assert.False(Object.FindObjectOfType<CreditsMenu>().Visible);
		Assert.Empty(CreditsShown());
		Assert.True(Enabled("mmStartButton"));
	}

	[Fact]
	public void StartPlaysTheIntroOnceThenOpensTheMap()
	{
		MainMenuWithAnn();
		Click("mmStartButton");
		Assert.Equal("cutsceneMenu", Application.loadedLevelName);   // through loadingMenu
		Assert.True(Singleton<SaveManager>.Instance.ProfileData.IntroViewed);   // saved: read anew in this scene

		Host.LoadScene("mainMenu");
		Host.Run(1f);
		Click("mmStartButton");
		Assert.Equal("levelMenu", Application.loadedLevelName);
	}

	[Fact]
	public void StartOffersToContinueASavedLevel()
	{
		SaveManager save = MainMenuWithAnn();
		save.ProfileData.IntroViewed = true;
		save.SaveProfile();
		SaveLevelState("Ann", "f03");
		Click("mmStartButton");
		Assert.Equal("mainMenu", Application.loadedLevelName);
		Assert.Equal("Do you want to continue\nthe saved level?", ShownConfirmText());
		Click("confirmYes");
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "f03", 3f));
		Assert.True(File.Exists(Saved("States/Ann.state")));   // the level's own load reads and then deletes it

		Host.LoadScene("mainMenu");
		Host.Run(1f);
		Click("mmStartButton");
		Click("confirmNo");
		Assert.Equal("levelMenu", Application.loadedLevelName);
		Assert.False(File.Exists(Saved("States/Ann.state")));
		Assert.False(PlayerPrefs.HasKey("AnnState"));
	}

	static string ShownConfirmText()
	{
		return Object.FindObjectsOfType<ConfirmMenu>().Where(m => m.Visible).Single().transform.FindChild("confirmText").GetComponent<TextMesh>().text;
	}

	[Fact]
	public void AfterF06StartGoesToThePaywallUntilTheGameIsBought()
	{
		SaveManager save = MainMenuWithAnn();
		save.ProfileData.IntroViewed = true;
		save.ProfileData.GetLevelData("f06").LevelCompleted = true;
		save.SaveProfile();
		Click("mmStartButton");
		Assert.Equal("paywall", Application.loadedLevelName);

		Host.LoadScene("mainMenu");
		Host.Run(1f);
		Singleton<IAPManager>.Instance.MarkPurchasedForTest();
		Click("mmStartButton");
		Assert.Equal("levelMenu", Application.loadedLevelName);
	}

	[Fact]
	public void QuitAsksFirstThenEndsThePlayer()
	{
		MainMenuWithAnn();
		Click("mmQuitButton");
		Assert.False(Enabled("mmStartButton"));
		Click("confirmNo");
		Assert.False(Host.QuitRequested);
		Assert.True(Enabled("mmStartButton"));
		Click("mmQuitButton");
		try
		{
			Click("confirmYes");
			Assert.True(Host.QuitRequested);
		}
		finally
		{
			// Quit marks every singleton destroyed (a static flag, for the end of the program): undone for the next tests.
			foreach (Type t in typeof(SaveManager).Assembly.GetTypes())
				if (t.BaseType != null && t.BaseType.IsGenericType && t.BaseType.GetGenericTypeDefinition() == typeof(Singleton<>))
					t.BaseType.GetField("_destroyed", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		}
	}
}
