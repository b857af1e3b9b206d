/*
 * A ghost spawner that creates a hidden pool of ghosts, up to its spawn limit, at the start. Once
 * a ghost hunter is active and the path is clear, it runs a chain of randomly delayed SpawnGhost
 * calls. Each call may take a ghost from the pool, place it here and fade it in; the chain stops
 * when the spawner's own limit or the world's ghost limit is reached. Killed ghosts return to the
 * pool through GhostKilled, which can restart the chain, as can the world's restart event.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GhostSpawner : StateBehaviour
{
	public GameObject m_SpawnPrefab;
	
	/// <summary>
	/// This flag is set once when spawning begins and never cleared, so ActivateSpawner starts the
	/// timer chain only once.
	/// </summary>
	bool m_SpawnerActive;

	bool m_HunterActive;
	bool m_PathClear;
	
	int m_SpawnChance;
	int m_SpawnLimit;
	float m_SpawnTimeMin;
	float m_SpawnTimeMax;
	
	List<Ghost> m_Ghosts;
	
	int m_GhostsSpawned;
	
	Field ParentField;
	
	// Use this for initialization
	protected void Start()
	{
		// The spawner object itself stays hidden.
		Utils.SetVisible(gameObject, false);
		m_Ghosts = new List<Ghost>();
		m_SpawnerActive = false;
		m_HunterActive = false;
		m_PathClear = false;
		
		DynamicFields fields = GetComponent<DynamicFields>();
		if (fields != null)
		{
			if (fields.HasField("spawnchance"))
				m_SpawnChance = Utils.ToInt(fields.GetValue("spawnchance"));
			else
				Debug.LogError("Ghost spawner error: no spawnChance value set");
			
			if (fields.HasField("spawnlimit"))
				m_SpawnLimit = Utils.ToInt(fields.GetValue("spawnlimit"));
			else
				Debug.LogError("Ghost spawner error: no spawnLimit value set");
			
			if (fields.HasField("spawntime"))
			{
				// spawntime holds the minimum and maximum delay in seconds, read as the vector's x
				// and y.
				Vector2 range = Utils.ToVector2(fields.GetValue("spawntime"));
				m_SpawnTimeMin = range.x;
				m_SpawnTimeMax = range.y;
			}
			else
				Debug.LogError("Ghost spawner error: no spawnTime values set");
		}
		
		m_GhostsSpawned = 0;
		// The whole pool is created up front; with a limit of 3, three hidden ghosts wait here.
		for(int i = 0; i < m_SpawnLimit; i++)
		{
			m_Ghosts.Add(SpawnCreature());
		}
		
		// Every ghost placed later is given this same parent field.
		ParentField = m_Ghosts[0].ParentField;
		
		Singleton<EventManager>.Instance.Bind(GameEvent.GhostHunterActive, this, delegate(object param) { OnGhostHunterActive(); });
		Singleton<EventManager>.Instance.Bind(GameEvent.GhostCanRestartSpawn, this, delegate(object param) { OnGhostCanRestartSpawn(); });
	}
	
	public override string UniqueID
	{
		get { return string.Format("{0}_{1}_{2}", name, transform.position.x, transform.position.y); }
	}
	
	public override void Save(StateContext ctx)
	{
		base.Save(ctx);
		ctx["hunterActive"] = m_HunterActive;
		ctx["pathClear"] = m_PathClear;
	}
	
	public override void Load(StateContext ctx)
	{
		base.Load(ctx);
		// Load replays the saved flags through the same handlers, so a spawner saved with both
		// flags set reactivates and starts a fresh timer.
		if (Convert.ToBoolean(ctx["hunterActive"]))
			OnGhostHunterActive();
		if (Convert.ToBoolean(ctx["pathClear"]))
			onPathClear();
	}
	
	private Ghost SpawnCreature()
	{
		GameObject instance = Instantiate(m_SpawnPrefab, transform.position, Quaternion.identity) as GameObject;
		Ghost creature = instance.GetComponent<Ghost>();
		// The home link makes the ghost's killYourself call GhostKilled on this spawner.
		creature.setHome(GetComponent<HomeObject>());
		creature.SwitchToAttackMode();
		creature.IsAlive = false;
		
		Utils.SetVisible(creature.gameObject, false);
		// Alpha is set to zero now so the fade in SpawnGhost starts from invisible.
		iTween.FadeTo(creature.gameObject, 0, 0);
		
		return creature;
	}
	
	public void onPathClear()
	{
		m_PathClear = true;
		CheckIfAbleToSpawn();
	}
	
	void OnGhostHunterActive()
	{
		m_HunterActive = true;
		CheckIfAbleToSpawn();
	}
	
	public void CheckIfAbleToSpawn()
	{
		if (m_HunterActive && m_PathClear)
			ActivateSpawner();
	}
	
	public void ActivateSpawner()
	{
		if (m_SpawnerActive)
			return;
		
		m_SpawnerActive = true;
		
		BeginGhostSpawnEvent();
	}
	
	void OnGhostCanRestartSpawn()
	{
		// Only an active spawner restarts, and only one pending SpawnGhost invoke is allowed, so the
		// restart event cannot stack timers.
		if (m_SpawnerActive && !IsInvoking("SpawnGhost"))
			BeginGhostSpawnEvent();
	}
	
	void BeginGhostSpawnEvent()
	{
		// With float arguments, Random.Range returns a delay between the minimum and the maximum,
		// both inclusive.
		float time = UnityEngine.Random.Range(m_SpawnTimeMin, m_SpawnTimeMax);
		Invoke("SpawnGhost", time);
	}
	
	void SpawnGhost()
	{
		if (m_GhostsSpawned < m_SpawnLimit && !GameWorld.Instance.IsGhostLimitReached())
		{
			// The roll is an integer from 0 to 98; with a spawnchance of 50, a ghost appears on
			// rolls 0 to 49. A failed roll still schedules the next attempt below.
			int spawnChanceResult = UnityEngine.Random.Range(0, 99);
			if (m_SpawnChance > spawnChanceResult)
			{
				//remove last element
				var newGhost = m_Ghosts[m_Ghosts.Count - 1];
				m_Ghosts.RemoveAt(m_Ghosts.Count - 1);
				
				//place element at spawners position
				newGhost.transform.position = transform.position;
				newGhost.ParentField = ParentField;
				
				Utils.SetVisible(newGhost.gameObject, true);
				iTween.FadeTo(newGhost.gameObject, 1, 0.5f);
				GameWorld.Instance.OnGhostSpawn();
				
				m_GhostsSpawned++;
				
				newGhost.ResetAttackGhost();
			}
		}
		
		// The chain continues only while both limits allow it; otherwise nothing is scheduled
		// until a kill or a restart event.
		if (m_GhostsSpawned < m_SpawnLimit && !GameWorld.Instance.IsGhostLimitReached())
			BeginGhostSpawnEvent();
	}
	
	public void GhostKilled(Ghost ghost)
	{
		// The timer chain stopped when this spawner hit its limit, so it restarts here unless the
		// restart event already started one. This check runs before the decrement.
		if (m_GhostsSpawned == m_SpawnLimit && !IsInvoking("SpawnGhost")) // If we can't spawn any more ghosts, tell the world a ghost is now spawnable
			BeginGhostSpawnEvent();
		
		m_GhostsSpawned--;
		
		//set object inactive
		Utils.SetVisible(ghost.gameObject, false);
		iTween.FadeTo(ghost.gameObject, 0, 0);
		
		//add object to spawnlist
		m_Ghosts.Add(ghost);
		
		GameWorld.Instance.OnGhostKilled();
	}
	
	protected void OnDestroy()
	{
		// Only ghosts currently in the pool are destroyed here; ghosts out in the level are not in
		// this list.
		if (m_Ghosts != null)
			foreach (Ghost ghost in m_Ghosts)
				Destroy(ghost.gameObject);
		
		if (Singleton<EventManager>.Instance)
            Singleton<EventManager>.Instance.Unbind(this);
	}
}
