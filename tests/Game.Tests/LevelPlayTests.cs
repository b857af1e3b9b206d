/*
 * Plays levels from the briefing through the click that starts the clock, worker jobs, costs and
 * the summary. Tests start with StartLevel and BeginLevel, click objects, and advance game time
 * with Host.Run or RunUntil. They read resources from ResourceManager, goal texts from Goal and
 * BriefGoal, and state from GameWorld. The finish tests also read Ann.sav back from disk and check
 * the logged Flurry events, so they prove what reaches storage and analytics.
 */
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

// Jobs 7 and 8: a level played through the real classes, from the briefing to the saved summary.
public class LevelPlayTests : GameTest
{
	static ResourceManager Res { get { return Singleton<ResourceManager>.Instance; } }
	static GameObject Find(string name) { return GameObject.Find(name); }
	static string Text(Component c) { return c.GetComponentInChildren<TextMesh>().text; }
	static string Subtitle() { return Text(Object.FindObjectOfType<IngameSubtitles>()); }
	static ObjectBase Obj(string name) { return Find(name).GetComponent<ObjectBase>(); }
	static string[] GoalTexts() { return Object.FindObjectsOfType<Goal>().Select(g => g.Text).ToArray(); }
	static Worker Jill() { return Find("worker1").GetComponent<Worker>(); }

	// Clicks an object and waits until the worker has done it and brought its gain home.
	static void Work(string name)
	{
		// Ready means the object's isDead() reports true and the worker is idle; each wait allows
		// 30 s of game time and fails with the object's name.
		Assert.True(Host.RunUntil(() => Obj(name).isDead() && !Jill().Busy, 30f), name + " not ready");
		Host.ClickObject(Find(name));
		// The wait also ends on a finished level, because the last delivery can end the level
		// before the worker counts as home.
		Assert.True(Host.RunUntil(() => GameWorld.Instance.IsLevelFinished || !Jill().Busy && Jill().IsAtHome, 30f), name + " not done");
	}

	[Fact]
	public void BriefingShowsTheGoalsAndClickToStartRunsTheClock()
	{
		StartLevel("f01");

		// The level data keeps goals as strings such as "gather Wood 10", and the briefing shows
		// that goal as "Gather wood (0/10)", in the same order as the in-level goals.
		Assert.Equal("gather Wood 10", Singleton<LevelManager>.Instance.CurrentLevel.Goal[0]);
		Assert.Equal(new[] { "Gather wood (0/10)", "Clear bushes (0/2)" }, Object.FindObjectsOfType<BriefGoal>().Select(Text).ToArray());
		Assert.Equal(GoalTexts(), Object.FindObjectsOfType<BriefGoal>().Select(Text).ToArray());
		Assert.Equal(new[] { "2", "0", "0" }, Object.FindObjectsOfType<ResFrame>().Select(Text).ToArray());
		Assert.Equal("5:00", Text(Object.FindObjectOfType<Clock>()));

		Host.ClickObject(Find("briefingMenu(Clone)").transform.FindChild("button").gameObject);
		Host.Run(2f);
		Assert.Equal("Click to start", Subtitle());
		// Once the briefing is closed, the level still waits for a click, and game time stays 0
		// until then.
		Assert.False(GameWorld.Instance.IsLevelStarted);
		Assert.Equal(0f, GameWorld.Instance.GameTime);

		Host.Click(new Vector3(5f, 5f, 0f));
		Assert.True(GameWorld.Instance.IsLevelStarted);
		Assert.Contains(Singleton<Flurry>.Instance.Events, e => e.Name == "Level_Started_f01");
		Host.Run(3.5f);
		Assert.InRange(GameWorld.Instance.GameTime, 3f, 4f);
		// After 3 to 4 s of play, 296 to 297 s are left, and both show as 4:57, so partial seconds
		// round up.
		Assert.Equal("4:57", Text(Object.FindObjectOfType<Clock>()));
	}

	[Fact]
	public void AClickedBushIsPaidClearedByTheWorkerAndCountsForTheGoals()
	{
		StartLevel("f01");
		BeginLevel();
		Vector3 home = Jill().transform.position;

		Host.ClickObject(Find("Bush1"));
		Assert.Equal(1, Res.GetResource(ResourceType.Tool));   // paid when the worker is sent
		Assert.True(Obj("Bush1").Chained);
		Host.Run(0.5f);
		Assert.False(Jill().IsAtHome);
		Assert.NotEqual(home, Jill().transform.position);
		Assert.True(Host.RunUntil(() => Jill().CurrentActionObject == Obj("Bush1"), 5f));   // arrived, working
		Assert.True(Obj("Bush1").isDead());
		// isDead() is true while she works and turns false once the bush is cleared; only then is
		// she carrying its wood.
		Assert.True(Host.RunUntil(() => !Obj("Bush1").isDead(), 3f));
		Assert.True(Jill().isCarrying());
		Assert.Equal(0, Res.GetResource(ResourceType.Wood));   // the wood comes home with her
		Assert.True(Host.RunUntil(() => Jill().IsAtHome, 10f));
		// One bush brings 2 wood, so the goals read 2/10 wood and 1/2 bushes.
		Assert.Equal(2, Res.GetResource(ResourceType.Wood));
		Assert.Equal(new[] { "1", "0", "2" }, Object.FindObjectsOfType<ResFrame>().Select(Text).ToArray());
		Assert.Equal(new[] { "Gather wood (2/10)", "Clear bushes (1/2)" }, GoalTexts());
	}

	[Fact]
	public void AClickThatCannotBeDoneShowsItsProblemAndSendsNobody()
	{
		StartLevel("f01");
		BeginLevel();

		// Each click fails for its own reason, the subtitle names that reason, and the object
		// stays unchained.
		foreach (var c in new[] { new[] { "Tree1", "No free workers" }, new[] { "Gate1", "It can't be opened" },
			new[] { "Bush3", "No way there" }, new[] { "WoodStand1", "Not enough wood" } })
		{
			Host.ClickObject(Find(c[0]));
			Assert.Equal(c[1], Subtitle());
			Assert.False(Obj(c[0]).Chained);
			Host.Run(0.5f);
		}
		Assert.True(Jill().IsAtHome);
		// No cost was taken: tools stay at 2 and wood at 0.
		Assert.Equal(2, Res.GetResource(ResourceType.Tool));
		Assert.Equal(0, Res.GetResource(ResourceType.Wood));
	}

	[Fact]
	public void AHeldObjectShowsItsCostsInTheTooltipAndATimeCostAsATime()
	{
		StartLevel("g01", s => LevelScene.Fields(Find("BushW"), "customtimeval", "-30"));   // costs 30 s of the clock
		BeginLevel();
		Obj("BushW").OnSortedMouseEnter();   // a touch held on it
		// The tooltip appears within 1 s of the hold.
		Assert.True(Host.RunUntil(() => IngameMenu.Instance.Tooltip.IsVisible, 1f));
		// Only cost entries with enabled renderers count, and the 30 s time cost among them is
		// written as 0:30.
		string[] costs = Find("costTooltip(Clone)/cost").GetComponentsInChildren<GuiBehavior>().Where(g => g.renderer.enabled).Select(Text).ToArray();
		Assert.Contains("0:30", costs);
	}

	[Fact]
	public void AllGoalsDoneFinishTheLevelWithItsSummaryAndSavedResults()
	{
		StartLevel("f01");
		BeginLevel();
		Host.FrameSeconds = 0.1f;
		Work("Bush1");
		Work("Bush2");
		Work("WoodStand1");   // built for 2 wood: its resource respawns, 1 wood a time
		Assert.Equal(2, Res.GetResource(ResourceType.Wood));
		// The bushes' 4 wood minus the stand's 2 leaves 2, and each trip adds 1, so eight trips
		// reach the goal's 10 and the finished level ends the loop.
		while (!GameWorld.Instance.IsLevelFinished)
			Work("woodRes1");
		Assert.Equal(10, Res.GetResource(ResourceType.Wood));
		float time = GameWorld.Instance.GameTime, left = GameWorld.Instance.TimeLeft;
		// For example, with 180.6 s left the score is 100 + 50 + 50 + 180 + 100 = 480.
		int score = 100 + 50 + 50 + Mathf.FloorToInt(left) * 1 + 10 * 10;   // bronze+silver+gold, time left, resources left
		Flurry.LoggedEvent done = Singleton<Flurry>.Instance.Events.Last();
		Assert.Equal("Level_Completed_f01", done.Name);
		// The event's Time parameter is GameTime as text, read before any further frame runs.
		Assert.Equal(time.ToString(), done.Parameters["Time"]);

		SaveData saved;
		// Reading the file from disk proves the results were written, not only held by the current
		// SaveManager.
		using (Stream file = File.OpenRead(Path.Combine(DataPath, "Saves", "Ann.sav")))
			saved = (SaveData)new BinaryFormatter { Binder = new VersionDeserializationBinder() }.Deserialize(file);
		Assert.True(saved.GetLevelData("f01").LevelCompleted);
		Assert.True(saved.GetLevelData("f02").LevelUnlocked);
		Assert.Equal("f02", saved.SelectedLevel);
		Assert.Equal(time, saved.GetLevelData("f01").BestCompletionTime);
		Assert.Equal(score, saved.GetLevelData("f01").BestLevelScore);
		Assert.True(saved.GetLevelData("f01").GoldRewardEarned);
		// The villa money equals the score, so the level's whole reward went to the villa funds.
		Assert.Equal(score, saved.VillaMoneyAmount);

		GameObject summary = Find("summaryMenu(Clone)");
		GameObject next = summary.transform.FindChild("summaryContinueButton").gameObject;
		// The continue button takes clicks only once its collider is enabled, so the test waits up
		// to 10 s for it.
		Assert.True(Host.RunUntil(() => next.GetComponent<PolygonCollider2D>().enabled, 10f));
		Assert.Equal("Gold time!", Text(summary.transform.FindChild("summaryTypeText")));
		Assert.Equal(score.ToString(), Text(summary.transform.FindChild("summaryRewardTotal/summaryRewardAmountText")));
		Host.ClickObject(next);
		Host.Frame();
		Assert.Equal(1, Singleton<GameHouse>.Instance.PresentCount);
		Assert.Equal("villaMenu", Application.loadedLevelName);   // the funds buy a villa upgrade: once, the villa first
	}

	[Fact]
	public void ABusyWorkerTakesTheChainedJobNextAndASlowFinishEarnsSilverThenReplayRestarts()
	{
		StartLevel("f01");
		BeginLevel();
		Host.ClickObject(Find("Bush1"));
		Host.Run(0.2f);
		Host.ClickObject(Find("Bush2"));   // no free worker: ChainManager queues it, paid now
		Assert.True(Obj("Bush2").Chained);
		Assert.Equal(0, Res.GetResource(ResourceType.Tool));
		Assert.Equal(Obj("Bush1"), Jill().CurrentActionObject);
		// After Bush1, the worker takes the queued Bush2 without another click, and the two bushes
		// bring the wood to 4.
		Assert.True(Host.RunUntil(() => Jill().CurrentActionObject == Obj("Bush2"), 20f));
		Assert.True(Host.RunUntil(() => Res.GetResource(ResourceType.Wood) == 4, 20f));
		Assert.False(GameWorld.Instance.IsLevelFinished);
		Host.FrameSeconds = 1f;
		Host.Run(190f);   // past the expert time (3:00): gold is lost
		// Index 2 of the array is wood here: it lifts 4 to the goal's 10 and finishes the level at
		// once.
		Res.AddResources(new[] { 0, 0, 6, 0, 0 });   // the rest of the wood, as the van's resource gift gives it
		Assert.True(GameWorld.Instance.IsLevelFinished);
		Assert.True(Singleton<SaveManager>.Instance.ProfileData.GetLevelData("f01").SilverRewardEarned);
		Assert.False(Singleton<SaveManager>.Instance.ProfileData.GetLevelData("f01").GoldRewardEarned);

		Transform summary = Find("summaryMenu(Clone)").transform;
		GameObject replay = summary.FindChild("summaryRestartButton").gameObject;
		Assert.True(Host.RunUntil(() => replay.GetComponent<PolygonCollider2D>().enabled, 10f));
		Assert.Equal("Silver time!", Text(summary.FindChild("summaryTypeText")));
		Assert.Equal("150", Text(summary.FindChild("summaryReward1/summaryRewardAmountText")));   // bronze + silver rewards
		Host.ClickObject(replay);
		Host.Frame();
		Assert.Equal(1, Singleton<GameHouse>.Instance.PresentCount);
		Assert.Equal("f01", Application.loadedLevelName);
		// Replay loads f01 anew: the level is not started, the briefing shows again, and resources
		// are back to 2 tools and 0 wood.
		Assert.False(GameWorld.Instance.IsLevelStarted);
		Assert.True(Host.RunUntil(() => IngameMenu.Instance.MenuVisible, 2f));   // the briefing again
		Assert.Equal(2, Res.GetResource(ResourceType.Tool));
		Assert.Equal(0, Res.GetResource(ResourceType.Wood));
	}
}
