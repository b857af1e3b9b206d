/*
 * A levelling pier. The saved frame gives its level, and each level spawns one more boat from
 * m_BoatBase. The first completed build counts toward pier trophies, which unlock only at exactly
 * 1, 10 and 50. A built pier reports itself as run-through.
 */
using UnityEngine;

public class Pier : LevelingObstacle
{
	public Boat[] m_BoatBase;

	public GameObject m_BuildIcon;

	public GameObject m_UpgradeIcon;

	private bool m_bPierBuilt;

	protected override void Start()
	{
		base.Start();
		Utils.SetVisible(m_UpgradeIcon, false);
		Utils.SetVisible(m_BuildIcon, false);
		m_maxLevel = Singleton<LevelManager>.Instance.CurrentLevel.PierLev;
		// Any frame above 0 means the pier was already built.
		m_bPierBuilt = m_FrameAssist.Frame > 0;
		setLevel(m_FrameAssist.Frame, true);
	}

	public override void Save(StateContext ctx)
	{
		base.Save(ctx);
		ctx["pierBuilt"] = m_bPierBuilt;
	}

	public override void Load(StateContext ctx)
	{
		base.Load(ctx);
		// Load can only set the built flag, never clear it.
		if (System.Convert.ToBoolean(ctx["pierBuilt"]))
		{
			m_bPierBuilt = true;
		}
	}

	protected override void OnActionFinish()
	{
		if (!m_bPierBuilt)
		{
			m_bPierBuilt = true;
			SaveData profileData = Singleton<SaveManager>.Instance.ProfileData;
			profileData.TrophyPierCount++;
			Singleton<SocialManager>.Instance.ReportAchievement("trophyRealPier", 1);
			switch (profileData.TrophyPierCount)
			{
			case 1:
				profileData.UnlockTrophy("trophyRealPier", 1);
				break;
			case 10:
				profileData.UnlockTrophy("trophyRealPier", 2);
				break;
			case 50:
				profileData.UnlockTrophy("trophyRealPier", 3);
				break;
			}
		}
		base.OnActionFinish();
	}

	protected override void setLevel(int level, bool init)
	{
		base.setLevel(level, init);
		if (m_level > 0)
		{
			Utils.SetVisible(m_BuildIcon, false);
			if (isDead())
			{
				// While awaiting work, the pier switches to the next level's subtype: at level 1
				// the original ID gets "2" appended.
				switchSubType(m_originalBalanceID + (level + 1), false);
				Utils.SetVisible(m_UpgradeIcon, true);
			}
			else
			{
				Utils.SetVisible(m_UpgradeIcon, false);
			}
		}
		else
		{
			Utils.SetVisible(m_BuildIcon, true);
		}
		spawnBoats(init);
	}

	private void spawnBoats(bool dontMakeReachable = false)
	{
		// Boats 0 to m_level − 1 are spawned, so m_BoatBase needs at least m_level entries.
		for (int i = 0; i < m_level; i++)
		{
			if (!m_BoatBase[i].isSpawned())
			{
				m_BoatBase[i].spawnBoat(dontMakeReachable);
			}
		}
	}

	public override bool isRunThrough()
	{
		return m_bPierBuilt;
	}
}
