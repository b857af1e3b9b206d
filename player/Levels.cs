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
			case "f06": F06(); break;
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

	// f06: gather Wood 15, build Van 1, build Stand 2 (the ghost stand is a stand too); all five bonuses. A wood stand
	// with its resource, Bush1, the story bush Bush2, the trader (1 tool for 2 wood once built), a chapel to build
	// (a prayer costs 2 wood and 3 s, respawns the bonuses, then rests 2 s), a storage by Bush3 and the ghost: its
	// spawner sends a ghost 10-20 s after the ghost stand houses a hunter and Bush3 (callghostspawner) is cleared.
	// Six empty pots in a row above the farm: the summary's design check for f06 (bd_f06) reads PotPlant1..6.
	// (0,0), (1,0), (2,0) and (1,1) stay free: the van makes the fields reachable from (0,0) on.
	void F06()
	{
		GameObject stand = Thing("WoodStand1", "WoodStand", typeof(Stand), 1, 2, 5);
		Stand st = C<Stand>(stand);
		st.m_GeneratedResource = Thing("woodRes1", "woodResStandOne", typeof(Obstacle), 2, 2);
		st.m_BuildIcon = Obj("buildIcon", stand.transform, typeof(SpriteRenderer));
		st.m_UpgradeIcon = Obj("upgradeIcon", stand.transform, typeof(SpriteRenderer));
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
		GameObject hunters = Thing("GhostStand1", "GhostStand", typeof(Ghoststand), 4, 2);
		hunters.AddComponent<HomeObject>();
		C<Ghoststand>(hunters).m_BuildIcon = Obj("buildIcon", hunters.transform, typeof(SpriteRenderer));
		C<Ghoststand>(hunters).m_spawnPrefab = Walker("ghosthunter", "ghosthunter", typeof(Ghosthunter));
		Fields(Thing("Bush3", "Bush", typeof(Obstacle), 5, -1), "callghostspawner", "ghostSpawner");
		for (int i = 1; i <= 6; i++) Thing("PotPlant" + i, "PotPlant", typeof(Plant), i - 1, 3, 6);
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
