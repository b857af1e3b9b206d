/*
 * Runs an upgradable home building that owns workers. Start reads the level cap and the starting
 * level from the current frame, spawns one worker per level and, outside explore and thief modes,
 * starts a timed resource generator. Each finished upgrade action raises the level by one, which
 * switches the balance subtype, spawns another worker, updates the frame and unlocks trophy tiers.
 * The generator reschedules itself with Invoke until the level finishes, and each time it grants
 * one unit of the scarcest configured resource.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Van : Obstacle {

	public GameObject m_UpgradeIcon;
	int m_level;
	string m_originalBalanceID;
	int m_maxLevel;
	
	List<Worker> m_inhabitants;
	
	public UnityEngine.Object m_spawnPrefab;
	public UnityEngine.Object m_spawnPrefabJill;
	public UnityEngine.Object m_spawnPrefabThief;
	
	private HomeObject m_HomeObject;
	
	private bool[] m_bResGenResources;
	private int m_nResGenTime;
	
	// Use this for initialization
	protected override void Start () {
		base.Start();
		m_HomeObject = GetComponent<HomeObject>();
		// The home component gets the van's field so that workers route home to it.
		m_HomeObject.ParentField = ParentField;
		
		m_inhabitants = new List<Worker>();
		
		m_maxLevel = Singleton<LevelManager>.Instance.CurrentLevel.VanLev;
		
		// Kept unchanged so that later subtype names are built from the base ID plus a numeric
		// suffix.
		m_originalBalanceID = m_LevelObject.BalanceID;
		
		// Frame is zero-based while levels start at 1. With init true no worker is spawned here,
		// because the loop below spawns them without starting chained tasks.
		setLevel(m_FrameAssist.Frame + 1, true);
		
		for(int i=0; i<m_level; i++)
		{
			SpawnCreature(true);
		}
		
		// Make the adjacent field reachable
		ParentField.getNeighbor(0).makeReachable(null);
		
		if(GameWorld.Instance.ExploraMode || GameWorld.Instance.ThiefMode)
		{
			gameObject.SetActive(false);
		}
		else
		{
			triggerResgen (); 
		}

	}
	
	public override void  Save(StateContext ctx)
	{
		base.Save(ctx);
		ctx["level"] = m_level;
	}
	
	public override void Load(StateContext ctx)
	{
		base.Load(ctx);
		
		int level = Convert.ToInt32(ctx["level"]);
		
		// Only a saved level that differs triggers setLevel, which also spawns a worker.
		if(level != m_level)
		{
			setLevel(level, false);
		}
	}
	
	
	public override void Postload ()
	{
		base.Postload();
		ParentField.getNeighbor(0).makeReachable(null);
	}
	
	void setLevel(int level, bool init)
	{
		m_level = level;
		
		if(level > 0)
		{
			// While below the cap, the next upgrade subtype is selected: level 1 appends 2 to the
			// base ID.
			if(isDead())
			{
				switchSubType(m_originalBalanceID + (level+1), false, false);
			}
		
			if(!init)
			{
				SpawnCreature();
			}
		
			// The upgrade icon stays visible only while the level is below the cap.
			Utils.SetVisible(m_UpgradeIcon, isDead());
		}
		
		
		// getLivingFrame is level - 1, so level 1 shows frame 0.
		SetFrame(getLivingFrame());
		
		// Levels 2, 3 and 4 unlock tiers 1, 2 and 3 of the same trophy and achievement.
		switch(level)
		{
			case 2:	
				Singleton<SaveManager>.Instance.ProfileData.UnlockTrophy("trophyRealVan", 1);
				Singleton<SocialManager>.Instance.UnlockAchievement("trophyRealVan", 1);
				break;
			
			case 3:  
				Singleton<SaveManager>.Instance.ProfileData.UnlockTrophy("trophyRealVan", 2);
				Singleton<SocialManager>.Instance.UnlockAchievement("trophyRealVan", 2);
				break;
			
			case 4:  
				Singleton<SaveManager>.Instance.ProfileData.UnlockTrophy("trophyRealVan", 3);
				Singleton<SocialManager>.Instance.UnlockAchievement("trophyRealVan", 3);
				break;
		}
	}
	
	protected override int getLivingOverlayFrame()
	{
		return m_level;
	}
	
	protected override int getLivingFrame()
	{
		return m_level-1;
	}
	
	public override bool isDead()
	{
		// Reports dead until the level reaches VanLev of the current level data.
		return m_level < m_maxLevel;
	}
	
	protected override void OnActionFinish()
	{
		base.OnActionFinish();
		
		setLevel(m_level + 1, false);
	}
	
	void SpawnCreature(bool init = false)
	{
		Field spawnField = null;
		
		// If only one field, spawn it there, if two fields, spawn on the first. unless that field is not reachable, then check for the second
		if(ParentField.Neighbors.Length == 1)
		{
			spawnField = ParentField.getNeighbor(0);
		}
		else if(ParentField.getNeighbor(0).RestrictFor != null)
		{
			spawnField = ParentField.getNeighbor(1);
		}
		else
		{
			spawnField = ParentField.getNeighbor(0);
		}
		
		GameObject worker;
		string localizeVar = string.Empty;
		if (GameWorld.Instance.ThiefMode)
		{
			worker = Instantiate(m_spawnPrefabThief, spawnField.transform.position, Quaternion.identity) as GameObject;
		}
		else if(Singleton<LevelManager>.Instance.CurrentLevel.SpecialValue != "NoJill" && Singleton<ResourceManager>.Instance.GetHumanResourceCount(HumanResourceType.Worker) == 0)
		{
			worker = Instantiate(m_spawnPrefabJill, spawnField.transform.position, Quaternion.identity) as GameObject;
			localizeVar = "workerJill";
		}
		else
		{
			worker = Instantiate(m_spawnPrefab, spawnField.transform.position, Quaternion.identity) as GameObject;
			localizeVar = "worker";
		}
		
		Worker movableWorker = worker.GetComponent<Worker>();
		movableWorker.setHome(m_HomeObject);
		movableWorker.ParentField = spawnField;
		
		m_inhabitants.Add(movableWorker);
			
		Singleton<ResourceManager>.Instance.AddHumanResource(HumanResourceType.Worker, movableWorker);
		
		
		// Named from the worker count read after the add.
		worker.name = "worker" + Singleton<ResourceManager>.Instance.GetHumanResourceCount(HumanResourceType.Worker);
		
		
		// Initial spawns skip chained tasks; upgrade spawns start the next one right away.
		if (!init)
		{
			Singleton<ChainManager>.Instance.startNextChainedTask(movableWorker);
		}
		
		// In explore and thief modes the worker is detached from the home and left idle, instead
		// of being added as a head.
		if (GameWorld.Instance.ExploraMode || GameWorld.Instance.ThiefMode)
		{
			if (GameWorld.Instance.ThiefMode)
			{
				GameWorld.Instance.ThiefModeWorker = movableWorker;
				movableWorker.ThiefModeStartingPosition = ParentField;
			}
			
			movableWorker.IsAtHome = false;
			movableWorker.setHome(null);
			movableWorker.setIdle();
		}else{
				m_HomeObject.AddHead(movableWorker, localizeVar);
		}
		
	}

	void triggerResgen() {
	    if (m_DynamicFields == null)
	    {
	        return;
	    }
	
	    // Both dynamic fields are required; without them no generator runs.
	    if (!m_DynamicFields.HasField("resgentime") || !m_DynamicFields.HasField("resgentypes"))
	    {
	        return;
	    }
	
	    // The flags index 0 tool, 1 seed, 2 wood and 3 rock. The types field is lower-cased and
	    // split on spaces, and unknown words are ignored, so "Wood rock" sets indices 2 and 3.
	    m_bResGenResources = new bool[4];
	
	    // Read as the delay in seconds for Invoke; Convert.ToInt16 throws on values outside the
	    // Int16 range.
	    m_nResGenTime = Convert.ToInt16(m_DynamicFields.GetValue("resgentime"));
	
	    string[] sIds = m_DynamicFields.GetValue("resgentypes").ToLower().Split(' ');
	
	    foreach (string sId in sIds)
	    {
	        if ( sId == "tool")
	        {
	            m_bResGenResources[0] = true;
	        }
	        else if ( sId == "seed")
	        {
	            m_bResGenResources[1] = true;
	        }
	        else if ( sId == "wood")
	        {
	            m_bResGenResources[2] = true;
	        }
	        else if ( sId == "rock")
	        {
	            m_bResGenResources[3] = true;
	        }
	    }
	
	    beginResGenSpawn();
	}



	void beginResGenSpawn()
	{
	
	    Invoke("spawnResGen", m_nResGenTime);
	}
	
	void spawnResGen()
	{
	    // Before the level starts, or while a tutorial is shown, nothing is granted but the timer
	    // is rearmed.
	    if (!GameWorld.Instance.IsLevelStarted || Tutorial.Instance.Shown)
	    {
	    	beginResGenSpawn();
	        return;
	    }
	
	    int i, rMin = 0, rCount = -1;
	    // Picks the flagged type with the lowest stock. The strict < keeps the lower index on
	    // ties, so with tool 5, wood 2 and rock 2 it picks wood. With no flags set, rMin stays 0.
	    for (i = 0; i < 4; i++)
	    {
	        if (m_bResGenResources[i])
	        {
	            int count = Singleton<ResourceManager>.Instance.GetResource((ResourceType)i);
	
	            if ( rCount == -1 || count < rCount )
	            {
	                rMin = i;
	                rCount = count;
	            }
	        }
	    }
	
	    // One unit at the chosen index, with every other entry zero.
	    int[] resIds = new int[5];
	    resIds[rMin] = 1;
	   	
	    Singleton<ResourceManager>.Instance.AddResources(resIds, gameObject);
		beginResGenSpawn();
	}
	
	/// <summary>
	/// Cancelling the pending spawn ends the self-rescheduling loop.
	/// </summary>
	protected void stopResgen()
	{
	    if (IsInvoking("spawnResGen"))
	    {
	        CancelInvoke("spawnResGen");
	    }
	}
	
	protected override void OnDestroy()
	{
		ObjectBase.RemoveObjectFromCollisionSet(this);
		
		m_inhabitants.Clear();
		
		base.OnDestroy();
	}

	/// <summary>
	/// Only the first worker found at home is released and made happy.
	/// </summary>
	protected override void OnLevelFinished()
	{
		base.OnLevelFinished();

		stopResgen();

		// exploramode: find first worker and set him
		foreach(Worker worker in m_inhabitants)
		{
			if(worker.IsAtHome)
			{
				worker.IsAtHome = false;
				worker.setHappy();
				break;
			}
		}
	}
}
