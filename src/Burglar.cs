/*
 * Drives a pooled burglar creature: once the spawner resets it, it wanders, picks the nearest
 * destroyed stealable object nobody is heading to, waits beside it, restores it and runs home
 * carrying it, while pickpocketing creatures on its own field. Action state lives in
 * m_CurrentAction and m_ActingRandomly, and Unity Invoke timers named StealAction and
 * EndIdleAction drive the delayed steps, so resets and interruptions cancel them first. When a
 * fake action starts on the burglar it drops its target and goes idle; when that action finishes
 * it escapes home at double guard speed, and OnHomeReturn hands it back to the spawner's pool.
 */
using System.Linq;
using UnityEngine;
using System;
using System.Collections.Generic;

public class Burglar : ObstacleCreature
{
    /// <summary>
    /// Waits are drawn with float Random.Range, whose bounds are inclusive, so an idle lasts 2 to 5
    /// seconds and a steal wait 5 to 10 seconds.
    /// </summary>
    private static float BURGLAR_MIN_IDLE = 2f;
    private static float BURGLAR_MAX_IDLE = 5f;

    private static float BURGLAR_MIN_WAIT_FOR_STEAL = 5f;
    private static float BURGLAR_MAX_WAIT_FOR_STEAL = 10f;

    /* steal resources */
    public static int[] BURGLAR_STEAL_RES = { 0, 0, 0, 0, -5 };
    /// <summary>
    /// Amounts passed to SubtractAllResources when pickpocketing, indexed by ResourceType; the
    /// special array is created zero-filled.
    /// </summary>
    public static int[] BURGLAR_STEAL_SPEC_RES = new int[GameWorld.NUM_RES];

    public bool IsAlive { get { return m_IsAlive; } set { m_IsAlive = value; } }

    /* variables to track action states */
    private bool m_IsAlive;
    private BurglarSpawner m_Spawner;
    private string m_CurrentAction;
    private bool m_IdleOnArrival;
    private ObjectBase m_StealItem;

    /// <summary>
    /// Creatures already robbed during this spawn; cleared in clearAllVariables so a reused burglar
    /// can rob them again.
    /// </summary>
    List<CreatureBase> m_PickpocketList;


    /// <summary>
    /// The burglar starts inactive and only acts after the spawner calls ResetAttackBurglar; the
    /// pickpocket handler checks m_IsAlive before robbing.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        m_PickpocketList = new List<CreatureBase>();
        
        clearAllVariables();

        m_IsAlive = false;
        IsAtHome = false;
        ChangeVisibility(true);
        m_AttackMode = false;
        m_ActingRandomly = false;

        _sfx.SFX = "g_burglar";
        _sfx.Interval = new Vector2(30, 45);

        Singleton<EventManager>.Instance.Bind(GameEvent.LevelFinished, this, (param) =>
        {
            OnLevelFinished();
        });

        Singleton<EventManager>.Instance.Bind(GameEvent.ActorNotifiesBurglar, this, (o) =>
        {
            OnActorNotifiesBurglar(o as CreatureBase);
        });
    }

    public void SetSpawner(BurglarSpawner spawner)
    {
        m_Spawner = spawner;
    }

    protected override void UpdateSpeed()
    {
        // While escaping the burglar moves at twice the security guard's balance speed, e.g. a
        // guard speed of 3 gives 6; any other action uses its own balance speed. PerformAIAction
        // sets m_CurrentAction before calling this, so that order matters.
        if (m_CurrentAction == "escape")
        {
            m_Speed = Singleton<BalanceManager>.Instance.GetCreatureById("securityguard").Speed*2;
        }
        else
        {
            m_Speed = m_CreatureData.Balance.Speed;
        }
    }

    public override string getRunAnimationName()
    {
        // Carrying takes priority over escaping, so a burglar fleeing with a stolen object plays
        // Carry rather than Escape.
        if (isCarrying())
        {
            return "Carry";
        }
        if (m_CurrentAction == "escape")
        {
            return "Escape";
        }
        return "Run";
    }

    /// <summary>
    /// Resets per-spawn state and cancels pending timers so a delayed StealAction or EndIdleAction
    /// from a previous spawn cannot fire on the reused instance.
    /// </summary>
    private void clearAllVariables()
    {
        m_CurrentAction = null;
        if (IsInvoking("StealAction"))
            CancelInvoke("StealAction");
        if (IsInvoking("EndIdleAction"))
            CancelInvoke("EndIdleAction");
        m_StealItem = null;
        m_carriedObject = null;
        m_IdleOnArrival = false;
        m_PickpocketList.Clear();
    }

    /* reseting existing creature instead of instantiating a new one */
    public void ResetAttackBurglar()
    {
        m_IsAlive = true;
        m_ActingRandomly = false;
        m_AttackMode = true;

        clearAllVariables();
        UpdateSpeed();

        // FakeDead stays true while the burglar roams and is cleared when it escapes or returns
        // home; the fake obstacle's creature counters restart for the new spawn.
        m_FakeObstacle.FakeDead = true;
        m_FakeObstacle.resetCreatureCounters();
        
        SwitchToRandomMove();
    }

    public void SwitchToAttackMode()
    {
        m_AttackMode = true;
        m_FakeObstacle.clearFieldLock();
    }

    private void SwitchToRandomMove()
    {
        m_CurrentAction = null;
        m_ActingRandomly = true;
        RandomMove(true);
    }

    public override void OnActionFinished(ObjectBase obj)
    {
        base.OnActionFinished(obj);
        // Resumes wandering only while alive, so a burglar that has returned home stays put.
        if (m_IsAlive)
            SwitchToRandomMove();
    }

    public override void OnArrival(Field target)
    {
        // The flag is consumed before base arrival handling, so the idle switch happens once, for
        // the arrival OnFakeActionStarted arranged.
        if (m_IdleOnArrival)
        {
            m_IdleOnArrival = false;
            SwitchToIdle();
        }
        base.OnArrival(target);
    }

    protected override bool OnHomeReturn()
    {
        m_FakeObstacle.FakeDead = false;
        m_IsAlive = false;

        // just in case
        if (m_FakeObstacle.Chained)
            Singleton<ChainManager>.Instance.RemoveFromChainList(m_FakeObstacle);

        // Hands the instance back to the spawner, which hides it, re-pools it and may restart the
        // spawn cycle.
        m_Spawner.BurglarKilled(this);

        return true;
    }

    public override void OnFakeActionStarted()
    {
        if (IsInvoking("StealAction"))
            CancelInvoke("StealAction");
        if (IsInvoking("EndIdleAction"))
            CancelInvoke("EndIdleAction");


        // Clearing IsBeingStolen lets FindNearestStealableResource offer the item to other
        // burglars again.
        if (m_StealItem != null){
            m_StealItem.IsBeingStolen = false;
            m_StealItem = null;
        }

        // A burglar on a directed action drops its path and data and walks to its own field so
        // OnArrival fires and turns the idle flag into SwitchToIdle; a wandering burglar idles at
        // its next arrival.
        if (!m_ActingRandomly)
        {
            m_path.Clear();
            m_data = null;
            // to set an arrival callback
            Goto_simple(ParentField);
        }

        m_IdleOnArrival = true;
    }

    public override void OnNonPlayerCreatureArrived()
    {
        // Runs on arrival at the steal target and needs m_StealItem set. The target is checked
        // again because it may have been repaired or had creatures sent on the way; if still free
        // the burglar waits 5 to 10 seconds before StealAction, otherwise it releases the item and
        // wanders.
        if (m_StealItem.isDead() && !m_StealItem.areAnyCreaturesSent())
        {
            setIdle();
            float time;
            time = UnityEngine.Random.Range(BURGLAR_MIN_WAIT_FOR_STEAL, BURGLAR_MAX_WAIT_FOR_STEAL);
            Invoke("StealAction", time);
        }
        else
        {
            m_StealItem.IsBeingStolen = false;
            m_StealItem = null;
            SwitchToRandomMove();
        }
    }

    public override void OnFakeActionFinished()
    {
        base.OnFakeActionFinished();

        SaveData data = Singleton<SaveManager>.Instance.ProfileData;

        // Update burglars count play stats
        data.TrophyBurglarCount++;

        // Update burglars count gamecenter achievement
        Singleton<SocialManager>.Instance.ReportAchievement("trophyRealBurglars", 1);

        // Unlock trophies
        switch (data.TrophyBurglarCount)
        {
            // Tiers unlock only on the exact counts 1, 25 and 100, so each tier fires once as the
            // count passes it.
            case 1: data.UnlockTrophy("trophyRealBurglars", 1); break;
            case 25: data.UnlockTrophy("trophyRealBurglars", 2); break;
            case 100: data.UnlockTrophy("trophyRealBurglars", 3); break;
        }

        Singleton<AudioManager>.Instance.PlayFX("g_anim_security_chase", transform);
        PerformAIAction("escape");
    }

    public void SwitchToIdle()
    {
        m_ActingRandomly = false;
        setIdle();
    }

    public override void PerformAIAction(string action)
    {
        // Actions are dispatched by string; an unrecognised name only stores itself as
        // m_CurrentAction and stops random movement.
        m_ActingRandomly = false;
        m_CurrentAction = action;

        if (action == "steal"){
            ObjectBase resource = FindNearestStealableResource();

            // The item is reserved only when Goto succeeds, so an unreachable target is never left
            // marked IsBeingStolen.
            if (resource != null && Goto(resource)){
                m_StealItem = resource;
                m_StealItem.IsBeingStolen = true;
            }
            else{
                SwitchToRandomMove();
            }
        }

        else if (action == "goHome"){
            GotoHome();
        }

        else if (action == "escape"){
            // A target is still held when this is reached from StealAction, so the steal sound
            // plays then.
            if (m_StealItem != null)
                Singleton<AudioManager>.Instance.PlayFX("g_burglar_steal",transform);
            Singleton<AudioManager>.Instance.PlayFX("g_worker_run",transform);
            // FakeDead is cleared and speed recomputed after m_CurrentAction became escape, giving
            // the doubled speed on the way home.
            m_FakeObstacle.FakeDead = false;
            UpdateSpeed();
            GotoHome();
        }

        else if (action == "idle"){
            // Idle ends after 2 to 5 seconds through EndIdleAction, which resumes random movement.
            setIdle();
            float time;
            time = UnityEngine.Random.Range(BURGLAR_MIN_IDLE, BURGLAR_MAX_IDLE);
            Invoke("EndIdleAction", time);
        }
    }

    private void EndIdleAction()
    {
        SwitchToRandomMove();
    }

    private void StealAction()
    {
        // The target is checked again at the end of the wait: if still destroyed with no creature
        // sent, the burglar carries it, removes it and its own fake obstacle from any chain,
        // restores it with makeAlive and flees.
        m_StealItem.IsBeingStolen = false;

        // if resource is still destroyed, steal it
        if (m_StealItem.isDead() && !m_StealItem.areAnyCreaturesSent())
        {
            m_carriedObject = m_StealItem;

            if (m_StealItem.Chained)
                Singleton<ChainManager>.Instance.RemoveFromChainList(m_StealItem);

            if (m_FakeObstacle.Chained)
                Singleton<ChainManager>.Instance.RemoveFromChainList(m_FakeObstacle);

            m_StealItem.makeAlive();

            PerformAIAction("escape");
        }
        else
        {
            m_StealItem.IsBeingStolen = false;
            m_StealItem = null;
            SwitchToRandomMove();
        }
    }

    /* Returns nearests stealable object. Returns null if no stealable object found */
    private ObjectBase FindNearestStealableResource()
    {
        // Linear scan over every Stealable-tagged object, each expected to carry an ObjectBase;
        // eligible means destroyed, unreserved and with no creatures sent. The first eligible one
        // sets the baseline distance and later ones replace it only when strictly closer, so ties
        // keep the earlier one.
        var objects = GameObject.FindGameObjectsWithTag("Stealable");
        float nearestDistance = 0;
        ObjectBase nearestObject = null;
        ObjectBase tempObject = null;

        float tempDistance;

        foreach (var o in objects)
        {
            tempObject = o.GetComponent<ObjectBase>();

            if (!tempObject.IsBeingStolen && 
                (tempObject.isDead() && !tempObject.areAnyCreaturesSent()))
            {
                if (nearestObject != null)
                {
                    tempDistance = Vector3.Distance(transform.position, tempObject.transform.position);
                    if (tempDistance < nearestDistance)
                    {
                        nearestObject = tempObject;
                        nearestDistance = tempDistance;
                    }
                }
                else
                {
                    nearestObject = tempObject;
                    nearestDistance = Vector3.Distance(transform.position, tempObject.transform.position);
                }
            }
        }

        return nearestObject;
    }

    protected override void Step()
    {
        base.Step();

        // Broadcasts on every step; the burglar itself listens for ActorNotifiesBurglar, which
        // lands in OnActorNotifiesBurglar.
        Singleton<EventManager>.Instance.Trigger(GameEvent.BurglarNotifiesActor, this);
    }

    /// <summary>
    /// Skips when inactive or when cash is below the negated Cash entry of BURGLAR_STEAL_RES, e.g.
    /// an entry of -5 needs at least 5 cash. Otherwise a creature on the burglar's field is robbed
    /// once per spawn.
    /// </summary>
    private void OnActorNotifiesBurglar(CreatureBase creature)
    {
        // Burglar not activated.
        if (!m_IsAlive || Singleton<ResourceManager>.Instance.GetResource(ResourceType.Cash) < -BURGLAR_STEAL_RES[(int)ResourceType.Cash])
        {
            return;
        }

        // Pickpocket only once from each character.
        if (creature.ParentField == ParentField && !IsOnPickpocketedList(creature))
        {
            Singleton<ResourceManager>.Instance.SubtractAllResources(BURGLAR_STEAL_RES, BURGLAR_STEAL_SPEC_RES, false, gameObject);
            AddToPickpocketedList(creature);
        }
    }

    public void AddToPickpocketedList(CreatureBase creature)
    {
        m_PickpocketList.Add(creature);
    }

    public bool IsOnPickpocketedList(CreatureBase creature)
    {
        return m_PickpocketList.Contains(creature);
    }

    public override bool CanWalkOn(Field field)
    {
        // Any field that is not water is walkable.
        return field.IsWater == false;
    }

    private void OnLevelFinished()
    {
        // Both timers are cancelled before idling so no delayed steal or wander restarts the
        // burglar after the level ends.
        if (IsInvoking("StealAction"))
            CancelInvoke("StealAction");
        if (IsInvoking("EndIdleAction"))
            CancelInvoke("EndIdleAction");
        SwitchToIdle();
    }
}
