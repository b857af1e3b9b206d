/*
 * A resource-gathering creature with a thief-mode variant. When an action finishes, resources are
 * credited at once in ExploraMode or carried to the closest storage otherwise. After that the
 * worker takes the next chained task or goes home. In ThiefMode, ThiefModeEscape sends it back to
 * its starting field at double speed until it arrives. Save and Load keep its position as an "x y"
 * string.
 */
using System;
using UnityEngine;

public class Worker : CreatureBase {
	private bool m_bThiefModeEscaping = false;
	private Field m_ThiefModeStartingPosition;
	
	protected override void Awake()
	{
		base.Awake();
		m_HumanResourceType = HumanResourceType.Worker;
	}

	/// <summary>
	/// A non-null id is returned only in ExploraMode.
	/// </summary>
	public override string UniqueID
	{
		get
		{
			GameWorld globalState = GameWorld.Instance;
			if (!globalState.ExploraMode)
				return null;
			
			return	"worker";
		}
	}

	public override void Save(StateContext ctx)
	{
		base.Save(ctx);
		// The "x y" format is parsed back by Utils.ToVector2 in Load.
		ctx["pos"] = transform.position.x + " " + transform.position.y;
	}

	public override void Load(StateContext ctx)
	{
		base.Load(ctx);
				
		transform.position = Utils.ToVector2 (Convert.ToString (ctx ["pos"]));
		var fields = FindObjectsOfType<Field>();
		// Every intersecting field is assigned, so the last one returned by FindObjectsOfType
		// wins. If none intersects, ParentField stays as base.Load left it.
		foreach(var field in fields)
		{
			if(field.renderer.bounds.Intersects(renderer.bounds))
			{
				ParentField = field;
			}
		}
	}

	/// <summary>
	/// Priority order: escape, then paddling, then carrying, then running.
	/// </summary>
	public override string getRunAnimationName()
	{
		if (GameWorld.Instance.ThiefMode && ThiefModeEscaping)
		{
			return "Escape";
		}

		if (InBoat != null) 
		{
			return "Paddling"; 
		}

		if (isCarrying()) return "Carry";
		else return "Run";
	}

	public override void OnActionFinished(ObjectBase obj)
	{
		if (GameWorld.Instance.IsLevelFinished)
		{
			return;
		}

		base.OnActionFinished(obj);

		// A value of -1 means the object gives no resources, and the worker is freed.
		int storageFieldID =  obj.canGiveResources ();
		if (storageFieldID != -1) {
			if(GameWorld.Instance.ExploraMode)
			{
				Singleton<AudioManager>.Instance.PlayFX("g_worker_store", transform);
				Singleton<ResourceManager>.Instance.AddResources(  obj.getObjectCosts () , gameObject);
				Singleton<ResourceManager>.Instance.AddSpecialResources( obj.getObjectSpecialCosts (), gameObject);

				Busy     = false;
			}
			else
			{
				SetCarryingObject(obj , storageFieldID);
			}
		} else {

			Busy = false;
		}

		// If there is no chained task, or no storage can be reached, the worker falls back to
		// going home.
		if (!isCarrying ()) {
						if (!ChainManager.Instance.startNextChainedTask (this))
								goBackHome ();
				} else {
						if (!goToClosestStorage ())
								goBackHome ();
				}
	}

	
	protected override bool goBackHome()
	{
		if(isCarrying ())
		{
			if( !GotoHome () )
			{
				setIdle ();
				return false;
			}
		}
		else
		{
			return base.goBackHome();
		}
		return false;
	}
	
	protected override void Step ()
	{
		base.Step ();

		if (GameWorld.Instance.ThiefMode)
		{
			GameWorld.Instance.ThiefMode_CheckCatchToleration();
		}

		if (CanBeStolenFrom && GameWorld.Instance.AreAnyBurglarsActive())
		{
			EventManager.Instance.Trigger(GameEvent.ActorNotifiesBurglar, this);
		}
	}

	public bool ThiefModeEscaping
	{
		get
		{
			return m_bThiefModeEscaping;
		}
		set
		{
			m_bThiefModeEscaping = value;
		}
	}

	public Field ThiefModeStartingPosition
	{
		get
		{
			return m_ThiefModeStartingPosition;
		}
		set
		{
			m_ThiefModeStartingPosition = value;
		}
	}


	public void ThiefModeEscape()
	{
		// The caught counter is incremented on every escape.
		GameWorld.Instance.ThiefModeTrophyCaughtCounter++;
		ThiefModeEscaping = true;
		UpdateSpeed();
		Goto(ThiefModeStartingPosition);
	}


	protected override void UpdateSpeed()
	{
		// When escaping, the worker moves at double its base speed. Otherwise, in thief mode, its
		// speed is taken from the "burglarThiefMode" creature data.
		if (GameWorld.Instance.ThiefMode)
		{
			if (ThiefModeEscaping)
			{
				base.UpdateSpeed();
				m_Speed *= 2;
			}
			else
			{
				BalanceManager.CreatureData creature = BalanceManager.Instance.GetCreatureById("burglarThiefMode");
				m_Speed = creature.Speed;
			}
		}
		else
		{
			base.UpdateSpeed();
		}
	}
	
	protected override bool Goto_internal(ObjectBase target, Field field, float sendDelay = 0)
	{
		// In thief mode, the previous target is unchained and its creature counters are reset
		// before retargeting.
		if (GameWorld.Instance.ThiefMode && m_TargetObj != null)
		{
			m_TargetObj.Chained = false;
			m_TargetObj.resetCreatureCounters();
		}

		return base.Goto_internal(target, field, sendDelay);
	}

	public override void OnArrival(Field target)
	{
		// Arriving ends the escape and restores normal speed before the base class handles the
		// arrival.
		if (GameWorld.Instance.ThiefMode && ThiefModeEscaping)
		{
			ThiefModeEscaping = false;
			UpdateSpeed();
		}

		base.OnArrival(target);
	}

}
