using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts in an empty world with a data folder of its own and the player's scenes.
public abstract class GameTest : IDisposable
{
	protected readonly string DataPath;

	protected GameTest()
	{
		DataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", DataPath);
		Host.Reset();
		BootScenes.Register();
	}

	public void Dispose()
	{
		Host.Reset();
		try { Directory.Delete(DataPath, true); } catch (IOException) { }
	}

	protected static SaveData Profile(string name)
	{
		SaveManager save = Singleton<SaveManager>.Instance;
		save.AddPlayer(name);
		save.CurrentPlayer = name;
		return save.ProfileData;
	}

	// SaveManager is made anew in each scene and reads the .sav, so a test saves what it set up.
	protected static void Save() { Singleton<SaveManager>.Instance.SaveProfile(); }

	protected static string Label(string name) { return GameObject.Find(name).GetComponentInChildren<TextMesh>().text; }

	// Profile "Ann" (or given), the player's level with a test's extra objects; the briefing is up.
	protected static void StartLevel(string level = "f01", Action<LevelScene> extra = null, string player = "Ann")
	{
		if (player != null && Singleton<SaveManager>.Instance.CurrentPlayer != player) Profile(player);
		if (extra != null) LevelScene.Register(level, extra);
		Host.LoadScene(level);
		Host.RunUntil(() => IngameMenu.Instance.MenuVisible, 2f);
	}

	// Closes the briefing with its button and gives the click that starts the level.
	protected static void BeginLevel()
	{
		Host.ClickObject(GameObject.Find("briefingMenu(Clone)").transform.FindChild("button").gameObject);
		Host.Run(1f);
		Host.Click(new Vector3(5f, 5f, 0f));
		Host.RunUntil(() => GameWorld.Instance.IsLevelStarted, 1f);
	}
}
