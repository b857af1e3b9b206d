using System;
using UnityEngine;
using Xunit;

// Job 11: the bonus buttons of a level (f06 and g01 unlock all five; durations, cooldowns and modifiers come
// from the balance sheet "bonus": 20 s / 60 s, timeHalt 15 s / 90 s; modifiers fastRun 2, the others 0.5).
public class BonusTests : GameTest
{
	static BonusButton Button(string name) { return BonusMenu.Instance.GetBonusButtonByName(name); }
	static void Use(string name) { Assert.True(Host.ClickObject(Button(name).gameObject)); }
	static Obstacle Obstacle(string name) { return GameObject.Find(name).GetComponent<Obstacle>(); }

	static void Play(string level = "f06", Action<LevelScene> extra = null)
	{
		StartLevel(level, extra);
		BeginLevel();
	}

	// Seconds from the click to the moment the invoke named starts and ends on the object.
	static float[] Timed(MonoBehaviour target, string invoke, GameObject click)
	{
		float t0 = Time.time;
		Host.ClickObject(click);
		Assert.True(Host.RunUntil(() => target.IsInvoking(invoke), 10f));
		float t1 = Time.time;
		Assert.True(Host.RunUntil(() => !target.IsInvoking(invoke), 10f));
		return new[] { t1 - t0, Time.time - t1 };
	}

	[Fact]
	public void TimeHaltStopsTheClockForItsDurationThenCoolsDown()
	{
		Play();
		BonusButton halt = Button("timeHalt");
		Use("timeHalt");
		Assert.True(BonusMenu.TimeHalt && halt.Activated);
		Assert.Equal(30f, Button("fastRun").CurrentCooldown, 1);   // the others wait half their cooldown
		Assert.False(Button("fastRun").Clickable);
		Assert.Equal(1, Singleton<SaveManager>.Instance.ProfileData.TrophyBonusesUsed);

		float time = GameWorld.Instance.GameTime;
		Host.Run(14.5f);
		Assert.Equal(time, GameWorld.Instance.GameTime);
		Host.Run(1f);
		Assert.False(BonusMenu.TimeHalt || halt.Activated);
		Assert.True(GameWorld.Instance.GameTime > time);

		Assert.InRange(halt.CurrentCooldown, 89f, 90f);
		Use("timeHalt");   // cooling down: no effect
		Assert.False(BonusMenu.TimeHalt);
		Host.Run(89f);
		Assert.False(halt.Clickable);
		Host.Run(1.5f);
		Assert.True(halt.Clickable);
		Use("timeHalt");
		Assert.True(BonusMenu.TimeHalt);
		Assert.Equal(2, Singleton<SaveManager>.Instance.ProfileData.TrophyBonusesUsed);
	}

	[Fact]
	public void FastWorkHalvesTheWorkTime()
	{
		Play();
		Use("fastWork");
		Obstacle bush = Obstacle("Bush1");   // WorkTime 2000 ms
		Assert.Equal(1f, Timed(bush, "OnActionFinish", bush.gameObject)[1], 1);
	}

	[Fact]
	public void FastRunDoublesTheWalkingSpeed()
	{
		Play();
		float slow = Timed(Obstacle("Bush1"), "OnActionFinish", GameObject.Find("Bush1"))[0];
		Host.Reset();
		BootScenes.Register();
		Play();
		Use("fastRun");
		float fast = Timed(Obstacle("Bush1"), "OnActionFinish", GameObject.Find("Bush1"))[0];
		Assert.InRange(fast / slow, 0.4f, 0.6f);
	}

	[Fact]
	public void FastStandHalvesTheRespawnTime()
	{
		Play();
		Use("fastStand");
		Stand stand = GameObject.Find("WoodStand1").GetComponent<Stand>();
		Host.ClickObject(stand.gameObject);   // build it; then its wood respawns in 3-6 s, halved
		Assert.True(Host.RunUntil(() => stand.IsInvoking("respawnResource"), 10f));
		float t0 = Time.time;
		Assert.True(Host.RunUntil(() => !stand.IsInvoking("respawnResource"), 10f));
		Assert.InRange(Time.time - t0, 1.45f, 3.05f);
	}

	// Cash spawns only in g and h levels: g01's CashHouse pays 5 cash every 10 s ("5/10") once built (frame 1).
	[Fact]
	public void FastCashHalvesTheCashSpawnTime()
	{
		Play("g01", s => GameObject.Find("CashHouse1").GetComponent<FrameAssist>().Frame = 1);
		ResourceManager res = Singleton<ResourceManager>.Instance;
		int cash = res.GetResource(ResourceType.Cash);
		Assert.True(Host.RunUntil(() => res.GetResource(ResourceType.Cash) > cash, 11f));
		Use("fastCash");
		cash = res.GetResource(ResourceType.Cash);
		float t0 = Time.time;
		Assert.True(Host.RunUntil(() => res.GetResource(ResourceType.Cash) > cash, 11f));
		Assert.InRange(Time.time - t0, 4.8f, 5.2f);
		Assert.Equal(cash + 5, res.GetResource(ResourceType.Cash));
	}

	// Job 12. f02's design goal (bd_f02): BedPlant1..3 planted 1-2-1. The GoalBonus (dot frame 0 yellow, 1 green,
	// 2 red) checks it after each plant; the summary shows its ribbon when it is complete. f02's three seed piles
	// (+2 seed each) complete the other goal, "gather Seed 6"; its crow is kept away.
	internal static void Plant(int n, int level)
	{
		Plant plant = GameObject.Find("BedPlant" + n).GetComponent<Plant>();
		Host.ClickObject(plant.gameObject);
		Host.Run(0.2f);
		ChoiceMenuBtn choice = Array.Find(UnityEngine.Object.FindObjectsOfType<ChoiceMenuBtn>(), b => b.ChoiceLevel == level && b.collider2D.enabled);
		Host.ClickObject(choice.gameObject);
		Assert.True(Host.RunUntil(() => plant.GrownLevel == level, 15f));
	}

	[Theory]
	[InlineData(1, 1, true)]
	[InlineData(2, 2, false)]
	public void TheDesignGoalMarksTheGoalDotAndTheSummaryRibbon(int third, int dot, bool ribbon)
	{
		Play("f02", s => GameObject.Find("crowSpawner").SetActive(false));
		FrameAssist mark = UnityEngine.Object.FindObjectOfType<GoalBonus>().transform.FindChild("dot").GetComponent<FrameAssist>();
		Plant(1, 1);
		Plant(2, 2);
		Assert.Equal(BonusResult.Neutral, BonusDesignGoals.CurrentResult());
		Assert.Equal(0, mark.Frame);
		Plant(3, third);
		Assert.Equal(dot, mark.Frame);

		for (int i = 1; i <= 3; i++)
		{
			Host.ClickObject(GameObject.Find("seedRes" + i));
			Host.Run(0.2f);
		}
		Assert.True(Host.RunUntil(() => GameWorld.Instance.IsLevelFinished, 30f));
		Renderer summaryRibbon = GameObject.Find("summaryRibbon").renderer;
		Assert.True(Host.RunUntil(() => GameObject.Find("summaryAward").renderer.enabled, 30f));
		Assert.Equal(ribbon, summaryRibbon.enabled);
	}
}
