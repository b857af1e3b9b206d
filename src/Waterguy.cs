using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Carrier that fetches water at pumps, pours it into target objects and goes back home when it
/// cannot continue.
/// </summary>
public class Waterguy : CreatureBase
{
	protected override void Awake()
	{
		base.Awake();
		
		m_HumanResourceType = HumanResourceType.Waterguy;
		m_Water = 0;
		m_LockedToPump = false;
	}

	protected override bool goBackHome()
	{
		if(!GotoHome())
		{
			setIdle();
			return false;
		}
		
		return true;
	}
	
	int m_Water;
	public void AddWater(int water)
	{
		m_Water += water;
		
		UpdateWaterIcon();
	}

	public void RemoveWater(int water)
	{
		m_Water -= water;
		
		UpdateWaterIcon();
	}

	public int GetWater()
	{
		return m_Water;
	}
	
	
	void UpdateWaterIcon() {
    	// When the carrier is hidden, the icon is always hidden too; amounts above 3 leave the
    	// icon as it was.
    	if (!renderer.enabled){
    	    m_CarryIcon.renderer.enabled = false;
    	}
    	else
    	{
        	switch (m_Water)
        	{
            	case 0:
            	    m_CarryIcon.renderer.enabled = false;
            	break;

            	case 1:
            	    m_CarryIcon.renderer.enabled = true;
            	    m_CarryIconFrameAssist.Frame = 4;
            	break;

            	case 2:
            	    m_CarryIcon.renderer.enabled = true;
            	    m_CarryIconFrameAssist.Frame = 5;
            	break;

            	case 3:
            	    m_CarryIcon.renderer.enabled = true;
            	    m_CarryIconFrameAssist.Frame = 6;
            	break;
        	}	
    	}
    }
    
    /*** PUMPSTATIONS HANDELING */
    bool m_LockedToPump;

	public override void OnActionStarted(ObjectBase obj)
	{
		base.OnActionStarted(obj);

		// Pours at most what it carries, e.g. a cost of 3 with 2 carried pours 2.
		int water = obj.getRemainingWaterCost();
		if(water > 0){
			if(water > m_Water)
			{
				addWaterToTarget(m_Water, obj);
			}
			else
			{
				addWaterToTarget(water, obj);
			}
		}
	}

	private void addWaterToTarget(int water, ObjectBase target)
	{
		target.AddWater(water);
		RemoveWater(water);
	}

	public override void OnActionFinished(ObjectBase obj)
	{
		if(GameWorld.Instance.IsLevelFinished)
			return;
			
		base.OnActionFinished(obj);
		Busy = false;
		
		startNextAction();
	}
	
	private void startNextAction()
	{
		if(!Singleton<ChainManager>.Instance.startNextChainedTask(this))
		{
			// not still busy with action?
			if(!IsAtHome && m_TargetField != m_Home.ParentField && !m_LockedToPump)
			{
				if(m_Water > 0) // go back to storage and store the water there
				{
					goBackHome();
				}
				else	// only check for other task if no water is left
				{
					bool havingJob = true;
					// If neither a pump nor home can be reached, the carrier ends idle with no
					// job.
					bool pumpReachable = goToClosestPump();
					if(!pumpReachable)
					{
						if(!goBackHome())
							havingJob = false;
					}
					
					// only change to busy, if there is a job left for this waterdrop after reaching the result
					if(havingJob && Singleton<ChainManager>.Instance.hasNextChainedTask(this))
					{
						Busy = true;
					}
				}
			}
		}
	}
	
	private bool goToClosestPump()
	{
		Pump[] pumps = Object.FindObjectsOfType<Pump>();
		Pump closestPump = null;
		float shortestDist = float.MaxValue;
		List<Field> shortestPath = new List<Field>();
		
		// the way home is the distance a pump has to beat
		if(findPath(m_Home, true))
		{
			shortestDist = m_cachedDistanceToTarget;
			shortestPath.AddRange(m_cachedPath);
		}
		
		foreach(Pump pump in pumps)
		{
			if(pump.isDead())
				continue;
			
			if(pump.Reserved)
				continue;
			
			// already standing at this pump
			if(ParentField == pump.ParentField)
			{
				pump.Reserved = true;
				m_LockedToPump = true;
				Goto(pump, 0.0f);
				return true;
			}
			
			// The <= means that among equally distant pumps the last one checked wins.
			if(findPath(pump, true, true) && m_cachedDistanceToTarget <= shortestDist)
			{
				closestPump = pump;
				shortestDist = m_cachedDistanceToTarget;
				shortestPath.Clear();
				shortestPath.AddRange(m_cachedPath);
			}
		}
		
		if(closestPump != null)
		{
			m_cachedTarget = closestPump;
			// findPath overwrites the cached path, so the shortest one is copied back before Goto.
			if(m_cachedPath == null)
			{
				m_cachedPath = new List<Field>();
			}
			m_cachedPath.Clear();
			m_cachedPath.AddRange(shortestPath);
			shortestPath.Clear();
			
			closestPump.Reserved = true;
			m_LockedToPump = true;
			Goto(closestPump, 0.0f);
			return true;
		}
		
		return false;
	}
	
	protected bool OnHomeReturn()
	{
		Busy = false;
		IsAtHome = true;
		
		return true;
	}
	
	public void readyForNextAction()
	{
		Busy = false;
		
        // if waiting at pump, finish everything before starting a new task
        if(m_isAtHome && m_TempNotHome)
        {
            m_TempNotHome = false;
            m_Home.UpdateHeads();
            ChangeVisibility(false);
        }
        
		// When the Waterstand's OnActionFinish is still pending, the carrier only hides the
		// heads and starts no new task.
		if(m_isAtHome && m_Home.GetComponent<Waterstand>().IsInvoking("OnActionFinish")) // if both were done very shortly already and arrive at home at the same time
		{
			m_Home.HideAllHeads();
		}
		else if(!Singleton<ChainManager>.Instance.startNextChainedTask(this))
		{
			if(!IsAtHome)
		    {
		        base.goBackHome();
		    }
		}
	}
	
	bool m_TempNotHome;
	public override bool IsAtHome
	{
		// A carrier refilling at home counts as away even though it is physically there.
		get{ return m_isAtHome && !m_TempNotHome; }
		set{ base.IsAtHome = value; }
	}
	
	public override void ChangeVisibility( bool visible)
    {
        base.ChangeVisibility(visible);
        UpdateWaterIcon();
    }
	
	private WaterSpawner m_Spawner;
	
	public void restartSpawn(WaterSpawner spawner)
	{
		m_Spawner = spawner;
		// Refill time is random within the spawner's range; the carrier pours, counts as busy and
		// moves to a free spot.
		Invoke("respawn", m_Spawner.getSpawnTime());
		setAnimation("General", "Pouring", 1.0f, 0);
		Busy = true;

        if (IsAtHome)
        {
            m_TempNotHome = true;
            m_Home.UpdateHeads();
            ChangeVisibility(true);
        }
		
		transform.position = m_Spawner.reserveSpawnPosition(this);
	}
	
	private void respawn()
	{
		// Tops up to exactly WaterSpawnAmount rather than adding to it, e.g. 1 carried and amount
		// 3 adds 2.
		AddWater(m_Spawner.WaterSpawnAmount - m_Water);
		readyForNextAction();
		
		// The spot is freed and the listener notified only after the carrier is ready again;
		// m_Spawner is then cleared.
		m_Spawner.clearSpawnReservation(this);
		m_Spawner.OnWaterSpawnEnd();
		m_Spawner = null;

		m_LockedToPump = false;
	}
	
	public void haltWaterSpawn()
	{
		// Cancels only a refill that is pending while the carrier is home; the carrier keeps the
		// water it has.
		if(m_isAtHome && IsInvoking("respawn"))
		{
			m_Spawner.clearSpawnReservation(this);
			CancelInvoke("respawn");
			readyForNextAction();
			m_LockedToPump = false;
		}
	}
	
	protected override void OnBoatArrivesLeaves(CreatureBase creature)
	{
		// if we were just dispatched, we can just keep going from there
		if(this == creature)
		{
			return;
		}
		else if(Busy)   // if one waterguy is done in between, and there is space at the pump, dispatch this one new, if he is busy, nothing happens anyway
		{
			return;
		}
		
		startNextAction();
	}
	
	/// <summary>
	/// Every step while any burglar is active raises the burglar notification.
	/// </summary>
	protected override void Step ()
	{
		base.Step ();
		if (GameWorld.Instance.AreAnyBurglarsActive())
		{
			Singleton<EventManager>.Instance.Trigger(GameEvent.ActorNotifiesBurglar, this);
		}
	}

	public bool IsStuckHome()
	{
		if(IsAtHome && m_Home.GetComponent<Waterstand>().IsInvoking("OnActionFinish"))
		{
			return true;
		}
		return false;
	}
	
	protected override void OnLevelFinished()
	{
		base.OnLevelFinished();
		
		if(IsInvoking("respawn"))
		{
			CancelInvoke("respawn");
		}
	}
}
