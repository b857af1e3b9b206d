/*
 * Keeps a pool of hidden crows at the spawner's position and releases them on a timer. Start reads
 * spawn settings from DynamicFields, pre-instantiates spawnlimit crows into m_Crows and activates.
 * Each SpawnCrow call rolls spawnchance, takes the last pooled crow, optionally scatters it around
 * the spawner, fades it in and starts its steal, then reschedules itself after a random delay
 * between the spawntime bounds. Crows return through CrowKilled, which hides them and puts them
 * back in the pool; Save and Load keep only the active flag.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CrowSpawner : StateBehaviour 
{
	public GameObject m_SpawnCrowPrefab;
	public GameObject m_SpawnCrowMiniPrefab;

	private bool m_SpawnerActive;
	
	private int m_SpawnChance;
	private int m_SpawnLimit;
	private float m_SpawnTimeMin;
	private float m_SpawnTimeMax;
	
	private List<Crow> m_Crows;
	private int m_CrowsSpawned;
	
	private Field ParentField;
	
	private bool m_CrowMini;
	private bool m_CrowNoSteal;
	/// <summary>
	/// Handed by reference to every spawned crow; "crowescapesections" lists 1-based sides, so "1
	/// 3" sets entries 0 and 2.
	/// </summary>
	private bool[] m_CrowEscapeSections = new bool[4];
	
	/// <summary>
	/// -1 means no scatter; otherwise these hold half the configured width and height.
	/// </summary>
	private int m_CrowPosToleranceX = -1;
	private int m_CrowPosToleranceY = -1;

	
	protected void Start()
	{
		Utils.SetVisible(gameObject, false);
		
		m_Crows = new List<Crow>();
		m_SpawnerActive = false;
		
		DynamicFields dynField = GetComponent<DynamicFields>();
		if (dynField != null)
		{
			if (dynField.HasField("spawnchance")) 
			{
				m_SpawnChance = Utils.ToInt(dynField.GetValue("spawnchance"));
			}
			else
			{
				Debug.LogError("Crow spawner error: no spawnChance value set");
			}
			if (dynField.HasField("spawnlimit")) 
			{ 
				m_SpawnLimit = Utils.ToInt(dynField.GetValue("spawnlimit"));
			}
			else
			{
				Debug.LogError("Crow spawner error: no spawnLimit value set");
			}
			if (dynField.HasField("spawntime")) 
			{
				Vector2 spawnTime = Utils.ToVector2(dynField.GetValue("spawntime"));
				m_SpawnTimeMin = spawnTime.x;
				m_SpawnTimeMax = spawnTime.y;
			}
			else
			{
				Debug.LogError("Crow spawner error: no spawnTime values set");
			}
			if (dynField.HasField("crowmini"))
			{
				m_CrowMini = (dynField.GetValue("crowmini") == "true");
			}
			if (dynField.HasField("crownosteal"))
			{
				m_CrowNoSteal = (dynField.GetValue("crownosteal") == "true");
			}
			if (dynField.HasField("crowpostolerance"))
			{
				string[] tolerance = dynField.GetValue("crowpostolerance").Split(' ');
				// The value is "width height"; e.g. "200 100" gives a scatter of up to 100 on x
				// and 50 on y in SpawnCrow.
				m_CrowPosToleranceX = Convert.ToInt16(tolerance[0])/2;
				m_CrowPosToleranceY = Convert.ToInt16(tolerance[1])/2;
			}
			if (dynField.HasField("crowescapesections"))
			{
				string[] sections = dynField.GetValue("crowescapesections").Split(' ');
				foreach(string sect in sections)
				{
					m_CrowEscapeSections[Convert.ToInt16(sect)-1] = true;
				}
			}
		}

		m_CrowsSpawned = 0;
		// The whole pool is created up front, so m_CrowsSpawned plus m_Crows.Count stays equal to
		// spawnlimit as long as each released crow comes back through CrowKilled exactly once.
		for (int i = 0; i < m_SpawnLimit; i++)
		{
			m_Crows.Add(SpawnCreature());
		}
		
		ActivateSpawner();
    }

    public override string UniqueID
    {
    	get
    	{
    		return String.Format("{0}_{1}_{2}", name, transform.position.x, transform.position.y);
    	}
    }

    public override void Save(StateContext ctx)
    {
    	base.Save(ctx);
    	ctx["spawnerActive"] = m_SpawnerActive;
    }
    
    public override void Load(StateContext ctx)
    {
    	base.Load(ctx);
    	
    	if (Convert.ToBoolean(ctx["spawnerActive"]))
		{
			ActivateSpawner();
		}
		else
		{
			dectivateSpawner();
		}
    }
    
    private Crow SpawnCreature()
    {
    	GameObject spawnPrefab;
    
    	if (m_CrowMini)
    	{
    		spawnPrefab = Instantiate(m_SpawnCrowMiniPrefab, transform.position, Quaternion.identity) as GameObject;
    	}
    	else
    	{
			spawnPrefab = Instantiate(m_SpawnCrowPrefab, transform.position, Quaternion.identity) as GameObject;
    	}
    	
		Crow crowController = spawnPrefab.GetComponent<Crow>();
		crowController.CrowMini = m_CrowMini;
		crowController.CrowNoSteal = m_CrowNoSteal;
		crowController.CrowEscapeSections = m_CrowEscapeSections;
		crowController.setHome(GetComponent<HomeObject>());
		crowController.SetSpawner(this);
        // Pooled crows start in attack mode, not alive, hidden and at zero alpha until SpawnCrow
        // releases them.
        crowController.SwitchToAttackMode();
        crowController.IsAlive = false;
        Utils.SetVisible(crowController.gameObject, false);
        iTween.FadeTo(crowController.gameObject, 0.0f, 0.0f);
        
        return crowController;
    }

	public void dectivateSpawner()
	{
		if (!m_SpawnerActive)
		{
			return;
		}
		
		m_SpawnerActive = false;
	}
	
	public void ActivateSpawner()
	{
		if (m_SpawnerActive)
		{
			return;
		}
		
		m_SpawnerActive = true;
		// A timer is started only if none is pending, so deactivating and reactivating before it
		// fires doesn't queue a second SpawnCrow chain.
		if (!IsInvoking("SpawnCrow"))
			BeginCrowSpawnEvent();
	}
	
	private void BeginCrowSpawnEvent()
	{
		float spawnTime = UnityEngine.Random.Range(m_SpawnTimeMin, m_SpawnTimeMax);
		Invoke("SpawnCrow", spawnTime);
	}
	
	private void SpawnCrow()
	{
		// An inactive spawner returns without rescheduling, which ends the timer chain;
		// ActivateSpawner starts a new one.
		if (!m_SpawnerActive)
		{
			return;
		}

        // Normal crows wait for the level to start, retrying after another random delay; mini
        // crows spawn regardless.
        if (!m_CrowMini && !GameWorld.Instance.IsLevelStarted)
        {
            BeginCrowSpawnEvent();
            return;
        }

		if (m_CrowsSpawned < m_SpawnLimit)
		{
			// Int Range returns 0 to 98, so a spawnchance of 30 releases a crow on 30 of the 99
			// possible rolls, and 99 or more always releases one.
			float rnd = UnityEngine.Random.Range(0, 99);
			if (m_SpawnChance > rnd)
			{
				// The pool is non-empty here because fewer than spawnlimit crows are out.
				Crow newCrow = m_Crows[m_Crows.Count-1];
				m_Crows.RemoveAt(m_Crows.Count-1);
				if (m_CrowPosToleranceX != -1)
				{
					Vector3 newPos = transform.position;
					newPos.x = UnityEngine.Random.Range(newPos.x-m_CrowPosToleranceX, newPos.x+m_CrowPosToleranceX);
					newPos.y = UnityEngine.Random.Range(newPos.y-m_CrowPosToleranceY, newPos.y+m_CrowPosToleranceY);
					newCrow.transform.position = newPos;
				}
				
				Utils.SetVisible(newCrow.gameObject, true);
				iTween.FadeTo(newCrow.gameObject, 1.0f, 0.5f);
				
				++m_CrowsSpawned;
				
				newCrow.ResetAttackCrow();
			}
		}
		
		BeginCrowSpawnEvent();
	}
	
	public void CrowKilled(Crow crow)
	{
		// The crow is hidden and faded out at once, then appended so a later SpawnCrow can reuse
		// it.
		--m_CrowsSpawned;
		
		Utils.SetVisible(crow.gameObject, false);
        iTween.FadeTo(crow.gameObject, 0.0f, 0.0f);
		
		m_Crows.Add(crow);
	}
	
	protected void OnDestroy()
	{
		// Destroys the crows currently held in the pool list.
		if (m_Crows != null)
		{
			foreach (Crow crow in m_Crows)
			{
				Destroy(crow.gameObject);
			}	
		}
	}
}
