using System;
using System.Collections.Generic;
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

	static void Fields(GameObject go, params string[] pairs) { LevelScene.Fields(go, pairs); }

	// Issue 5: f06's chapel, built (frame 1), asks praycosts "wood 2 2 time 3 3" (sum 5): the prayer takes 2 wood from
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
	static GameObject WaterStand(LevelScene s, int col, int row)
	{
		GameObject stand = s.Thing("WaterStand1", "WaterStand", typeof(Waterstand), col, row, 5);
		GameObject head = Host.Prefab(LevelScene.Obj("head", null, typeof(SpriteRenderer)));
		stand.AddComponent<HomeObject>().m_HeadPrefabs = new List<HomeHead> { new HomeHead("waterguy", head) };
		stand.AddComponent<WaterSpawner>().Dummies = new List<GameObject> { LevelScene.Obj("dummy", stand.transform) };
		Waterstand w = stand.GetComponent<Waterstand>();
		w.m_BuildIcon = LevelScene.Obj("buildIcon", stand.transform, typeof(SpriteRenderer));
		w.m_UpgradeIcon = LevelScene.Obj("upgradeIcon", stand.transform, typeof(SpriteRenderer));
		w.m_spawnPrefab = LevelScene.Walker("waterguy", "waterguy", typeof(Waterguy));
		return stand;
	}

	[Fact]
	public void AWaterguyFromTheBuiltWaterStandWatersAPottedPlant()
	{
		Play("f05", s =>
		{
			WaterStand(s, 1, 1);
			s.Thing("PotPlant1", "PotPlant", typeof(Plant), 0, -1, 6);
		});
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
			WaterStand(s, 1, 1).GetComponent<FrameAssist>().Frame = 1;
			s.Thing("PotPlantWater1", "PotPlantWater", typeof(Plant), 4, -1);
			GameObject pump = s.Thing("Pump1", "Pump", typeof(Pump), 5, -1);
			pump.AddComponent<WaterSpawner>().Dummies = new List<GameObject> { LevelScene.Obj("dummy", pump.transform) };
			pump.GetComponent<Pump>().m_BuildIcon = LevelScene.Obj("buildIcon", pump.transform, typeof(SpriteRenderer));
			pump.GetComponent<FrameAssist>().Frame = 1;
		});
		Waterguy waterguy = UnityEngine.Object.FindObjectOfType<Waterguy>();
		Assert.True(Host.RunUntil(() => waterguy.GetWater() == 1, 10f));   // filled at the stand
		Host.ClickObject(GameObject.Find("PotPlantWater1"));
		Assert.True(Host.RunUntil(() => waterguy.GetWater() == 0, 15f));
		Assert.True(Host.RunUntil(() => waterguy.GetWater() == 1, 15f));
		Assert.InRange(Vector3.Distance(waterguy.transform.position, GameObject.Find("Pump1").transform.position), 0f, 60f);
	}

	// f04 is in explore mode: the van stays hidden, the worker has no home and banks what it gains on the
	// spot; a puzzle statue (StatueMine) toggles the gates of its exploraswitchgates field each time it is
	// worked, and is ready again while the puzzle is unsolved.
	[Fact]
	public void ExploreModeBanksOnTheSpotAndAStatueTogglesItsGate()
	{
		GameObject van = null;
		Play("f04", s =>
		{
			van = GameObject.Find("Van");
			Fields(s.Thing("StatueMine1", "StatueMine", typeof(Obstacle), 1, -1), "exploraswitchgates", "GateX", "exploramakereachable", "GateX");
			Fields(s.Thing("GateX", "Gate", typeof(Obstacle), 3, -1), "explorablocklist", "BushX");
			s.Thing("BushX", "Bush", typeof(Obstacle), 4, -1);
		});
		Assert.False(van.activeSelf);
		int wood = Res.GetResource(ResourceType.Wood);
		Host.ClickObject(GameObject.Find("Bush1"));
		Assert.True(Host.RunUntil(() => Res.GetResource(ResourceType.Wood) == wood + 2, 15f));
		Assert.InRange(Vector3.Distance(Jill().transform.position, GameObject.Find("Bush1").transform.position), 0f, 100f);

		Obstacle statue = Get<Obstacle>("StatueMine1"), gate = Get<Obstacle>("GateX");
		foreach (bool open in new[] { true, false })
		{
			Assert.True(Host.RunUntil(() => !Jill().Busy, 10f));
			Host.ClickObject(statue.gameObject);
			Assert.True(Host.RunUntil(() => gate.isDead() != open, 15f));
			Assert.True(statue.isDead());
		}
		Assert.Equal(2, GameWorld.Instance.ExploraModeTrophyPuzzleCounter);
	}

	// h06 is in thief mode: once the worker has disarmed all five AntiAlarms, the HQ gate ("Gate") opens and
	// counts for the goal "open GateHQ 1", which with "disarm AntiAlarm 5" wins the level; never caught by a
	// guard, the thief earns the gold trophyRealInfiltrateH06.
	[Fact]
	public void ThiefModeOpensTheGateOnceAllAlarmsAreOff()
	{
		GameObject van = null;
		Play("h06", s =>
		{
			van = GameObject.Find("Van");
			for (int i = 1; i <= 5; i++) LevelScene.Obj("light", s.Thing("AntiAlarm" + i, "AntiAlarm", typeof(Obstacle), i - 1, -1).transform, typeof(SpriteRenderer));
			s.Thing("Gate", "Gate", typeof(Obstacle), 5, -1);
		});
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

	// h06: a guard (SecurityguardThiefMode) wanders only over fields not marked thiefmodeignorepath, so it is
	// penned on G1-G2, the one way (row -2) from the farm to AntiAlarm1. Coming within 70 of the guard, the
	// thief is caught: it runs back to the van's field (Escape, taps ignored), and the counter it adds to
	// denies the no-catch trophy at the finish.
	[Fact]
	public void ThiefModeGuardCatchesTheThiefAndSendsItBack()
	{
		Field van = null;
		Play("h06", s =>
		{
			van = s.Field(0, 1);
			foreach (Field f in new[] { s.Field(0, -1), s.Field(3, -2) }) Fields(f.gameObject, "thiefmodeignorepath", "true");
			s.Field(2, -2);
			LevelScene.Obj("light", s.Thing("AntiAlarm1", "AntiAlarm", typeof(Obstacle), 4, -2).transform, typeof(SpriteRenderer));
			GameObject guard = LevelScene.Obj("guard", null, typeof(SpriteRenderer), typeof(Animator), typeof(Creature), typeof(SecurityguardThiefMode));
			guard.tag = "ThiefModeSecurityGuards";
			guard.transform.position = s.Field(1, -2).transform.position;
			Creature data = guard.GetComponent<Creature>();
			data.BalanceID = "securityguardThiefMode";
			data.Animations = new List<CreatureAnimation>();
			foreach (string anim in new[] { "Run", "Catch", "General" }) data.Animations.Add(new CreatureAnimation(anim, new RuntimeAnimatorController { name = "guard_" + anim }));
		});
		GameObject alarm = GameObject.Find("AntiAlarm1");
		Host.ClickObject(alarm);
		Assert.True(Host.RunUntil(() => Jill().ThiefModeEscaping, 20f));
		Assert.Equal(1, GameWorld.Instance.ThiefModeTrophyCaughtCounter);
		Assert.InRange(Vector3.Distance(Jill().transform.position, GameObject.Find("guard").transform.position), 0f, 70f);
		Assert.Equal("Escape", Jill().getRunAnimationName());
		Host.ClickObject(alarm);   // ignored while escaping
		Assert.True(Host.RunUntil(() => !Jill().ThiefModeEscaping, 20f));
		Assert.Equal(van, Jill().ParentField);
		Assert.True(Get<Obstacle>("AntiAlarm1").isDead());
		GameWorld.Instance.OnLevelFinished();
		Assert.Equal(0, Singleton<SaveManager>.Instance.ProfileData.GetTrophyLevel("trophyRealInfiltrateH06"));
	}

	// g01 (PierLev 1): a row of water fields above the farm, an island field beyond it with BushW. The boat
	// waits unlaunched (inactive, blocking its field) until the pier is built; a worker (CanTravelOnWater)
	// then paddles across in it to clear the bush.
	[Fact]
	public void ThePierLaunchesItsBoatToReachAnIsland()
	{
		Play("g01", s =>
		{
			foreach (string w in new[] { "workerJill", "worker" }) s.Prefabs[w].GetComponent<Worker>().CanTravelOnWater = true;
			for (int c = 2; c <= 4; c++) s.Field(c, 3).IsWater = true;
			s.Thing("BushW", "Bush", typeof(Obstacle), 4, 4);
			GameObject pier = s.Thing("Pier1", "Pier", typeof(Pier), 3, 2);
			Pier p = pier.GetComponent<Pier>();
			p.m_BuildIcon = LevelScene.Obj("buildIcon", pier.transform, typeof(SpriteRenderer));
			p.m_UpgradeIcon = LevelScene.Obj("upgradeIcon", pier.transform, typeof(SpriteRenderer));
			GameObject boat = s.Thing("Boat1", "Boat", typeof(Boat), 3, 3, 16);
			LevelScene.Obj("wake", boat.transform, typeof(ParticleSystem));
			boat.GetComponent<Boat>().m_BoatNormalSprites = boat.GetComponent<Boat>().m_BoatCarrySprites = boat.GetComponent<FrameAssist>().Frames;
			p.m_BoatBase = new[] { boat.GetComponent<Boat>() };
		});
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
		Play("f02", s => s.Thing("BedPlant1", "BedPlant", typeof(Plant), 0, -1, 3));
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
