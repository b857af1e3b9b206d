/*
 * A ghost creature backed by a fake obstacle. GhostSpawner keeps ghosts in a pool and sets one
 * alive and wandering with ResetAttackGhost. When the fake obstacle's action arrives, the ghost
 * plays its death animation, and killYourself then counts the kill toward the trophy. A ghost with
 * a home goes back to its spawner, while one without a home is destroyed.
 */
using UnityEngine;
using System;

public class Ghost : ObstacleCreature
{
	bool m_IsAlive;
	
	public bool IsAlive { get { return m_IsAlive; } set { m_IsAlive = value; } }
	
	protected override void Awake()
	{
		base.Awake();
		m_FakeObstacle.FakeDead = true;
		m_IsAlive = false;
		IsAtHome = false;
		ChangeVisibility(true);
		
		m_AttackMode = false;
		m_ActingRandomly = false;
		
		_sfx.SFX = "g_ghost";
		_sfx.Interval = new Vector2(15, 30);
		
		setAnimation("General", "Idle", 1, UnityEngine.Random.value);
	}
	
	public override string UniqueID
	{
		get
		{
			// Ghosts owned by a spawner return null and so have no saved state of their own; only
			// ghosts without a home are keyed by name and position.
			if(m_Home != null) return null;
			else return string.Format("{0}_{1}_{2}_creature", name, transform.position.x, transform.position.y);
		}
	}
	
	public override void StateContextNotFound()
	{
		// When no saved state is found, a ghost without a home removes itself; ghosts owned by a
		// spawner are left alone.
		if (m_Home != null)
			return;
		
		killYourself();
	}
	
	protected override void UpdateSpeed()
	{
		// Speed comes straight from balance data, with no further adjustment.
		m_Speed = m_CreatureData.Balance.Speed;
	}
	
	public void SwitchToAttackMode()
	{
		m_FakeObstacle.FakeDead = false;
		// The fake obstacle switches to the subtype named by its balance ID with "Evil" appended.
		m_FakeObstacle.switchSubType(m_FakeObstacle.ObjectLevelObject.BalanceID + "Evil", false, false);
		m_FakeObstacle.clearFieldLock();
	}
	
	public void ResetAttackGhost()
	{
		if (m_FakeObstacle)
			m_FakeObstacle.FakeDead = true;
		m_FakeObstacle.resetCreatureCounters();
		
		m_AttackMode = true;
		m_ActingRandomly = true;
		m_IsAlive = true;
		RandomMove(true);
	}
	
	public override void OnArrival(Field target)
	{
		base.OnArrival(target);
				
		// A ghost that was wandering at random keeps doing so on arrival; otherwise it goes idle.
		if (!m_ActingRandomly)
        	SwitchToIdle ();
	}
	
	public override void OnFakeActionStarted()
	{
		m_ActingRandomly = false;
	}
	public override void OnFakeCreatureArrived (float workTime =0) {
		SwitchToDeath(workTime);
	}	
	public override void OnFakeActionFinished ()
	{
		Utils.SetVisible(gameObject, false);
		
		base.OnFakeActionFinished();
	}
	
	public void SwitchToIdle()
	{
		if (m_AttackMode)
		{
			m_AttackMode = false;
			m_ActingRandomly = false;
			
			setIdle();
		}
	}
	
	public void SwitchToDeath(float workTime)
	{
		setAnimation("General", "Dead", workTime, 0);
		Singleton<AudioManager>.Instance.PlayFX("g_ghost_disappear", transform);
		// killYourself runs 0.1 seconds after the death animation's workTime has passed.
		Invoke("killYourself", workTime + 0.1f);
	}
	
	protected override void killYourself()
	{
		m_IsAlive = false;
		
		SaveData data = Singleton<SaveManager>.Instance.ProfileData;
		// Every kill raises the profile ghost count, and the trophy tiers unlock exactly at 1, 25
		// and 100 kills.
		data.TrophyGhostCount++;

        Singleton<SocialManager>.Instance.ReportAchievement("trophyRealGhosts", 1);

		switch (data.TrophyGhostCount)
		{
		case 1:
				data.UnlockTrophy("trophyRealGhosts", SaveData.TrophyValue.Bronze);
			break;
		case 25:
				data.UnlockTrophy("trophyRealGhosts", SaveData.TrophyValue.Silver);	
			break;
		case 100:
				data.UnlockTrophy("trophyRealGhosts", SaveData.TrophyValue.Gold);
			break;
		}
		
		// A ghost from a spawner goes back to that spawner's pool rather than being destroyed.
		if (m_Home != null)
		{
			GhostSpawner spawner = m_Home.GetComponent<GhostSpawner>();
			spawner.GhostKilled(this);
		}
		else
		{
			base.killYourself();
		}
	}
}
