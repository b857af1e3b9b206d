/*
 * Drives the boot scenes from the splash screen to the main menu and checks what each stage shows
 * and what creating a profile stores. Start wraps every registered scene builder so the test
 * records the order in which scenes are built, then loads the splash scene; the tests then advance
 * simulated time through Host until the wanted level is current. The helpers find objects by name
 * and read their text or clickability, and Click and Type each run the host a little afterwards so
 * the menus can react before the next assertion.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Linq;
using UnityEngine;
using Xunit;

// Job 1 (start) and job 2 (create a profile) through the player's boot scenes.
public class BootTests : GameTest
{
	/// <summary>
	/// Names of the scenes built, in build order, filled by the wrappers that Start installs.
	/// </summary>
	readonly List<string> m_Loaded = new List<string>();

	void Start()
	{
		// The keys are copied first because the loop writes new builders into the same dictionary
		// it walks.
		foreach (string name in Host.Scenes.Keys.ToList())
		{
			// The original builder is held in a local: a lambda that read Host.Scenes[name] when
			// called would find the wrapper itself and call it forever.
			Action build = Host.Scenes[name];
			Host.Scenes[name] = () => { m_Loaded.Add(name); build(); };
		}
		Host.LoadScene("splash");
	}

	void BootToMainMenu()
	{
		Start();
		// Boot has up to 10 s to reach the main menu, then one more second so the menu can set
		// itself up before the test clicks anything.
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "mainMenu", 10f));
		Host.Run(1f);
	}

	static GameObject Find(string name) { return GameObject.Find(name); }
	static string Text(string name) { return Find(name).GetComponentInChildren<TextMesh>().text; }
	static bool Clickable(string name) { return Find(name).GetComponent<GuiBehavior>().Clickable; }
	static void Click(string name) { Assert.True(Host.ClickObject(Find(name))); Host.Run(1f); }
	static void Type(string text) { Assert.True(Host.Type(text, true)); Host.Run(0.5f); }

	[Fact]
	public void BootGoesThroughLoadingToMainMenuAndAsksForAProfileOnFirstRun()
	{
		Start();
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "loadingMenu", 10f));
		Assert.Equal("Loading...", Text("loadingText"));
		Assert.True(File.Exists(Path.Combine(DataPath, "obb", "main.obb")));   // the expansion file was fetched
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "mainMenu", 5f));
		Host.Run(1f);

		// Each scene is built exactly once, in this order, with nothing else in between.
		Assert.Equal(new[] { "splash", "loadingMenu", "mainMenu" }, m_Loaded);
		Assert.Equal("Start", Text("mmStartButton"));
		// No profile exists on a first run, so the greeting stays empty.
		Assert.Equal("", Text("mmWelcome"));
		Assert.Equal("New player", Text("playerCreateText"));
		Assert.True(TouchScreenKeyboard.visible);
		Assert.False(Clickable("playerCreateBtn"));   // an empty name can't be created
		Assert.False(Find("mmStartButton").GetComponent<Collider2D>().enabled);   // the main menu waits for the profile
	}

	[Fact]
	public void TapsSkipTheSplashScreens()
	{
		Start();
		Host.Frame();
		Host.ClickObject(Find("SplashScreenMenu"));   // ends the first screen
		Host.ClickObject(Find("SplashScreenMenu"));   // skips its fade-out; the last screen is short
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "loadingMenu", 1.5f));   // 4 s untapped
	}

	[Fact]
	public void CreatingAProfileSavesItAndGreetsThePlayer()
	{
		// The analytics session and the promotion request start once a run of the program, at the first greeting.
		typeof(MainMenu).GetField("s_SignShown", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		BootToMainMenu();
		Assert.False(Singleton<Flurry>.Instance.SessionStarted);
		Click("playerCreateBox");
		Type("Ann!");   // '!' is not an allowed character
		Assert.Equal("Ann", Text("playerCreateBox"));
		Click("playerCreateBtn");

		// The first profile is stored under index 1 and also becomes the current player.
		Assert.Equal(1, PlayerPrefs.GetInt("playerCount"));
		Assert.Equal("Ann", PlayerPrefs.GetString("playerName1"));
		Assert.Equal("Ann", PlayerPrefs.GetString("currentPlayer"));
		Assert.True(File.Exists(Path.Combine(DataPath, "Saves", "Ann.sav")));
		Assert.True(Singleton<SaveManager>.Instance.ProfileData.GetLevelData("f01").LevelUnlocked);
		Assert.Contains("Ann", Text("mmWelcome"));
		Assert.True(Find("mmStartButton").GetComponent<Collider2D>().enabled);
		Assert.True(Singleton<Flurry>.Instance.SessionStarted);
		Assert.Equal(1, Singleton<GameHouse>.Instance.RequestCount);
	}

	[Fact]
	public void ANameAlreadyTakenCantBeCreated()
	{
		// With a profile for Ann made before boot, the main menu comes up already greeting her.
		Profile("Ann");
		BootToMainMenu();
		Assert.Contains("Ann", Text("mmWelcome"));
		Click("mmChangePlayerButton");
		Click("playerListCreateBtn");
		Type("Ann");
		// Typing the same name again keeps the create button disabled, while the different name
		// below enables it.
		Assert.False(Clickable("playerCreateBtn"));
		Click("playerCreateBox");
		Type("Bob");
		Assert.True(Clickable("playerCreateBtn"));
	}
}
