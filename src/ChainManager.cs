using System.Collections.Generic;
using UnityEngine;

public class ChainManager : Singleton<ChainManager> {

    private List<ObjectBase> m_ChainList;

    private ChainManager() {
        m_ChainList = new List<ObjectBase>();
    }

    /// <summary>
    /// Add to chain list.
    /// </summary>
    /// <param name='obj'>
    /// Obj.
    /// </param>
    public void AddToChainListToBeginning(ObjectBase obj) {
        if (!m_ChainList.Contains(obj)) {
            m_ChainList.Insert(0, obj);
            obj.SwitchChainTick();
            Singleton<AudioManager>.Instance.PlayFX("g_action_chained", obj.transform);
        }
    }

    /// <summary>
    /// Add to chain list.
    /// </summary>
    /// <param name='obj'>
    /// Obj.
    /// </param>
    public void AddToChainList(ObjectBase obj) {
        if (!obj.Chained) {
            obj.Chained = true;
            obj.PayForAction();
        }
        if (!m_ChainList.Contains(obj)) {
            m_ChainList.Add(obj);
            Singleton<AudioManager>.Instance.PlayFX("g_action_chained", obj.transform);
        }
    }

    /// <summary>
    /// Removes the last from chain list.
    /// </summary>
    public void RemoveLastFromChainList() {
        if(m_ChainList.Count > 0) {
            ObjectBase lastObj = m_ChainList[m_ChainList.Count - 1];
            lastObj.Chained = false;
            m_ChainList.Remove(lastObj);
            lastObj.RecoverPaymentForAction();
            Singleton<AudioManager>.Instance.PlayFX("g_action_unchained", lastObj.transform);
		}
    }

    /// <summary>
    /// Removes from chain list.
    /// </summary>
    /// <param name='obj'>
    /// Obj.
    /// </param>
    public void RemoveFromChainList(ObjectBase obj) {
        obj.Chained = false;
        m_ChainList.Remove(obj);
        obj.RecoverPaymentForAction();
        Singleton<AudioManager>.Instance.PlayFX("g_action_unchained", obj.transform);
    }

    /// <summary>
    /// Calculates path, set the ObjectBase, if found, then starts it.
    /// Removes the job from queue if the ObjectBase is fully assigned
    /// </summary>
    /// <param name="creature"></param>
    public bool startNextChainedTask(CreatureBase creature) {
        // Creatures that can be scared get no chained job while scared mode is on.
        if (GameWorld.Instance.IsScaredMode && creature.CanBeScared)
            return false;
        if (m_ChainList.Count > 0) {
            ObjectBase target;
            // List order is priority: the first target that needs this creature type and has a
            // path wins.
            for (int i = 0; i < m_ChainList.Count; i++) {
                target = m_ChainList[i];
                if (target.needsMoreCreaturesByType(creature.CreatureType)) {
                    if (creature.CreatureType == HumanResourceType.Waterguy) {
                        Waterguy wg = creature as Waterguy;
                        // Check if this creature can service the job
                        if (target.getRemainingWaterCost() > 0 && wg.GetWater() <= 0)
                            continue;
                        // No point in restart the job since we could not move it
                        if(wg.IsStuckHome())
                            continue;
                    }
                    // Returning right after a possible Remove keeps the loop from continuing over
                    // a modified list.
                    if (creature.findPath(target, cachePathLength: false, dontMultijobReserve: false)) {
                        target.startAction(creature);
                        // Job was fully assigned, do not try it on next workers
                        if(!target.needsMoreSentCreatures()) {
                            m_ChainList.Remove(target);
                        }
                        return true;
                    }
                    else {
                        // A failed path is cleared so it is not reused for the next target.
                        creature.clearCachedPath();
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Return true if there's a ObjectBase on the chaining list which still needs to be assigned.
    /// The creature that will be assigned might not be the same and DO NOT waste time calculating path
    /// </summary>
    public bool hasNextChainedTask(CreatureBase creature) {
        if (m_ChainList.Count > 0) {
            ObjectBase target;
            for (int i = 0; i < m_ChainList.Count; i++) {
                target = m_ChainList[i];
                if (target.needsMoreCreaturesByType(creature.CreatureType)) {
                    return true;
                }
            }
        }
        return false;
    }
}
