using System;
using UnityEngine;
using Xunit;

// Job 7's special objects, each on a level scene with its plainest data, and one test of its rule.
public class SpecialObjectTests : GameTest
{
	static ResourceManager Res { get { return Singleton<ResourceManager>.Instance; } }
	static T Get<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }
	static Worker Jill() { return Get<Worker>("worker1"); }

	static void Play(string level, Action<LevelScene> extra)
	{
		StartLevel(level, extra);
		BeginLevel();
	}

	// f06's chapel, built (frame 1), asks praycosts "wood 2 2 time 3 3" (sum 5): the prayer takes 2 wood from
	// the Wood slot and 3 s from the clock (the Time slot), then the chapel rests praytimeout (2 s); a prayer
	// also respawns the bonuses that cool down.
	[Fact]
	public void ChapelPrayerCostsWoodAndTimeThenRests()
	{
		Play("f06", s => GameObject.Find("Chapel1").GetComponent<FrameAssist>().Frame = 1);
		Chapel altar = Get<Chapel>("Chapel1");
		Assert.Equal(-2, altar.getObjectCosts()[(int)ResourceType.Wood]);
		Assert.Equal(-3, altar.getObjectSpecialCosts()[(int)SpecialResourceType.Time]);

		BonusMenu.Instance.GetBonusButtonByName("fastRun").TurnIntoCooldown(1f);
		int[] before = { Res.GetResource(ResourceType.Wood), Res.GetResource(ResourceType.Tool), Res.GetResource(ResourceType.Seed) };
		Host.ClickObject(altar.gameObject);
		Assert.True(Host.RunUntil(() => !altar.isDead(), 10f));   // prayed: resting
		Assert.Equal(new[] { before[0] - 2, before[1], before[2] }, new[] { Res.GetResource(ResourceType.Wood), Res.GetResource(ResourceType.Tool), Res.GetResource(ResourceType.Seed) });
		Assert.Equal(420f - 3f, GameWorld.Instance.TimeLeft + GameWorld.Instance.GameTime, 2);   // f06: 7 minutes
		Assert.True(BonusMenu.Instance.GetBonusButtonByName("fastRun").Clickable);
		Assert.Equal(1, Singleton<SaveManager>.Instance.ProfileData.TrophyAltarCount);
		Host.Run(2.1f);
		Assert.True(altar.isDead());   // ready to pray again

		// Saved and resumed after a restart, the built chapel asks its prayer costs again.
		Host.Send("OnMemoryWarning", "");
		Host.Reset();
		BootScenes.Register();
		GameStateManager.Instance.Load();
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "f06" && GameObject.Find("Chapel1") != null, 3f));
		Host.Run(0.5f);
		Assert.Equal(-2, Get<Chapel>("Chapel1").getObjectCosts()[(int)ResourceType.Wood]);
	}

	static int[] Stock() { return new[] { Res.GetResource(ResourceType.Tool), Res.GetResource(ResourceType.Seed), Res.GetResource(ResourceType.Wood) }; }

	// f06's exchange outpost is built (wood 3), then trades by its tradeio field: 1 tool for 2 wood, again and again.
	[Fact]
	public void TheTraderIsBuiltThenTradesByItsTradeio()
	{
		Play("f06", null);
		Trader outpost = Get<Trader>("ExchangeOutpost1");
		Assert.Equal(new[] { 3, 2, 4 }, Stock());   // f06: tool, seed, wood
		Host.ClickObject(outpost.gameObject);
		Assert.True(Host.RunUntil(() => Jill().IsAtHome && !Jill().Busy && Stock()[2] == 1, 15f));   // built
		Assert.True(outpost.isDead());
		for (int trade = 1; trade <= 2; trade++)
		{
			Host.ClickObject(outpost.gameObject);
			Assert.True(Host.RunUntil(() => Jill().IsAtHome && !Jill().Busy && Stock()[2] == 1 + 2 * trade, 15f));
			Assert.Equal(new[] { 3 - trade, 2, 1 + 2 * trade }, Stock());
		}
		Assert.Equal(2, Singleton<SaveManager>.Instance.ProfileData.TrophyTrader);
	}

	// A worker bringing a load (from f06's Bush3) goes to a built storage nearer than home and hands it in there.
	[Fact]
	public void AWorkerBringsItsLoadToTheNearerStorage()
	{
		Play("f06", s => GameObject.Find("StorageStand1").GetComponent<FrameAssist>().Frame = 1);
		int wood = Res.GetResource(ResourceType.Wood);
		Host.ClickObject(GameObject.Find("Bush3"));
		Assert.True(Host.RunUntil(() => Res.GetResource(ResourceType.Wood) == wood + 2, 20f));
		Assert.InRange(Vector3.Distance(Jill().transform.position, GameObject.Find("StorageStand1").transform.position), 0f, 60f);
		Assert.False(Jill().IsAtHome);
	}

	// f05 (water): the water stand, once built, houses a waterguy who fills up at it (WaterSpawner, 2-4 s);
	// a potted plant (PotPlant, tagged water) planted by the worker turns PotPlantWater and asks 1 water,
	// which the waterguy brings; then it grows (frame 1 + 4).
	[Fact]
	public void AWaterguyFromTheBuiltWaterStandWatersAPottedPlant()
	{
		Play("f05", null);
		Plant pot = Get<Plant>("PotPlant1");
		Host.ClickObject(GameObject.Find("WaterStand1"));
		Assert.True(Host.RunUntil(() => UnityEngine.Object.FindObjectOfType<Waterguy>() != null, 15f));
		Waterguy waterguy = UnityEngine.Object.FindObjectOfType<Waterguy>();
		Assert.True(Host.RunUntil(() => waterguy.GetWater() == 1, 10f));
		Host.ClickObject(pot.gameObject);
		Assert.True(Host.RunUntil(() => pot.ObjectLevelObject.BalanceID == "PotPlantWater", 15f));
		Assert.Equal(1, pot.GetComponent<FrameAssist>().Frame);
		Assert.Equal(1, pot.getRemainingWaterCost());
		Host.ClickObject(pot.gameObject);
		Assert.True(Host.RunUntil(() => pot.GetComponent<FrameAssist>().Frame == 5, 15f));
		Assert.Equal(0, pot.getRemainingWaterCost());
	}

	// A waterguy left without water after a job refills at the nearest built pump, if it is nearer than home.
	[Fact]
	public void AnEmptyWaterguyRefillsAtTheNearerPump()
	{
		Play("f05", s =>
		{
			Get<FrameAssist>("WaterStand1").Frame = Get<FrameAssist>("Pump1").Frame = 1;
			Get<LevelObject>("PotPlant1").BalanceID = "PotPlantWater";
		});
		Waterguy waterguy = UnityEngine.Object.FindObjectOfType<Waterguy>();
		Assert.True(Host.RunUntil(() => waterguy.GetWater() == 1, 10f));   // filled at the stand
		Host.ClickObject(GameObject.Find("PotPlant1"));
		Assert.True(Host.RunUntil(() => waterguy.GetWater() == 0, 15f));
		Assert.True(Host.RunUntil(() => waterguy.GetWater() == 1, 15f));
		Assert.InRange(Vector3.Distance(waterguy.transform.position, GameObject.Find("Pump1").transform.position), 0f, 60f);
	}

	// f04 is in explore mode: the van stays hidden, the worker has no home and banks what it gains on the
	// spot; the puzzle statue (StatueMine1) toggles the gates of its exploraswitchgates field (Gate1) each time
	// it is worked, and is ready again while the puzzle is unsolved.
	[Fact]
	public void ExploreModeBanksOnTheSpotAndAStatueTogglesItsGate()
	{
		GameObject van = null;
		Play("f04", s => van = GameObject.Find("Van"));
		Assert.False(van.activeSelf);
		int wood = Res.GetResource(ResourceType.Wood);
		Host.ClickObject(GameObject.Find("Bush1"));
		Assert.True(Host.RunUntil(() => Res.GetResource(ResourceType.Wood) == wood + 2, 15f));
		Assert.InRange(Vector3.Distance(Jill().transform.position, GameObject.Find("Bush1").transform.position), 0f, 100f);

		Obstacle statue = Get<Obstacle>("StatueMine1"), gate = Get<Obstacle>("Gate1");
		foreach (bool open in new[] { true, false })
		{
			Assert.True(Host.RunUntil(() => !Jill().Busy, 10f));
			Host.ClickObject(statue.gameObject);
			Assert.True(Host.RunUntil(() => gate.isDead() != open, 15f));
			Assert.True(statue.isDead());
		}
		Assert.Equal(2, GameWorld.Instance.ExploraModeTrophyPuzzleCounter);
	}

	// h06 is in thief mode: once the worker has disarmed all five AntiAlarms (in order, the door AntiAlarm4
	// before AntiAlarm5 in the yard), the HQ gate ("Gate") opens and counts for the goal "open GateHQ 1", which
	// with "disarm AntiAlarm 5" wins the level; never caught by a guard, the thief earns the gold
	// trophyRealInfiltrateH06.
	[Fact]
	public void ThiefModeOpensTheGateOnceAllAlarmsAreOff()
	{
		GameObject van = null;
		Play("h06", s => van = GameObject.Find("Van"));
		Assert.False(van.activeSelf);
		Obstacle gate = Get<Obstacle>("Gate");
		for (int i = 1; i <= 5; i++)
		{
			Assert.True(gate.isDead());   // closed
			Obstacle alarm = Get<Obstacle>("AntiAlarm" + i);
			Host.ClickObject(alarm.gameObject);
			Assert.True(Host.RunUntil(() => !alarm.isDead(), 15f));
		}
		Assert.False(gate.isDead());
		Assert.True(Host.RunUntil(() => GameWorld.Instance.IsLevelFinished, 5f));
		Assert.Equal(3, Singleton<SaveManager>.Instance.ProfileData.GetTrophyLevel("trophyRealInfiltrateH06"));
	}

	// h06: a tap on a field (a FieldThiefMode) walks the thief there; inside the HQ, behind the closed gate, there is no
	// way.
	[Fact]
	public void ThiefModeTapOnAFieldWalksTheThiefThereIfItCanBeReached()
	{
		Field far = null, hq = null;
		Play("h06", s => { far = s.Field(4, 1); hq = s.Field(5, -2); });
		Host.ClickObject(far.gameObject);
		Assert.True(Host.RunUntil(() => Jill().ParentField == far, 10f));
		Host.ClickObject(hq.gameObject);
		Assert.Equal("No way there", UnityEngine.Object.FindObjectOfType<IngameSubtitles>().GetComponentInChildren<TextMesh>().text);
		Host.Run(2f);
		Assert.Equal(far, Jill().ParentField);
	}

	// h06: the guard (Guard1) wanders only over fields not marked thiefmodeignorepath, so it is penned on
	// (1,-2)-(2,-2), on the west way into the yard, the one way to AntiAlarm5 while the door (AntiAlarm4) is
	// armed. Coming within 70 of the guard, the thief is caught: it runs back to the van's field (Escape, taps
	// ignored), and the counter it adds to denies the no-catch trophy at the finish.
	[Fact]
	public void ThiefModeGuardCatchesTheThiefAndSendsItBack()
	{
		Field van = null;
		Play("h06", s => van = s.Field(0, 1));
		GameObject alarm = GameObject.Find("AntiAlarm5");
		Host.ClickObject(alarm);
		Assert.True(Host.RunUntil(() => Jill().ThiefModeEscaping, 20f));
		Assert.Equal(1, GameWorld.Instance.ThiefModeTrophyCaughtCounter);
		Assert.InRange(Vector3.Distance(Jill().transform.position, GameObject.Find("Guard1").transform.position), 0f, 70f);
		Assert.Equal("Escape", Jill().getRunAnimationName());
		Host.ClickObject(alarm);   // ignored while escaping
		Assert.True(Host.RunUntil(() => !Jill().ThiefModeEscaping, 20f));
		Assert.Equal(van, Jill().ParentField);
		Assert.True(Get<Obstacle>("AntiAlarm5").isDead());
		GameWorld.Instance.OnLevelFinished();
		Assert.Equal(0, Singleton<SaveManager>.Instance.ProfileData.GetTrophyLevel("trophyRealInfiltrateH06"));
	}

	// g01 (PierLev 1): a row of water fields above the farm, the island beyond it with BushW. The boat waits
	// unlaunched (inactive, blocking its field) until the pier is built; a worker (CanTravelOnWater) then paddles
	// across in it to clear the bush.
	[Fact]
	public void ThePierLaunchesItsBoatToReachAnIsland()
	{
		Play("g01", null);
		Obstacle bush = Get<Obstacle>("BushW");
		Boat boat = Get<Pier>("Pier1").m_BoatBase[0];
		Assert.False(boat.gameObject.activeSelf);
		Host.ClickObject(GameObject.Find("Pier1"));
		Assert.True(Host.RunUntil(() => boat.isSpawned(), 15f));
		Assert.True(boat.gameObject.activeSelf);
		Assert.Equal(1, Singleton<SaveManager>.Instance.ProfileData.TrophyPierCount);

		Assert.True(Host.RunUntil(() => Jill().IsAtHome, 10f));
		bool paddled = false;
		Host.ClickObject(bush.gameObject);
		Assert.True(Host.RunUntil(() => (paddled |= Jill().InBoat != null) && !bush.isDead(), 20f));
	}

	// f02 offers beds of 2 kinds ("Bed 2"): a bed is planted by a choice from the ChoiceMenu (1 seed); once
	// grown it can be changed to the other kind for nothing, its own kind's button being disabled.
	[Fact]
	public void APlantIsChosenInTheChoiceMenuThenChangedForFree()
	{
		Play("f02", null);
		Plant bed = Get<Plant>("BedPlant1");
		int seeds = Res.GetResource(ResourceType.Seed);
		BonusTests.Plant(1, 1);
		Assert.Equal("BedPlant1", bed.PlantType);
		Assert.Equal(seeds - 1, Res.GetResource(ResourceType.Seed));
		Assert.True(bed.CanChangeType && bed.isDead());

		Host.ClickObject(bed.gameObject);
		Host.Run(0.2f);
		ChoiceMenuBtn[] buttons = Array.FindAll(UnityEngine.Object.FindObjectsOfType<ChoiceMenuBtn>(), b => b.collider2D.enabled);
		Array.Sort(buttons, (a, b) => a.ChoiceLevel - b.ChoiceLevel);
		Assert.Equal(new[] { false, true }, Array.ConvertAll(buttons, b => b.Clickable));
		Host.ClickObject(buttons[1].gameObject);
		Assert.True(Host.RunUntil(() => bed.PlantType == "BedPlant2", 15f));
		Assert.Equal(seeds - 1, Res.GetResource(ResourceType.Seed));
		Assert.Equal(2, bed.GetComponent<FrameAssist>().Frame);
	}
}
