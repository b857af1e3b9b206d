// The start: each level's own objects, by its row id in config/levelManager (the van is in every level).
using System;
using UnityEngine;

public partial class LevelScene
{
	void LevelObjects()
	{
		switch (Level)
		{
			case "f02": F01(); F02(); break;
			case "f03": F01(); F03(); break;
			case "f04": F01(); F04(); break;
			case "f05": F01(); F05(); break;
			case "f06": F01(); F06(); break;
			case "g01": G01(); break;
			case "h06": F01(); H06(); break;
			default: F01(); break;
		}
	}

	// f01: gather Wood 10, clear Bush 2. Two bushes, a wood stand with its resource, a tree for two workers, a gate
	// that can't be opened and a bush out of reach.
	void F01()
	{
		Thing("Bush1", "Bush", typeof(Obstacle), 2, 1);
		Thing("Bush2", "Bush", typeof(Obstacle), 3, 0);
		GameObject stand = Thing("WoodStand1", "WoodStand", typeof(Stand), 1, 2, 5);
		Stand st = C<Stand>(stand);
		st.m_GeneratedResource = Thing("woodRes1", "woodResStandOne", typeof(Obstacle), 2, 2);
		st.m_BuildIcon = Obj("buildIcon", stand.transform, typeof(SpriteRenderer));
		st.m_UpgradeIcon = Obj("upgradeIcon", stand.transform, typeof(SpriteRenderer));
		Thing("Tree1", "Tree", typeof(Obstacle), 4, 1);
		Thing("Gate1", "Gate", typeof(Obstacle), 5, 2);
		Thing("Bush3", "Bush", typeof(Obstacle), Field(new Vector2(-400f, 300f)));
	}

	// f02
	void F02()
	{
	}

	// f03
	void F03()
	{
	}

	// f04
	void F04()
	{
	}

	// f05
	void F05()
	{
	}

	// f06
	void F06()
	{
	}

	// g01: gather Cash 100. The cash house (5 cash every 10 s once built) stands on an island beyond a row of water;
	// the pier, once built, launches its boat, in which a worker (CanTravelOnWater) paddles across and lands on the
	// shore field; BushW on the island pays the wood for the house. A wood stand (WoodStandLev 2). A burglar (one,
	// after 20-40 s) picks the workers' pockets and carries off the wood pile unless a guard from the security stand
	// catches it. Eight pots for the summary's design goal check (bd_g01 reads Pot4Plant1..8).
	void G01()
	{
		foreach (string w in new[] { "workerJill", "worker" }) C<Worker>(Prefabs[w]).CanTravelOnWater = true;
		GameObject stand = Thing("WoodStand1", "WoodStand", typeof(Stand), 1, 2, 5);
		Stand st = C<Stand>(stand);
		st.m_GeneratedResource = Thing("woodRes1", "woodResStandOne", typeof(Obstacle), 2, 2);
		st.m_BuildIcon = Obj("buildIcon", stand.transform, typeof(SpriteRenderer));
		st.m_UpgradeIcon = Obj("upgradeIcon", stand.transform, typeof(SpriteRenderer));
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
		GameObject guards = Thing("SecurityStand1", "SecurityStand", typeof(Securitystand), 1, 1);
		guards.AddComponent<HomeObject>();
		C<Securitystand>(guards).m_BuildIcon = Obj("buildIcon", guards.transform, typeof(SpriteRenderer));
		C<Securitystand>(guards).m_spawnPrefab = Walker("securityguard", "securityguard", typeof(Securityguard));
		for (int i = 1; i <= 8; i++) Thing("Pot4Plant" + i, "BedPlant", typeof(Plant), i - 2, -1, 3);
	}

	// h06
	void H06()
	{
	}
}
