// The start: each level's own objects, by its row id in config/levelManager (the van is in every level).
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class LevelScene
{
	void LevelObjects()
	{
		switch (Level)
		{
			case "f02": F02(); break;
			case "f03": F03(); break;
			case "f04": F04(); break;
			case "f05": F05(); break;
			case "f06": F06(); break;
			case "g01": G01(); break;
			case "h06": H06(); break;
			default: F01(); break;
		}
	}

	// A stand to build and its resource on the field to its right, which the stand respawns.
	void Stand(string name, string balanceId, string resName, string resId, int col, int row)
	{
		GameObject stand = Thing(name, balanceId, typeof(Stand), col, row, 5);
		Stand st = C<Stand>(stand);
		st.m_GeneratedResource = Thing(resName, resId, typeof(Obstacle), col + 1, row);
		st.m_BuildIcon = Obj("buildIcon", stand.transform, typeof(SpriteRenderer));
		st.m_UpgradeIcon = Obj("upgradeIcon", stand.transform, typeof(SpriteRenderer));
	}

	// A stand to build (a Creaturestand) that houses a creature of its own, walker (a balance id too).
	void CreatureStand(string name, string balanceId, Type kind, int col, int row, string walker, Type walkerKind)
	{
		GameObject go = Thing(name, balanceId, kind, col, row);
		go.AddComponent<HomeObject>();
		Creaturestand stand = (Creaturestand)go.GetComponent(kind);
		stand.m_BuildIcon = Obj("buildIcon", go.transform, typeof(SpriteRenderer));
		stand.m_spawnPrefab = Walker(walker, walker, walkerKind);
	}

	// The summary always runs the level's design check (BonusDesignGoals.bd_<level>), which throws when it finds none
	// of the plots it reads: one of them, out of reach and never planted, keeps it neutral.
	void DesignPlot(string name, string balanceId)
	{
		Thing(name, balanceId, typeof(Plant), Field(new Vector2(-400f, 250f)), 4);
	}

	// f01: gather Wood 10, clear Bush 2. Two bushes, a wood stand with its resource, a tree for two workers, a gate
	// that can't be opened and a bush out of reach.
	void F01()
	{
		Thing("Bush1", "Bush", typeof(Obstacle), 2, 1);
		Thing("Bush2", "Bush", typeof(Obstacle), 3, 0);
		Stand("WoodStand1", "WoodStand", "woodRes1", "woodResStandOne", 1, 2);
		Thing("Tree1", "Tree", typeof(Obstacle), 4, 1);
		Thing("Gate1", "Gate", typeof(Obstacle), 5, 2);
		Thing("Bush3", "Bush", typeof(Obstacle), Field(new Vector2(-400f, 300f)));
	}

	// f02: build BedPlant 3, gather Seed 6 (bd_f02: beds planted 1-2-1). Three beds of 2 kinds ("Bed 2", chosen in the
	// ChoiceMenu, 1 seed each), three seed piles (+2 each) that a crow goes for, and a seed stand to build (wood 2)
	// that keeps giving seed.
	void F02()
	{
		for (int i = 1; i <= 3; i++)
		{
			Thing("BedPlant" + i, "BedPlant", typeof(Plant), i + 2, 0, 3);
			Thing("seedRes" + i, "seedResStandTwo", typeof(Obstacle), i + 2, 2).tag = "Stealable";
		}
		Stand("SeedStand1", "SeedStand", "seedStandRes1", "seedResStandOne", 1, 2);
		GameObject crow = Enemy("crow", "Crow", "crow", typeof(CrowFake), typeof(Crow), "Idle", "Fly", "Run");
		C<CrowSpawner>(Spawner("crowSpawner", typeof(CrowSpawner), 2, 0, "spawnchance", "100", "spawnlimit", "1", "spawntime", "3 6")).m_SpawnCrowPrefab = crow;
	}

	// f03 (thief mode): the layout of h06, and a design plot (bd_f03 reads PotPlant1..4 and BedPlant1..4).
	void F03()
	{
		H06();
		DesignPlot("PotPlant1", "PotPlant");
	}

	// f04 (explore mode): clear Bush 3, gather Wood 6 with Tool 3. The van is hidden; the worker banks on the spot.
	// Bush3 lies behind Gate1 (closed, cantOpen); the puzzle statue StatueMine1 opens it (and shuts it again).
	void F04()
	{
		Thing("Bush1", "Bush", typeof(Obstacle), 2, 1);
		Thing("Bush2", "Bush", typeof(Obstacle), 3, 0);
		Fields(Thing("StatueMine1", "StatueMine", typeof(Obstacle), 4, 2), "exploraswitchgates", "Gate1", "exploramakereachable", "Gate1");
		Fields(Thing("Gate1", "Gate", typeof(Obstacle), 5, -1), "explorablocklist", "Bush3");
		Thing("Bush3", "Bush", typeof(Obstacle), 5, -2);
	}

	// f05: build WaterStand 1, water PotPlantWater 2. The water stand (home of the waterguy, who fills up at it), two
	// potted plants that a worker plants and the waterguy waters, a pump nearer to them than the stand, the level's
	// water (HasWater), and a design plot (bd_f05 reads BedPlant1..3 beside the pots).
	void F05()
	{
		GameObject stand = Thing("WaterStand1", "WaterStand", typeof(Waterstand), 1, 1, 5);
		stand.AddComponent<HomeObject>().m_HeadPrefabs = new List<HomeHead> { new HomeHead("waterguy", Head()) };
		stand.AddComponent<WaterSpawner>().Dummies = new List<GameObject> { Obj("dummy", stand.transform) };
		Waterstand w = C<Waterstand>(stand);
		w.m_BuildIcon = Obj("buildIcon", stand.transform, typeof(SpriteRenderer));
		w.m_UpgradeIcon = Obj("upgradeIcon", stand.transform, typeof(SpriteRenderer));
		w.m_spawnPrefab = Walker("waterguy", "waterguy", typeof(Waterguy));
		Thing("PotPlant1", "PotPlant", typeof(Plant), 4, 0, 6);
		Thing("PotPlant2", "PotPlant", typeof(Plant), 4, 2, 6);
		GameObject pump = Thing("Pump1", "Pump", typeof(Pump), 5, 1);
		pump.AddComponent<WaterSpawner>().Dummies = new List<GameObject> { Obj("dummy", pump.transform) };
		C<Pump>(pump).m_BuildIcon = Obj("buildIcon", pump.transform, typeof(SpriteRenderer));
		DesignPlot("BedPlant1", "BedPlant");
		GameObject water = Obj("water", null, typeof(SpriteRenderer), typeof(Animator), typeof(WaterWaves));
		C<SpriteRenderer>(water).material.mainTexture = new Texture2D(400, 400);
		C<Animator>(water).runtimeAnimatorController = new RuntimeAnimatorController { name = "water" };
	}

	// f06: gather Wood 15, build Van 1, build Stand 2 (the ghost stand is a stand too); all five bonuses. A wood stand
	// with its resource, Bush1, the story bush Bush2, the trader (1 tool for 2 wood once built), a chapel to build
	// (a prayer costs 2 wood and 3 s, respawns the bonuses, then rests 2 s), a storage by Bush3 and the ghost: its
	// spawner sends a ghost 10-20 s after the ghost stand houses a hunter and Bush3 (callghostspawner) is cleared.
	// A design plot (bd_f06 reads PotPlant1..6).
	// (0,0), (1,0), (2,0) and (1,1) stay free: the van makes the fields reachable from (0,0) on.
	void F06()
	{
		Stand("WoodStand1", "WoodStand", "woodRes1", "woodResStandOne", 1, 2);
		Thing("Bush1", "Bush", typeof(Obstacle), 2, 1);
		Fields(Thing("Bush2", "Bush", typeof(Obstacle), 3, 0), "triggerstory", "Jill storyMysteryF06");
		GameObject trader = Thing("ExchangeOutpost1", "ExchangeOutpost", typeof(Trader), 1, -1);
		Fields(trader, "tradeio", "tool -1 wood 2");
		C<Trader>(trader).m_BuildIcon = Obj("buildIcon", trader.transform, typeof(SpriteRenderer));
		GameObject chapel = Thing("Chapel1", "Chapel", typeof(Chapel), 4, 1);
		Fields(chapel, "praycosts", "wood 2 2 time 3 3", "praysum", "5 5", "praytimeout", "2000");
		C<Chapel>(chapel).m_FireObject = Obj("fire", chapel.transform, typeof(SpriteRenderer));
		C<Chapel>(chapel).m_BuildIcon = Obj("buildIcon", chapel.transform, typeof(SpriteRenderer));
		GameObject storage = Thing("StorageStand1", "StorageStand", typeof(Storage), 5, 0);
		C<Storage>(storage).m_BuildIcon = Obj("buildIcon", storage.transform, typeof(SpriteRenderer));
		GameObject spawner = Spawner("ghostSpawner", typeof(GhostSpawner), 5, 2, "spawnchance", "100", "spawnlimit", "1", "spawntime", "10 20");
		spawner.AddComponent<HomeObject>();
		C<GhostSpawner>(spawner).m_SpawnPrefab = Enemy("ghost", "Ghost", "ghost", typeof(ObstacleCreatureFake), typeof(Ghost), "General", "Run");
		CreatureStand("GhostStand1", "GhostStand", typeof(Ghoststand), 4, 2, "ghosthunter", typeof(Ghosthunter));
		Fields(Thing("Bush3", "Bush", typeof(Obstacle), 5, -1), "callghostspawner", "ghostSpawner");
		DesignPlot("PotPlant1", "PotPlant");
	}

	// g01: gather Cash 100. The cash house (5 cash every 10 s once built) stands on an island beyond a row of water;
	// the pier, once built, launches its boat, in which a worker (CanTravelOnWater) paddles across and lands on the
	// shore field; BushW on the island pays the wood for the house. A wood stand (WoodStandLev 2). A burglar (one,
	// after 20-40 s) picks the workers' pockets and carries off the wood pile unless a guard from the security stand
	// catches it. A design plot (bd_g01 reads Pot4Plant1..8).
	void G01()
	{
		foreach (string w in new[] { "workerJill", "worker" }) C<Worker>(Prefabs[w]).CanTravelOnWater = true;
		Stand("WoodStand1", "WoodStand", "woodRes1", "woodResStandOne", 1, 2);
		for (int c = 2; c <= 4; c++) Field(c, 3).IsWater = true;
		GameObject pier = Thing("Pier1", "Pier", typeof(Pier), 3, 2);
		Pier p = C<Pier>(pier);
		p.m_BuildIcon = Obj("buildIcon", pier.transform, typeof(SpriteRenderer));
		p.m_UpgradeIcon = Obj("upgradeIcon", pier.transform, typeof(SpriteRenderer));
		GameObject boat = Thing("Boat1", "Boat", typeof(Boat), 3, 3, 16);
		Obj("wake", boat.transform, typeof(ParticleSystem));
		C<Boat>(boat).m_BoatNormalSprites = C<Boat>(boat).m_BoatCarrySprites = C<FrameAssist>(boat).Frames;
		p.m_BoatBase = new[] { C<Boat>(boat) };
		Field(3, 4);   // the shore: an object worked straight from the boat would keep the worker in it
		Thing("CashHouse1", "CashHouse", typeof(Obstacle), 3, 5);
		Thing("BushW", "Bush", typeof(Obstacle), 4, 5);
		Thing("woodPile1", "woodResStandTwo", typeof(Obstacle), 2, 0).tag = "Stealable";
		GameObject spawner = Spawner("burglarSpawner", typeof(BurglarSpawner), 5, 1, "spawnchance", "100", "spawnlimit", "1", "spawntime", "20 40");
		spawner.AddComponent<HomeObject>();
		C<BurglarSpawner>(spawner).m_SpawnPrefab = Enemy("burglar", "Burglar", "burglar", typeof(ObstacleCreatureFake), typeof(Burglar), "General", "Run", "Carry", "Escape");
		CreatureStand("SecurityStand1", "SecurityStand", typeof(Securitystand), 1, 1, "securityguard", typeof(Securityguard));
		DesignPlot("Pot4Plant1", "BedPlant");
	}

	// h06 (thief mode): disarm AntiAlarm 5, open GateHQ 1. The van is hidden; the thief starts beside it. Three
	// alarms on the farm; below it the HQ: AntiAlarm4 in its door (3,-1), AntiAlarm5 in the yard behind (3,-2), the
	// HQ gate ("Gate", opened by the fifth alarm off) at (4,-2). A guard walks the yard's west part (1,-2)-(2,-2),
	// penned by thiefmodeignorepath fields; the long west way (-1,-1), (0,-2) into the yard leads past it, so
	// AntiAlarm5 is taken safely only once the door is disarmed. Inside the HQ, (5,-2) lies behind the gate: no way
	// there while it is closed.
	void H06()
	{
		int[] cols = { 2, 5, 5, 3, 3 }, rows = { 2, 2, 0, -1, -2 };
		for (int i = 0; i < 5; i++) Obj("light", Thing("AntiAlarm" + (i + 1), "AntiAlarm", typeof(Obstacle), cols[i], rows[i]).transform, typeof(SpriteRenderer));
		Thing("Gate", "Gate", typeof(Obstacle), 4, -2);
		Field(-1, -1);
		Field(2, -2);
		Field(5, -2);
		foreach (Field f in new[] { Field(0, -2), Field(3, -1), Field(3, -2) }) Fields(f.gameObject, "thiefmodeignorepath", "true");
		GameObject guard = Obj("Guard1", null, typeof(SpriteRenderer), typeof(Animator), typeof(Creature), typeof(SecurityguardThiefMode));
		guard.tag = "ThiefModeSecurityGuards";
		guard.transform.position = Field(1, -2).transform.position;
		Animations(guard, "guard", "securityguardThiefMode", "Run", "Catch", "General");
	}
}
