/*
 * Drives a clickable level object that creatures are sent to work on, after the player pays its
 * resource costs. Awake reads the object's balance data into per-type creature requirements and
 * two five-slot cost arrays. A click runs OnSortedMouseUp, which checks reachability, actors and
 * resources, then calls scheduleAction. scheduleAction picks creatures and sends each through
 * startAction, which pays once and counts the creature in CreatureMovesToThis; OnCreatureArrived
 * clears the chain state when the last one arrives. The same component also runs a repeating cash
 * spawn, a red glow shown when a click is refused, particle work effects, save/load of its state,
 * and a shared static set used to switch every registered object's collision layer at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(LevelObject))]
[RequireComponent(typeof(FrameAssist))]
public class ObjectBase : StateBehaviour
{
	/// <summary>
	/// Gap between creatures that leave from home for the same job: the first leaves at 0 s, the
	/// second at 0.15 s, the third at 0.30 s.
	/// </summary>
	private static float CREATURE_SEND_FROM_HOME_DELAY = 0.15f;
	
	protected bool			IsGlowEvent = false;
	private static float	GLOW_TIME = 0.25f;
	/// <summary>
	/// Ping-pong tint toward red, each leg lasting GLOW_TIME; startGlowEvent ends it after 4 *
	/// GLOW_TIME, which is four legs or two full round trips.
	/// </summary>
	private static Hashtable GLOW_PARAMS = iTween.Hash("time", GLOW_TIME, "color", new Color(1.0f, 0.0f, 0.0f), "looptype", iTween.LoopType.pingPong, "includechildren", false);
	
	protected Field			 	m_ParentField;
	protected FrameAssist 			m_FrameAssist;
	protected LevelObject			m_LevelObject;
	protected ObstacleCreature		m_ControllingCreature;
	protected DynamicFields			m_DynamicFields;
	
	protected int							m_CreaturesSent;
	protected int							m_CreaturesArrived;
	protected int							m_CreaturesNeeded;
	/// <summary>
	/// Required count per creature type, parsed from the balance ActorTypes string;
	/// resetCreatureCounters copies it into m_CreaturesNeededList.
	/// </summary>
	protected Dictionary<HumanResourceType, int> m_CreatureTypesList;
	/// <summary>
	/// Working copy of m_CreatureTypesList that CreatureMovesToThis decrements, so a type reaching
	/// 0 needs no more creatures.
	/// </summary>
	protected Dictionary<HumanResourceType, int> m_CreaturesNeededList;
	protected List<CreatureBase> 		m_CreaturesArrivedTable;
	/// <summary>
	/// Created only on first use in CreatureMovesToThis, and only for objects whose ActorCount is
	/// above 1.
	/// </summary>
	protected List<CreatureBase>		m_CreaturesSentTable;
	private List<BalanceManager.WorkEffectData> _workEffects = new List<BalanceManager.WorkEffectData>();
	
	protected int				m_HasWater;
	/// <summary>
	/// Set by PayForAction and cleared in OnActionFinish; it is saved so that Load charges the
	/// costs again for an action still in progress.
	/// </summary>
	protected bool				m_InPaidAction;
	
	protected int[]				m_ObjectCosts;
	protected int[]				m_ObjectSpecialCosts;
	
	protected bool					m_Chained;
	protected GameObject			m_ChainTick;
	
	protected bool					m_bGaveResource;
	
	protected bool					m_bCashSpawnActive;
	protected int					m_nCashSpawnAmount;
	protected float					m_CashSpawnTime;
	private   float					m_CashSpawnStartTime;
	private   float					m_CurrentCashSpawnTime;
	
	protected bool					m_IsBeingStolen;
	
	protected Stand					m_OwnerStand;
	protected RepeatedSFX			_sfx = new RepeatedSFX();
	
	//ALL CLEAR SET STUFF
	static HashSet<ObjectBase>		OBJECT_SET	= new HashSet<ObjectBase>();
	/// <summary>
	/// Starts as true, but no object's layer changes until the IgnoreCollisionsOnObjects setter
	/// runs.
	/// </summary>
	static bool						ARE_COLLISIONS_DISABLED = true;

	public static void	AddObjectToCollisionSet(ObjectBase obj)
	{
		OBJECT_SET.Add(obj);
	}
	
	public static void	RemoveObjectFromCollisionSet(ObjectBase obj)
	{
		OBJECT_SET.Remove(obj);
	}
	
	public static bool IgnoreCollisionsOnObjects
	{
		get
		{
			return ARE_COLLISIONS_DISABLED;
		}
		set
		{
			ARE_COLLISIONS_DISABLED = value;
			// The new layer is applied only to objects already in OBJECT_SET, which each object
			// joins in Start and leaves in OnDestroy.
			int layerValue = ARE_COLLISIONS_DISABLED ? LayerMask.NameToLayer("Ignore Raycast") : LayerMask.NameToLayer("Default");
			
			foreach(ObjectBase obj in OBJECT_SET)
			{
				obj.gameObject.layer = layerValue;
			}
		}
	}

	public bool EnableCollision
	{
		set
		{
			this.gameObject.layer = value ? LayerMask.NameToLayer("Default") : LayerMask.NameToLayer("Ignore Raycast");
		}
	}
	
	public LevelObject ObjectLevelObject
	{
		get
		{
			return this.m_LevelObject;
		}
	}
	
	public DynamicFields ObjectDynamicFields
	{
		get
		{
			return this.m_DynamicFields;
		}
	}
	
	public int HasWater {
		get { return this.m_HasWater; }
	}
	public Field ParentField {
		get { return this.m_ParentField; }
		set { this.m_ParentField = value; }
	}

	/// <summary>
	/// Setting true creates the chain tick at the object's position once and reuses it on later
	/// sets; setting false destroys it.
	/// </summary>
	public virtual bool Chained {
		get { return m_Chained; }
		set {
			m_Chained = value;
			if (value)
			{
				if (!m_ChainTick)
				{
					m_ChainTick = Instantiate(IngameMenu.Instance.m_ChainTickPrefab, transform.position, Quaternion.identity) as GameObject;
				}
				SwitchChainTick();
			}
			else if (m_ChainTick)
			{
				Destroy(m_ChainTick);
				m_ChainTick = null;
			}
		}
	}

	public bool GaveResource
	{
		get { return m_bGaveResource; }
		set { m_bGaveResource = value; }
	}

	public bool IsBeingStolen
	{
		get { return m_IsBeingStolen; }
		set { m_IsBeingStolen = value;	}
	}

	protected virtual void Awake()
	{
		this.m_FrameAssist = GetComponent<FrameAssist>();
		this.m_LevelObject = GetComponent<LevelObject>();
		this.m_DynamicFields = GetComponent<DynamicFields>();
		this.m_ControllingCreature = GetComponent<ObstacleCreature>();
		
		this.m_CreatureTypesList = new Dictionary<HumanResourceType, int>();
		this.m_CreaturesNeededList = new Dictionary<HumanResourceType, int>();
		this.m_CreaturesArrivedTable = new List<CreatureBase>();
		
		// The field is resolved first so that the object is assigned to it before any balance data
		// is read.
		if (ParentField == null)
			this.ParentField = Field.FindNearest(this);
		
		if (ParentField != null)
			ParentField.AssignObject(this);
		
		string types = this.m_LevelObject.Balance.ActorTypes;
		ResourceManager rManager = Singleton<ResourceManager>.Instance;
		
		// ActorTypes holds alternating type-name and count tokens separated by spaces, so four
		// tokens give two entries; a type listed twice makes Dictionary.Add throw.
		if (types != string.Empty)
		{
			string[] entries = types.Trim().Split(' ');
			for (int i = 0; i < entries.Length; i += 2)
			{
				this.m_CreatureTypesList.Add(rManager.ConvertToHumanResource(entries[i]), Utils.ToInt(entries[i+1]));
			}
		}
		
		// Must run after m_CreatureTypesList is filled, because it copies that list into
		// m_CreaturesNeededList.
		resetCreatureCounters();
		
		initializeObjectCosts();
		
		// Bound with this as the owner, so the Unbind(this) call in OnDestroy can release it.
		Singleton<EventManager>.Instance.Bind(GameEvent.LevelFinished, this, delegate (object param) 
		{
			OnLevelFinished();
		});
	}

	protected virtual void Start()
	{
		m_bCashSpawnActive = false;
		m_HasWater = 0;
		GaveResource = false;
		IsGlowEvent = false;
		
		// makeAlive sets frame 1 and makeDead sets frame 0, so only objects that start on a
		// nonzero frame begin spawning cash at start.
		if(m_FrameAssist.Frame > 0)
		{
			TriggerCashSpawn();
		}

		AddObjectToCollisionSet(this);
	}
	
	public override string UniqueID
	{
		// Built from the name and the x/y position, so two objects with the same name at the same
		// spot share an ID.
		get { return string.Format("{0}_{1}_{2}", name, transform.position.x, transform.position.y); }
	}
	
	public override void Save(StateContext ctx)
	{
		ctx ["frame"] = m_FrameAssist.Frame;
		ctx ["hasWater"] = m_HasWater;
		ctx ["dead"] = isDead();
		ctx ["balanceId"] = m_LevelObject.BalanceID;
		ctx ["inPaidAction"] = m_InPaidAction;
		ctx ["gaveResource"] = GaveResource;
		
		base.Save(ctx);
	}

	public override void Load(StateContext ctx)
	{
		m_FrameAssist.Frame = Convert.ToInt32(ctx ["frame"]);
		m_HasWater = Convert.ToInt32(ctx ["hasWater"]);
		GaveResource = Convert.ToBoolean(ctx ["gaveResource"]);
		string balanceId = Convert.ToString(ctx["balanceId"]);
		
		// Switches the subtype without resetting the frame; switchSubType then rebuilds the costs
		// and the creature counters for the saved balance ID.
		if (balanceId != m_LevelObject.BalanceID)
		{
			switchSubType(balanceId, false, false);
		}
		
		if (Convert.ToBoolean(ctx["inPaidAction"]))
		{
			// Charges the costs again for an action that was paid before saving, using the same
			// call as RecoverPaymentForAction but with no source object.
			Singleton<ResourceManager>.Instance.SubtractAllResources(getObjectCosts(), getObjectSpecialCosts(), true, null);
		}
		
		base.Load(ctx);
	}

	protected virtual void Update()
	{
		// The repeated sound plays only while the object is dead and its renderer is enabled.
		if (isDead() && renderer != null && renderer.enabled == true)
		{
			_sfx.Update(transform);
		}
	}
	
	/// <summary>
	/// True when any required creature type is something other than Ghosthunter; an object with no
	/// requirements gives false.
	/// </summary>
	private bool hasScaredWorkers()
	{
		foreach(KeyValuePair<HumanResourceType, int> requirement in m_CreatureTypesList)
		{
			if (requirement.Key != HumanResourceType.Ghosthunter)
			{
				return true;	
			}
		}
		return false;
	}
	
	public void SwitchChainTick()
	{
		if (m_ChainTick == null) return;
		
		// Decide which to show
		if (GameWorld.Instance.IsScaredMode)
		{
			bool hasScaredWorkers = this.hasScaredWorkers();
			m_ChainTick.GetComponent<FrameAssist>().Frame = hasScaredWorkers ? 1 : 0;
		}
		else
		{
			m_ChainTick.GetComponent<FrameAssist>().Frame = 0;
		}
	}
	
	protected void initializeObjectCosts()
	{
		// Cost slots are Tool, Seed, Wood, Rock, Cash; special slots are Water, Time, CashBack,
		// followed by two slots that are always zero.
		m_ObjectCosts = new int[5];
		m_ObjectSpecialCosts = new int[5];
			
		m_ObjectCosts[0] = m_LevelObject.Balance.Tool;
		m_ObjectCosts[1] = m_LevelObject.Balance.Seed;
		m_ObjectCosts[2] = m_LevelObject.Balance.Wood;
		m_ObjectSpecialCosts[0] = m_LevelObject.Balance.Water;
		
		// The first letter of the level name picks the cost set: "f" levels charge no rock, cash,
		// time or cashback, "m" and "s" levels add rock only, and all other levels use every
		// value.
		if (Application.loadedLevelName.StartsWith("f"))
		{
			m_ObjectCosts[3] = 0;
			m_ObjectCosts[4] = 0;
			m_ObjectSpecialCosts[1] = 0;
			m_ObjectSpecialCosts[2] = 0;
		}
		else if (Application.loadedLevelName.StartsWith("m") || Application.loadedLevelName.StartsWith("s"))
		{
			m_ObjectCosts[3] = m_LevelObject.Balance.Rock;
			m_ObjectCosts[4] = 0;
			m_ObjectSpecialCosts[1] = 0;
			m_ObjectSpecialCosts[2] = 0;
		}
		else
		{
			m_ObjectCosts[3] = m_LevelObject.Balance.Rock;
			m_ObjectCosts[4] = m_LevelObject.Balance.Cash;
			if (m_DynamicFields != null && m_DynamicFields.HasField("customtimeval"))
			{
				// A per-instance customtimeval overrides the balance time; Convert.ToInt16 throws
				// if the value does not fit in a short.
				m_ObjectSpecialCosts[1] = Convert.ToInt16(m_DynamicFields.GetValue("customtimeval"));
			}
			else
			{
				m_ObjectSpecialCosts[1] = m_LevelObject.Balance.Time;
			}
			m_ObjectSpecialCosts[2] = m_LevelObject.Balance.CashBack;
		}
		
		m_ObjectSpecialCosts[3] = 0;
		m_ObjectSpecialCosts[4] = 0;
	}
	
	public void resetCreatureCounters()
	{
		m_CreaturesSent = 0;
		m_CreaturesArrived = 0;
		// The total comes from ActorCount, while the per-type counts come from
		// getCreatureTypesList, which subclasses may override.
		m_CreaturesNeeded = m_LevelObject.Balance.ActorCount;
		m_CreaturesNeededList.Clear();
		m_CreaturesArrivedTable.Clear();
		if (m_CreaturesSentTable != null) m_CreaturesSentTable.Clear();

		Dictionary<HumanResourceType, int> unitTypes = getCreatureTypesList();
		foreach (HumanResourceType key in unitTypes.Keys)
		{
			m_CreaturesNeededList.Add(key, unitTypes[key]);
		}
	}
	
	/// <summary>
	/// With makeDead the object goes back to frame 0 and may give its resource again;
	/// dontResetCounters keeps the counts of creatures already sent or arrived.
	/// </summary>
	public void switchSubType(string newType, bool makeDead = true, bool dontResetCounters = false)
	{
		if (makeDead)
		{
			GaveResource = false;
			SetFrame(0);
		}
			
		m_LevelObject.BalanceID = newType;
		m_CreatureTypesList.Clear();
			
		string types = m_LevelObject.Balance.ActorTypes;
		ResourceManager rManager = Singleton<ResourceManager>.Instance;
			
		if (types != string.Empty)
		{
			string[] entries = types.Trim().Split(' ');
			for (int i = 0; i < entries.Length; i += 2)
			{
				this.m_CreatureTypesList.Add(rManager.ConvertToHumanResource(entries[i]), Utils.ToInt(entries[i+1]));
			}
		}
			
		initializeObjectCosts();
		if (!dontResetCounters)
		{
			resetCreatureCounters();
		}
	}
	
	public void makeDead()
	{
		GaveResource = false;
		SetFrame(0);
		resetCreatureCounters();
	}
	
	public void makeAlive()
	{
		SetFrame(1);
		// Assumes ParentField is set; the field is told to update reachability only when it is not
		// blocking and is already reachable.
		if (!ParentField.isBlocking () && ParentField.IsReachable)
		{
			ParentField.makeReachable(null);
		}

		if (m_OwnerStand)
		{
			m_OwnerStand.restartSpawn();
		}
	}
	
	public bool needsMoreSentCreatures()
	{
		if (m_CreaturesSent > m_CreaturesNeeded)
		{
			Debug.LogError("ObjectBase::needsMoreSentCreatures ERROR: More actors sent than needed!");
		}
		// Compares the total sent with ActorCount: with ActorCount 2 and one creature sent, this
		// gives true.
		return (m_CreaturesSent < m_CreaturesNeeded);
	}
	
	public bool needsMoreCreaturesByType(HumanResourceType type)
	{
		// A type the object never asked for gives false instead of throwing.
		if (!m_CreaturesNeededList.ContainsKey(type))
			return false;

		if (m_CreaturesNeededList[type] < 0)
		{
			Debug.LogError("ObjectBase::needsMoreCreaturesByType ERROR: negative actor count detected!");
		}
			
		return m_CreaturesNeededList[type] > 0;
	}
	
	public bool haveAllCreaturesArrived()
	{
		if (m_CreaturesArrived > m_CreaturesNeeded)
		{
			Debug.LogError("ObjectBase::haveAllCreaturesArrived ERROR: More actors arrived than needed!");	
		}
		// Uses equality, so an overshoot, which is logged, reads as not all arrived.
		return (m_CreaturesArrived == m_CreaturesNeeded);
	}

	public virtual bool areAnyCreaturesSent()
	{
		return (m_CreaturesSent > 0);
	}
	
	public bool hasEnoughHumanResorces()
	{
		// Only dead objects need actors; for them, every required type and count must pass
		// CheckHumanResource.
		if (!this.isDead ())
			return true;
		
		ResourceManager manager = Singleton<ResourceManager>.Instance;
		Dictionary<HumanResourceType, int> unitTypes = getCreatureTypesList();
		
		foreach (HumanResourceType key in unitTypes.Keys)
		{
			if (manager.CheckHumanResource(key, unitTypes[key]) == false)
			{
				return false;
			}
		}
		
		return true;
	}
	
	public bool canAffordAction(bool blink = true)
	{
		if (!this.isDead ())
			return true;
		
		// Checks only the regular cost array, not the special costs; blink is passed through so
		// callers such as GetRaycastPriority can check without visual feedback.
		return Singleton<ResourceManager>.Instance.CheckResources(getObjectCosts(), blink);
	}

	protected bool canAffordActionSpecial()
	{
		if (!isDead())
			return true;

		return true;
	}

	protected IngameSubtitles.SubtitleType getResourceSubtitleType()
	{
		return Singleton<ResourceManager>.Instance.GetMissingResourceSubtitleType(getObjectCosts());
	}
	
	public virtual string getObjectWorkAnimation()
	{
		return this.m_LevelObject.Balance.WorkAnim;
	}
	public virtual int[] getObjectCosts()
	{
		return this.m_ObjectCosts;
	}
	public virtual int[] getObjectSpecialCosts()
	{
		return this.m_ObjectSpecialCosts;
	}
	
	public virtual Dictionary<HumanResourceType, int> getCreatureTypesList()
	{
		return this.m_CreatureTypesList;
	}
	
	protected virtual float getWorkTime()
	{
		return this.m_LevelObject.Balance.WorkTime;
	}
	
	public void PayForAction()
	{
		m_InPaidAction = true;
		Singleton<ResourceManager>.Instance.SubtractAllResources(getObjectCosts(), getObjectSpecialCosts(), false, gameObject);
	}
	
	public void RecoverPaymentForAction()
	{
		Singleton<ResourceManager>.Instance.SubtractAllResources(getObjectCosts(), getObjectSpecialCosts(), true, gameObject);
	}

	public void OnSortedMouseEnter()
	{
		IngameMenu.Instance.Tooltip.Target = this;
	}

	public void OnSortedMouseExit()
	{
		IngameMenu.Instance.Tooltip.Target = null;
	}

	public virtual void OnSortedMouseUp()
	{
		CostTooltip tooltip = IngameMenu.Instance.Tooltip;
		// A click while the tooltip is visible only dismisses it.
		if (tooltip.IsVisible)
		{
			tooltip.Target = null;
			return;
		}
		
		tooltip.Target = null;

		if (GameWorld.Instance.IsLevelFinished == true)
			return;

		// In thief mode, clicks are ignored while the object named "worker1" is escaping.
		if (GameWorld.Instance.ThiefMode && GameObject.Find("worker1").GetComponent<Worker>().ThiefModeEscaping)
			return;

		if (Chained)
		{
			// Remove from chain-list if no actors are on their way. This will update "percentage done" display
			if (!areAnyCreaturesSent())
			{
				Singleton<ChainManager>.Instance.RemoveFromChainList(this);
			}
			return;
		}
		
		// Checks run in a fixed order (actors, cantOpen tag, reachability, cost, special cost),
		// and only the first failure is reported to the player.
		if (areAnyCreaturesSent() || !isDead())
		{
			return;
		}
		else if (!hasEnoughHumanResorces())
		{
			Singleton<AudioManager>.Instance.PlayFX("g_not_enough_res", transform);
			ShowInactiveChoiceMenu();
			IngameMenu.Instance.showSubtitle(IngameSubtitles.SubtitleType.NoActors, false);

			StartCoroutine(startGlowEvent());
		}
		else if(m_LevelObject.Balance.SpecialTag == "cantOpen")
		{
			Singleton<AudioManager>.Instance.PlayFX("g_path_blocked", transform);
			IngameMenu.Instance.showSubtitle(IngameSubtitles.SubtitleType.CantOpen, false);

			StartCoroutine(startGlowEvent());
		}
		else if (!ParentField.IsReachable)
		{
			Singleton<AudioManager>.Instance.PlayFX("g_path_blocked", transform);
			IngameMenu.Instance.showSubtitle(IngameSubtitles.SubtitleType.NoAcess, false);
			ShowInactiveChoiceMenu();

			StartCoroutine(startGlowEvent());
		}
		else if (!canAffordAction())
		{
			Singleton<AudioManager>.Instance.PlayFX("g_not_enough_res", transform);
			IngameMenu.Instance.showSubtitle(getResourceSubtitleType(), false);
			ShowInactiveChoiceMenu();

			Tutorial.Instance.OnNotEnoughResources(this);

			StartCoroutine(startGlowEvent());
		}
		else if (!canAffordActionSpecial())
		{
			Singleton<AudioManager>.Instance.PlayFX("g_not_enough_res", transform);
			StartCoroutine(startGlowEvent());
		}
		else
		{
			Tutorial.Instance.OnObjectClicked(this);
			scheduleAction();
		}
	}
	
	protected virtual void scheduleAction()
	{
		// In scared mode, an object that needs non-Ghosthunter creatures is only queued on the
		// chain list, and nobody is sent now.
		if (GameWorld.Instance.IsScaredMode && hasScaredWorkers())
		{
			Singleton<ChainManager>.Instance.AddToChainList(this);
		}
		else
		{
			removeGlowEvent();

			bool needsMoreCreatures = false;
			ResourceManager manager = Singleton<ResourceManager>.Instance;
			Dictionary<HumanResourceType, int> unitTypes = getCreatureTypesList();
		
			foreach (HumanResourceType key in unitTypes.Keys)
			{
				int requiredUnitCount = unitTypes[key];
				List<CreatureBase> creatures;
				// findBestCreatures may return fewer creatures than requested: with 3 workers
				// required and 2 found, both are sent and the object is chain-listed so the rest
				// follow later.
				manager.findBestCreatures(key, requiredUnitCount, this, out creatures);
				float sendDelay = 0f;
				foreach(CreatureBase creature in creatures)
				{
					// Only creatures that start at home are staggered; creatures already out are
					// sent with no delay.
					if(creature.IsAtHome)
					{
						startAction(creature, false, sendDelay);
						sendDelay += CREATURE_SEND_FROM_HOME_DELAY;
					}
					else
					{
						startAction(creature);
					}
				}
			
				if (creatures.Count < requiredUnitCount && !needsMoreCreatures)
				{
					needsMoreCreatures = true;
				}
			}
		
			if (needsMoreCreatures)
			{
				Singleton<ChainManager>.Instance.AddToChainList(this);
			}
		}
	}
	
	public void startAction(CreatureBase creature, bool chainListed = false, float sendDelay = 0.0f)
	{
		// If Goto refuses the creature, nothing is counted, paid or played.
		if (creature.Goto(this, sendDelay))
		{
			// Payment happens on the first successful send only: after it, Chained is true, so
			// later creatures for the same job do not pay again. Chain-listed sends skip payment
			// entirely.
			if (!chainListed && !Chained)
			{
				Chained = true;
				PayForAction();
			}
				
			CreatureMovesToThis(creature);
				
			// The tooltip, subtitles and voice cues run only for sends from a direct click, not
			// for sends made from the chain list.
			if (!chainListed)
			{
				CostTooltip tooltip = IngameMenu.Instance.Tooltip;
				if (tooltip != null)
				{
					tooltip.Target = null;
				}
					
				IngameMenu.Instance.hideSubtitles();
				
				if (creature != null)
				{
					// checking the type for sounds purpose
					switch(creature.CreatureType)
					{
					case HumanResourceType.Worker:
						if(creature.CreatureData.CurrentController.name.StartsWith("workerJill"))
						{
							Singleton<AudioManager>.Instance.PlayFX("g_action_jill",  creature.transform);
						}
						else
						{
							Singleton<AudioManager>.Instance.PlayFX("g_action_worker",  creature.transform);						
						}
						break;
					case HumanResourceType.Waterguy:
						Singleton<AudioManager>.Instance.PlayFX("g_action_waterguy",  creature.transform);
						break;
					case HumanResourceType.Animalhunter:
						Singleton<AudioManager>.Instance.PlayFX("g_action_hunter",  creature.transform);
						break;
					case HumanResourceType.Ghosthunter:
						Singleton<AudioManager>.Instance.PlayFX("g_action_ghostbuster", creature.transform);
						break;
					case HumanResourceType.Securityguard:
						Singleton<AudioManager>.Instance.PlayFX("g_action_security", creature.transform);
						break;
					case HumanResourceType.Demoguy:
						Singleton<AudioManager>.Instance.PlayFX("g_action_demo", creature.transform);
						break;
					default:
						break;
					} // end of switch
				}
					
				Singleton<AudioManager>.Instance.PlayFX("g_worker_run", transform);
			}
			if(m_ControllingCreature != null)
			{
				m_ControllingCreature.OnFakeActionStarted();
			}
		}
	}
	
	public void CreatureMovesToThis(CreatureBase creature)
	{
		// A None creature is rejected before any counter changes; a type that is missing from
		// m_CreaturesNeededList makes the decrement throw KeyNotFoundException.
		if (creature.CreatureType == HumanResourceType.None)
		{
			Debug.LogError("ObjectBase::CreatureMoveToThis ERROR: HumanResourceType.None trying to move to an object!");
			return;
		}
		
		m_CreaturesSent++;
		m_CreaturesNeededList[creature.CreatureType]--;
		creature.CurrentActionObject = this;
		
		if (m_LevelObject.Balance.ActorCount > 1)
		{
			if (m_CreaturesSentTable == null)
			{
				m_CreaturesSentTable = new List<CreatureBase>();
			}
			m_CreaturesSentTable.Add(creature);
			
			// When the last needed creature of a multi-actor job is sent, every creature reserved
			// for that job gets pre_clearMultijobReserve.
			if (!needsMoreSentCreatures())
			{
				foreach(CreatureBase forClearCreature in m_CreaturesSentTable)
				{
					forClearCreature.pre_clearMultijobReserve();
				}
			}
		}
	}
	
	public virtual void OnCreatureArrived(CreatureBase creature)
	{
		m_CreaturesArrivedTable.Add(creature);
		m_CreaturesArrived++;
		
		// When the last creature arrives, Chained is set to false, which also destroys the chain
		// tick.
		if (m_CreaturesArrived == m_CreaturesNeeded)
		{
			Chained = false;
		}
		else if (m_CreaturesArrived > m_CreaturesNeeded)
		{
			Debug.LogError("ObjectBase::OnCreatureArrived ERROR: More actors arrived than needed!");
		}
	}
	protected virtual void OnActionFinish()
	{
		// Clearing the flag means a later Save records no pending payment for Load to charge.
		m_InPaidAction = false;
		Singleton<EventManager>.Instance.Trigger(GameEvent.ObjectActionFinish, this);
	}
	
	protected virtual void ShowInactiveChoiceMenu()
	{
	}

	public virtual bool isDead()
	{
		return false;
	}
	
	public virtual bool isRunThrough()
	{
		return false;
	}
	
	public virtual bool IgnoreGoal()
	{
		return false;
	}
	
	protected virtual void OnDestroy()
	{
		if (ParentField != null)
		{
			ParentField.RemoveObject(this);
		}
		
		m_CreatureTypesList.Clear();
		m_CreaturesNeededList.Clear();
		m_CreaturesArrivedTable.Clear();
		
		RemoveObjectFromCollisionSet(this);
		
		// Unbind receives this, the owner used in both Bind calls (LevelFinished and
		// BonusFastCash).
		if (Singleton<EventManager>.Instance)
			Singleton<EventManager>.Instance.Unbind(this);
	}
	
	public int canGiveResources()
	{
		// Returns the index of the first positive regular cost for slots 0 to 3, returns 7 for
		// cash or cashback, 8 for time, and -1 when the object already gave or costs nothing.
		// Costs {0,0,5,0,0} give 2.
		if (GaveResource)
			return -1;
		
		int[] regCost = getObjectCosts();
		for (int i = 0; i < regCost.Length; ++i)
		{
			if (regCost[i] > 0)
			{
				if (i < 4)
					return i;
				else
					return 7;
			}
		}
		
		int[] specialCost = getObjectSpecialCosts();
		if (specialCost[2] > 0)
			return 7;
		if (specialCost[1] > 0)
			return 8;
			
		return -1;
	}
	
	public void SetFrame(int frame)
	{
		// An out-of-range frame is ignored silently.
		if (frame >= 0 && frame < m_FrameAssist.Frames.Length)
		{
			m_FrameAssist.Frame = frame;
		}
	}
	
	public void AddWater(int water)
	{
		m_HasWater += water;
	}
	
	public int getRemainingWaterCost()
	{
		return -m_LevelObject.Balance.Water - m_HasWater;
	}
	
	//cash spawn is ended in LevelFinish (in case restart)
	public void TriggerCashSpawn()
	{
		if (m_bCashSpawnActive == true)
			return;
		// Cash never spawns on "f", "m" or "s" levels, matching the levels whose cost arrays
		// charge no cash.
		if (Application.loadedLevelName.StartsWith("f") || Application.loadedLevelName.StartsWith("m") || Application.loadedLevelName.StartsWith("s"))
			return;
		string spawnString = m_LevelObject.Balance.CashSpawn;
		if (spawnString != "0" && spawnString != string.Empty)
		{
			// The format is "amount/seconds": "10/30" adds 10 cash every 30 seconds, and "0" or an
			// empty string turns spawning off.
			string[] spawnInfo = spawnString.Split('/');
			m_nCashSpawnAmount = Convert.ToInt16(spawnInfo[0]);
			m_CashSpawnTime = Convert.ToSingle(spawnInfo[1]);
			m_bCashSpawnActive = true;

			Singleton<EventManager>.Instance.Bind(GameEvent.BonusFastCash, this, delegate(object param)
			{
				OnBonusFastCash();
			});

			beginCashSpawn();
		}
	}

	void OnBonusFastCash()
	{
		if (IsInvoking("spawnCash"))
		{
			CancelInvoke("spawnCash");

			float curTime		= Time.timeSinceLevelLoad;
			// Remaining wait = current wait minus time elapsed, then scaled by the modifier when
			// the bonus turns on, or divided by it to undo the scaling when it turns off. With a
			// 30 s period, a 0.5 modifier and a toggle at 10 s, 20 s becomes 10 s.
			m_CurrentCashSpawnTime = m_CurrentCashSpawnTime - (curTime - m_CashSpawnStartTime);
			if (BonusMenu.FastCash)
			{
				m_CurrentCashSpawnTime *= BonusMenu.Instance.GetModifier("fastCash");
			}
			else
			{
				m_CurrentCashSpawnTime /= BonusMenu.Instance.GetModifier("fastCash");
			}
			//keep cashspawn time in [0, normal spawntime]
			m_CurrentCashSpawnTime = Math.Min(Math.Max(0, m_CurrentCashSpawnTime), m_CashSpawnTime);
			m_CashSpawnStartTime = curTime;
			Invoke("spawnCash", m_CurrentCashSpawnTime);
		}
	}

	protected void beginCashSpawn()
	{
		m_CurrentCashSpawnTime = m_CashSpawnTime;
		if (BonusMenu.FastCash)
		{
			m_CurrentCashSpawnTime *= BonusMenu.Instance.GetModifier("fastCash");
		}
		// Records the start time so OnBonusFastCash can work out how much of the wait has already
		// passed.
		m_CashSpawnStartTime = Time.timeSinceLevelLoad;
		Invoke("spawnCash", m_CurrentCashSpawnTime);
	}
	
	protected void spawnCash()
	{
		// Before the level starts, or while the tutorial is shown, the timer restarts with a full
		// wait and no cash is given.
		if (!GameWorld.Instance.IsLevelStarted || Tutorial.Instance.Shown)
		{
			beginCashSpawn();
			return;
		}
		
		// The amount goes in slot 4, which is the cash slot in the cost layout.
		int[] cash = { 0, 0, 0, 0, m_nCashSpawnAmount };
		Singleton<ResourceManager>.Instance.AddResources(cash, gameObject);
		
		//repeat
		beginCashSpawn();
	}

	protected void stopCashSpawn()
	{
		if (IsInvoking("spawnCash"))
		{
			CancelInvoke("spawnCash");
		}
	}

	protected virtual void OnLevelFinished()
	{
		// Cancels any pending delayed OnActionFinish and the cash timer when the level finishes.
		if (IsInvoking("OnActionFinish"))
		{
			CancelInvoke("OnActionFinish");
		}
		
		stopCashSpawn();
	}

	public void CreateWorkEffect()
	{
		// Old effects are ended first; the new effect plays at once only when it is not
		// AnimationBased, and AnimationBased effects wait for TriggerWorkEffect.
		EndWorkEffect();
		InstantiateWorkEffect();
		PlayWorkEffect(false);
	}

	private BalanceManager.WorkEffectData InstantiateWorkEffect()
	{
		var effectData = Singleton<BalanceManager>.Instance.InstantiateWorkEffect(ObjectLevelObject.BalanceID);
		if (effectData != null && effectData.Effect != null && effectData.Effect.particleSystem != null)
		{
			//Set layer id
			effectData.Effect.renderer.sortingLayerID = this.renderer.sortingLayerID;
			effectData.Effect.renderer.sortingOrder = this.renderer.sortingOrder + 1;

			//Move to the position of the object
			effectData.Effect.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, effectData.Effect.transform.position.z);

			_workEffects.Add(effectData);
			return effectData;
		}
		return null;
	}

	public void TriggerWorkEffect()
	{
		PlayWorkEffect(true);
	}

	private void PlayWorkEffect(bool frameEvent)
	{
		if (_workEffects.Count <= 0)
			return;
		// The first entry's AnimationBased flag decides whether this call (direct or from a frame
		// event) may play.
		if (_workEffects[0].AnimationBased != frameEvent)
			return;

		//Find a not playing effect
		var effectData = _workEffects.Find(e => { return !e.Effect.particleSystem.isPlaying; });
		if (effectData == null)
			effectData = InstantiateWorkEffect();

		if (effectData != null)
		{
			effectData.Effect.particleSystem.Play();
		}
	}

	public void EndWorkEffect()
	{
		//Clear up all effects
		foreach (BalanceManager.WorkEffectData effectData in _workEffects)
		{
			if (effectData != null && effectData.Effect != null)
			{
				float duration = 0;
				//First, stop all playing system
				if (effectData.Effect.particleSystem.loop)
				{
					effectData.Effect.particleSystem.enableEmission = false;
				}
				// Looping systems stop emitting first, and destruction waits for the longer of the
				// system's duration and its particle lifetime so that live particles can finish.
				duration = Mathf.Max(effectData.Effect.particleSystem.duration, effectData.Effect.particleSystem.startLifetime);

				//Destory later
				GameObject.Destroy(effectData.Effect, duration);

				//No more reference
				effectData.Effect = null;
			}
		}
		_workEffects.Clear();
	}

	protected IEnumerator startGlowEvent()
	{
		// A glow that is already running is stopped, with a short wait, so that the new glow
		// starts from white.
		if (IsGlowEvent)
		{
			removeGlowEvent();
			yield return new WaitForSeconds(0.01f);
		}
		
		IsGlowEvent = true;
		iTween.ColorTo(gameObject, GLOW_PARAMS);
		Invoke("removeGlowEvent", (4 * GLOW_TIME));
	}

	protected void removeGlowEvent()
	{
		if (IsGlowEvent)
		{
			iTween.Stop (gameObject);
			gameObject.renderer.material.color = Color.white;
			IsGlowEvent = false;
			
			// Cancels the pending timer so that an earlier glow's timer cannot end a newer glow.
			if(IsInvoking("removeGlowEvent"))
			{
				CancelInvoke("removeGlowEvent");
			}
		}
	}

	public void setOwnedByStand(Stand stand)
	{
		m_OwnerStand = stand;
	}
	
	public override int GetRaycastPriority()
	{
		// Gives 0 with no field or while the object is alive, 1 when it is dead but blocked,
		// unaffordable or short of actors, and 2 when it is dead and ready to act on.
		if (m_ParentField == null)
			return 0;
		else if (!isDead())
			return 0;
		else if (!m_ParentField.IsReachable)
			return 1;
		else if (!canAffordAction(false))
			return 1;
		else if (!hasEnoughHumanResorces())
			return 1;
		else
			return 2;
	}

}
