/*
 * Runs a security guard in thief mode. It walks between neighbouring fields at random, sometimes
 * idles, and chases the thief-mode worker away when it comes within catch range while not already
 * escaping. Every Step checks that distance before the base step. While m_ActingRandomly is set,
 * each arrival starts the next random move. The chase and idle actions use Invoke timers to return
 * to random movement, and level end cancels those timers and leaves the guard idle.
 */
using System;
using UnityEngine;

public class SecurityguardThiefMode : CreatureBase
{
    // TIMES ARE IN SECONDS
    private static float SECURITY_MIN_IDLE = 2f;
    private static float SECURITY_MAX_IDLE = 10f;
    private static float SECURITY_CATCH_IDLE = 2f;
    /// <summary>
    /// Compared with Vector3.Distance, so this is a distance in world units, not a time.
    /// </summary>
    private static float SECURITY_CATCH_TOLERATION = 70f;

    private string m_CurrentAction;
    protected Field m_PrevRandomField;

    /// <summary>
    /// While true, every arrival at a field starts another random move. Chasing and level end clear
    /// it.
    /// </summary>
    private bool m_ActingRandomly;
    
	// Use this for initialization
	protected override void Awake() 
    {
        base.Awake();

        m_CurrentAction = null;

        // Needed to support griminformer
        ChangeVisibility(true);
        Singleton<EventManager>.Instance.Bind(GameEvent.LevelFinished, this, delegate(object param)
        {
            OnLevelFinished();
        });

        // Needed to be able to use messages
        if (ParentField == null)
        {
            // Used as a fallback when no parent field has been assigned.
            ParentField = Field.FindNearest(this);
        }
	}

    private void Start()
    {
        SwitchToRandomMove();
    }

    protected override void Step()
    {
        // The catch check runs on every step, before the base step.
        CheckCatchToleration();

        // base step
        base.Step();
    }

    //----------------------------------------------------------
    // SECURITYGUARD ACTIONS

    public override void OnArrival(Field target)
    {
        base.OnArrival(target);

        if (m_ActingRandomly)
        {
            RandomMove(false);
        }
    }

    public void CheckCatchToleration()
    {
        // Only the false case is handled, so nothing happens while the thief-mode worker is
        // escaping.
        switch (GameWorld.Instance.ThiefModeWorker.ThiefModeEscaping)
        {
            case false:
                if (Vector3.Distance(this.transform.position, GameWorld.Instance.ThiefModeWorker.transform.position) < SECURITY_CATCH_TOLERATION)
                {
                    PerformAIAction("chaseaway");
                }
                break;
        }
    }
    
    //----------------------------------------------------------
    // RANDOM ACTIONS
    
    private void PerformAIAction(string action)
    {
        m_CurrentAction = action;
        
        if(action == "chaseaway")
        {
            // Random movement stops so arrivals cannot start new moves during the catch animation.
            // SwitchToRandomMove turns it back on after SECURITY_CATCH_IDLE seconds.
            m_ActingRandomly = false;
            LookAt(GameWorld.Instance.ThiefModeWorker.ParentField);
            setAnimation("Catch", null);
            GameWorld.Instance.ThiefModeWorker.ThiefModeEscape();
            // After SECURITY_CATCH_IDLE second but start anim just before to link both anims
            Invoke("SwitchToRandomMove", SECURITY_CATCH_IDLE);
            return;
        }
        else if(action == "idle")
        {
            setIdle();
            // The idle time is a random float from 2 to 10 seconds. m_ActingRandomly stays set, so
            // the next move starts when EndIdleAction runs. Any other action name only records
            // m_CurrentAction.
            float duration = UnityEngine.Random.Range(SECURITY_MIN_IDLE, SECURITY_MAX_IDLE);
            Invoke("EndIdleAction", duration);
            return;
        }
    }
    
    private void EndIdleAction() 
    {
        SwitchToRandomMove();
    }

    private void SwitchToRandomMove()
    {
        m_CurrentAction = null;
        m_ActingRandomly = true;

        // Passes true so the first move after an action cannot roll another action straight away.
        RandomMove(true);
    }
    
    private void OnLevelFinished()
    {
        // The level end cancels pending idle and chase-off timers so the guard stays idle.
        if(IsInvoking("EndIdleAction"))
        {
            CancelInvoke("EndIdleAction");
        }
        // Cancelled without checking first, because CancelInvoke with no pending call does
        // nothing.
        CancelInvoke("SwitchToRandomMove");

        m_ActingRandomly = false;
        setIdle();
    }
    
    public void RandomMove(bool dontRandomize = false)
    {
        // The guard does not move while chasing, after the level has ended, or without a parent
        // field.
        if(!m_ActingRandomly)
            return;
		
		if(m_ParentField == null)
			return;

        setAnimation("Run", null);
        
        // Random.value is in the range 0 to 1, so an ActionChance of 0.3 runs RandomBehavior on
        // about 30% of arrivals instead of moving.
        if(!dontRandomize && UnityEngine.Random.value < m_CreatureData.Balance.ActionChance)
        {
            string rndAction = m_CreatureData.Balance.RandomBehavior;
            if(!string.IsNullOrEmpty(rndAction))
            {
                PerformAIAction(rndAction);
                return;
            }
        }
        
        // The field the guard came from is passed along. If no neighbour is returned, the guard
        // falls back to that previous field. The current field is then stored as the previous one
        // before moving.
        Field randomField = m_ParentField.getRandomNeighbor(m_PrevRandomField, this);
        if (randomField == null)
            randomField = m_PrevRandomField;
        
        m_PrevRandomField = m_ParentField;
        
        Goto_simple(randomField);
    }
}
