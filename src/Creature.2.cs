/*
 * Moves a game creature across a grid of Field objects and drives its work cycle. Goto, GotoHome
 * and Goto_simple build a route in m_path; FixedUpdate interpolates each leg and calls Step, which
 * either takes the next field or, when the route is empty, hands arrival to the target object, the
 * home or OnArrival. findPath fills m_cachedPath, m_cachedTarget and m_cachedDistanceToTarget, and
 * a later Goto to the same object reuses them instead of searching again. Boats are claimed along
 * water stretches when a route starts, released when it is replaced, and boarded or left in Step.
 * Carried resources are banked at home or a storage, and bindings made in Awake react to ghosts,
 * burglars, boat changes, bonuses and level end.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

[RequireComponent(typeof(Creature))]
public class CreatureBase : StateBehaviour
{
	/// <summary>
	/// Number of facing sectors used by LookAt. With 16 sectors each one covers 22.5 degrees, and
	/// Direction takes values 0 to 15.
	/// </summary>
	public const int MaxDirections = 16;
	private const float WORKER_SPEED_MOD = 0.87f;

	public bool IsPlayerCreature;
	public bool CanBeScared;
	public bool CanTravelOnWater;
	public bool CanBeStolenFrom;

	public float GoHomeDelay = 2.0f;

    public GameObject m_CarryIcon;
	private int m_CreatureId;

	protected FrameAssist m_CarryIconFrameAssist;

	protected Creature m_CreatureData;
	protected List<Field> m_path;

	protected MoveData m_data;
	protected Vector3 Offset;

	/// <summary>
	/// Total path cost from the last findPath that was asked to cache it. A failed search sets it
	/// to float.MaxValue and clearCachedPath sets it to 0. sortCreaturesByDistanceToTarget orders
	/// creatures by this value.
	/// </summary>
	protected float m_cachedDistanceToTarget;
	protected List<Field> m_cachedPath;
	protected ObjectBase m_cachedTarget;

	protected Field m_ParentField;
	protected bool m_isBusy;
	protected HomeObject m_Home;
	protected bool m_isAtHome;

	protected ObjectBase m_carriedObject;
	/// <summary>
	/// Taken from the carried object when pickup starts. floatCarried adds them to the resource
	/// pools, and SetCarryingObject(null) clears them.
	/// </summary>
	private int[] m_carriedObjectCosts;
	private int[] m_carriedObjectSpecialCosts;
	
	protected ObjectBase m_LastTargetObj;
	protected ObjectBase m_TargetObj;
	protected Field m_TargetField;

	protected bool m_isGoingHome;
	protected bool m_IsLockedToStorage;

	protected HumanResourceType m_HumanResourceType;
	
	protected RepeatedSFX _sfx = new RepeatedSFX();
	protected int m_Speed;
	protected Boat m_InBoat;
	/// <summary>
	/// The last water field before the route reaches land. When the creature steps ashore, Step
	/// puts the boat back on this field.
	/// </summary>
	protected Field	m_LastAquaField;
	/// <summary>
	/// Field flagged by performMultijobReserve. Step reads its ForceWorkDir to set the facing on
	/// arrival.
	/// </summary>
	protected Field	m_MultijobReserveField;

	protected ObjectBase m_CurrentActionObject;

	private int directions = MaxDirections;

	public int CreatureId
	{
		get { return m_CreatureId; }
		set { m_CreatureId = value; }
	}
	
	public Creature CreatureData	{	get { return m_CreatureData; }	}

	public float CachedDistanceToTarget
	{
		get { return m_cachedDistanceToTarget; }
		set { m_cachedDistanceToTarget = value; }
	}

	public Field ParentField
	{
		get { return m_ParentField;	}
		set { m_ParentField = value; }
	}

	public bool Busy
	{
		get { return m_isBusy; }
		set { m_isBusy = value; }
	}
	
	public HomeObject Home
	{
		get	{ return m_Home; }
	}

	public virtual bool IsAtHome
	{
		get { return m_isAtHome; }
		// Passing true hides the creature and reports it to the home; false shows it again and
		// reports that it left. Without a home, only the flag changes.
		set 
		{ 
			m_isAtHome = value;
			
			if (m_Home != null)
			{
				if (value)
				{
					ChangeVisibility(false);
					m_Home.OnHomeEnter(this);
				}
				else
				{
					ChangeVisibility(true);
					m_Home.OnHomeLeave(this);
				}
			}
		}
	}

	public virtual void ChangeVisibility(bool visible)
	{
		renderer.enabled = visible;
	}
	
	public bool isCarrying()
	{
		return m_carriedObject != null;
	}
	
	public int[] CarriedObjectCosts
	{
		get { return m_carriedObjectCosts; }
	}
	
	public int[] CarriedObjectSpecialCosts
	{
		get { return m_carriedObjectSpecialCosts; }
	}

	/// <summary>
	/// Relies on m_CarryIcon and m_CarryIconFrameAssist. Awake sets the frame helper only when an
	/// icon is assigned.
	/// </summary>
	protected void SetCarryingObject(ObjectBase carriedObject, int iconFrame = 0)
	{
		m_carriedObject = carriedObject;
		if (m_carriedObject != null)
		{
            carriedObject.GaveResource = true;
			m_carriedObjectCosts = m_carriedObject.getObjectCosts();
			m_carriedObjectSpecialCosts = m_carriedObject.getObjectSpecialCosts();
			m_CarryIconFrameAssist.Frame = iconFrame;
			m_CarryIcon.renderer.enabled = true;
		}
		else
		{
			m_carriedObjectCosts = null;
			m_carriedObjectSpecialCosts = null;
			m_CarryIcon.renderer.enabled = false;
		}
	}

	public ObjectBase LastTargetObj
	{
		get { return m_LastTargetObj; }
	}
	
	public ObjectBase TargetObj
	{
		get { return m_TargetObj; }
	}

	public HumanResourceType CreatureType
	{
		get	{ return m_HumanResourceType; }
	}

	public Boat InBoat
	{
		get { return m_InBoat; }
		// Boat speed replaces the creature's own speed, so speed is recomputed on boarding and on
		// leaving.
		set	
		{
			m_InBoat = value;

			UpdateSpeed();
		}
	}

	protected virtual void Awake()
	{
		m_HumanResourceType = HumanResourceType.None;
        Offset = new Vector3(0, 10f, 0);
        m_CreatureData = GetComponent<Creature>();
		if (m_CreatureData != null)
		{
			m_CreatureData.AnimEventsEnabled = true;
		}
		
        // Starts hidden and at home. Setting m_isAtHome directly skips the property, so no home
        // callbacks run here.
        m_TargetObj = null;
        m_TargetField = null;
        Busy = false;

        ChangeVisibility(false);

		m_isAtHome = true;

		m_IsLockedToStorage = false;

		UpdateSpeed();

        if (m_CarryIcon != null)
		{
			m_CarryIconFrameAssist = m_CarryIcon.GetComponent<FrameAssist>();
            m_CarryIcon.renderer.enabled = false;
            m_CarryIcon.renderer.sortingLayerName = "ChainTicks";
		}

		// Which game events this creature handles depends on these inspector flags. OnDestroy
		// removes every binding registered for this object.
		if (CanBeScared)
		{
			Singleton<EventManager>.Instance.Bind(GameEvent.GhostSpawned, this, delegate(object param) {
                OnGhostSpawned();
            });
			Singleton<EventManager>.Instance.Bind(GameEvent.GhostAllCleared, this, delegate(object param) {
				OnGhostAllCleared();
			});
		}
        if (CanBeStolenFrom)
        {
            Singleton<EventManager>.Instance.Bind(GameEvent.BurglarNotifiesActor, this, delegate(object o)
            {
                OnBurglarNotifiesActor(o as Burglar);
            });
        }
        if (IsPlayerCreature)
		{
			Singleton<EventManager>.Instance.Bind(GameEvent.BoatArrivesLeaves, this, delegate(object param){
				OnBoatArrivesLeaves(param as CreatureBase);
			});
			Singleton<EventManager>.Instance.Bind(GameEvent.LevelFinished, this, delegate(object param){
				OnLevelFinished();
			});
			Singleton<EventManager>.Instance.Bind(GameEvent.BonusFastRun, this, delegate(object param){
				OnBonusFastRun();
			});
		}
    }
	
	protected virtual void FixedUpdate()
	{
		if (m_data != null)
		{
			// t is the fraction of the current leg covered so far. For example, with Speed 100 and
			// a leg 50 units long, t = elapsed * 87 / 50, so it reaches 1 after about 0.575
			// seconds.
			float t = (Time.time - m_data.StartTime) * m_Speed * WORKER_SPEED_MOD / (float)m_data.Length;
			// On the final leg (route already empty), the creature stops 40% of the way toward the
			// last field and then arrives.
			if (m_path != null && m_path.Count == 0 && t >= 0.4f)
			{
				transform.position = Vector3.Lerp(m_data.Begin, m_data.End, 0.4f);
				Step();
			}
			else if (t >= 1.0f)
			{
				Step();
			}
			else
			{
				transform.position = Vector3.Lerp(m_data.Begin, m_data.End, t);
				if (InBoat != null)
				{
					// While the creature is in a boat, the boat follows its position every frame.
					InBoat.transform.position = transform.position; 
				}
			}
		}
		
		if (renderer != null && renderer.enabled)
		{
			_sfx.Update(transform);
		}
	}

	protected virtual void UpdateSpeed()
	{
		int speed = 0;

		if (InBoat != null)
		{
			speed = InBoat.getBoatSpeed();
		}
		else
		{
			speed = this.m_CreatureData.Balance.Speed;
		}
		
		// Scared mode doubles speed and takes priority over fast run. The fast-run modifier is
		// cast to int before multiplying, so a modifier of 2.5 multiplies speed by 2.
		if(GameWorld.Instance.IsScaredMode && this.CanBeScared)
		{
			speed *= 2;
		}
		else if(BonusMenu.FastRun)
		{
			speed *= (int)BonusMenu.Instance.GetModifier("fastRun");
		}
		
		m_Speed = speed;
	}
	
	private void OnBonusFastRun()
	{
		UpdateSpeed();
		
        if (this.m_data != null)
        {
			// Plays the run animation faster by the inverse of the modifier, but only if the
			// creature is currently moving.
			this.setAnimation(this.getRunAnimationName(), null, 1f / BonusMenu.Instance.GetModifier("fastRun"));
		}
	}

	public void setHome(HomeObject home)
	{
        m_Home = home;
    }

	public void setAnimation(string animName, string state = null, float time = 1f, float normalizedTime = 0f)
	{
		m_CreatureData.setAnimation(animName, state, time, normalizedTime);
	} 

    public void TargetReached(ObjectBase target)
    {
        target.OnCreatureArrived(this);
    }

	/// <summary>
	/// Searches a route to the object's field and caches it. When the object needs more than one
	/// actor, it also flags a field on the route, unless dontMultijobReserve is set.
	/// </summary>
	public bool findPath(ObjectBase target, bool cachePathLength = false, bool dontMultijobReserve = false)
	{
		m_cachedTarget = target;
		if (findPath_internal(target.ParentField, cachePathLength))
		{
			if (!dontMultijobReserve)
			{
				this.performMultijobReserve(target, m_cachedPath);
			}
			
			return true;
		}
		else
		{
			return false;
		}
	}

	public bool findPath(HomeObject target, bool cachePathLength = false)
	{
		// Cached target is cleared, so Goto_internal never reuses a path found for a home.
		m_cachedTarget = null;
		return findPath_internal(target.ParentField, cachePathLength);
	}

	private bool findPath_internal(Field targetField, bool cachePathLength)
	{
		// Standing on the target field counts as success. In that case the cache and the distance
		// are left untouched.
		if (ParentField == targetField)
		{
			return true;
		}
		else
		{
			PathfindingManager.Path path = Singleton<PathfindingManager>.Instance.FindPath(ParentField, targetField, this);
			if (path != null)
			{
				m_cachedPath = path.ToList();
			}
			else
			{
				m_cachedPath = null;
				m_cachedTarget = null;
				m_cachedDistanceToTarget = float.MaxValue;
				return false;
			}
			
			if (cachePathLength)
			{
				m_cachedDistanceToTarget = path.TotalCost;
			}
			
			return true;
		}
	}

	public void clearCachedPath()
	{
		m_cachedPath = null;
		m_cachedTarget = null;
		m_cachedDistanceToTarget = 0f;
		
		clearMultijobReserve();
	}

	public bool GotoHome()
	{		
		if(Goto_internal(null, m_Home.ParentField))
		{
			m_isGoingHome = true;
			return true;
		}
		return false;
	}

    public bool Goto(ObjectBase target, float sendDelay = 0f)
    {
        m_isGoingHome = false;
        return Goto_internal(target, target.ParentField, sendDelay);
    }

    public bool Goto(Field target)
    {
        m_isGoingHome = false;
        return Goto_internal(null, target);
    }

	public void Goto_simple(Field target)
	{
		m_isGoingHome = false;
		m_TargetObj = null;
		m_TargetField = target;

		if (m_path == null)
		{
			m_path = new List<Field>();
		}
		else
		{
			m_path.Clear();
		}
		
		m_path.Add(target);
		StartCoroutine(beginStep());
	}
	
	protected virtual bool Goto_internal(ObjectBase target, Field field, float sendDelay = 0f)
    {
		// A new route replaces the old one, so boats claimed along the previous route are released
		// first.
		if (this.m_path != null && this.m_path.Count > 0)
		{
			this.clearBoatReservations();
		}
		
		if (this.IsPlayerCreature)
		{
			// A pending delayed walk home is cancelled, because this order supersedes it.
			if (base.IsInvoking("onGoBackHomeEvent"))
            {
                base.CancelInvoke("onGoBackHomeEvent");
            }
            if (target != null && !GameWorld.Instance.ThiefMode)
            {
                Busy = true;
            }
			if (IsAtHome)
			{
				// With a send delay, the creature leaves home only when delayedBeginStep runs,
				// unless it is already on the destination.
				if (sendDelay == 0f || this.ParentField == field)
				{
					IsAtHome = false;
				}
			}
		}
		
		m_TargetObj = target;
		m_TargetField = field;
		
		if (ParentField == field)
		{
			StartCoroutine(beginStep());
			return true;
		}

		// Reuses the route cached by findPath for this same object. clearCachedPath also drops
		// that search's multijob flag, which the call below sets again on the walking route.
		if (target != null && m_cachedTarget == target)
		{
			if (m_path != null)
			{
				m_path.Clear();
			}
			m_path = m_cachedPath.ToList();
			clearCachedPath();
		}
		else
		{
			PathfindingManager.Path path = Singleton<PathfindingManager>.Instance.FindPath(ParentField, field, this);
	        if (path == null)
	        {
	            m_TargetObj = null;
				m_TargetField = null;
	            return false;
	        }
	        m_path = path.ToList();
		}

		// Boats are claimed before the end entry is removed, so that entry is still checked for
		// water.
		reserveBoats();
		
		// Step consumes m_path from the end, so the end is the next field to enter and index 0 is
		// the destination. This entry is dropped before walking starts.
		m_path.RemoveAt(m_path.Count - 1);
		
		if (target != null)
		{
			this.performMultijobReserve(target, m_path);
		}

        if (InBoat)
		{
			InBoat.setMoving(true);
		}
		
		if(sendDelay > 0f)
		{
			base.Invoke("delayedBeginStep", sendDelay);
		}
		else
		{
			StartCoroutine(beginStep());
		}
        return true;
    }
	
	private void delayedBeginStep()
	{
		if (this.IsPlayerCreature && this.IsAtHome)
		{
			this.IsAtHome = false;
		}

		StartCoroutine(beginStep());
	}

	protected IEnumerator beginStep()
	{
		// Step is delayed by one frame, and it is skipped if the level finished in the meantime.
		yield return null;
            
        if (GameWorld.Instance.IsLevelFinished == false)
        {
			Step();
		}
	}
	
	public void performMultijobReserveOnCachedPath()
	{
		this.performMultijobReserve(m_cachedTarget, m_cachedPath);
	}

	protected void performMultijobReserve(ObjectBase target, List<Field> path)
	{
		// Only objects needing more than one actor qualify. path[1] is the second field counted
		// from the destination end of the route.
		if (path != null && target != null && target.ObjectLevelObject.Balance.ActorCount > 1 && path.Count > 1)
		{
			path[1].setMultijobReserve(true);
			this.m_MultijobReserveField = path[1];
		}
	}
	
	/// <summary>
	/// Releases the flag but keeps the field reference, unlike clearMultijobReserve, so Step can
	/// still read ForceWorkDir.
	/// </summary>
	public void pre_clearMultijobReserve()
	{
		if (this.m_MultijobReserveField != null)
		{
			this.m_MultijobReserveField.setMultijobReserve(false);
		}
	}
	
	protected void clearMultijobReserve()
	{
		if (this.m_MultijobReserveField != null)
		{
			this.m_MultijobReserveField.setMultijobReserve(false);
			this.m_MultijobReserveField = null;
		}
	}
	
	/// <summary>
	/// Walks the route in travel order, starting from m_LastAquaField. Entering water without a
	/// boat claims the boat on that field. At each water-to-land change, the last water field is
	/// reserved for that boat and the boat is dropped, so a later water stretch claims another.
	/// </summary>
	protected void reserveBoats()
	{
		Field field = null;

		Boat currentBoat = InBoat;
		Field lastField = m_LastAquaField;

		for(int i = m_path.Count - 1; i >= 0; i--)
		{
			field = m_path[i];
			if (field.IsWater && currentBoat == null)
			{
				currentBoat = field.getBoatObject(null); 
				currentBoat.assignUser(this);
			}
			if (lastField != null && lastField.IsWater && !field.IsWater)
			{
				if (currentBoat != null)
				{
					lastField.reserveForBoat(currentBoat, this);
					currentBoat = null;
				}
				else if (lastField != m_LastAquaField)
				{
					Debug.LogError("creature::reserveBoats - currentBoat reservation FAILED! Somehow there is no boat! Impossible? Seems not.");
				}
			}
			
			lastField = field;
		}
	}
	
	protected void clearBoatReservations()
	{
		// m_path must be non-null; Goto_internal calls this only when the route has entries.
		m_path.Add(ParentField); //add where we are @ first, to iterate over it
		Field field = null;
		Boat boatObj = null;

		for(int i = m_path.Count - 1; i >= 0; i--)
		{
			field = m_path[i];
			
			// For each field, a boat held by this creature is freed; otherwise any boat
			// reservation on the field is cleared.
			boatObj = field.getBoatObject(this);
			if (boatObj != null)
			{
				boatObj.assignUser(null);
			}
			else
			{
				if (field.isReservedForBoat())
				{
					field.clearBoatReservation();
				}
			}
		}
		
		m_path.RemoveAt(m_path.Count - 1);
	}
	
	public virtual bool CanWalkOn(Field field)
	{
		return true;
	}
	
	public void LookAt(Field field)
	{
		LookAt(field.transform.position);
	}

	public void LookAt(Vector3 target)
	{
		float angle = 360.0f / directions;
		// Angle from creature to target (target raised by Offset) in degrees, shifted and divided
		// into sectors, then mirrored and wrapped. Example: a target straight above gives -90,
		// (-90 - 90 - 11.25) / 22.5 = -8.5, truncated to -8, and (8 + 8) % 16 = 0, the same value
		// as "N" in Step.
		m_CreatureData.Direction = (directions / 2 - (int)((Mathf.Atan2(this.transform.position.y - (target.y + this.Offset.y), this.transform.position.x - (target.x + this.Offset.x)) * 57.29578f - 90f - angle / 2f) / angle)) % directions;
    }

	public virtual void OnArrival(Field target)
	{
	}

	protected virtual void Step()
    {
		// An empty route means arrival. The creature faces the reserved work direction if one is
		// set, otherwise the target field.
		if (m_path == null || m_path.Count == 0)
		{
			if (InBoat != null)
			{
				InBoat.setMoving(false);
			}
			
			if (m_MultijobReserveField != null && m_MultijobReserveField.ForceWorkDir != string.Empty)
			{
				switch (m_MultijobReserveField.ForceWorkDir)
				{
					case "N" : m_CreatureData.Direction = 0;	break;
					case "NE" : m_CreatureData.Direction = 2;	break;
					case "E" : m_CreatureData.Direction = 4;	break;
					case "SE" : m_CreatureData.Direction = 6;	break;
					case "S" : m_CreatureData.Direction = 8;	break;
					case "SW" : m_CreatureData.Direction = 10;	break;
					case "W" : m_CreatureData.Direction = 12;	break;
					case "NW" : m_CreatureData.Direction = 14;	break;
				}
			}
			else if (m_TargetField != null)
			{
				LookAt(m_TargetField);
			}

			if (m_TargetObj != null)
			{
				// Target and move data are cleared before TargetReached, so OnCreatureArrived can
				// start a new Goto. LastTargetObj is set only for the length of that call.
				ObjectBase t = m_TargetObj;
				this.m_data = null;
				this.m_TargetField = null;

				m_LastTargetObj = m_TargetObj;
				m_TargetObj = null;

				TargetReached(t);
				
				m_LastTargetObj = null;
			}
			else if (m_TargetField != null)
			{
				// Arrival on the home field counts as a return home only when GotoHome started the
				// trip. If no chained task starts, the target field is cleared.
				if (m_Home != null && m_TargetField == m_Home.ParentField && m_isGoingHome == true)
				{
					m_isGoingHome = false;
					if (OnHomeReturn() == false)
					{
						m_TargetField = null;
					}
					this.m_data = null;
				}
				else
				{
					if (GameWorld.Instance.ThiefMode && name == "worker1")
					{
						this.setIdle();
					}
					Field t = m_TargetField;
					this.m_TargetField = null;
					this.m_data = null;
					OnArrival(t);
				}				
			}
			else
			{
				this.m_data = null;
			}
			return;
		}
		
		Field nextField = m_path[m_path.Count - 1];
        m_path.RemoveAt(m_path.Count - 1);
		
		LookAt(nextField);
		
		// Standing on water without a boat means boarding the boat on this field. The field's
		// reservation is dropped and other creatures are told through BoatArrivesLeaves.
		if (ParentField.IsWater && InBoat == null)
		{
			InBoat = ParentField.getBoatObject(this);
			InBoat.userInBoat(this);
			InBoat.setMoving(true);
			
			InBoat.reassignField(null);
			ParentField.clearBoatReservation();
			
			Singleton<EventManager>.Instance.Trigger(GameEvent.BoatArrivesLeaves, this);
		}
		
		if (InBoat != null)
		{
			InBoat.setDirection(m_CreatureData.Direction);
			// Reaching land hands the boat back to m_LastAquaField and raises the event again.
			if (!ParentField.IsWater)
			{
				InBoat.assignUser(null);
				InBoat.reassignField(m_LastAquaField);
				m_LastAquaField.clearBoatReservationCreature();
				InBoat.setMoving(false);
				InBoat.userInBoat(null);
				InBoat = null;
				m_LastAquaField = null;
				
				Singleton<EventManager>.Instance.Trigger(GameEvent.BoatArrivesLeaves, this);
			}
			else if (!nextField.IsWater)
			{
				m_LastAquaField = ParentField;
			}
		}
		
		// The logical field moves to the next one at the start of the leg, ahead of the visible
		// position.
		ParentField = nextField;

        m_data = new MoveData();
        m_data.Begin = transform.position;
        // Offset raises the drawn position above the field's position.
        m_data.End = nextField.transform.position + Offset;
        m_data.StartTime = Time.time;
        m_data.Length = Vector3.Distance(m_data.Begin, m_data.End);
		
		string anim = getRunAnimationName();
		if (GameWorld.Instance.ThiefMode && name == "worker1" && anim == "Run")
		{
			setAnimation(anim, null, 0.4f);
		} 
		else if (BonusMenu.FastRun)
		{
			this.setAnimation(anim, null, 1f / BonusMenu.Instance.GetModifier("fastRun"));
		}
		else
		{
			this.setAnimation(anim, null, 1f);
		}
    }
	
	public virtual string getRunAnimationName()
	{
		if (InBoat != null)
		{
			return "Paddling";
		}

		return "Run";
	}
	
	public void setIdle()
	{
		if (InBoat != null)
		{
			this.InBoat.rotateForJobBy90Deg();
			this.setAnimation("BoatIdle");
		}
		else
		{
			setAnimation("General", "Idle", 1f, 0f);
		}
	}
	
	public void setHappy()
	{
		setAnimation("General", "Happy", 1f, 0f);
	}

	public ObjectBase CurrentActionObject
	{
		get	{ return m_CurrentActionObject; }
		set	{ m_CurrentActionObject = value; }
	}

	public virtual void OnActionStarted(ObjectBase obj)
	{
		if (obj != null && obj.ObjectLevelObject != null && obj.ObjectLevelObject.BalanceIDBase == "ExchangeOutpostTrader")
		{
			// Balance id is compared as a string, so only the exact "ExchangeOutpostTrader" plays
			// this sound.
			Singleton<AudioManager>.Instance.PlayFX("g_exchange_resource", transform);
		}
		
		this.clearMultijobReserve();
	}

    public virtual void OnActionFinished(ObjectBase obj)
    {
        if (obj != null)
        {
            // A pickup sound plays for any result other than -1. Ready sounds are chosen by the
            // object's balance id; ids not listed play nothing more.
            if (obj.canGiveResources() > -1)
			{
				Singleton<AudioManager>.Instance.PlayFX("g_worker_pickup", transform);
			}
			
			if (obj.ObjectLevelObject)
			{
				switch(obj.ObjectLevelObject.BalanceIDBase)
				{
					case "Van":
				        Singleton<AudioManager>.Instance.PlayFX("g_van_ready", obj.transform);
					break;
					case "ToolStand":
				        Singleton<AudioManager>.Instance.PlayFX("g_stand_ready_tool", obj.transform);
					break;
					case "WoodStand":
				        Singleton<AudioManager>.Instance.PlayFX("g_stand_ready_wood", obj.transform);
					break;
					case "RockStand":
				        Singleton<AudioManager>.Instance.PlayFX("g_stand_ready_rock", obj.transform);
					break;
					case "SeedStand":
				        Singleton<AudioManager>.Instance.PlayFX("g_stand_ready_seed", obj.transform);
					break;
					case "WaterStand":
				        Singleton<AudioManager>.Instance.PlayFX("g_stand_ready_water", obj.transform);
					break;
					case "GhostStand":
				        Singleton<AudioManager>.Instance.PlayFX("g_stand_ready_ghost", obj.transform);
					break;
					case "DemolitionStand":
				        Singleton<AudioManager>.Instance.PlayFX("g_stand_ready_demo", obj.transform);
					break;
					case "AnimalStand":
				        Singleton<AudioManager>.Instance.PlayFX("g_stand_ready_hunter", obj.transform);
					break;
					case "GeneralStand":
				        Singleton<AudioManager>.Instance.PlayFX("g_stand_ready_general", obj.transform);
					break;
					case "CashStatue":
				        Singleton<AudioManager>.Instance.PlayFX("g_stand_ready_cash", obj.transform);
					break;
					case "ExchangeOutpost":
				        Singleton<AudioManager>.Instance.PlayFX("g_stand_ready_exchange", obj.transform);
					break;
					case "Chapel":
				        Singleton<AudioManager>.Instance.PlayFX("g_chapel_ready", obj.transform);
					break;
					case "StorageStand":
				        Singleton<AudioManager>.Instance.PlayFX("g_storage_ready", obj.transform);
					break;
					case "SecurityStand":
				        Singleton<AudioManager>.Instance.PlayFX("g_stand_ready_security", obj.transform);
					break;
					case "ChoosableStand":
				        Singleton<AudioManager>.Instance.PlayFX("g_stand_ready_choosable", obj.transform);
					break;
					case "Alarm":
				        Singleton<AudioManager>.Instance.PlayFX("g_alarm_ready", obj.transform);
					break;
				}
			}
        }

		// The current action is cleared only when it is the object that finished.
		if (m_CurrentActionObject == obj)
		{
			m_CurrentActionObject = null;
		}
    }

	protected virtual bool goBackHome()
	{
		// Returns false while a delayed walk home is already pending. In scared mode, scareable
		// creatures leave at once; otherwise they idle and leave after 2 seconds. It also returns
		// false without a home.
		if (base.IsInvoking("onGoBackHomeEvent"))
		{
			return false;
		}
		if (GameWorld.Instance.IsScaredMode && this.CanBeScared)
		{
			if (m_Home != null)
			{
				onGoBackHomeEvent();
				return true;
			}
		}
		else
		{
			setIdle();

			if (m_Home != null)
			{
				Invoke("onGoBackHomeEvent", 2f);
				return true;
			}
		}
		
		return false;
	}
	
	private void onGoBackHomeEvent()
    {
        // If no route home exists, the creature stays idle where it is.
        if (!GotoHome())
		{
			setIdle();
		}
    }

	/// <summary>
	/// Raised whenever any creature boards or leaves a boat. Busy creatures that carry nothing
	/// ignore it; the others retry their next move.
	/// </summary>
	protected virtual void OnBoatArrivesLeaves(CreatureBase creature)
	{
		if (this == creature )
		{
			return;
		}
		if (Busy && !isCarrying())
		{
			return;
		}

		if (isCarrying())
		{
			// A creature carrying goods that is already heading home or to a storage keeps its
			// route. Otherwise it tries the closest storage, and failing that goes home.
			if (isGoingHome() || m_IsLockedToStorage)
			{
				return;
			}
			if (!goToClosestStorage())
			{
				goBackHome();
			}			
		}
		else
		{
			// An idle creature that is out takes the next chained task, or else goes home.
			if (!Singleton<ChainManager>.Instance.startNextChainedTask(this) && !IsAtHome && !isGoingHome())
			{
				goBackHome();
			}
		}
	}
	
	protected virtual bool OnHomeReturn()
	{
		Busy = false;
		IsAtHome = true;
		floatCarried();

		// Carried resources are banked first. The result tells Step whether a new task started.
		return Singleton<ChainManager>.Instance.startNextChainedTask(this);
	}

	public void OnStorageArrival()
	{
		Busy = false;
		m_IsLockedToStorage = false;
		floatCarried();
		
		if (!Singleton<ChainManager>.Instance.startNextChainedTask(this))
		{
			goBackHome();
		}
	}
	
	protected void floatCarried()
    {
        if (isCarrying())
        {
			Singleton<AudioManager>.Instance.PlayFX("g_worker_store", transform);
			// Both cost arrays are added before SetCarryingObject(null) clears them.
			Singleton<ResourceManager>.Instance.AddResources(m_carriedObjectCosts, base.gameObject);
			Singleton<ResourceManager>.Instance.AddSpecialResources( m_carriedObjectSpecialCosts, base.gameObject );
			SetCarryingObject(null);
        }
    }

	protected bool goToClosestStorage()
	{
		Storage[] storages = UnityEngine.Object.FindObjectsOfType<Storage>();
        Storage target = null;
        float minDist = float.MaxValue;
		List<Field> minPath = new List<Field>();
		
		// The path home sets the distance to beat. A storage wins ties because of the <=
		// comparison.
		if(findPath(m_Home, true))
		{
			minDist = m_cachedDistanceToTarget;
			minPath.AddRange( m_cachedPath );
		}
		
		foreach (Storage current in storages)
        {
			if (current.isDead())
			{
				continue;
			}
			// Each search overwrites the cache, so the winning route is copied into minPath and
			// restored below. Goto then reuses it for the chosen storage.
			if (findPath(current, true, true) && m_cachedDistanceToTarget <= minDist)
            {
                target = current;
                minDist = m_cachedDistanceToTarget;
                minPath.Clear();
				minPath.AddRange(m_cachedPath);
            }
        }
		
		if (target != null)
		{
			m_cachedTarget = target;
			
			if (m_cachedPath == null)
			{			
				m_cachedPath = new List<Field>();
			}
			m_cachedPath.Clear();
			m_cachedPath.AddRange(minPath);
			minPath.Clear();

			m_IsLockedToStorage = true;
			Goto(target);
			return true;
		}
		else
		{
			return false;
		}
	}
	
	protected bool isGoingHome()
	{
		return m_TargetField == m_Home.ParentField;
	}
	
	private void breakActionAndGoHome(ObjectBase obj)
	{
		// Only chained actions are interrupted. The object is put back at the front of the chain
		// list so another creature can pick it up.
		if (obj != null && obj.Chained)
		{
			this.clearMultijobReserve();
			
			obj.resetCreatureCounters();
			Singleton<ChainManager>.Instance.AddToChainListToBeginning(obj);

			m_TargetObj = null;
			this.m_CurrentActionObject = null;
			if (CanBeScared && GameWorld.Instance.IsScaredMode)
			{
				Singleton<AudioManager>.Instance.PlayFX("g_ghost_scare", transform);
			}
			goBackHome();
		}
	}

	public void OnGhostSpawned()
	{
		UpdateSpeed();

		// Only creatures that are out, busy and not carrying are interrupted. Objects with a
		// pending finish call are left to complete.
		if (!IsAtHome && Busy && !isCarrying())
		{
			// interrupt current job if the creature is currently busy
			
			// on target object
			if (m_TargetObj != null && !m_TargetObj.IsInvoking("OnActionFinished"))
			{
				breakActionAndGoHome(m_TargetObj);
			}
			
			// or after OnTargetReached
			if (m_CurrentActionObject != null && !m_CurrentActionObject.IsInvoking("OnActionFinish"))
			{
				 breakActionAndGoHome(m_CurrentActionObject);
			}
		}
	}
	
	private void OnGhostAllCleared()
	{
		UpdateSpeed();
		
		if (!Busy)
		{
			Singleton<ChainManager>.Instance.startNextChainedTask(this);
		}
	}
	
	protected void OnBurglarNotifiesActor(Burglar burglar)
  {
      // Nothing is taken from a dead burglar, or when cash is below the negated fifth entry of
      // BURGLAR_STEAL_RES.
      if (!burglar.IsAlive || Singleton<ResourceManager>.Instance.GetResource( ResourceType.Cash ) < -Burglar.BURGLAR_STEAL_RES[4])
      {
          return;
      }

      // A burglar takes from each creature at most once, tracked by its pickpocketed list, and
      // only when standing on the same field.
      if (burglar.ParentField == ParentField && !burglar.IsOnPickpocketedList(this))
      {
          Singleton<ResourceManager>.Instance.SubtractAllResources(Burglar.BURGLAR_STEAL_RES, Burglar.BURGLAR_STEAL_SPEC_RES, false, base.gameObject);
          burglar.AddToPickpocketedList(this);
      }
  }
	
	protected void OnDestroy()
	{
		if (Singleton<EventManager>.Instance)
		{
			Singleton<EventManager>.Instance.Unbind(this);
		}
	}
	
	protected virtual void OnLevelFinished()
	{
		// Creatures outside stop where they are, are marked busy and play the happy animation.
		// Creatures at home are unchanged.
		if(!IsAtHome)
		{
			m_TargetObj = null;
	        m_data = null;
			m_TargetField = null;

			if (base.IsInvoking("onGoBackHomeEvent"))
	        {
	            CancelInvoke("onGoBackHomeEvent");
	        }
	        
	        Busy = true;
			
			setHappy();
		}
	}

	/// <summary>
	/// One leg of movement: position, start time and straight-line length, used by FixedUpdate to
	/// compute progress.
	/// </summary>
	public class MoveData
    {
        public float StartTime;
        public float Length;
        public Vector3 Begin;
        public Vector3 End;
    }
}

public class sortCreaturesByDistanceToTarget : IComparer<CreatureBase>
{
	public int Compare(CreatureBase a, CreatureBase b)
	{
		if (a == b)
		{
			return 0;
		}
		
		// Two creatures sharing a home and both at home are ordered by ascending CreatureId;
		// distance decides in every other case.
		if (a.IsAtHome && b.IsAtHome && a.Home == b.Home)
		{
			if (a.CreatureId > b.CreatureId)
			{
				return 1;
			}
			else
			{
				return -1;
			}
		}
		
		if (a.CachedDistanceToTarget > b.CachedDistanceToTarget)
		{
			return 1;
		}
		else if(a.CachedDistanceToTarget < b.CachedDistanceToTarget)
		{
			return -1;
		}
		else
		{
			return 0;
		}
	}
}
