using System;
using UnityEngine;
using Xunit;

// Job 7's enemies (crows, ghosts, burglars): a spawner with its dynamic fields and a creature prefab that is
// both the creature (ObstacleCreature) and the object workers are sent to (its ObstacleCreatureFake).
public class EnemyTests : GameTest
{
	static T Get<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }
	static SaveData Profile { get { return Singleton<SaveManager>.Instance.ProfileData; } }

	static void Play(string level, Action<LevelScene> extra)
	{
		StartLevel(level, extra);
		BeginLevel();
	}

	// f02's crow (spawnchance 100, one at a time, every 3-6 s) flies to the nearest collectable seed pile tagged
	// Stealable (seedRes1) and sits on it 10-15 s, then takes it away; a worker sent to the crow first chases it off.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void ACrowStealsASeedPileUnlessAWorkerChasesItOff(bool chase)
	{
		Play("f02", null);
		Obstacle seeds = Get<Obstacle>("seedRes1");
		Crow crow = UnityEngine.Object.FindObjectOfType<Crow>();
		Assert.True(Host.RunUntil(() => crow.IsInvoking("StealAction"), 10f));   // landed on the pile
		Assert.True(seeds.IsBeingStolen);
		if (chase) Host.ClickObject(crow.gameObject);
		Assert.True(Host.RunUntil(() => !crow.IsAlive, 20f));   // flown off
		Assert.Equal(chase, seeds.isDead());   // still there to collect, or taken
		Assert.Equal(chase ? 1 : 0, Profile.TrophyCrowCount);
	}

	// f06's ghosts come once a ghost hunter is about (GhostStand1 built) and the path is clear (Bush3, whose
	// callghostspawner names the spawner, cleared). A ghost scares the workers (scared mode) until a hunter
	// sent to it lays it.
	[Fact]
	public void AGhostScaresTheWorkersUntilAHunterLaysIt()
	{
		Play("f06", null);
		Singleton<EventManager>.Instance.Trigger(GameEvent.GhostCanRestartSpawn, null);   // as when a 3rd ghost goes: not yet active here
		Assert.False(Host.RunUntil(() => GameWorld.Instance.IsScaredMode, 21f));
		Host.ClickObject(GameObject.Find("GhostStand1"));
		Assert.True(Host.RunUntil(() => UnityEngine.Object.FindObjectOfType<Ghosthunter>() != null, 15f));
		Host.Run(1f);
		Assert.True(Host.RunUntil(() => !Get<Worker>("worker1").Busy, 15f));
		Host.ClickObject(GameObject.Find("Bush3"));
		Assert.True(Host.RunUntil(() => GameWorld.Instance.IsScaredMode, 30f));
		Ghost ghost = UnityEngine.Object.FindObjectOfType<Ghost>();
		Assert.True(ghost.IsAlive);
		Host.ClickObject(ghost.gameObject);
		Assert.True(Host.RunUntil(() => !GameWorld.Instance.IsScaredMode, 20f));
		Assert.False(ghost.IsAlive);
		Assert.Equal(1, Profile.TrophyGhostCount);
	}

	// g01's burglar (one, after 20-40 s) walks about and, by its "steal" behaviour, goes to the Stealable wood pile,
	// waits there and carries it home; a security guard (from the SecurityStand, built here) sent to it first
	// catches it and sends it home empty-handed.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void ABurglarCarriesOffAPileUnlessAGuardCatchesIt(bool caught)
	{
		Play("g01", s => GameObject.Find("SecurityStand1").GetComponent<FrameAssist>().Frame = 1);
		Obstacle pile = Get<Obstacle>("woodPile1");
		Burglar burglar = UnityEngine.Object.FindObjectOfType<Burglar>();
		Assert.True(Host.RunUntil(() => burglar.IsAlive, 40f));
		if (caught) Host.ClickObject(burglar.gameObject);
		Assert.True(Host.RunUntil(() => !burglar.IsAlive, 120f));   // home again
		Assert.Equal(caught, pile.isDead());
		Assert.Equal(caught ? 1 : 0, Profile.TrophyBurglarCount);
	}

	// A spawner saved inactive (as a cleared deactivateburglarspawner leaves g01's) stays so when the level is loaded:
	// no burglar comes in g01, no crow in f02.
	[Theory]
	[InlineData("g01")]
	[InlineData("f02")]
	public void ASpawnerSavedInactiveStaysInactiveOnLoad(string level)
	{
		Play(level, null);
		BurglarSpawner burglars = UnityEngine.Object.FindObjectOfType<BurglarSpawner>();
		if (burglars != null) burglars.dectivateSpawner(); else UnityEngine.Object.FindObjectOfType<CrowSpawner>().dectivateSpawner();
		GameStateManager.Instance.Save();
		GameStateManager.Instance.Load();
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == level && !GameStateManager.Instance.PlayerStateExist("Ann"), 3f));
		BeginLevel();
		Assert.False(Host.RunUntil(() => Array.Exists(UnityEngine.Object.FindObjectsOfType<Burglar>(), b => b.IsAlive)
			|| Array.Exists(UnityEngine.Object.FindObjectsOfType<Crow>(), c => c.IsAlive), 45f));
	}
}
