/*
 * Runs a levelled stand that owns a generated-resource object and respawns it on a timer. Start
 * classifies the stand by substrings of its balance ID, which sets its maximum level and decides
 * whether it counts toward the stand trophies. It then sets the initial level from the current
 * frame. setLevel switches the resource's subtype for each level and shows the build or upgrade
 * icon; the stand stays dead, and so upgradable, while its level is below the maximum.
 * restartSpawn schedules respawnResource with Invoke and records the start time, so
 * OnBonusFastStand can rescale the remaining time when the fast-stand bonus changes.
 */
using System;
using UnityEngine;

public class Stand : LevelingObstacle 
{
    public GameObject m_GeneratedResource;
    public GameObject m_BuildIcon;
    public GameObject m_UpgradeIcon;
    /// <summary>
    /// When true, isDead always returns false, and the generated resource is switched only on the
    /// init call of setLevel.
    /// </summary>
    public bool m_IsStatic; // ToolsStand

    /// <summary>
    /// Resource object this stand respawns. StandGeneral points it at a different instance on each
    /// respawn.
    /// </summary>
    protected ObjectBase m_GenResObject;
    /// <summary>
    /// Optional worker object. It is visible while a respawn is pending and at level end.
    /// </summary>
    private GameObject m_StandWorker;

    /// <summary>
    /// Supplies MinTime and MaxTime, which are divided by 1000 when the delay is computed, and the
    /// Color used to build subtype names.
    /// </summary>
    private BalanceManager.ResourceData m_GeneratedResourceData;
    /// <summary>
    /// Subtype prefix; a Color of "wood" gives "woodResStand", to which "One" through "Four" is
    /// appended. It is not set for general and switch stands.
    /// </summary>
    private string m_CurrentGeneratedResource;

    /// <summary>
    /// Time.timeSinceLevelLoad at the moment the pending respawn was scheduled or last rescaled.
    /// </summary>
    private float m_ResSpawnStartTime;
    /// <summary>
    /// Length in seconds of the pending respawn, counted from m_ResSpawnStartTime.
    /// </summary>
    private float m_CurrentResSpawnTime;

    private StandType m_StandType;

    private enum StandType {
        None,
        WoodStand, SeedStand, ToolStand, RockStand, GeneralStand, SwitchStand // M03 :: SwitchStand
    }

    public void ConnectStandWorker(GameObject standWorker)
    {
        // A null worker is ignored. A connected worker starts hidden.
        if (standWorker != null)
        {
            m_StandWorker = standWorker;
            Utils.SetVisible(m_StandWorker, false);
        }
    }

    protected override void Start()
    {
        base.Start();
        Utils.SetVisible(m_UpgradeIcon, false);
        Utils.SetVisible(m_BuildIcon, false);

        // Without a connected resource, Start stops here and skips classification, level setup and
        // the bonus binding.
        if (m_GeneratedResource == null)
        {
            Debug.LogError("STAND ERROR: No connected resource!");
            return;
        }

        m_GenResObject = m_GeneratedResource.GetComponent<ObjectBase>();
        m_GenResObject.setOwnedByStand(this);

        m_GeneratedResourceData = BalanceManager.Instance.GetResourceById(m_LevelObject.Balance.SpawnType);
        
        // Contains is checked in this order and the first match wins. Only the wood, seed, tool
        // and rock stands increase TrophyStandCount. A stand of type None keeps the m_maxLevel it
        // already had.
        if (m_originalBalanceID.Contains("WoodStand"))
        {
            m_StandType = StandType.WoodStand;
            m_maxLevel = LevelManager.Instance.CurrentLevel.WoodStandLev;
            GameWorld.Instance.TrophyStandCount++;
        }
        else if (m_originalBalanceID.Contains("SeedStand"))
        {
            m_StandType = StandType.SeedStand;
            m_maxLevel = LevelManager.Instance.CurrentLevel.SeedStandLev;
            GameWorld.Instance.TrophyStandCount++;
        }
        else if (m_originalBalanceID.Contains("ToolStand"))
        {
            m_StandType = StandType.ToolStand;
            m_maxLevel = LevelManager.Instance.CurrentLevel.ToolStandLev;
            GameWorld.Instance.TrophyStandCount++;
        }
        else if (m_originalBalanceID.Contains("RockStand"))
        {
            m_StandType = StandType.RockStand;
            m_maxLevel = LevelManager.Instance.CurrentLevel.RockStandLev;
            GameWorld.Instance.TrophyStandCount++;
        }
        else if (m_originalBalanceID.Contains("GeneralStand"))
        {
            m_StandType = StandType.GeneralStand;
            m_maxLevel = LevelManager.Instance.CurrentLevel.GeneralStandLev;
        }
        else if (m_originalBalanceID.Contains("SwitchStand"))
        {
            m_StandType = StandType.SwitchStand;
            m_maxLevel = 1;
        }
        else
        {
            m_StandType = StandType.None;
        }

        // M03
        if (m_StandType != StandType.GeneralStand && m_StandType != StandType.SwitchStand)
        {
            m_CurrentGeneratedResource = m_GeneratedResourceData.Color + "ResStand";
        }

        // The starting level is the object's frame. Frame 0 gives level 0, which shows the build
        // icon and puts the resource on frame 1.
        setLevel(m_FrameAssist.Frame, true);
        resetCreatureCounters();

        Singleton<EventManager>.Instance.Bind(GameEvent.BonusFastStand, this, delegate(object param)
        {
            OnBonusFastStand();
        });
    }

    public override void Load(StateContext ctx)
    {
        base.Load(ctx);

        // After loading, a built stand whose resource is not dead starts its respawn timer again.
        if (m_level > 0 && !m_GenResObject.isDead())
        {
            restartSpawn();
        }
    }

    public override void OnCreatureArrived(CreatureBase creature)
    {
        base.OnCreatureArrived(creature);
        // Only player creatures cancel a pending respawn; other arrivals leave the timer running.
        if (creature.IsPlayerCreature)
        {
            stopRespawn();
        }
    }

    protected override void OnActionFinish()
    {
        base.OnActionFinish();

        // After a build or upgrade, the respawn timer restarts unless the resource is dead.
        if (!m_GenResObject.isDead())
        {
            restartSpawn();
        }
    }

    public override bool isDead()
    {
        if (m_IsStatic)
        {
            // static stands (ToolsStand) are always alive
            return false;
        }

        // For example, with a maximum of 4, level 2 counts as dead, so the stand can still be
        // upgraded; level 4 does not.
        return m_level < m_maxLevel;
    }

    protected override void setLevel(int level, bool init)
    {
        base.setLevel(level, init); 

        if (level > 0)
        {
            if (m_IsStatic)
            {
                // static stands (ToolsStand) do not have different level frames
                if (init)
                {
                    switchGeneratedResource();
                }
            }
            else
            {
                if (init)
                {
                    // On the init call only, the resource goes back to frame 0 before its subtype
                    // is chosen.
                    m_GenResObject.SetFrame(0);
                }
                
                switchGeneratedResource();

                   
                // Below the maximum, the stand moves to the next level's subtype; at level 2 the
                // original ID gets "3" appended, and the upgrade icon is shown. At the maximum the
                // creature counters are zeroed instead.
                if (isDead())
                {
                    switchSubType(m_originalBalanceID + (level + 1), false, false);
                    Utils.SetVisible(m_UpgradeIcon, true);
                }
                else
                {
                    Utils.SetVisible(m_UpgradeIcon, false);

                    // last upgarde
                    m_CreaturesArrived = 0;
                    m_CreaturesSent = 0;
                }

                Utils.SetVisible(m_BuildIcon, false);
            }
        }
        else
        {
            // Level 0 means the stand is not built yet: the resource is put on frame 1 and only
            // the build icon is shown.
            m_GenResObject.SetFrame(1);

            Utils.SetVisible(m_BuildIcon, true);
            Utils.SetVisible(m_UpgradeIcon, false);
        }

        // Every counted stand reaching level 4 adds to the count; the trophy unlocks when the count equals
        // the number of counted stands.
        if (level == 4 && m_StandType != StandType.GeneralStand && m_StandType != StandType.SwitchStand)
        {
            GameWorld.Instance.TrophyStandLevelFourCount++;
            if(GameWorld.Instance.TrophyStandCount > 0 && GameWorld.Instance.TrophyStandLevelFourCount == GameWorld.Instance.TrophyStandCount)
            {
                SaveManager.Instance.ProfileData.UnlockTrophy("trophyRealAllStandsLevel4", 3);
                SocialManager.Instance.UnlockAchievement("trophyRealAllStandsLevel4", 3);
            }
        }
    }

    protected virtual void switchGeneratedResource()
    {
        // Levels outside 1 to 4 leave the resource subtype as it is.
        switch (m_level)
        {
            case 1:
                m_GenResObject.switchSubType(m_CurrentGeneratedResource + "One", false, true);
                break;
            case 2:
                m_GenResObject.switchSubType(m_CurrentGeneratedResource + "Two", false, true);
                break;
            case 3:
                m_GenResObject.switchSubType(m_CurrentGeneratedResource + "Three", false, true);
                break;
            case 4:
                m_GenResObject.switchSubType(m_CurrentGeneratedResource + "Four", false, true);
                break;
        }
    }

    public void restartSpawn()
    {
        // At most one respawn is pending at a time. Nothing is scheduled while OnActionFinish or
        // respawnResource is already waiting to run.
        if (IsInvoking("OnActionFinish"))
        {
            return;
        }
        if (IsInvoking("respawnResource"))
        {
            return;
        }

        if (m_StandWorker != null)
        {
            Utils.SetVisible(m_StandWorker, true);
        }

        if (LevelManager.Instance.LevelID == "f01")
        {
            m_CurrentResSpawnTime = 4;
        }
        else
        {
            // The random delay is given in milliseconds; with MinTime 3000 and MaxTime 6000 the
            // wait is between 3 and 6 seconds. The level "f01" always waits 4 seconds.
            m_CurrentResSpawnTime = Convert.ToSingle(UnityEngine.Random.Range(m_GeneratedResourceData.MinTime, m_GeneratedResourceData.MaxTime)) / 1000;
        }

        m_ResSpawnStartTime = Time.timeSinceLevelLoad;
        
        if(BonusMenu.FastStand)
        {
            // The bonus modifier scales the wait; a modifier of 0.5 halves it.
            m_CurrentResSpawnTime *= BonusMenu.Instance.GetModifier("fastStand");
        }
        
        Invoke("respawnResource", m_CurrentResSpawnTime);
    }

    protected virtual void respawnResource()
    {

        if (m_StandWorker != null)
        {
            Utils.SetVisible(m_StandWorker, false);
        }
        
        // Calls makeDead on the resource object, then plays a sound chosen by the resource's
        // balance ID prefix, with a generic sound as the fallback.
        m_GenResObject.makeDead();

            if (m_GenResObject.ObjectLevelObject.BalanceID.StartsWith("rockResStand"))
            {
                Singleton<AudioManager>.Instance.PlayFX("g_respawn_rock", transform);
            }
            else if (m_GenResObject.ObjectLevelObject.BalanceID.StartsWith("seedResStand"))
            {
                Singleton<AudioManager>.Instance.PlayFX("g_respawn_seed", transform);
            }
            else if (m_GenResObject.ObjectLevelObject.BalanceID.StartsWith("toolResStand"))
            {
                Singleton<AudioManager>.Instance.PlayFX("g_respawn_tool", transform);
            }
            else if (m_GenResObject.ObjectLevelObject.BalanceID.StartsWith("woodResStand"))
            {
                Singleton<AudioManager>.Instance.PlayFX("g_respawn_wood", transform);
            }
            else
            {
                Singleton<AudioManager>.Instance.PlayFX("g_respawn_resource", transform);
            }

        
        
    }

    private void stopRespawn()
    {
        // The worker is hidden only if a respawn was actually pending.
        if (IsInvoking("respawnResource"))
        {
            CancelInvoke("respawnResource");

            if (m_StandWorker != null)
            {
                Utils.SetVisible(m_StandWorker, false);
            }
        }
    }

    protected override void OnLevelFinished()
    {
        base.OnLevelFinished();

        stopRespawn();
        // At level end, built stands show their worker playing the "Happy" animation.
        if (m_level > 0 && m_StandWorker != null)
        {
            Utils.SetVisible(m_StandWorker, true);
            m_StandWorker.GetComponent<Animator>().Play("Happy");
        }
    }
    
    private void OnBonusFastStand ()
    {
        // Runs only while a respawn is pending. The remaining time is rescaled and the respawn is
        // scheduled again.
        if (IsInvoking("respawnResource"))
        {
            CancelInvoke("respawnResource");

            if (m_StandWorker != null)
            {
                if(BonusMenu.FastStand)
                {
                    // The worker animates faster while the bonus is on; a modifier of 0.5 gives an
                    // animation speed of 2.
                    m_StandWorker.GetComponent<Animator>().speed = 1.0f / BonusMenu.Instance.GetModifier("fastStand");
                }
                else
                {
                    m_StandWorker.GetComponent<Animator>().speed = 1.0f;
                }
            }


            // calculate time that is left from the last scheduling (restartSpawn() or this) compared to current time
            float now = Time.timeSinceLevelLoad;
            // Example: a respawn of 8 seconds scheduled at 10 seconds, with now at 14 seconds,
            // leaves 4 seconds. Turning the bonus on with a modifier of 0.5 makes that 2 seconds;
            // turning it off divides by the modifier, which gives 8.
            m_CurrentResSpawnTime = m_CurrentResSpawnTime - (now - m_ResSpawnStartTime);

            if(BonusMenu.FastStand)
            {
                m_CurrentResSpawnTime *= BonusMenu.Instance.GetModifier("fastStand");
            }
            else
            {
                m_CurrentResSpawnTime /= BonusMenu.Instance.GetModifier("fastStand");
            }

            // Make sure the value is inside [0,MaxTime]
            m_CurrentResSpawnTime = Math.Min(Math.Max(0.0f, m_CurrentResSpawnTime), m_GeneratedResourceData.MaxTime);
            // Resetting the start time means a later bonus change measures from this rescale, not
            // from the original schedule.
            m_ResSpawnStartTime = now;

            Invoke("respawnResource", m_CurrentResSpawnTime);
        }
        
        return;
        
    }
}
