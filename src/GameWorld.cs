/*
 * Central per-level controller. Awake registers the static instance, keeps the screen awake and
 * reads the level's special value to turn on explora or thief mode. Start reads the level's time
 * limits and audio, then waits for the LevelStarted event before the clock runs. Update advances
 * game time only while the level is started and unfinished, no tutorial is open and bonus time is
 * not halted, and it pushes the remaining time to the in-game clock. The class also keeps live
 * ghost and burglar counts, toggles scared mode and fires spawn-restart events; on level finish it
 * unlocks trophies, stops saving and shows the summary.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GameWorld : StateBehaviour
{
	public static GameWorld Instance = null;
	public const int NUM_RES = (int)ResourceType.Count;
	public bool TutorialOpen { get; set; }
	
	public bool TrophyAllowZeroTrophy { get; set; }
	public bool IsLevelStarted { get { return m_bLevelStarted; } }
	public bool IsLevelFinished	{ get { return m_bLevelFinished; } }
	public bool IsScaredMode { get { return m_bScaredMode; } }
	public float GameTime { get { return m_GameTime; } }
	/// <summary>
	/// Remaining time is level time plus any bonus offset minus elapsed time, floored at zero; with
	/// a 300-second level, ModifyTime(60) and 100 seconds played, it reads 260.
	/// </summary>
	public float TimeLeft {	get { return Mathf.Max(m_LevelTime + m_TimeOffset - m_GameTime, 0); } }
	public bool ExploraMode	{ get { return m_bExploraMode; } }
	public bool ThiefMode { get { return m_bThiefMode; } }
	public Worker ThiefModeWorker { get { return m_ThiefModeWorker; } set { m_ThiefModeWorker = value; } }
	public bool ExploraPuzzleSolved { get { return m_bExploraPuzzleSolved; } set { m_bExploraPuzzleSolved = value; } }
	public int ExploraModeTrophyPuzzleCounter { get { return m_bExploraModeTrophyPuzzleCounter; } set { m_bExploraModeTrophyPuzzleCounter = value; } }
	public int ThiefModeTrophyCaughtCounter { get { return m_bThiefModeTrophyCaughtCounter; } set { m_bThiefModeTrophyCaughtCounter = value; } }
	public int TrophyStandLevelFourCount { get { return m_iTrophyStandLevelFourCount; } set { m_iTrophyStandLevelFourCount = value; } }
	public int TrophyStandCount { get { return m_iTrophyStandCount; } set { m_iTrophyStandCount = value; } }
	
	private IngameMenu m_IngameMenu;
	
	private float m_LevelTime;
	private float m_LevelExpertTime;
	private float m_GameTime;
	private float m_TimeOffset;
	
	private bool m_bLevelStarted;
	private bool m_bLevelFinished;
	
	private bool m_bScaredMode;
	
	private bool m_bExploraMode;
	private bool m_bThiefMode;
	
	private List<SecurityguardThiefMode> m_ThiefModeSecurityGuards;
	private Worker m_ThiefModeWorker;
	
	private bool m_bExploraPuzzleSolved;
	
	private int m_bExploraModeTrophyPuzzleCounter;
	private int m_bThiefModeTrophyCaughtCounter;
	private int m_iTrophyStandLevelFourCount;
	private int m_iTrophyStandCount;
	
	/// <summary>
	/// OnDestroy restores the device's sleep timeout only when this holds a value other than -1,
	/// which Awake replaces with the stored setting.
	/// </summary>
	private int m_DefaultSleepTimeout = -1;
	void Awake()
	{
		// Locate singleton instance, log error if there is a problem.
		if (Instance == null) Instance = this;
		else Debug.LogError("CRITICAL ERROR: Two GameWorlds? Hello? Why?");
		m_DefaultSleepTimeout = Screen.sleepTimeout;
		// The screen is kept from dimming for as long as this world exists; OnDestroy puts the
		// stored setting back.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		// Other initialization
		m_bLevelFinished = false;
		m_bLevelStarted = false;
		
		TutorialOpen = false;
		
		TrophyAllowZeroTrophy = false;
		
		m_IngameMenu = IngameMenu.Instance;
		
		// The level's special value turns on at most one mode; any other value leaves both explora
		// and thief mode off.
		if (Singleton<LevelManager>.Instance.CurrentLevel.SpecialValue == "ExploraMode")
			m_bExploraMode = true;
		else if (Singleton<LevelManager>.Instance.CurrentLevel.SpecialValue == "ThiefMode")
		{
			m_bThiefMode = true;
			
			m_ThiefModeSecurityGuards = new List<SecurityguardThiefMode>();
			// Guards are found by tag once, here, so the list that ThiefMode_CheckCatchToleration
			// walks holds only guards tagged at Awake time.
			GameObject[] found = GameObject.FindGameObjectsWithTag("ThiefModeSecurityGuards");
			foreach (GameObject guard in found)
			{
				m_ThiefModeSecurityGuards.Add(guard.GetComponent<SecurityguardThiefMode>());
			}
		}
	}
	
	void Start()
	{
		LevelManager.LevelData data = Singleton<LevelManager>.Instance.CurrentLevel;
		
		// Bind variables and starting animation
		m_LevelTime = (float)DateTime.Parse(data.Time).TimeOfDay.TotalSeconds;
		m_LevelExpertTime = (float)DateTime.Parse(data.Expert).TimeOfDay.TotalSeconds;
		
		m_TimeOffset = 0;
		
		m_IngameMenu.Clock.Initialize(m_LevelTime, m_LevelExpertTime);
		
		// The soundtrack number is padded to two digits, so soundtrack 7 selects "g_music07".
		string musicFile = "g_music" + data.Soundtrack.ToString("00");
		Singleton<AudioManager>.Instance.SetMusic(musicFile, 2);

		// Ambient names are separated by spaces; repeated spaces produce no empty entries.
		string[] ambients = data.Ambient.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
		Singleton<AudioManager>.Instance.SetAmbient(ambients, 2);
		
		// Bind for start of level
		Singleton<EventManager>.Instance.Bind(GameEvent.LevelStarted, this, delegate(object ok) { StartLevel(); });
		Singleton<AudioManager>.Instance.PlayFX("g_level_show");
	}
	
	// For persistancy
	public override string UniqueID { get { return "gameWorld"; } }
	
	/// <summary>
	/// Only elapsed time and the bonus offset are saved; level and expert times are rebuilt from
	/// the level data in Start.
	/// </summary>
	public override void Save(StateContext ctx)
	{
		base.Save(ctx);
		ctx["gameTime"] = m_GameTime;
		ctx["timeOffset"] = m_TimeOffset;
	}
	
	public override void Load(StateContext ctx)
	{
		base.Load(ctx);
		// Values are converted through double, so they load whatever numeric type the context
		// holds them as.
		m_GameTime = (float)Convert.ToDouble(ctx["gameTime"]);
		m_TimeOffset = (float)Convert.ToDouble(ctx["timeOffset"]);
	}
	
	
	
	void Update()
	{
		// A finished level or an open tutorial freezes both the timer and the clock display.
		if (m_bLevelFinished) return;
		if (TutorialOpen) return;
		
		// Increment timer
		if (m_bLevelStarted && !BonusMenu.TimeHalt)
			m_GameTime += Time.deltaTime;
		
		// Update the clock
		if (m_IngameMenu != null)
			m_IngameMenu.Clock.TimeLeft = TimeLeft;
		
		// Releasing the right button while more than one touch is down and the first touch is
		// moving removes the last entry from the chain list.
		if (Input.GetMouseButtonUp(1) && Input.touchCount > 1)
		{
			if (Input.GetTouch(0).phase == TouchPhase.Moved)
				Singleton<ChainManager>.Instance.RemoveLastFromChainList();
		}
	}
	
	/// <summary>
	/// Positive values add time and negative values take it away. The twenty-minute trophy is
	/// checked only here, when at least 1200 seconds remain after the change.
	/// </summary>
	public void ModifyTime(int timeVal)
	{
		m_TimeOffset += timeVal;
		
		if (TimeLeft >= 1200)
		{
			Singleton<SaveManager>.Instance.ProfileData.UnlockTrophy("trophyRealTwentyMinutes", SaveData.TrophyValue.Gold);
			Singleton<SocialManager>.Instance.UnlockAchievement("trophyRealTwentyMinutes", SaveData.TrophyValue.Gold);
		}
	}
	
	public void OnLevelFinished()
	{
		// The finish sequence runs once; any later call returns at once.
		if (m_bLevelFinished) return;
		
		m_bLevelFinished = true;
		
		if (m_bThiefMode)
		{
			// In thief mode the infiltration trophy needs the caught counter to still be zero when
			// the level ends.
			if (m_bThiefModeTrophyCaughtCounter == 0)
			{
				Singleton<SaveManager>.Instance.ProfileData.UnlockTrophy("trophyRealInfiltrateH06", SaveData.TrophyValue.Gold);
				Singleton<SocialManager>.Instance.UnlockAchievement("trophyRealInfiltrateH06", SaveData.TrophyValue.Gold);	
			}
		}
		
		// The summary menu runs as a coroutine on the in-game menu, so it continues over later
		// frames while the rest of this method runs now.
		m_IngameMenu.StartCoroutine(m_IngameMenu.showSummaryMenu());
		
		SocialManager socialManager = Singleton<SocialManager>.Instance;
		LevelManager levelManager = Singleton<LevelManager>.Instance;
		string levelID = levelManager.LevelID;
		SaveData data = Singleton<SaveManager>.Instance.ProfileData;
		
		// Only these seven level IDs carry a completion trophy; every other level goes straight on
		// to the audio.
		if (levelID == "f01")
		{
			data.UnlockTrophy("trophyRealF01", SaveData.TrophyValue.Gold);
			socialManager.UnlockAchievement("trophyRealF01", SaveData.TrophyValue.Gold);
		}
		else if (levelID == "f06")
		{
			data.UnlockTrophy("trophyRealF06", SaveData.TrophyValue.Gold);
			socialManager.UnlockAchievement("trophyRealF06", SaveData.TrophyValue.Gold);
		}
		else if (levelID == "m11")
		{
			data.UnlockTrophy("trophyRealM11", SaveData.TrophyValue.Gold);
			socialManager.UnlockAchievement("trophyRealM11", SaveData.TrophyValue.Gold);
		}
		else if (levelID == "s12")
		{
			data.UnlockTrophy("trophyRealS12", SaveData.TrophyValue.Gold);
			socialManager.UnlockAchievement("trophyRealS12", SaveData.TrophyValue.Gold);
		}
		else if (levelID == "g11")
		{
			data.UnlockTrophy("trophyRealG11", SaveData.TrophyValue.Gold);
			socialManager.UnlockAchievement("trophyRealG11", SaveData.TrophyValue.Gold);
		}
		else if (levelID == "h10")
		{
			data.UnlockTrophy("trophyRealH10", SaveData.TrophyValue.Gold);
			socialManager.UnlockAchievement("trophyRealH10", SaveData.TrophyValue.Gold);
		}
		else if (levelID == "h11")
		{
			data.UnlockTrophy("trophyRealH11", SaveData.TrophyValue.Gold);
			socialManager.UnlockAchievement("trophyRealH11", SaveData.TrophyValue.Gold);
		}
		
		AudioManager audioManager = Singleton<AudioManager>.Instance;
		// Every running instance of the goal sound is stopped so the level sound plays alone.
		while (audioManager.IsPlayingFX("g_goal_complete"))
			audioManager.StopFX("g_goal_complete");
		audioManager.PlayFX("g_level_complete");
		
		// LevelFinished will save the game, so stop saving beforehand
		Singleton<GameStateManager>.Instance.StopSaving();
		Singleton<GameStateManager>.Instance.Delete();
		
		Singleton<EventManager>.Instance.Trigger(GameEvent.LevelFinished, null);
		
		Flurry flurry = Singleton<Flurry>.Instance;
		// The analytics event name carries the level ID, and its parameter carries the elapsed
		// game time in seconds, as text.
		string eventName = string.Format("Level_Completed_{0}", levelID);
		Dictionary<string, string> eventParams = new Dictionary<string, string>();
		eventParams.Add("Time", m_GameTime.ToString());
		flurry.LogEvent(eventName, eventParams, false);
	}
	
	void StartLevel()
	{
		// Setting this flag is what lets Update start counting game time.
		m_bLevelStarted = true;
		
		Singleton<GameStateManager>.Instance.StartSaving();
		
		// Burglar spawning starts here, using the same restart event that OnBurglarKilled fires.
		Singleton<EventManager>.Instance.Trigger(GameEvent.BurglarCanRestartSpawn, null);
		
		Singleton<Flurry>.Instance.LogEvent(string.Format("Level_Started_{0}", Singleton<LevelManager>.Instance.LevelID), false);
	}
	
	public void OnGhostSpawn()
	{
		// Scared mode turns on with the first live ghost and off when the count returns to zero,
		// so it switches only on these edges.
		m_CurrentGhostCount++;
		
		if (m_CurrentGhostCount == 1)
			SetScaredMode(true);
	}
	
	public void OnGhostKilled()
	{
		m_CurrentGhostCount--;

		// 2 Because a delay has to run between ghost killed and spawned again
		if (m_CurrentGhostCount == 2)
			Singleton<EventManager>.Instance.Trigger(GameEvent.GhostCanRestartSpawn, null);
		
		if (m_CurrentGhostCount == 0)
			SetScaredMode(false);
	}

	void SetScaredMode(bool scared)
	{
		m_bScaredMode = scared;
		
		if (scared) Singleton<EventManager>.Instance.Trigger(GameEvent.GhostSpawned, null);
		else Singleton<EventManager>.Instance.Trigger(GameEvent.GhostAllCleared, null);
		
		// Every ObjectBase in the scene switches its chain tick each time scared mode flips.
		UpdateChainedTicks();

	}
	
	void UpdateChainedTicks()
	{
		ObjectBase[] objects = FindObjectsOfType<ObjectBase>();
		foreach (ObjectBase obj in objects)
		{
			obj.SwitchChainTick();
		}   
	}
	
	public bool IsGhostLimitReached()
	{
		// At most three ghosts may be live across all spawners; GhostSpawner checks this before
		// each spawn.
		return m_CurrentGhostCount >= 3;
	}

	public void OnBurglarSpawn()
	{
		m_CurrentBurglarCount++;
	}
	
	public void OnBurglarKilled()
	{
		m_CurrentBurglarCount--;

		// As with ghosts, dropping back to two live burglars fires the restart event.
		if (m_CurrentBurglarCount == 2)
			Singleton<EventManager>.Instance.Trigger(GameEvent.BurglarCanRestartSpawn, null);
	}

	public bool AreAnyBurglarsActive()
	{
		return m_CurrentBurglarCount > 0;
	}
	
	public bool IsBurglarLimitReached()
	{
		return m_CurrentBurglarCount >= 3;
	}
	
	private int m_CurrentGhostCount = 0;
	private int m_CurrentBurglarCount = 0;
	
	/// <summary>
	/// The guard list exists only when Awake found a thief-mode level, so this relies on thief mode
	/// being on.
	/// </summary>
	public void ThiefMode_CheckCatchToleration()
	{
		foreach (SecurityguardThiefMode securityGuard in m_ThiefModeSecurityGuards)
		{
			securityGuard.CheckCatchToleration();
		}
	}
	
	void OnDestroy()
	{
		// The static instance is cleared only if it still points here, so destroying a second
		// GameWorld leaves the first one registered.
		if (Instance == this)
			Instance = null;
		if (m_DefaultSleepTimeout != -1)
			Screen.sleepTimeout = m_DefaultSleepTimeout;
		// The event bindings made in Start are removed, so the LevelStarted handler cannot reach a
		// destroyed world.
		if (Singleton<EventManager>.Instance)
            Singleton<EventManager>.Instance.Unbind(this);
	}
}
