using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// Job 9: a level's state saved while it runs and resumed after a restart of the program.
public class SaveResumeTests : GameTest
{
	static string StatePath(string player) { return Application.persistentDataPath + "/States/" + player + ".state"; }
	static GameObject Find(string name) { return GameObject.Find(name); }

	// What the player sees of a level: stock, time, goals, and each object's kind, frame and state.
	static string Snapshot()
	{
		ResourceManager res = Singleton<ResourceManager>.Instance;
		string s = string.Join(" ", Enumerable.Range(0, (int)ResourceType.Count).Select(i => res.GetResource((ResourceType)i)));
		s += " | " + GameWorld.Instance.TimeLeft.ToString("0.00");
		foreach (Goal g in Object.FindObjectsOfType<Goal>().OrderBy(g => g.UniqueID))
			s += " | " + g.Text + (g.Completed ? " done" : "");
		foreach (ObjectBase o in Object.FindObjectsOfType<ObjectBase>().OrderBy(o => o.name))
			s += " | " + o.name + " " + o.GetComponent<LevelObject>().BalanceID + " frame " + o.GetComponent<FrameAssist>().Frame
				+ (o.isDead() ? " dead" : "") + (o.ParentField != null && o.ParentField.IsReachable ? " reachable" : "");
		return s;
	}

	static void Clear(string name, Func<bool> done)
	{
		Assert.True(Host.ClickObject(Find(name)));
		Assert.True(Host.RunUntil(done, 10f), name);
	}

	// The level is played part way (two bushes cleared, the wood stand built, time gone), saved, and after a
	// restart of the program the continue (GameStateManager.Load) brings the same level back through loadingMenu.
	[Fact]
	public void PlayedLevelResumesAfterRestart()
	{
		StartLevel("f01");
		Host.Run(1.5f);
		Assert.False(File.Exists(StatePath("Ann")));   // nothing is saved before the level starts
		BeginLevel();
		Clear("Bush1", () => !Find("Bush1").GetComponent<ObjectBase>().isDead());
		Clear("Bush2", () => !Find("Bush2").GetComponent<ObjectBase>().isDead());
		Clear("WoodStand1", () => Find("WoodStand1").GetComponent<LevelObject>().BalanceID == "WoodStand2");
		Host.Run(1.5f);
		GameStateManager states = GameStateManager.Instance;
		Assert.True(states.PlayerStateExist("Ann"));   // saved while running
		Assert.Equal("f01", PlayerPrefs.GetString("AnnState"));

		Host.Send("OnMemoryWarning", "");   // saves at once
		string played = Snapshot();
		Assert.StartsWith("0 0 2 0 0 | 2", played);   // tools spent, 4 wood gathered and 2 paid for the stand
		Assert.Contains("Clear bushes (2/2) done", played);
		Assert.Contains("Gather wood (2/10)", played);
		Assert.Contains("WoodStand1 WoodStand2", played);
		Assert.DoesNotContain(" 300.00", played);

		// A restart of the program: an empty world, the same data folder.
		Host.Reset();
		BootScenes.Register();
		GameStateManager.Instance.Load();
		Host.Frame();
		Assert.Equal("loadingMenu", Application.loadedLevelName);
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "f01" && !File.Exists(StatePath("Ann")), 2f));
		Host.Run(0.5f);
		Assert.Equal(played, Snapshot());
		Assert.False(PlayerPrefs.HasKey("AnnState"));   // the loaded state is deleted
		Assert.True(Tutorial.Instance.IsTutorialSkipped);

		// The clock goes on from the saved time once the level is started again, and saving resumes.
		float left = GameWorld.Instance.TimeLeft;
		BeginLevel();
		Host.Run(1.5f);
		Assert.InRange(GameWorld.Instance.TimeLeft, left - 3f, left - 1f);
		Assert.True(GameStateManager.Instance.PlayerStateExist("Ann"));
	}

	// No saving while the game is paused; leaving the level through the pause menu deletes the state.
	[Fact]
	public void PauseStopsSavingAndLeavingDeletesState()
	{
		StartLevel("f01");
		BeginLevel();
		Func<bool> saved = () => File.Exists(StatePath("Ann"));
		Assert.True(Host.RunUntil(saved, 1.5f));
		Host.Pause(true);   // just after a save: none is pending (see the report on a save pending at a pause)
		Assert.Equal(0f, Time.timeScale);
		File.Delete(StatePath("Ann"));
		Host.Run(2f);
		Assert.False(saved());
		Host.ClickObject(Find("pauseButtonResume"));
		Assert.True(Host.RunUntil(saved, 1.5f));

		Host.Pause(true);
		Host.ClickObject(Find("pauseButtonMap"));
		Host.ClickObject(Find("confirmYes"));
		Host.Run(0.5f);
		Assert.Equal("levelMenu", Application.loadedLevelName);
		Assert.False(saved());
		Assert.False(PlayerPrefs.HasKey("AnnState"));
	}

	// Removing a profile removes its level state and no other.
	[Fact]
	public void RemovedPlayerLosesState()
	{
		StartLevel("f01", null, "Bob");   // the state names the level loaded
		SaveManager save = Singleton<SaveManager>.Instance;
		GameStateManager states = GameStateManager.Instance;
		states.OnMemoryWarning("");
		Profile("Ann");
		states.OnMemoryWarning("");
		Assert.True(states.PlayerStateExist("Ann"));
		Assert.True(states.PlayerStateExist("Bob"));
		save.RemovePlayer("Ann");
		Assert.False(File.Exists(StatePath("Ann")));
		Assert.False(PlayerPrefs.HasKey("AnnState"));
		Assert.True(states.PlayerStateExist("Bob"));
	}
}
