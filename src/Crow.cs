/*
 * Drives a crow that sits idle, flies to the nearest unclaimed seed resource to steal it, and
 * flies off to escape. PerformAIAction stores the action and starts a flight through FlyTo; Step
 * then uses that action either to retire the crow (back to its CrowSpawner's pool, or killed when
 * it has none) or to land it idle and schedule StealAction 10 to 15 seconds later. Crows with a
 * "crowattachedto" field join a mother crow's group, whose fake action finishing sends the whole
 * group away and counts each member toward the crow trophy.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Crow : ObstacleCreature 
{	
    /// <summary>
    /// Bounds in seconds for the random delay Step waits before StealAction runs.
    /// </summary>
    private static float CROW_MIN_WAIT_FOR_STEAL = 10.0f;
    private static float CROW_MAX_WAIT_FOR_STEAL = 15.0f;
	
	private bool m_IsAlive;
	
	private CrowSpawner m_Spawner;
	
	private string m_CurrentAction;
	
	private ObjectBase m_StealItem;
	
	private bool m_CrowMini;
	private bool m_CrowNoSteal;
	/// <summary>
	/// One flag per escape side, indexed 0 left, 1 right, 2 top, 3 bottom as in SwitchToEscape; a
	/// CrowSpawner assigns its own array here, so every crow from one spawner shares the same
	/// array.
	/// </summary>
	private bool[] m_CrowEscapeSections = new bool[4];
	/// <summary>
	/// Count of true entries in m_CrowEscapeSections, computed in PostInitialize so that an array
	/// set by a spawner is already in place.
	/// </summary>
	private int m_EscapeSectionsTrueCount;
	
	private Crow m_MotherCrow;
	private List<Crow> m_AttachedCrows;
	
	private int m_ForceIdleDir;
	
	public bool IsAlive { get { return m_IsAlive; } set { m_IsAlive = value; } }
	public bool CrowMini { get { return m_CrowMini; } set { m_CrowMini = value; } }
	public bool CrowNoSteal { get { return m_CrowNoSteal; } set { m_CrowNoSteal = value; } }
	public bool[] CrowEscapeSections { get { return m_CrowEscapeSections; } set { m_CrowEscapeSections = value; } }
	public Crow MotherCrow { get { return m_MotherCrow; } set { m_MotherCrow = value; } }
	
	protected override void Awake () 
	{
		base.Awake();

        m_CurrentAction = null;

		DynamicFields dynField = GetComponent<DynamicFields>();
		if (dynField != null)
		{
			if (dynField.HasField("crowattachedto"))
			{
				// The mother is found by GameObject name; the field's value must name an object
				// carrying a Crow component.
				Crow motherCrow = GameObject.Find(dynField.GetValue("crowattachedto")).GetComponent<Crow>();
				motherCrow.AddAttachedCrow(this);
			}
			if (dynField.HasField("forceidledir"))
			{
				string IdleDir = dynField.GetValue("forceidledir");
				// Compass names map to even direction indices going clockwise from N = 0 to NW =
				// 14; an unrecognised value leaves m_ForceIdleDir at 0.
				switch (IdleDir)
				{
					case "N":
						m_ForceIdleDir = 0;
						break;
					case "NE":
						m_ForceIdleDir = 2;
						break;
					case "E":
						m_ForceIdleDir = 4;
						break;
					case "SE":
						m_ForceIdleDir = 6;
						break;
					case "S":
						m_ForceIdleDir = 8;
						break;
					case "SW":
						m_ForceIdleDir = 10;
						break;
					case "W":
						m_ForceIdleDir = 12;
						break;
					case "NW":
						m_ForceIdleDir = 14;
						break;
				}
			}
		}

        m_IsAlive = true;
        IsAtHome = false;
        ChangeVisibility(true);
		
		// PostInitialize waits one frame because Awake runs inside Instantiate, before
		// CrowSpawner.SpawnCreature sets CrowMini and CrowEscapeSections on the new crow.
		StartCoroutine(PostInitialize());
		
		_sfx.SFX = "g_bird";
        _sfx.Interval = new Vector2(15, 30);
    }
    
    private IEnumerator PostInitialize ()
    {
    	yield return null;
		
		UpdateSpeed();
		
		// Mini crows skip the initial idle pose; others face m_ForceIdleDir, which is 0 rather
		// than random when no forceidledir field was given.
		if (!m_CrowMini)
		{
			SwitchToIdle(m_ForceIdleDir);
		}
		
		m_EscapeSectionsTrueCount = 0;
		for(int i=0;i<4;i++)
		{
			if (m_CrowEscapeSections[i]) m_EscapeSectionsTrueCount++;
		}
	}
	
    public override string UniqueID
    {
        get
        {
        	// Crows owned by a spawner report a null ID; standalone crows are keyed by name and
        	// position, so moving one in the scene changes its key.
        	if (m_Spawner != null)
        	{
        		return null;
        	}
        	else
        	{		
            	return String.Format("{0}_{1}_{2}_creature", name, transform.position.x, transform.position.y);
            }
        }
    }

    public override void StateContextNotFound()
    {
        // A crow with a home is left as it is; otherwise it goes back to its spawner's pool, or is
        // killed when it has no spawner.
        if (m_Home != null)
        {
            return;
        }
        if (m_Spawner != null)
        {
        	m_Spawner.CrowKilled(this);
        }
        else
        {
	        killYourself();
	    }
    }
	
	private void SwitchToIdle(int forceIdleDir = -1)
	{
		m_FakeObstacle.FakeDead = true;
		setIdle(forceIdleDir);
	}
	
	private void AddAttachedCrow(Crow crow)
	{
		if (m_AttachedCrows == null)
		{
			m_AttachedCrows = new List<Crow>();
		}
		
		if (m_AttachedCrows.Count == 0)
		{
			// Group setup is scheduled only when the first crow attaches and runs a frame later,
			// so crows that attach in between are handled in the same pass.
			StartCoroutine(PrepareCrowGroup());
		}
		
		m_AttachedCrows.Add(crow);
	}
	
	private IEnumerator PrepareCrowGroup()
	{
		yield return null;
		
		foreach (Crow crow in m_AttachedCrows)
		{
			// Each attached crow drops its own field lock and takes the mother's field; setting
			// MotherCrowFake makes CrowFake forward chaining, creature checks and clicks to the
			// mother.
			crow.m_FakeObstacle.clearFieldLock();
			crow.m_FakeObstacle.ParentField = m_FakeObstacle.ParentField;
			crow.ParentField = m_FakeObstacle.ParentField;
			crow.MotherCrow = this;
			((CrowFake)crow.m_FakeObstacle).MotherCrowFake = ((CrowFake)m_FakeObstacle);
		}
	}

    public override void PerformAIAction(string action)
    {
       	// The action is stored first so Step can decide from it whether to land the crow idle or
       	// retire it.
       	m_CurrentAction = action;
       	
		if (action == "escape")
		{
			m_FakeObstacle.FakeDead = false;
			SwitchToEscape();
			Singleton<AudioManager>.Instance.PlayFX("g_bird_steal_seeds", transform);
		}
       	else if (action == "steal")
		{
			m_FakeObstacle.FakeDead = false;
			
			// A no-steal crow turns every steal request into an escape, and so does finding no
			// free seed resource.
			if (m_CrowNoSteal)
			{
				this.PerformAIAction ("escape");
				return;
			}
			
			ObjectBase stealObj = FindNearestStealableResource();
			
			Singleton<AudioManager>.Instance.PlayFX("g_bird_steal_seeds", transform);
			if (stealObj != null)
			{
				FlyTo(stealObj);
				m_StealItem = stealObj;
				// IsBeingStolen stops other crows' FindNearestStealableResource from picking the
				// same item; StealAction or OnFakeActionStarted clears it again.
				m_StealItem.IsBeingStolen = true;
			}
			else
			{
				this.PerformAIAction ("escape");
			}
			
		}
	}

	private void setIdle(int forceIdleDir)
	{
		renderer.sortingLayerName = "Elements";
		if (forceIdleDir == -1)
		{
			forceIdleDir = RandomizeIdleDir();
		}
		setAnimation("Idle", null, 1.0f, UnityEngine.Random.value);
		(m_CreatureData).Direction = forceIdleDir;
	}
	
	private int RandomizeIdleDir()
	{
		// Range with int arguments returns 0 to 6, so the random facing is one of 0, 2, 4 up to
		// 12.
		return UnityEngine.Random.Range(0,7)*2;
	}
	
	public void SetSpawner(CrowSpawner spawner)
	{
		m_Spawner = spawner;
	}
	
	protected override void UpdateSpeed()
    {
        if (m_CrowMini)
        {
        	m_Speed = Singleton<BalanceManager>.Instance.GetCreatureById("crowMini").Speed;
        }
        else
        {
        	m_Speed = Singleton<BalanceManager>.Instance.GetCreatureById("crow").Speed;
        }
    }
	
	public override string getRunAnimationName()
	{
		return "Fly";
	}
	
	public void SwitchToAttackMode ()
	{
		// The fake obstacle's subtype becomes its own balance ID with "Evil" appended.
		m_FakeObstacle.switchSubType(m_FakeObstacle.ObjectLevelObject.BalanceID + "Evil");
		m_FakeObstacle.clearFieldLock();
	}
	
	/// <summary>
	/// Called by the spawner when it releases a pooled crow: restores the live state, resets the
	/// fake obstacle's creature counters and starts a steal at once.
	/// </summary>
	public void ResetAttackCrow()
	{
		m_IsAlive = true;
		m_CurrentAction = null;
		m_FakeObstacle.FakeDead = true;
		m_FakeObstacle.resetCreatureCounters();
		PerformAIAction("steal");
	}
	
	public override void OnFakeActionStarted ()
	{
		// Once a fake action starts, any pending steal or idle-end timer is cancelled and the
		// targeted item is freed for other crows.
		if (IsInvoking("StealAction"))
		{
			CancelInvoke("StealAction");
		}
		
		if (IsInvoking("EndIdleAction"))
		{
			CancelInvoke("EndIdleAction");
		}
		
		if (m_StealItem != null)
		{
			m_StealItem.IsBeingStolen = false;
			m_StealItem = null;
		}
	}
	
	public override void OnFakeActionFinished ()
	{
		// An attached crow defers to its mother, so the group's escape and trophy counting run
		// once, from the mother.
		if (m_MotherCrow != null)
		{
			m_MotherCrow.OnFakeActionFinished();
		}
		else
		{
			base.OnFakeActionFinished();
			PerformAIAction("escape");
			
		    SaveData saveData = Singleton<SaveManager>.Instance.ProfileData;
		    // The previous count is kept so each tier unlocks only on the call that crosses its
		    // threshold; e.g. 24 before, a mother with two attached crows raises it to 27 and
		    // unlocks tier 2 at 25 only.
		    int prevTrophyCrowCount = saveData.TrophyCrowCount;
		    saveData.TrophyCrowCount++;
		    Singleton<SocialManager>.Instance.ReportAchievement("trophyRealCrows",1);
			
			if (m_AttachedCrows != null && m_AttachedCrows.Count > 0)
			{
				foreach (Crow crow in m_AttachedCrows)
				{
					crow.PerformAIAction("escape");
			    	saveData.TrophyCrowCount++;
				}
			}
			
		    if (prevTrophyCrowCount < 1  && saveData.TrophyCrowCount >= 1)  saveData.UnlockTrophy("trophyRealCrows", 1);
		    if (prevTrophyCrowCount < 25 && saveData.TrophyCrowCount >= 25) saveData.UnlockTrophy("trophyRealCrows", 2);
		    if (prevTrophyCrowCount < 100 && saveData.TrophyCrowCount >= 100) saveData.UnlockTrophy("trophyRealCrows", 3);
		}
	}
	
	private void SwitchToEscape()
	{
		int x = 0;
		int y = 0;
		
		int RNG = 1;
		
		// With configured sections a random rank picks the n-th enabled side: sections 0 and 2
		// with a roll of 2 decrement at i=0, then reach zero at i=2, giving RNG 2. With none, the
		// int Range returns 1, 2 or 3.
		if (m_EscapeSectionsTrueCount > 0)
		{
			int RandomSections = UnityEngine.Random.Range(1, m_EscapeSectionsTrueCount + 1);
			for(int i=0;i<4;i++)
			{
				if (m_CrowEscapeSections[i])
				{
					RandomSections--;
					if (RandomSections == 0) 
					{
						RNG = i;
						break;
					}
				}
			}
		}
		else
		{
			RNG = UnityEngine.Random.Range(1,4);
		}

		switch(RNG)
		{
            case 0: // left
				x = -800;
				// Goals are absolute world coordinates, not relative to the crow, with a random
				// offset along the chosen side.
				y = UnityEngine.Random.Range(-500,500);
                break;
            case 1: // right
				x = 800;
				y = UnityEngine.Random.Range(-500,500);
                break;
            case 2: // top
				x = UnityEngine.Random.Range(-600,600);
				y = -500;
                break;
            case 3: // bottom
				x = UnityEngine.Random.Range(-600,600);
				y = 500;
                break;
		}
		
		FlyTo(new Vector3(x, y, transform.position.z));
	}
	
	private void FlyTo(ObjectBase target)
	{
		FlyTo(target.transform.position);
	}
	
	private void FlyTo (Vector3 goal)
	{
		// A flying crow leaves its field lock and draws on the Particle layer; setIdle moves it
		// back to Elements.
		m_FakeObstacle.clearFieldLock();
		renderer.sortingLayerName = "Particle";
		
		// Fresh move data for the base movement: start point, goal shifted by Offset, start time
		// and straight-line length.
		m_data = new CreatureBase.MoveData();
		
		m_data.Begin = transform.position;
		m_data.End = goal + Offset;
		
		m_data.StartTime = Time.time;
		m_data.Length = Vector3.Distance(m_data.Begin, m_data.End);
			
		setAnimation(getRunAnimationName(), null, 1.0f, 0.0f);
			
		LookAt(goal);
	}

    protected override void Step()
    {
    	// While a steal target exists, the crow and its fake obstacle take the target's current
    	// field each time Step runs.
    	if (m_StealItem != null)
		{
			Field stealItemField = m_StealItem.ParentField;
			m_FakeObstacle.ParentField = stealItemField;
			ParentField = stealItemField;
		}
		
        base.Step();

        // An escaping crow is marked not alive and, when it came from a spawner, handed back
        // hidden to the pool instead of destroyed.
        if (m_CurrentAction == "escape")
        {
	    	m_IsAlive = false;
        	if (m_Spawner != null)
        	{
        		m_Spawner.CrowKilled(this);
        	}
	        else
	        {
		        killYourself();
		    }
        }
        else if (m_CurrentAction == "steal")
        {
        	SwitchToIdle();
        	
            // Float Range, so the wait is anywhere from 10 to 15 seconds; Invoke calls StealAction
            // by name, which lets OnFakeActionStarted cancel it.
            float dt = UnityEngine.Random.Range(CROW_MIN_WAIT_FOR_STEAL, CROW_MAX_WAIT_FOR_STEAL);
            Invoke("StealAction", dt);
        }
    }
    
    private void StealAction()
    {
		m_StealItem.IsBeingStolen = false;
    	// The steal goes through only if the item still reports isDead and no creature is heading
    	// to it: item and crow leave any task chain, makeAlive is called on the item and the crow
    	// escapes. Otherwise the crow lets go, drops its own chain entry only when no creature was
    	// sent to it, and escapes.
    	if (m_StealItem.isDead() && !m_StealItem.areAnyCreaturesSent())
		{
			if (m_StealItem.Chained)
			{
				Singleton<ChainManager>.Instance.RemoveFromChainList(m_StealItem);
			}
			if (m_FakeObstacle.Chained)
			{
            	Singleton<ChainManager>.Instance.RemoveFromChainList(m_FakeObstacle);
			}
			
        	m_StealItem.makeAlive();
        	this.PerformAIAction("escape");
		}
		else
		{
			if (!m_FakeObstacle.areAnyCreaturesSent() && m_FakeObstacle.Chained)
			{
            	Singleton<ChainManager>.Instance.RemoveFromChainList(m_FakeObstacle);
			}
			
			m_StealItem.IsBeingStolen = false;
			m_StealItem = null;
			this.PerformAIAction("escape");
		}
    }
	
	private ObjectBase FindNearestStealableResource()
	{
		GameObject[] stealAbles = GameObject.FindGameObjectsWithTag("Stealable");
		
		float closestDistSqr = 0.0f;
		ObjectBase result = null;
		ObjectBase tempObj = null;
		float tempDist = 0.0f;
		
		foreach(GameObject stealable in stealAbles)
		{
			// Only Stealable-tagged objects whose name contains "seedRes" count, and they must be
			// unclaimed, report isDead and have no creatures sent; the first match seeds the
			// search and only a strictly closer one replaces it.
			if (!stealable.name.Contains("seedRes")) continue;
			tempObj = stealable.GetComponent<ObjectBase>();
			if (!tempObj.IsBeingStolen && tempObj.isDead() && !tempObj.areAnyCreaturesSent())
			{
				if (result != null)
				{
					tempDist = Vector3.Distance(transform.position, tempObj.transform.position);
					if (tempDist < closestDistSqr)
					{
						result = tempObj;
						closestDistSqr = tempDist;
					}
				}
				else
				{
					result = tempObj;
					closestDistSqr = Vector3.Distance(transform.position, tempObj.transform.position);
				}
			}
		}
		
		return result;
	}

    public override int GetRaycastPriority()
    {
    	return 3;
    }
}
