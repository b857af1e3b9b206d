/*
 * Runs an obstacle that player creatures work on. The obstacle counts as dead while its frame is
 * 0. When the last required creature arrives at a dead obstacle, every arrived creature plays the
 * work animation, and a timer calls OnActionFinish after the work time. A fast-work bonus event
 * rescales that timer while it is running. OnActionFinish may switch the obstacle to its living
 * frame. It also runs explora or thief puzzle logic, counts trophies, fires dynamic-field tags and
 * makes the parent field reachable. It can start a sound, which OnDestroy stops. Save and Load
 * keep field reachability and reapply living-state visuals.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Obstacle : ObjectBase
{
	/// <summary>
	/// Time since level load when the pending work timer was last scheduled; OnBonusFastWork
	/// subtracts it to find how much work time has already elapsed.
	/// </summary>
	private float m_ActionStartTime;

	/// <summary>
	/// Seconds the pending OnActionFinish invoke was scheduled for, after any fast-work scaling.
	/// </summary>
	private float m_CurrentActionTime;

	/// <summary>
	/// Sound names started by OnActionFinish; OnDestroy stops each one on this transform.
	/// </summary>
	private List<string> _loopingSFX = new List<string>();

	protected override void Start()
	{
		base.Start();
		// Fountain variants start with their first child faded out instantly (zero duration);
		// checkSpecialCases fades it back in once the obstacle is alive.
		if (m_LevelObject.BalanceID == "Fountain" || m_LevelObject.BalanceID == "FountainVilla" || m_LevelObject.BalanceID == "FountainJill")
		{
			GameObject gameObject = base.transform.GetChild(0).gameObject;
			iTween.FadeTo(gameObject, 0f, 0f);
		}
		// Matches on BalanceIDBase, so every geyser subtype gets the geyser sound with an interval
		// range of 15 to 30.
		if (m_LevelObject.BalanceIDBase == "Geyser")
		{
			_sfx.SFX = "g_special_geyser";
			_sfx.Interval = new Vector2(15f, 30f);
		}
		// Lets a fast-work toggle in the middle of a job rescale the pending finish timer.
		Singleton<EventManager>.Instance.Bind(GameEvent.BonusFastWork, this, delegate
		{
			OnBonusFastWork();
		});
	}

	public override void Save(StateContext ctx)
	{
		base.Save(ctx);
		// With no parent field the obstacle saves as reachable; Load only acts on the flag when a
		// field exists.
		ctx["reachable"] = ParentField == null || ParentField.IsReachable;
	}

	public override void Load(StateContext ctx)
	{
		base.Load(ctx);
		if (Convert.ToBoolean(ctx["reachable"]) && ParentField != null)
		{
			ParentField.makeReachable();
		}
		// Only living obstacles restore their bonus button and living-state visuals; dead ones
		// keep their initial look until worked.
		if (!isDead() && m_DynamicFields != null && m_DynamicFields.HasField("addbonus"))
		{
			BonusMenu.Instance.initButton(m_DynamicFields.GetValue("addbonus"));
		}
		if (!isDead())
		{
			checkSpecialCases();
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		// The audio singleton may already be gone during teardown, hence the null check.
		AudioManager instance = Singleton<AudioManager>.Instance;
		if (instance != null)
		{
			foreach (string item in _loopingSFX)
			{
				instance.StopFX(item, base.transform);
			}
		}
	}

	public override bool isDead()
	{
		// Frame 0 is the unworked state; OnActionFinish sets getLivingFrame() to mark the work
		// done.
		return m_FrameAssist.Frame == 0;
	}

	/// <summary>
	/// Player creatures do the work; a non-player creature is only forwarded if it is an
	/// ObstacleCreature, and other types are ignored.
	/// </summary>
	public override void OnCreatureArrived(CreatureBase creature)
	{
		if (creature.IsPlayerCreature)
		{
			base.OnCreatureArrived(creature);
			// Early arrivals idle until the full crew is present; work starts only on the last
			// arrival, and only if the obstacle is still dead.
			if (!haveAllCreaturesArrived())
			{
				creature.setIdle();
			}
			else if (isDead())
			{
				// getWorkTime is in milliseconds: 4000 gives 4 s, and a fast-work modifier of 0.5
				// would cut that to 2 s.
				m_CurrentActionTime = Convert.ToSingle(getWorkTime()) / 1000f;
				if (BonusMenu.FastWork)
				{
					m_CurrentActionTime *= BonusMenu.Instance.GetModifier("fastWork");
				}
				for (int i = 0; i < m_CreaturesArrived; i++)
				{
					if (BonusMenu.FastWork)
					{
						// The same fast-work modifier used for the timer is also passed to the
						// work animation.
						m_CreaturesArrivedTable[i].setAnimation(getObjectWorkAnimation(), null, BonusMenu.Instance.GetModifier("fastWork"), 0f);
					}
					else
					{
						m_CreaturesArrivedTable[i].setAnimation(getObjectWorkAnimation());
					}
					m_CreaturesArrivedTable[i].OnActionStarted(this);
					// A creature sitting in a boat turns the boat to face the job.
					if (m_CreaturesArrivedTable[i].InBoat != null)
					{
						m_CreaturesArrivedTable[i].InBoat.rotateForJobBy90Deg();
					}
				}
				// A creature that controls this obstacle is told the work time so it can act
				// during the job.
				if (m_ControllingCreature != null)
				{
					m_ControllingCreature.OnFakeCreatureArrived(m_CurrentActionTime);
				}
				CreateWorkEffect();
				// Recorded so OnBonusFastWork can compute how much of the job has already elapsed.
				m_ActionStartTime = Time.timeSinceLevelLoad;
				Invoke("OnActionFinish", m_CurrentActionTime);
			}
		}
		else if (creature is ObstacleCreature)
		{
			(creature as ObstacleCreature).OnNonPlayerCreatureArrived();
		}
	}

	private void OnBonusFastWork()
	{
		// Acts only while a job is pending; jobs started later read BonusMenu.FastWork directly in
		// OnCreatureArrived.
		if (IsInvoking("OnActionFinish"))
		{
			CancelInvoke("OnActionFinish");
			for (int i = 0; i < m_CreaturesArrived; i++)
			{
				if (BonusMenu.FastWork)
				{
					m_CreaturesArrivedTable[i].setAnimation(getObjectWorkAnimation(), null, BonusMenu.Instance.GetModifier("fastWork"), 0f);
				}
				else
				{
					m_CreaturesArrivedTable[i].setAnimation(getObjectWorkAnimation());
				}
			}
			float timeSinceLevelLoad = Time.timeSinceLevelLoad;
			// Remaining time is the old time minus the elapsed time, then scaled. For a 4 s job
			// with 1 s elapsed and modifier 0.5, switching the bonus on gives 3 × 0.5 = 1.5 s.
			// Switching it off divides instead, so 1.5 / 0.5 = 3 s.
			m_CurrentActionTime -= timeSinceLevelLoad - m_ActionStartTime;
			if (BonusMenu.FastWork)
			{
				m_CurrentActionTime *= BonusMenu.Instance.GetModifier("fastWork");
			}
			else
			{
				m_CurrentActionTime /= BonusMenu.Instance.GetModifier("fastWork");
			}
			// Clamped so the new delay is never negative and never longer than the full unmodified
			// work time.
			m_CurrentActionTime = Math.Min(Math.Max(0f, m_CurrentActionTime), Convert.ToSingle(getWorkTime()) / 1000f);
			// Resets the reference point so a later toggle measures elapsed time from now.
			m_ActionStartTime = timeSinceLevelLoad;
			Invoke("OnActionFinish", m_CurrentActionTime);
		}
	}

	protected override void OnActionFinish()
	{
		// An obstacle driven by a creature reports to that creature instead of changing frame;
		// otherwise the frame only turns living once no water cost remains.
		if (m_ControllingCreature != null)
		{
			m_ControllingCreature.OnFakeActionFinished();
		}
		else if (getRemainingWaterCost() == 0)
		{
			m_FrameAssist.Frame = getLivingFrame();
		}
		if (GameWorld.Instance.ExploraMode && m_LevelObject.BalanceID == "StatueMine")
		{
			doExploraModeStuff();
		}
		else if (GameWorld.Instance.ThiefMode)
		{
			doThiefModeStuff();
		}
		for (int i = 0; i < m_CreaturesArrived; i++)
		{
			m_CreaturesArrivedTable[i].OnActionFinished(this);
		}
		// In explora mode a worked StatueMine goes back to dead until the puzzle is solved, so it
		// can be switched again.
		if (GameWorld.Instance.ExploraMode && m_LevelObject.BalanceID == "StatueMine" && !GameWorld.Instance.ExploraPuzzleSolved)
		{
			makeDead();
		}
		// Each finished stand of these types adds to a profile-wide counter. The switch matches
		// exact values, so trophy tiers unlock only when the count reaches exactly 20, 100 or 250.
		if (m_LevelObject.BalanceID == "WoodStand" || m_LevelObject.BalanceID == "SeedStand" || m_LevelObject.BalanceID == "ToolStand" || m_LevelObject.BalanceID == "RockStand" || m_LevelObject.BalanceID == "WaterStand" || m_LevelObject.BalanceID == "StorageStand" || m_LevelObject.BalanceID == "ExchangeOutpost" || m_LevelObject.BalanceID == "GeneralStand" || m_LevelObject.BalanceID == "GhostStand" || m_LevelObject.BalanceID == "AnimalStand" || m_LevelObject.BalanceID == "SecurityStand")
		{
			SaveData profileData = Singleton<SaveManager>.Instance.ProfileData;
			profileData.TrophyBuildingsCount++;
			Singleton<SocialManager>.Instance.ReportAchievement("trophyRealBuildings", 1);
			switch (profileData.TrophyBuildingsCount)
			{
			case 20:
				profileData.UnlockTrophy("trophyRealBuildings", 1);
				break;
			case 100:
				profileData.UnlockTrophy("trophyRealBuildings", 2);
				break;
			case 250:
				profileData.UnlockTrophy("trophyRealBuildings", 3);
				break;
			}
		}
		if (Singleton<LevelManager>.Instance.LevelID == "m02" && m_LevelObject.BalanceID == "Boulder")
		{
			GetComponent<Special_M02Controller>().PerformM02Switch();
		}
		checkSpecialTags();
		if (m_OwnerStand != null)
		{
			m_OwnerStand.restartSpawn();
		}
		// Field reachability and living visuals are updated before the cash spawn and the end of
		// the work effect.
		ParentField.makeReachable();
		checkSpecialCases();
		TriggerCashSpawn();
		EndWorkEffect();
		string text = null;
		// Chosen by BalanceIDBase; all three fountain variants share one sound, and other types
		// play none.
		switch (m_LevelObject.BalanceIDBase)
		{
		case "BearTrap":
			text = "g_special_beartrap";
			break;
		case "Fountain":
			text = "g_special_fountain";
			break;
		case "FountainVilla":
			text = "g_special_fountain";
			break;
		case "FountainJill":
			text = "g_special_fountain";
			break;
		case "Sprinkler":
			text = "g_special_sprinkler";
			break;
		}
		if (!string.IsNullOrEmpty(text))
		{
			Singleton<AudioManager>.Instance.PlayFX(text, base.transform);
			// Stored so OnDestroy can stop the sound when the obstacle is removed.
			_loopingSFX.Add(text);
		}
		// The base finish runs last, after all of this obstacle's state changes.
		base.OnActionFinish();
	}

	/// <summary>
	/// Flips each gate named in the space-separated "exploraswitchgates" field: dead gates come
	/// alive, and living ones go dead. Among the gates closed this way, the longest
	/// "explorablocklist" makes its objects unreachable and removes them from chains. Then, for
	/// each gate in "exploramakereachable" that is alive and reachable, the first dead object in
	/// its block list becomes reachable again. On levels m06 and s12, the puzzle is solved once all
	/// named gates are alive.
	/// </summary>
	private void doExploraModeStuff()
	{
		if (m_DynamicFields.HasField("exploraswitchgates"))
		{
			// Counts switch uses; the puzzle trophy needs the solve within 3 uses on m06 or 5 on
			// s12.
			GameWorld.Instance.ExploraModeTrophyPuzzleCounter++;
			string text = string.Empty;
			string[] array = m_DynamicFields.GetValue("exploraswitchgates").Split(' ');
			string[] array2 = m_DynamicFields.GetValue("exploramakereachable").Split(' ');
			string[] array3 = array;
			foreach (string name in array3)
			{
				ObjectBase component = GameObject.Find(name).GetComponent<ObjectBase>();
				if (component.isDead())
				{
					component.makeAlive();
				}
				else
				{
					component.makeDead();
					string value = component.ObjectDynamicFields.GetValue("explorablocklist");
					// Keeps the block list with the most characters among the gates just closed.
					if (value != null && text.Length < value.Length)
					{
						text = value;
					}
				}
				Singleton<AudioManager>.Instance.PlayFX("g_special_gate_open", base.transform);
			}
			if (text != string.Empty)
			{
				string[] array4 = text.Split(' ');
				string[] array5 = array4;
				foreach (string name2 in array5)
				{
					ObjectBase component2 = GameObject.Find(name2).GetComponent<ObjectBase>();
					component2.ParentField.IsReachable = false;
					if (component2.Chained)
					{
						Singleton<ChainManager>.Instance.RemoveFromChainList(component2);
					}
				}
			}
			string[] array6 = null;
			array3 = array2;
			foreach (string name3 in array3)
			{
				ObjectBase component3 = GameObject.Find(name3).GetComponent<ObjectBase>();
				// Dead or unreachable gates cannot open a path, so they are skipped.
				if (component3.isDead() || !component3.ParentField.IsReachable)
				{
					continue;
				}
				array6 = component3.ObjectDynamicFields.GetValue("explorablocklist").Split(' ');
				string[] array7 = array6;
				foreach (string name4 in array7)
				{
					ObjectBase component4 = GameObject.Find(name4).GetComponent<ObjectBase>();
					if (component4.isDead())
					{
						component4.ParentField.IsReachable = true;
						// Only the first dead object in a gate's block list is reopened.
						break;
					}
				}
			}
			// Once solved, switches still flip gates but never re-trigger the solve.
			if (GameWorld.Instance.ExploraPuzzleSolved)
			{
				return;
			}
			LevelManager instance = Singleton<LevelManager>.Instance;
			if (instance.LevelID == "m06")
			{
				ObjectBase component5 = GameObject.Find("Gate1").GetComponent<ObjectBase>();
				ObjectBase component6 = GameObject.Find("Gate2").GetComponent<ObjectBase>();
				ObjectBase component7 = GameObject.Find("Gate3").GetComponent<ObjectBase>();
				ObjectBase component8 = GameObject.Find("Gate4").GetComponent<ObjectBase>();
				// The solve needs all four gates alive.
				if (component5.isDead() || component6.isDead() || component7.isDead() || component8.isDead())
				{
					return;
				}
				for (int l = 1; l <= 3; l++)
				{
					GameObject.Find("StatueMine" + l).GetComponent<ObjectBase>().makeAlive();
				}
				// The goal type is set before the event fires so that listeners handling
				// ObjectActionFinish see this gate as the goal.
				component5.ObjectLevelObject.Balance.GoalType = "GateMine";
				Singleton<EventManager>.Instance.Trigger(GameEvent.ObjectActionFinish, component5);
				if (GameWorld.Instance.ExploraModeTrophyPuzzleCounter <= 3)
				{
					Singleton<SaveManager>.Instance.ProfileData.UnlockTrophy("trophyRealPuzzleM06", 3);
					Singleton<SocialManager>.Instance.UnlockAchievement("trophyRealPuzzleM06", 3);
				}
				GameWorld.Instance.ExploraPuzzleSolved = true;
			}
			else
			{
				if (!(instance.LevelID == "s12"))
				{
					return;
				}
				ObjectBase component9 = GameObject.Find("Gate1").GetComponent<ObjectBase>();
				ObjectBase component10 = GameObject.Find("Gate2").GetComponent<ObjectBase>();
				ObjectBase component11 = GameObject.Find("Gate3").GetComponent<ObjectBase>();
				ObjectBase component12 = GameObject.Find("Gate4").GetComponent<ObjectBase>();
				ObjectBase component13 = GameObject.Find("Gate5").GetComponent<ObjectBase>();
				if (component9.isDead() || component10.isDead() || component11.isDead() || component12.isDead() || component13.isDead())
				{
					return;
				}
				for (int m = 1; m <= 9; m++)
				{
					GameObject.Find("StatueMine" + m).GetComponent<ObjectBase>().makeAlive();
				}
				component13.ObjectLevelObject.Balance.GoalType = "GateGarden";
				Singleton<EventManager>.Instance.Trigger(GameEvent.ObjectActionFinish, component13);
				if (GameWorld.Instance.ExploraModeTrophyPuzzleCounter <= 5)
				{
					Singleton<SaveManager>.Instance.ProfileData.UnlockTrophy("trophyRealPuzzleS12", 3);
					Singleton<SocialManager>.Instance.UnlockAchievement("trophyRealPuzzleS12", 3);
				}
				GameWorld.Instance.ExploraPuzzleSolved = true;
			}
		}
	}

	/// <summary>
	/// Runs after every finished action in thief mode. Once all five AntiAlarm objects are alive,
	/// it opens Gate. It then fires ObjectActionFinish for the first AntiAlarm, setting the goal
	/// type "GateHQ" only for the duration of that event.
	/// </summary>
	private void doThiefModeStuff()
	{
		ObjectBase component = GameObject.Find("AntiAlarm1").GetComponent<ObjectBase>();
		ObjectBase component2 = GameObject.Find("AntiAlarm2").GetComponent<ObjectBase>();
		ObjectBase component3 = GameObject.Find("AntiAlarm3").GetComponent<ObjectBase>();
		ObjectBase component4 = GameObject.Find("AntiAlarm4").GetComponent<ObjectBase>();
		ObjectBase component5 = GameObject.Find("AntiAlarm5").GetComponent<ObjectBase>();
		if (!component.isDead() && !component2.isDead() && !component3.isDead() && !component4.isDead() && !component5.isDead())
		{
			ObjectBase component6 = GameObject.Find("Gate").GetComponent<ObjectBase>();
			component6.makeAlive();
			Singleton<AudioManager>.Instance.PlayFX("g_special_gate_open", base.transform);
			component.ObjectLevelObject.Balance.GoalType = "GateHQ";
			Singleton<EventManager>.Instance.Trigger(GameEvent.ObjectActionFinish, component);
			component.ObjectLevelObject.Balance.GoalType = string.Empty;
		}
	}

	/// <summary>
	/// Applies the living-state visuals for this obstacle. A "gateOpen" tag whose gate object is
	/// found opens that gate and returns, skipping the visual cases below.
	/// </summary>
	private void checkSpecialCases()
	{
		if (m_LevelObject.Balance.SpecialTag == "gateOpen")
		{
			string value = m_DynamicFields.GetValue("gateid");
			if (value != null)
			{
				GameObject gameObject = GameObject.Find(value);
				if (gameObject != null)
				{
					gameObject.GetComponent<ObjectBase>().makeAlive();
					Singleton<AudioManager>.Instance.PlayFX("g_special_gate_open", gameObject.transform);
					return;
				}
			}
		}
		if (m_LevelObject.BalanceID == "Fountain" || m_LevelObject.BalanceID == "FountainVilla" || m_LevelObject.BalanceID == "FountainJill")
		{
			GameObject gameObject2 = base.transform.GetChild(0).gameObject;
			// The renderer is enabled before fading in the child that Start faded out.
			gameObject2.renderer.enabled = true;
			iTween.FadeTo(gameObject2, 1f, 0.5f);
		}
		else if (m_LevelObject.BalanceID == "Sprinkler")
		{
			base.transform.GetChild(0).renderer.enabled = true;
		}
		else if (m_LevelObject.BalanceID == "AntiAlarm")
		{
			// A finished AntiAlarm removes its child object entirely.
			UnityEngine.Object.Destroy(base.transform.GetChild(0).gameObject);
		}
		else if (m_LevelObject.BalanceID == "Geyser")
		{
			base.transform.GetChild(0).gameObject.GetComponent<ParticleSystem>().Stop();
		}
		else if (m_LevelObject.BalanceID == "Alarm")
		{
			base.transform.GetChild(0).gameObject.GetComponent<ParticleSystem>().Play();
		}
		else if (m_LevelObject.BalanceID == "BearTrap")
		{
			iTween.FadeTo(base.gameObject, 0f, 1f);
		}
	}

	/// <summary>
	/// Handles dynamic-field tags after work finishes: it notifies a ghost spawner, deactivates a
	/// burglar spawner, shows a story, adds a bonus button and, for steamers, kills the clouds
	/// listed in "cloudid". Nothing runs when the obstacle has no dynamic fields.
	/// </summary>
	private void checkSpecialTags()
	{
		if (m_DynamicFields == null)
		{
			return;
		}
		if (m_DynamicFields.HasField("callghostspawner"))
		{
			GhostSpawner component = GameObject.Find(m_DynamicFields.GetValue("callghostspawner")).GetComponent<GhostSpawner>();
			if (component != null)
			{
				component.onPathClear();
			}
		}
		if (m_DynamicFields.HasField("deactivateburglarspawner"))
		{
			BurglarSpawner component2 = GameObject.Find(m_DynamicFields.GetValue("deactivateburglarspawner")).GetComponent<BurglarSpawner>();
			if (component2 != null)
			{
				component2.dectivateSpawner();
			}
		}
		// A story tag also unlocks that level's mystery trophy; levels not listed here still get
		// the sound and the story menu.
		if (m_DynamicFields.GetValue("triggerstory") != null)
		{
			string levelID = Singleton<LevelManager>.Instance.LevelID;
			SaveData profileData = Singleton<SaveManager>.Instance.ProfileData;
			SocialManager instance = Singleton<SocialManager>.Instance;
			if (levelID == "f03")
			{
				profileData.UnlockTrophy("trophyRealMysteryF03", 3);
				instance.UnlockAchievement("trophyRealMysteryF03", 3);
			}
			else if (levelID == "f06")
			{
				profileData.UnlockTrophy("trophyRealMysteryF06", 3);
				instance.UnlockAchievement("trophyRealMysteryF06", 3);
			}
			else if (levelID == "m06")
			{
				profileData.UnlockTrophy("trophyRealMysteryM06", 3);
				instance.UnlockAchievement("trophyRealMysteryM06", 3);
			}
			else if (levelID == "m11")
			{
				profileData.UnlockTrophy("trophyRealMysteryM11", 3);
				instance.UnlockAchievement("trophyRealMysteryM11", 3);
			}
			else if (levelID == "s12")
			{
				profileData.UnlockTrophy("trophyRealMysteryS12", 3);
				instance.UnlockAchievement("trophyRealMysteryS12", 3);
			}
			else if (levelID == "h06")
			{
				profileData.UnlockTrophy("trophyRealMysteryH06", 3);
				instance.UnlockAchievement("trophyRealMysteryH06", 3);
			}
			Singleton<AudioManager>.Instance.PlayFX("g_town_mystery_found", base.transform);
			IngameMenu.Instance.showStoryMenu(m_DynamicFields.GetValue("triggerstory"));
		}
		if (m_DynamicFields.HasField("addbonus"))
		{
			BonusMenu.Instance.addButton(m_DynamicFields.GetValue("addbonus"), base.transform);
		}
		if (!(m_LevelObject.Balance.SpecialTag == "steamer"))
		{
			return;
		}
		string value = m_DynamicFields.GetValue("cloudid");
		// An empty cloud list ends processing here.
		if (value == string.Empty)
		{
			return;
		}
		string[] array = value.Split(' ');
		string[] array2 = array;
		foreach (string name in array2)
		{
			if (name != null)
			{
				GameObject gameObject = GameObject.Find(name);
				gameObject.GetComponent<Cloud>().killCloud();
			}
		}
	}

	/// <summary>
	/// Default overlay frame for the living state; subclasses may override it.
	/// </summary>
	protected virtual int getLivingOverlayFrame()
	{
		return 1;
	}

	/// <summary>
	/// Frame set by OnActionFinish to mark the obstacle living; subclasses may override it.
	/// </summary>
	protected virtual int getLivingFrame()
	{
		return 1;
	}
}
