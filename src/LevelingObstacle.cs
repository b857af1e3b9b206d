/*
 * Obstacle whose level starts at 0 and rises by one each time an action on it finishes. The level
 * selects the sprite frame (the overlay uses level+1) and is saved and restored under the "level"
 * key.
 */
using System;
using UnityEngine;

/// <summary>
/// Obstacle that can have different levels and is decomposed each time you hit it.
/// </summary>
public class LevelingObstacle : Obstacle {

	protected int m_level;
	protected string m_originalBalanceID;
	protected int m_maxLevel;

	protected override void Start() {
		base.Start();
		m_level = 0;
		m_originalBalanceID = m_LevelObject.BalanceID;
		m_maxLevel = 0;
	}

	public override void Save (StateContext ctx)
	{
		ctx["level"] = m_level;
		base.Save (ctx);
	}

	public override void Load (StateContext ctx)
	{
		// The level comes back as an object, so it is converted to an int before use.
		int level = Convert.ToInt32(ctx["level"]);
		// setLevel runs only when the level changed, which skips a redundant frame update.
		if(m_level != level) {
			setLevel(level, false);
		}
		base.Load(ctx);
	}

	public override bool isDead ()
	{
		// With m_maxLevel still at the 0 set in Start, no level of 0 or more counts as dead.
		return m_level < m_maxLevel;
	}

	public string getOriginalBalanceID() {
		return m_originalBalanceID;
	}

	protected override int getLivingOverlayFrame() {
		return m_level+1;
	}

	protected override int getLivingFrame() {
		return m_level;
	}
	
	protected virtual void setLevel(int level, bool init) {
		m_level = level;
		SetFrame(getLivingFrame());
	}

	protected override void OnActionFinish() {
		base.OnActionFinish();
		// Upgrades are counted only when the obstacle was already above level 0.
		if (m_level > 0)
		{
			SaveData save = Singleton<SaveManager>.Instance.ProfileData;
			save.TrophyUpgradesCount++;
			Singleton<SocialManager>.Instance.ReportAchievement("trophyRealUpgrades", 1);
			// The checks use exact counts, so each trophy tier unlocks once: tier 1 at 1 upgrade,
			// tier 2 at 100 and tier 3 at 500.
			switch (save.TrophyUpgradesCount) {
			case 1:
				save.UnlockTrophy("trophyRealUpgrades", 1);
				break;
			case 100:
				save.UnlockTrophy("trophyRealUpgrades", 2);
				break;
			case 500:
				save.UnlockTrophy("trophyRealUpgrades", 3);
				break;
			default:
				break;
			}
		}
		
		// Runs after the counting, so the check above sees the level from before this action.
		setLevel(m_level + 1, false);
	}

	public override int GetRaycastPriority() {
		return SortedRaycast.DEFAULT_PRIORITY;
	}
}
