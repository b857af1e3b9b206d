/*
 * Builds the in-level HUD at Start: resource frames, goal widgets parsed from the current level,
 * and the tooltip, clock and menu overlays, each created from a prefab. It is found through a
 * lazily cached, tag-looked-up Instance. The briefing, story and summary menus share one pause
 * protocol. Opening one sets MenuVisible, disables collisions, the menu button, the bonus menu and
 * the goal buttons, and may zero Time.timeScale. The matching OnHidden method undoes this. It also
 * spawns floating resource-change indicators as coroutines, which fade and drift and then destroy
 * themselves.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class IngameMenu : MonoBehaviour
{
	public Object m_ResFramePrefab;
	public Vector2 m_ResFramesPosition;
	public Object m_CostTooltipPrefab;
	public Object m_ChoiceMenuPrefab;
	public Object m_GoalMenuPrefab;
	public Object m_GoalPrefab;
	public Vector2 m_GoalsOffset;
	public Object m_ClockPrefab;
	public GameObject m_ResourceImage;
	public GameObject m_ChainTickPrefab;
	public Object m_BriefingMenuPrefab;
	public Object m_SummaryMenuPrefab;
	public Object m_StoryMenuPrefab;
	public Object m_IngameSubtitlesPrefab;
	public Object m_MenuButtonPrefab;
	public Object m_TutorialPrefab;
	public Object m_BonusMenuPrefab;
	public Object m_TrophyPrefab;
	public Object m_GoalEffectPrefab;
	public Object m_FireworksPrefab;

	public float m_SpawnResDist;
	public float m_SpawnResFadeIn;
	public float m_SpawnResVisible;
	public float m_SpawnResFadeOut;
	public float m_SummaryMenuFadeInDelay;

	private CostTooltip m_CostTooltip = null;
	private GoalMenu m_GoalMenu = null;
	private Clock m_Clock = null;
	private List<Goal> m_Goals = null;
	private ChoiceMenu m_ChoiceMenu = null;
	private BriefingMenu m_BriefingMenu = null;
	private SummaryMenu m_SummaryMenu = null;
	private StoryMenu m_StoryMenu = null;
	private IngameSubtitles m_IngameSubtitles = null;
	private MenuButton m_MenuButton = null;
	private Tutorial m_Tutorial = null;
	private BonusMenu m_BonusMenu = null;
	private IngameTrophy m_Trophy = null;
	/// <summary>
	/// Cached by Instance and cleared in OnDestroy, so a destroyed menu is never returned.
	/// </summary>
	private static IngameMenu m_Instance = null;

	public bool MenuVisible { get; set; }

	public CostTooltip Tooltip
	{
		get { return m_CostTooltip; }
	}

	public ChoiceMenu ChoiceMenu
	{
		get { return m_ChoiceMenu; }
	}

	public Clock Clock
	{
		get { return m_Clock; }
	}

	public IngameTrophy IngameTrophy
	{
		get { return m_Trophy; }
	}

	public static IngameMenu Instance
	{
		get
		{
			// Resolved on first use by finding the object tagged "IngameMenu"; stays null, and is
			// retried next call, if none exists.
			if (m_Instance == null)
			{
				GameObject obj = GameObject.FindWithTag("IngameMenu");
				if (obj != null)
				{
					m_Instance = obj.GetComponent<IngameMenu>();
				}
			}
			return m_Instance;
		}
	}

	private void Awake()
	{
		// Time.timeScale persists across scene loads, so a level loaded while a menu had paused
		// time would otherwise start frozen.
		Time.timeScale = 1.0f;
		MenuVisible = false;
	}

	private void Start()
	{
		var resMan = Singleton<ResourceManager>.Instance;
		resMan.Initialize();

		ResourceType[] supportedResources;
		// The first letter of the level name picks the resource set: "f" gets three types, "m" or
		// "s" four, anything else all five.
		if (Application.loadedLevelName.StartsWith("f"))
		{
			supportedResources = new ResourceType[]
			{ ResourceType.Tool, ResourceType.Seed, ResourceType.Wood };
		}
		else if (Application.loadedLevelName.StartsWith("m") ||
			Application.loadedLevelName.StartsWith("s"))
		{
			supportedResources = new ResourceType[]
			{ ResourceType.Tool, ResourceType.Seed, ResourceType.Wood, ResourceType.Rock };
		}
		else
		{
			supportedResources = new ResourceType[]
			{ ResourceType.Tool, ResourceType.Seed, ResourceType.Wood, ResourceType.Rock, ResourceType.Cash };
		}

		float width = 0.0f;
		List<GuiBehavior> behavior = new List<GuiBehavior>();
		if (m_ResFramePrefab != null)
		{
			foreach (ResourceType type in supportedResources)
			{
				GuiBehavior guiBehavior = null;
				ResFrame frame = null;

				var objRes = Instantiate(m_ResFramePrefab) as GameObject;
				guiBehavior = objRes.GetComponent<GuiBehavior>();
				frame = objRes.GetComponent<ResFrame>();

				if (guiBehavior != null)
				{
					int resFrame = (int)type;
					frame.ResourceFrame = resFrame;
					// Width sums only frames that have a GuiBehavior, and only those are
					// positioned below; InitializeResource is still called for every frame.
					width += guiBehavior.renderer.bounds.size.x;
					behavior.Add(guiBehavior);
				}
				resMan.InitializeResource(type, frame);
			}
		}

		// Frames are laid out in a row centred on m_ResFramesPosition.x minus the gap, spaced by
		// the average frame width: three frames 40 wide give width 120 and offset 20, so x = -40,
		// 0, 40 before the shift.
		float offset = 0.5f * width / behavior.Count;
		float resFrameGap = 3.0f;
		for (int i = 0; i < behavior.Count; ++i)
		{
			GuiBehavior b = behavior[i];
			b.transform.position = new Vector3(offset * 2.0f * (i + 1) - offset -
					0.5f * width + m_ResFramesPosition.x - resFrameGap,
				m_ResFramesPosition.y, b.transform.position.z);
		}
		
		if (m_GoalMenuPrefab != null)
		{
			var objMenu = Instantiate(m_GoalMenuPrefab) as GameObject;
			m_GoalMenu = objMenu.GetComponent<GoalMenu>();
		}

		if (m_CostTooltipPrefab != null)
		{
			var objMenu = Instantiate(m_CostTooltipPrefab) as GameObject;
			m_CostTooltip = objMenu.GetComponent<CostTooltip>();
		}

		if (m_ChoiceMenuPrefab != null)
		{
			var objMenu = Instantiate(m_ChoiceMenuPrefab) as GameObject;
			m_ChoiceMenu = objMenu.GetComponent<ChoiceMenu>();
		}

		if (m_BriefingMenuPrefab != null)
		{
			var objMenu = Instantiate(m_BriefingMenuPrefab) as GameObject;
			m_BriefingMenu = objMenu.GetComponentInChildren<BriefingMenu>();
		}
		
		if (m_SummaryMenuPrefab != null)
		{
			var objMenu = Instantiate(m_SummaryMenuPrefab) as GameObject;
			m_SummaryMenu = objMenu.GetComponentInChildren<SummaryMenu>();
		}

		if (m_StoryMenuPrefab != null)
		{
			var objMenu = Instantiate(m_StoryMenuPrefab) as GameObject;
			m_StoryMenu = objMenu.GetComponentInChildren<StoryMenu>();
		}

		if (m_IngameSubtitlesPrefab != null)
		{
			var objMenu = Instantiate(m_IngameSubtitlesPrefab) as GameObject;
			m_IngameSubtitles = objMenu.GetComponentInChildren<IngameSubtitles>();
		}

		if (m_MenuButtonPrefab != null)
		{
			var objMenu = Instantiate(m_MenuButtonPrefab) as GameObject;
			m_MenuButton = objMenu.GetComponentInChildren<MenuButton>();
		}

		if (m_TutorialPrefab != null)
		{
			var objMenu = Instantiate(m_TutorialPrefab) as GameObject;
			m_Tutorial = objMenu.GetComponentInChildren<Tutorial>();
		}

		if (m_BonusMenuPrefab != null)
		{
			var objMenu = Instantiate(m_BonusMenuPrefab) as GameObject;
			m_BonusMenu = objMenu.GetComponentInChildren<BonusMenu>();
		}
		
		if (m_TrophyPrefab != null)
		{
			var objMenu = Instantiate(m_TrophyPrefab) as GameObject;
			m_Trophy = objMenu.GetComponentInChildren<IngameTrophy>();
		}
		
		LevelManager.LevelData level = Singleton<LevelManager>.Instance.CurrentLevel;
		
		m_Goals = new List<Goal>();
		// Each goal string is split on spaces. Fewer than three tokens skips it, and tokens after
		// the third are ignored: "X Y 5" calls Initialize("X", "Y", 5).
		for (int i = 0; i < level.Goal.Length; ++i)
		{
			var type = level.Goal[i].Split(' ');
			if (type.Length < 3)
			{
				continue;
			}

			GameObject obj = Instantiate(m_GoalPrefab) as GameObject;
			Goal goal = obj.GetComponent<Goal>();
			if (goal == null)
			{
				continue;
			}

			goal.Initialize(type[0], type[1], Utils.ToInt(type[2]));
			m_Goals.Add(goal);
		}

		// Deferred by Invoke rather than called here, so goal layout and the first briefing happen
		// after Start returns.
		Invoke("InitializeGoals", 0.0f);

		if (m_ClockPrefab != null)
		{
			var objClock = Instantiate(m_ClockPrefab) as GameObject;
			m_Clock = objClock.GetComponent<Clock>();
		}

		// The binding is keyed on this object so OnDestroy can remove it with Unbind(this).
		Singleton<EventManager>.Instance.Bind(GameEvent.GoalUpdated, this, (param) =>
		{
			GoalUpdated();
		});

		if (Singleton<SaveManager>.Instance.IsGoldProfile)
		{
			gameObject.AddComponent<DebugMenu>();
		}
	}

	private void OnDestroy()
	{
		if (m_Instance == this)
		{
			m_Instance = null;
		}

		// The double negation uses Unity's object-to-bool conversion, skipping Unbind when the
		// event manager has already been destroyed.
		if (!!Singleton<EventManager>.Instance)
		{
			Singleton<EventManager>.Instance.Unbind(this);
		}
	}

	/// <summary>
	/// On non-tablets the menu shows a completed count; on every device the goal title is activated
	/// only once all goals are complete.
	/// </summary>
	private void GoalUpdated()
	{
		if (m_GoalMenu != null)
		{
			if (!MobileUtils.IsTablet)
			{
				m_GoalMenu.AccomplishedGoalsCount = GetGoalsCompletedCount();
			}
			m_GoalMenu.GoalTitleActive = AreGoalsCompleted();
		}
	}

	private void InitializeGoals()
	{
		// On non-tablets the goal menu starts hidden with a count of zero, its goal renderers are
		// disabled, and clicking it reopens the briefing.
		if (!MobileUtils.IsTablet)
		{
			m_GoalMenu.renderer.enabled = false;
			m_GoalMenu.AccomplishedGoalsCount = 0;
			m_GoalMenu.GoalCount = m_Goals.Count();
			m_GoalMenu.OnMouseClick = (GuiBehavior o) =>
			{
				showBriefingMenu();
			};
			foreach (var goal in m_Goals)
			{
				foreach (var renderer in goal.GetComponentsInChildren<Renderer>())
				{
					renderer.enabled = false;
				}
			}
		}
		else
		{
			// On tablets goals are parented to the goal menu and laid left to right from the left
			// edge of the view, each advanced by the width returned from UpdateText.
			GuiResponsive responsive = m_GoalMenu.GetComponent<GuiResponsive>();
			Vector2 start = new Vector2(m_GoalsOffset.x - responsive.HalfViewWidth, m_GoalsOffset.y);
			foreach (var goal in m_Goals)
			{
				float width = goal.UpdateText();
				goal.transform.parent = m_GoalMenu.transform;
				goal.transform.position = new Vector3(start.x, start.y, goal.transform.position.z);
				start.x += width;
			}
		}
		m_BriefingMenu.initGoals(m_Goals);
		// The first briefing is shown without pausing time.
		showBriefingMenu(true);
	}

	public void SpawnResourceIndicators(GameObject target, int[] values, int[] valuesSpecial,
		bool reverse = false, bool positive = true)
	{
		float offset = 0;

		// Count first tallies all entries that will be shown, positive or negative depending on
		// the flag; zeros are never counted or shown.
		int count = 0;
		if (positive)
		{
			if (values != null)
			{
				count += values.Count(x => x > 0);
			}
			if (valuesSpecial != null)
			{
				count += valuesSpecial.Count(x => x > 0);
			}
		}
		else
		{
			if (values != null)
			{
				count += values.Count(x => x < 0);
			}
			if (valuesSpecial != null)
			{
				count += valuesSpecial.Count(x => x < 0);
			}
		}

		if (m_ResourceImage.renderer != null)
		{
			// Indicators are spaced vertically by 1.6 times the image's half width.
			offset = (m_ResourceImage.renderer.bounds.extents.x * 1.6f);
		}

		if (values != null)
		{
			for (int i = 0; i < values.Length; ++i)
			{
				if (values[i] == 0)
				{
					continue;
				}

				if (positive && values[i] < 0)
				{
					continue;
				}
				if (!positive && values[i] > 0)
				{
					continue;
				}

				// Decrementing before use stacks indicators downward in spawn order: with three to
				// show, offsets are 2, 1 and 0 times the spacing, regular resources before special
				// ones.
				--count;
				// The array index is cast directly to the resource type, so values must be ordered
				// like the ResourceType enum; reverse only flips the shown sign, not the
				// filtering.
				StartCoroutine(SpawnResourceIndicatorImpl(target, (ResourceType)i,
						(reverse ? -values[i] : values[i]), offset * count));
			}
		}
		if (valuesSpecial != null)
		{
			for (int i = 0; i < valuesSpecial.Length; ++i)
			{
				if (valuesSpecial[i] == 0)
				{
					continue;
				}

				if (positive && valuesSpecial[i] < 0)
				{
					continue;
				}
				if (!positive && valuesSpecial[i] > 0)
				{
					continue;
				}

				--count;
				StartCoroutine(SpawnSpecialResourceIndicatorImpl(target, (SpecialResourceType)i,
						(reverse ? -valuesSpecial[i] : valuesSpecial[i]), offset * count));
			}
		}
	}

	#region SpawnResourceIndicatorImpl
	private IEnumerator SpawnResourceIndicatorImpl(GameObject target, ResourceType type,
		int value, float offset)
	{
		GameObject obj = Instantiate(m_ResourceImage) as GameObject;
		TextMesh[] labels = obj.GetComponentsInChildren<TextMesh>();
		foreach (var label in labels)
		{
			// Positive values get a '+' prefix; others get a space, and negatives keep their own
			// minus sign from ToString.
			label.text = (value > 0 ? '+' : ' ') + value.ToString();
		}
		obj.GetComponent<ResourceImage>().ResourceType = type;
		Vector3 position = target.transform.position;
		// The indicator starts 20 units above the target plus its stack offset and is parented to
		// this menu.
		position.y += offset + 20.0f;
		obj.transform.position = position;
		obj.transform.parent = transform;

		iTween.FadeTo(obj, 1.0f, m_SpawnResFadeIn);
		// The upward move spans the whole lifetime so the drift is continuous across fade-in,
		// visible time and fade-out.
		iTween.MoveBy(obj, iTween.Hash("amount", new Vector3(0.0f, m_SpawnResDist, 0.0f),
				"time", m_SpawnResFadeIn + m_SpawnResVisible + m_SpawnResFadeOut,
				"easeType", iTween.EaseType.linear));
		// WaitForSeconds runs on scaled time, so indicators freeze while a menu holds
		// Time.timeScale at zero.
		yield return new WaitForSeconds(m_SpawnResFadeIn + m_SpawnResVisible);

		iTween.FadeTo(obj, 0.0f, m_SpawnResFadeOut);
		yield return new WaitForSeconds(m_SpawnResFadeOut);
		DestroyImmediate(obj);
	}

	private IEnumerator SpawnSpecialResourceIndicatorImpl(GameObject target, SpecialResourceType type,
		int value, float offset)
	{
		GameObject obj = Instantiate(m_ResourceImage) as GameObject;
		TextMesh[] labels = obj.GetComponentsInChildren<TextMesh>();
		foreach (var label in labels)
		{
			if (type == SpecialResourceType.Time)
			{
				// Time bonuses are formatted as time via Utils.TimeToString rather than as a plain
				// number.
				label.text = (value > 0 ? '+' : ' ') + Utils.TimeToString(System.Convert.ToSingle(value));
			}
			else
			{
				label.text = (value > 0 ? '+' : ' ') + value.ToString();
			}
		}
		obj.GetComponent<ResourceImage>().SpecialResourceType = type;
		Vector3 position = target.transform.position;
		position.y += offset + 20.0f;
		obj.transform.position = position;
		obj.transform.parent = transform;

		iTween.FadeTo(obj, 1.0f, m_SpawnResFadeIn);
		iTween.MoveBy(obj, iTween.Hash("amount", new Vector3(0.0f, m_SpawnResDist, 0.0f),
				"time", m_SpawnResFadeIn + m_SpawnResVisible + m_SpawnResFadeOut,
				"easeType", iTween.EaseType.linear));
		yield return new WaitForSeconds(m_SpawnResFadeIn + m_SpawnResVisible);

		iTween.FadeTo(obj, 0.0f, m_SpawnResFadeOut);
		yield return new WaitForSeconds(m_SpawnResFadeOut);
		DestroyImmediate(obj);
	}
	#endregion

	public void resumeGame()
	{
		// Time resumes only when a Tutorial instance exists and is not currently shown; otherwise
		// timeScale is left unchanged.
		if (Tutorial.Instance != null && !Tutorial.Instance.Shown)
		{
			Time.timeScale = 1.0f;
		}
	}

	/// <summary>
	/// Called with true only from InitializeGoals; any later call, such as from the goal menu
	/// click, pauses time.
	/// </summary>
	public void showBriefingMenu(bool isFirstTime = false)
	{
		if (isFirstTime)
		{
			resumeGame();
		}
		else
		{
			Time.timeScale = 0.0f;
		}
		ObjectBase.IgnoreCollisionsOnObjects = true;
		m_MenuButton.Activate = false;
		m_BonusMenu.EnableComponents(false);
		EnableGoalButtons(false);
		MenuVisible = true;
		m_BriefingMenu.show();
	}

	private void TriggerFireworks()
	{
		// Read as seven (x, y) pairs, one firework per pair at z = 1.
		int[] positionArray = { 300, -200, -200, -200, 0, -200, -150, 0, -350, 200, 0, 300, 350, 150 };
		for (int i = 0; i < 7; ++i)
		{
			var fireworks = Instantiate(m_FireworksPrefab, new Vector3(positionArray[i * 2],
				positionArray[i * 2 + 1], 1.0f), Quaternion.identity) as GameObject;
			StartCoroutine(Utils.PlayEffect(fireworks.GetComponentInChildren<ParticleSystem>(), false));
		}
	}

	/// <summary>
	/// Runs as a coroutine and does not pause time. The summary is prepared and saved immediately,
	/// but shown only after the delay, which runs on scaled time.
	/// </summary>
	public IEnumerator showSummaryMenu()
	{
		showSubtitle(IngameSubtitles.SubtitleType.LevelCompleted, true);
		ObjectBase.IgnoreCollisionsOnObjects = true;
		m_BonusMenu.EnableComponents(false);
		EnableGoalButtons(false);
		MenuVisible = true;
		TriggerFireworks();
		m_SummaryMenu.prepareAndSaveSummary();
		yield return new WaitForSeconds(m_SummaryMenuFadeInDelay);

		m_MenuButton.Activate = false;
		m_IngameSubtitles.hide();
		m_SummaryMenu.StartCoroutine("show");
	}

	public void showStoryMenu(string triggerStory)
	{
		m_StoryMenu.show(triggerStory);
		m_MenuButton.Activate = false;
		m_BonusMenu.EnableComponents(false);
		EnableGoalButtons(false);
		MenuVisible = true;
		ObjectBase.IgnoreCollisionsOnObjects = true;

		Time.timeScale = 0.0f;
	}

	public void showSubtitle(IngameSubtitles.SubtitleType type, bool notAProblem = false)
	{
		m_IngameSubtitles.show(type, notAProblem);
	}

	public void hideSubtitles()
	{
		m_IngameSubtitles.hide();
	}

	/// <summary>
	/// Collisions are re-enabled only while goals remain incomplete; a blocking tutorial instead
	/// unlocks its own objects.
	/// </summary>
	public void OnHiddenStoryMenu()
	{
		resumeGame();
		if (!AreGoalsCompleted())
		{
			if (Tutorial.Instance.IsBlocking)
			{
				Tutorial.Instance.UnlockTutorialObjects();
			}
			else
			{
				ObjectBase.IgnoreCollisionsOnObjects = false;
			}
		}
		m_MenuButton.Activate = true;
		m_BonusMenu.EnableComponents(true);
		EnableGoalButtons(true);
		MenuVisible = false;
	}

	public void OnHiddenBriefingMenu()
	{
		resumeGame();
		// Before the level has started, closing the briefing prompts click-to-start, and
		// collisions stay off if the tutorial goes first.
		if (GameWorld.Instance.IsLevelStarted)
		{
			if (!AreGoalsCompleted())
			{
				if (Tutorial.Instance.IsBlocking)
				{
					Tutorial.Instance.UnlockTutorialObjects();
				}
				else
				{
					ObjectBase.IgnoreCollisionsOnObjects = false;
				}
			}
		}
		else
		{
			showSubtitle(IngameSubtitles.SubtitleType.ClickToStart, true);
			if (!m_Tutorial.TutorialFirst)
			{
				ObjectBase.IgnoreCollisionsOnObjects = false;
			}
			// On tablets a fresh goal effect is instantiated for each goal and for the bonus goal,
			// if any.
			if (MobileUtils.IsTablet && m_GoalEffectPrefab != null)
			{
				foreach (var goal in m_Goals)
				{
					var effect = Instantiate(m_GoalEffectPrefab) as GameObject;
					goal.PlayGoalEffect(effect.GetComponentInChildren<ParticleSystem>());
				}
				if (m_GoalMenu.m_GoalBonus != null)
				{
					var effect = Instantiate(m_GoalEffectPrefab) as GameObject;
					m_GoalMenu.m_GoalBonus.PlayGoalEffect(effect.GetComponentInChildren<ParticleSystem>());
				}
			}
		}
		m_MenuButton.Activate = true;
		m_BonusMenu.EnableComponents(true);
		EnableGoalButtons(true);
		MenuVisible = false;
	}

	/// <summary>
	/// Returns false before goals are built, but true for a level whose goal list is empty.
	/// </summary>
	public bool AreGoalsCompleted()
	{
		if (m_Goals == null)
		{
			return false;
		}

		for (int i = 0; i < m_Goals.Count; ++i)
		{
			if (!m_Goals[i].Completed)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Returns 0 before the goal list exists.
	/// </summary>
	public int GetGoalsCompletedCount()
	{
		if (m_Goals == null)
		{
			return 0;
		}

		int count = 0;
		for (int i = 0; i < m_Goals.Count; ++i)
		{
			if (m_Goals[i].Completed)
			{
				++count;
			}
		}
		return count;
	}

	public void EnableGoalButtons(bool isTrue)
	{
		// Goal buttons exist only in the non-tablet goal menu, so tablets ignore this.
		if (!MobileUtils.IsTablet)
		{
			m_GoalMenu.EnableButtons = isTrue;
		}
	}
}
