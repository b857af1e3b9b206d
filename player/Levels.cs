// The start: each level's own objects, by its row id in config/levelManager (the van is in every level).
using System;
using UnityEngine;

public partial class LevelScene
{
	void LevelObjects()
	{
		switch (Level)
		{
			case "f02": F02(); break;
			case "f03": F01(); F03(); break;
			case "f04": F01(); F04(); break;
			case "f05": F05(); break;
			case "f06": F01(); F06(); break;
			case "g01": F01(); G01(); break;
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
		GameObject stand = Thing("SeedStand1", "SeedStand", typeof(Stand), 1, 2, 5);
		Stand st = C<Stand>(stand);
		st.m_GeneratedResource = Thing("seedStandRes1", "seedResStandOne", typeof(Obstacle), 2, 2);
		st.m_BuildIcon = Obj("buildIcon", stand.transform, typeof(SpriteRenderer));
		st.m_UpgradeIcon = Obj("upgradeIcon", stand.transform, typeof(SpriteRenderer));
		GameObject crow = Enemy("crow", "Crow", "crow", typeof(CrowFake), typeof(Crow), "Idle", "Fly", "Run");
		C<CrowSpawner>(Spawner("crowSpawner", typeof(CrowSpawner), 2, 0, "spawnchance", "100", "spawnlimit", "1", "spawntime", "3 6")).m_SpawnCrowPrefab = crow;
	}

	// f03
	void F03()
	{
	}

	// f04
	void F04()
	{
	}

	// f05: build WaterStand 1, water PotPlantWater 2. The water stand (home of the waterguy, who fills up at it), two
	// potted plants that a worker plants and the waterguy waters, a pump nearer to them than the stand, the level's
	// water (HasWater), and a bed plant out of reach: the summary's bonus design check (bd_f05) reads bed plants beside
	// the pots and stays neutral while one is unplanted.
	void F05()
	{
		GameObject stand = Thing("WaterStand1", "WaterStand", typeof(Waterstand), 1, 1, 5);
		stand.AddComponent<HomeObject>().m_HeadPrefabs = new System.Collections.Generic.List<HomeHead> { new HomeHead("waterguy", Head()) };
		stand.AddComponent<WaterSpawner>().Dummies = new System.Collections.Generic.List<GameObject> { Obj("dummy", stand.transform) };
		Waterstand w = C<Waterstand>(stand);
		w.m_BuildIcon = Obj("buildIcon", stand.transform, typeof(SpriteRenderer));
		w.m_UpgradeIcon = Obj("upgradeIcon", stand.transform, typeof(SpriteRenderer));
		w.m_spawnPrefab = Walker("waterguy", "waterguy", typeof(Waterguy));
		Thing("PotPlant1", "PotPlant", typeof(Plant), 4, 0, 6);
		Thing("PotPlant2", "PotPlant", typeof(Plant), 4, 2, 6);
		GameObject pump = Thing("Pump1", "Pump", typeof(Pump), 5, 1);
		pump.AddComponent<WaterSpawner>().Dummies = new System.Collections.Generic.List<GameObject> { Obj("dummy", pump.transform) };
		C<Pump>(pump).m_BuildIcon = Obj("buildIcon", pump.transform, typeof(SpriteRenderer));
		Thing("BedPlant1", "BedPlant", typeof(Plant), Field(new Vector2(-400f, 250f)), 4);
		GameObject water = Obj("water", null, typeof(SpriteRenderer), typeof(Animator), typeof(WaterWaves));
		C<SpriteRenderer>(water).material.mainTexture = new Texture2D(400, 400);
		C<Animator>(water).runtimeAnimatorController = new RuntimeAnimatorController { name = "water" };
	}

	// f06
	void F06()
	{
	}

	// g01
	void G01()
	{
	}

	// h06
	void H06()
	{
	}
}
