/*
 * Runs a levelled building that owns one Waterguy per level, sends them out to collect water and
 * reacts when they come home. Start wires the HomeObject return callback, applies the current
 * level, spawns m_level creatures and starts them collecting. Load tops the creatures up to the
 * saved level. When a worker arrives, every creature halts. When the action finishes, one more
 * creature is spawned and those waiting at home are sent out again.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Waterstand : LevelingObstacle
{
	public GameObject m_BuildIcon = null;
	public GameObject m_UpgradeIcon = null;

	private List<Waterguy> m_inhabitants;
	public UnityEngine.Object m_spawnPrefab;
	private HomeObject m_HomeObject;

	private WaterSpawner m_WaterSpawner;
	
	protected override void Start()
	{
		base.Start();

		Utils.SetVisible(m_UpgradeIcon, false);
		Utils.SetVisible(m_BuildIcon, false);
		m_HomeObject = GetComponent<HomeObject>();
		m_HomeObject.ParentField = ParentField;
		m_HomeObject.RegisterOnHomeReturnDelegate (OnCreatureHomeArrived);

		m_WaterSpawner = GetComponent <WaterSpawner> ();
		
		m_inhabitants = new List<Waterguy>();
		m_maxLevel = Singleton<LevelManager>.Instance.CurrentLevel.WaterStandLev;
		
		// refresh actions and triggers according to level
		setLevel (m_FrameAssist.Frame, true);

		// One creature per level, so m_inhabitants[i] for i < m_level exists when OnLevelStarted
		// and haltAllWaterSpawn index it.
		for (int i = 0; i < m_level; ++i) { 
						
			SpawnCreature();			
		}

		OnLevelStarted();
	}

	public override void Load (StateContext ctx)
	{
		// Only the difference between the saved level and m_level is spawned, so the creatures
		// made in Start are reused.
		int level = Convert.ToInt32 (ctx ["level"]);
		for (int i = m_level; i < level; i++) {
			SpawnCreature();
		}

		// Creatures at home resume collecting; the others are told to take their next action.
		for (int i = 0; i < m_inhabitants.Count; i++) {
						var creature = m_inhabitants [i];
						if (creature.IsAtHome) {
								creature.restartSpawn (m_WaterSpawner);
						} else {
								creature.readyForNextAction ();
						}
				}

		base.Load (ctx);
	}

	protected override void setLevel (int level, bool init)
	{
		base.setLevel (level, init);

		if (level > 0) {
			Utils.SetVisible (m_BuildIcon, false);

			if (isDead()) {
				// The subtype id is the original balance id with the next level appended, so level
				// 2 gives id + "3".
				switchSubType (m_originalBalanceID + (level + 1).ToString (), false, false);
				Utils.SetVisible(m_UpgradeIcon, true);
			} else {
				Utils.SetVisible(m_UpgradeIcon, false);
			}

		} else {
			Utils.SetVisible (m_BuildIcon, true);
		}
	}

	public void OnLevelStarted()
	{
		for (int i = 0; i < m_level; i++) {
			m_inhabitants[i].restartSpawn(m_WaterSpawner);
		}
	}

	void OnCreatureHomeArrived(CreatureBase creature)
	{
		// While an OnActionFinish invocation is pending, returning creatures stay home with their
		// heads hidden. Otherwise a creature holding less than WaterSpawnAmount goes collecting
		// again.
		if (!IsInvoking("OnActionFinish")) {
						if ((creature as Waterguy).GetWater () < m_WaterSpawner.WaterSpawnAmount) {
								(creature as Waterguy).restartSpawn (m_WaterSpawner);
						} else {
								(creature as Waterguy).readyForNextAction ();
						}
				} else {
						m_HomeObject.HideAllHeads ();
				}
	}
	
	public override void OnCreatureArrived(CreatureBase creature)
	{
		// All collecting stops before the base class handles the arriving creature.
		haltAllWaterSpawn ();
		m_HomeObject.HideAllHeads ();
		base.OnCreatureArrived(creature);
	}
	
	protected override void OnActionFinish()
	{
		// The new creature is added to m_inhabitants before the loop below, so the loop covers it
		// too.
		SpawnCreature ();
		base.OnActionFinish ();
		
		// send out creatures that are already at home
		for (int i = 0; i < m_inhabitants.Count; ++i) {
			
			Waterguy creature = m_inhabitants[i];
			
			if (creature.IsAtHome) {
				if(creature.GetWater() < m_WaterSpawner.WaterSpawnAmount) {
					creature.restartSpawn(m_WaterSpawner);
				} else {
					creature.readyForNextAction();
				}
			}
		}
	}
	
	private void haltAllWaterSpawn()
	{
		for (int i = 0; i < m_level; ++i) {
			m_inhabitants[i].haltWaterSpawn();
		}
	}
	
	private void SpawnCreature()
	{
		// Each creature appears at the parent field's first neighbour and is registered as a human
		// resource. Its name uses the running count, so the third one is "waterguy3".
		GameObject creature_obj = Instantiate(m_spawnPrefab, ParentField.getNeighbor(0).GetComponent<Transform>().position, Quaternion.identity) as GameObject;
		Waterguy creature = creature_obj.GetComponent<Waterguy>();
		creature.setHome(m_HomeObject);
		creature.ParentField = ParentField;
				
		m_inhabitants.Add(creature);
		Singleton<ResourceManager>.Instance.AddHumanResource(HumanResourceType.Waterguy, creature);	
		creature_obj.name = "waterguy" + Singleton<ResourceManager>.Instance.GetHumanResourceCount(HumanResourceType.Waterguy).ToString ();
		m_HomeObject.AddHead(creature, "waterguy");
	}
	
	protected override void OnDestroy ()
	{
		base.OnDestroy();
		m_inhabitants.Clear ();
	}

	protected override void OnLevelFinished ()
	{
		base.OnLevelFinished ();
		// Only the first creature found at home is released and made happy; the break stops the
		// loop there.
		foreach ( Waterguy creature in m_inhabitants) {
			if(creature.IsAtHome) {
				creature.IsAtHome = false;
				creature.setHappy ();
				break;
			}
		}
	}
}
