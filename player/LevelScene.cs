// The start: a level scene, built in code as a Unity scene would hold it (scenes are not written): GameWorld, the
// world camera (MainCamera, with CameraPinch) and the GUI camera (GuiCamera), both with SortedRaycast, the IngameMenu
// (tag IngameMenu) with every prefab it instantiates, a grid of Fields, and the level's objects (LevelObject +
// ObjectBase kind).
//   LevelScene.Register(id, extra) - Host.Scenes[id] builds it; extra(scene), a test's hook, runs last inside the
//                                    build (add objects with scene.Thing/Field, set prefab fields via scene.Prefabs).
//   scene.Field(col, row)          - the grid's Field "field(col,row)" at (-250 + 90 col, -120 + 90 row); 6 x 3 are
//                                    made; in thief mode each is a FieldThiefMode.
//   scene.Thing(name, balanceId, typeof(Obstacle), col, row, frames) - a level object (frame 0 = dead, to do).
// Every level has the van (worker home, VanLev workers, first is Jill "worker1"); each level's own objects are
// built by its row id (see Levels.cs).
// Prefabs by name: resFrame, goalMenu, goalBonus, goal, clock, costTooltip, choiceMenu, choiceButton, briefingMenu,
// summaryMenu, storyMenu, ingameSubtitles, menuButton, pauseMenu, tutorial, bonusMenu (buttons
// bonus_<name>), ingameTrophy, resourceImage, chainTick, workerJill, worker, fx*; the instances are "<name>(Clone)".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public partial class LevelScene
{
	public const int GuiLayer = 8;
	public const float Step = 90f;   // fields are 100 x 100 sprites this far apart: each overlaps its 8 neighbours
	public readonly string Level;
	public readonly Dictionary<string, GameObject> Prefabs = new Dictionary<string, GameObject>();
	public IngameMenu Menu;
	readonly Dictionary<Vector2, Field> m_Fields = new Dictionary<Vector2, Field>();

	readonly bool m_ThiefMode;

	LevelScene(string level) { Level = level; m_ThiefMode = Singleton<LevelManager>.Instance.getLevelData(level).SpecialValue == "ThiefMode"; }

	public static void Register(string level, Action<LevelScene> extra = null)
	{
		Host.Scenes[level] = () =>
		{
			var s = new LevelScene(level);
			s.BuildMenu();   // first: IngameMenu.Start makes the Clock that GameWorld.Start sets
			s.BuildWorld();
			s.Van();
			s.LevelObjects();
			if (extra != null) extra(s);
		};
	}

	// The ids of the level rows (config/levelManager, sheet 0, after the header, up to an empty id).
	public static string[] Ids()
	{
		return Utils.ReadSpreadsheet("config/levelManager")[0].Skip(1).Select(r => r.Count > 0 ? r[0] : "")
			.TakeWhile(id => id != "").ToArray();
	}

	// Builds a tree: a child takes its parent's layer and draws one order above it; sprites are 100 x 100
	// placeholders; a TextMesh gets its MeshRenderer.
	public static GameObject Obj(string name, Transform parent, params Type[] comps)
	{
		GameObject go = BootScenes.Obj(name, parent, 0f, 0f);
		if (parent != null) go.layer = parent.gameObject.layer;
		foreach (Type t in comps)
		{
			Component c = go.GetComponent(t) ?? go.AddComponent(t);
			if (c is SpriteRenderer) ((SpriteRenderer)c).sprite = new Sprite();
			if (c is TextMesh) go.AddComponent<MeshRenderer>();
			if (c is BoxCollider2D) ((BoxCollider2D)c).size = new Vector2(80f, 60f);
			if (c is PolygonCollider2D) ((PolygonCollider2D)c).points = new[] { new Vector2(-40f, -20f), new Vector2(40f, -20f), new Vector2(40f, 20f), new Vector2(-40f, 20f) };
		}
		if (go.renderer != null && parent != null && parent.renderer != null) go.renderer.sortingOrder = parent.renderer.sortingOrder + 1;
		return go;
	}

	static GameObject At(GameObject go, float x, float y) { go.transform.localPosition = new Vector3(x, y, 0f); return go; }
	static T C<T>(GameObject go) where T : Component { return go.GetComponent<T>(); }
	static Sprite[] Sprites(int n) { var a = new Sprite[n]; for (int i = 0; i < n; i++) a[i] = new Sprite { name = "frame" + i }; return a; }

	// A prefab (an asset out of the scene); Prefabs[name] keeps it for the extra hook.
	GameObject Prefab(string name, params Type[] comps)
	{
		GameObject go = Obj(name, null, comps);
		go.layer = GuiLayer;
		Prefabs[name] = go;
		return go;
	}
	GameObject Done(GameObject prefab) { return Host.Prefab(prefab); }

	// A dialog of the menus, drawn by the GUI camera.
	static GameObject OnGui(GameObject go)
	{
		foreach (Transform t in go.GetComponentsInChildren<Transform>(true)) t.gameObject.layer = GuiLayer;
		return go;
	}

	// Buttons are GuiBehavior + collider + a child TextMesh.
	static GameObject Button(string name, Transform parent, float x, float y, Type collider, params Type[] more)
	{
		var types = new List<Type> { typeof(SpriteRenderer), typeof(GuiBehavior), collider };
		types.AddRange(more);
		GameObject b = At(Obj(name, parent, types.ToArray()), x, y);
		Obj("label", b.transform, typeof(TextMesh));
		return b;
	}

	GameObject Particles(string name) { GameObject p = Prefab(name, typeof(ParticleSystem), typeof(MeshRenderer)); return Done(p); }

	public Field Field(int col, int row) { return Field(new Vector2(-250f + Step * col, -120f + Step * row)); }
	public Field Field(Vector2 pos)
	{
		Field f;
		if (m_Fields.TryGetValue(pos, out f)) return f;
		string name = string.Format(CultureInfo.InvariantCulture, "field({0:0.#},{1:0.#})", (pos.x + 250f) / Step, (pos.y + 120f) / Step);
		GameObject go = At(Obj(name, null, typeof(SpriteRenderer), m_ThiefMode ? typeof(FieldThiefMode) : typeof(Field)), pos.x, pos.y);
		if (m_ThiefMode)
		{
			// In thief mode a tap on the ground walks the thief there: the field takes clicks beneath the objects.
			go.AddComponent<BoxCollider2D>().size = new Vector2(Step, Step);
			go.renderer.sortingOrder = -1;
		}
		return m_Fields[pos] = go.GetComponent<Field>();
	}

	// A level object of kind T (an ObjectBase) on a field: frames, LevelObject with its balance ID, a collider.
	public GameObject Thing(string name, string balanceId, Type kind, Field field, int frames = 2)
	{
		GameObject go = Obj(name, null, typeof(SpriteRenderer), typeof(FrameAssist), typeof(LevelObject), kind, typeof(BoxCollider2D));
		go.transform.position = field.transform.position;
		C<FrameAssist>(go).Frames = Sprites(frames);
		C<SpriteRenderer>(go).sprite = C<FrameAssist>(go).Frames[0];
		C<LevelObject>(go).BalanceID = balanceId;
		return go;
	}
	public GameObject Thing(string name, string balanceId, Type kind, int col, int row, int frames = 2) { return Thing(name, balanceId, kind, Field(col, row), frames); }

	void BuildWorld()
	{
		new GameObject("GameWorld").AddComponent<GameWorld>();
		foreach (bool gui in new[] { false, true })
		{
			GameObject cam = At(Obj(gui ? "GuiCamera" : "Main Camera", null, typeof(Camera), typeof(SortedRaycast)), 0f, 0f);
			cam.tag = gui ? "GuiCamera" : "MainCamera";
			cam.transform.position = new Vector3(0f, 0f, gui ? -100f : -10f);   // SortedRaycastManager asks the nearer (GUI) one first
			C<Camera>(cam).orthographicSize = 384f;
			C<Camera>(cam).cullingMask = gui ? 1 << GuiLayer : ~(1 << GuiLayer);
			C<SortedRaycast>(cam).LayerIdToSortOrder = new[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15 };
			if (!gui) cam.AddComponent<CameraPinch>();   // pinch zoom and pan of the level
		}
		for (int c = 0; c < 6; c++)
			for (int r = 0; r < 3; r++)
				Field(c, r);
	}

	// A player creature prefab of the kind given (Worker, Waterguy, Ghosthunter, ...) with the animations it plays.
	public static GameObject Walker(string name, string creatureId, Type kind)
	{
		GameObject go = Obj(name, null, typeof(SpriteRenderer), typeof(Animator), typeof(Creature), kind);
		C<Animator>(go).runtimeAnimatorController = new RuntimeAnimatorController { name = name + "_General" };
		Animations(go, name, creatureId, "Run", "Carry", "General", "Work", "Catch", "Water", "Paddling", "BoatIdle", "Escape");
		CreatureBase c = C<CreatureBase>(go);
		c.IsPlayerCreature = true;
		c.m_CarryIcon = Obj("carryIcon", go.transform, typeof(SpriteRenderer), typeof(FrameAssist));
		C<FrameAssist>(c.m_CarryIcon).Frames = Sprites(8);
		return Host.Prefab(go);
	}

	// An enemy prefab: its fake obstacle (level object balanceId, turned "<id>Evil" when it attacks) before the
	// creature, whose Awake reads the fake's field; the animations it plays.
	public static GameObject Enemy(string name, string balanceId, string creatureId, Type fake, Type creature, params string[] anims)
	{
		GameObject go = Obj(name, null, typeof(SpriteRenderer), typeof(Animator), typeof(FrameAssist), typeof(LevelObject), typeof(Creature), fake, creature, typeof(BoxCollider2D));
		C<FrameAssist>(go).Frames = new[] { new Sprite { name = name + "0" }, new Sprite { name = name + "1" } };
		C<LevelObject>(go).BalanceID = balanceId;
		Animations(go, name, creatureId, anims);
		return Host.Prefab(go);
	}

	// The creature's balance id and the animations it plays, each a controller named <prefix>_<anim>.
	static void Animations(GameObject go, string prefix, string creatureId, params string[] anims)
	{
		Creature data = C<Creature>(go);
		data.BalanceID = creatureId;
		data.Animations = new List<CreatureAnimation>();
		foreach (string anim in anims) data.Animations.Add(new CreatureAnimation(anim, new RuntimeAnimatorController { name = prefix + "_" + anim }));
	}

	// An enemy spawner of the kind given on a field, with its dynamic fields.
	public GameObject Spawner(string name, Type kind, int col, int row, params string[] fields)
	{
		GameObject go = Obj(name, null, typeof(SpriteRenderer), kind);
		go.transform.position = Field(col, row).transform.position;
		Fields(go, fields);
		return go;
	}

	public static GameObject Head() { return Host.Prefab(Obj("head", null, typeof(SpriteRenderer))); }

	// The van: home of the workers, the first of them Jill.
	void Van()
	{
		foreach (string id in new[] { "workerJill", "worker" })
		{
			Worker w = C<Worker>(Prefabs[id] = Walker(id, "worker", typeof(Worker)));
			w.CanBeScared = w.CanBeStolenFrom = true;
		}
		GameObject head = Head();
		GameObject van = Thing("Van", "Van", typeof(Van), 0, 1, 4);
		van.AddComponent<HomeObject>().m_HeadPrefabs = new List<HomeHead> { new HomeHead("workerJill", head), new HomeHead("worker", head) };
		C<Van>(van).m_spawnPrefabJill = Prefabs["workerJill"];
		C<Van>(van).m_spawnPrefab = C<Van>(van).m_spawnPrefabThief = Prefabs["worker"];
		C<Van>(van).m_UpgradeIcon = Obj("upgradeIcon", van.transform, typeof(SpriteRenderer));
	}

	// Named values that the level's scripts read from an object (DynamicFields).
	public static void Fields(GameObject go, params string[] pairs)
	{
		DynamicFields f = go.AddComponent<DynamicFields>();
		for (int i = 0; i < pairs.Length; i += 2) f.AddField(new DynamicFields.Field(pairs[i], pairs[i + 1]));
	}

	void BuildMenu()
	{
		GameObject m = Obj("IngameMenu", null, typeof(IngameMenu));
		m.tag = "IngameMenu";
		m.layer = GuiLayer;
		Menu = C<IngameMenu>(m);
		Menu.m_ResFramesPosition = new Vector2(-300f, 340f);
		Menu.m_SpawnResDist = 30f; Menu.m_SpawnResFadeIn = Menu.m_SpawnResVisible = Menu.m_SpawnResFadeOut = 0.2f;
		Menu.m_SummaryMenuFadeInDelay = 1f;

		GameObject p = Prefab("resFrame", typeof(SpriteRenderer), typeof(GuiBehavior), typeof(ResFrame));
		Obj("label", p.transform, typeof(TextMesh));
		Obj("resRedFrame", p.transform, typeof(SpriteRenderer), typeof(GuiBehavior));
		Menu.m_ResFramePrefab = Done(p);

		p = Prefab("goalMenu", typeof(SpriteRenderer), typeof(GuiBehavior), typeof(GoalMenu), typeof(GuiResponsive));
		Obj("label", p.transform, typeof(TextMesh));
		GameObject goal = Obj("goal", p.transform, typeof(SpriteRenderer), typeof(GuiBehavior), typeof(GuiResponsive));
		Obj("label", goal.transform, typeof(TextMesh));
		Obj("dot", goal.transform, typeof(SpriteRenderer));
		Obj("background", Obj("frame", p.transform, typeof(GuiResizable)).transform, typeof(SpriteRenderer));
		Obj("ornamentL", p.transform, typeof(SpriteRenderer));
		Obj("ornamentR", p.transform, typeof(SpriteRenderer));
		C<GoalMenu>(p).m_GoalMobileFont = new Font { material = new Material() };
		GameObject gb = Prefab("goalBonus", typeof(SpriteRenderer), typeof(GuiBehavior), typeof(GuiResizable), typeof(GuiResponsive), typeof(BoxCollider2D), typeof(GoalBonus));
		Obj("label", gb.transform, typeof(TextMesh));
		Obj("background", gb.transform, typeof(SpriteRenderer));
		Obj("dot", gb.transform, typeof(SpriteRenderer), typeof(FrameAssist), typeof(GuiBehavior)).GetComponent<FrameAssist>().Frames = new[] { new Sprite { name = "yellow" }, new Sprite { name = "green" }, new Sprite { name = "red" } };
		C<GoalBonus>(gb).m_BonusMobileFont = new Font { material = new Material() };
		C<GoalMenu>(p).m_GoalBonusPrefab = Done(gb);
		Menu.m_GoalMenuPrefab = Done(p);

		p = Prefab("goal", typeof(Goal));
		Obj("point", p.transform, typeof(SpriteRenderer));
		Obj("cross", p.transform, typeof(SpriteRenderer));
		Obj("label", p.transform, typeof(TextMesh));
		Menu.m_GoalPrefab = Done(p);

		p = At(Prefab("clock", typeof(SpriteRenderer), typeof(GuiBehavior), typeof(Clock)), 400f, 340f);
		Obj("label", p.transform, typeof(TextMesh));
		foreach (string bar in new[] { "gold", "silver" }) C<GuiProgressbar>(Obj(bar, p.transform, typeof(SpriteRenderer), typeof(GuiProgressbar))).m_Width = 100f;
		Obj("tag", p.transform, typeof(SpriteRenderer));
		Menu.m_ClockPrefab = Done(p);

		p = Prefab("costTooltip", typeof(CostTooltip));
		foreach (string t in new[] { "title", "cost", "gain", "problem" }) Obj(t, p.transform, typeof(TextMesh));
		foreach (string bg in new[] { "tooltipGreen", "tooltipRed" })
		{
			GameObject b = Prefab(bg, typeof(GuiResizable));
			Obj("background", b.transform, typeof(SpriteRenderer));
			if (bg == "tooltipGreen") C<CostTooltip>(p).m_BackgroundGreenPrefab = Done(b); else C<CostTooltip>(p).m_BackgroundRedPrefab = Done(b);
		}
		GameObject res = Prefab("costResource", typeof(SpriteRenderer), typeof(GuiBehavior));
		Obj("label", res.transform, typeof(TextMesh));
		C<CostTooltip>(p).m_ResourcePrefab = Done(res);
		Menu.m_CostTooltipPrefab = Done(p);

		p = Prefab("choiceMenu", typeof(ChoiceMenu));
		GameObject choice = Button("choiceButton", null, 0f, 0f, typeof(BoxCollider2D), typeof(ChoiceMenuBtn));
		choice.layer = GuiLayer;
		Obj("icon", choice.transform, typeof(SpriteRenderer));
		Prefabs["choiceButton"] = choice;
		choice.GetComponentInChildren<TextMesh>().text = "Plant";   // the button's art
		C<ChoiceMenu>(p).m_Button = Done(choice);
		C<ChoiceMenu>(p).m_Radius = 80f;
		C<ChoiceMenu>(p).m_ChoiceSets = new[] { new ChoiceMenu.ChoiceSet { Name = "Bed", Icons = Sprites(3) }, new ChoiceMenu.ChoiceSet { Name = "Pot", Icons = Sprites(3) } };
		Menu.m_ChoiceMenuPrefab = Done(p);

		p = Prefab("briefingMenu", typeof(SpriteRenderer), typeof(BriefingMenu));
		Obj("label", Obj("briefBonus", p.transform, typeof(SpriteRenderer)).transform, typeof(TextMesh));
		Obj("briefTitle", p.transform, typeof(TextMesh));
		GameObject intro = Obj("briefIntroFrameLong", p.transform, typeof(SpriteRenderer));
		Obj("text", intro.transform, typeof(TextMesh));
		Obj("briefHead", intro.transform, typeof(SpriteRenderer));
		Button("button", p.transform, 0f, -200f, typeof(PolygonCollider2D));
		Obj("briefBgLong", p.transform, typeof(SpriteRenderer));
		GameObject bg2 = Prefab("briefGoal", typeof(SpriteRenderer), typeof(BriefGoal));
		Obj("briefGoalText", bg2.transform, typeof(TextMesh));
		Obj("cross", bg2.transform, typeof(SpriteRenderer));
		BriefingMenu brief = C<BriefingMenu>(p);
		brief.m_BriefGoalPrefab = Done(bg2);
		brief.m_Heads = new List<Sprite>();
		brief.m_BriefGoalScale = 1f;
		brief.m_BriefFadeTime = 0.3f;
		Menu.m_BriefingMenuPrefab = Done(p);

		p = Prefab("summaryMenu", typeof(SpriteRenderer), typeof(SummaryMenu));
		string[] lines = { "summaryTime", "summaryReward1", "summaryReward2", "summaryReward3", "summaryRewardTotal", "summaryRewardFunds" };
		for (int i = 0; i < lines.Length; i++)
		{
			GameObject line = At(Obj(lines[i], p.transform, typeof(SpriteRenderer), typeof(SummaryReward)), 0f, 150f - 40f * i);
			Obj("summaryRewardText", line.transform, typeof(TextMesh));
			Obj("summaryRewardAmountText", line.transform, typeof(TextMesh));
		}
		foreach (string s in new[] { "summaryAward", "summaryRibbon", "summaryOrnament" }) Obj(s, p.transform, typeof(SpriteRenderer));
		foreach (string t in new[] { "summaryTypeText", "summaryBravoText", "summarySuccessText" }) Obj(t, p.transform, typeof(TextMesh));
		Button("summaryContinueButton", p.transform, 150f, -250f, typeof(PolygonCollider2D));
		Button("summaryRestartButton", p.transform, -150f, -250f, typeof(PolygonCollider2D));
		SummaryMenu sum = C<SummaryMenu>(p);
		sum.m_TimeBonus = 1; sum.m_ResBonus = 10;
		sum.m_SummaryBlendTime = sum.m_ComponentsBlendTime = 0.1f;
		sum.m_LevelScoreCounterSpeed = sum.m_TimeBonusCounterSpeed = sum.m_ResBonusCounterSpeed = sum.m_TotalScoreCounterSpeed = sum.m_TotalFundsCounterSpeed = 0.5f;
		sum.m_Awards = Sprites(2);
		sum.m_SummaryRewardEffectPrefab = Particles("fxSummaryReward");
		sum.m_SummaryLineEffectPrefab = Particles("fxSummaryLine");
		Menu.m_SummaryMenuPrefab = Done(p);

		p = Prefab("storyMenu", typeof(StoryMenu));
		Button("storyButton", p.transform, 0f, -200f, typeof(PolygonCollider2D));
		Obj("storyDiscoveryText", p.transform, typeof(TextMesh));
		Obj("storyMysteryText", p.transform, typeof(TextMesh));
		Obj("storyPhoto", p.transform, typeof(SpriteRenderer));
		C<StoryMenu>(p).m_Heads = new List<Sprite>(Sprites(2));
		Menu.m_StoryMenuPrefab = Done(p);

		p = Prefab("ingameSubtitles", typeof(IngameSubtitles));
		Obj("text", p.transform, typeof(TextMesh));
		foreach (string part in new[] { "ingameProblemMid", "ingameProblemE", "ingameProblemW" }) Obj(part, p.transform, typeof(SpriteRenderer));
		C<IngameSubtitles>(p).m_SubtitlePosition = new Vector2(0f, 250f);
		C<IngameSubtitles>(p).m_FadeInTime = 0.2f;
		Menu.m_IngameSubtitlesPrefab = Done(p);

		GameObject pause = Prefab("pauseMenu", typeof(SpriteRenderer), typeof(PauseMenu), typeof(BoxCollider2D));
		string[] pauseButtons = { "pauseButtonResume", "pauseButtonRestart", "pauseButtonMap", "pauseButtonMainMenu", "pauseButtonSettings" };
		for (int i = 0; i < pauseButtons.Length; i++) Button(pauseButtons[i], pause.transform, 0f, 120f - 60f * i, typeof(PolygonCollider2D));
		C<PauseMenu>(pause).m_ConfirmMenuPrefab = OnGui(BootScenes.ConfirmMenuPrefab());
		C<PauseMenu>(pause).m_SettingsMenuPrefab = OnGui(BootScenes.SettingsMenuPrefab());
		p = At(Prefab("menuButton", typeof(SpriteRenderer), typeof(MenuButton), typeof(BoxCollider2D)), 470f, -340f);
		Obj("label", p.transform, typeof(TextMesh));
		C<MenuButton>(p).m_PauseMenuPrefab = Done(pause);
		Menu.m_MenuButtonPrefab = Done(p);

		Menu.m_TutorialPrefab = Prefabs["tutorial"] = OnGui(MenuScenes.TutorialPrefab());

		p = Prefab("bonusMenu", typeof(BonusMenu));
		GameObject tip = Obj("bonusTooltip", p.transform, typeof(BonusTooltip), typeof(GuiResizable));
		foreach (string t in new[] { "bonusName", "bonusDesc", "bonusStatus" }) Obj(t, tip.transform, typeof(TextMesh));
		Obj("background", tip.transform, typeof(SpriteRenderer));
		foreach (string bonus in new[] { "fastRun", "fastWork", "fastCash", "fastStand", "timeHalt" })
		{
			GameObject b = Obj("bonus_" + bonus, p.transform, typeof(SpriteRenderer), typeof(GuiBehavior), typeof(BonusButton), typeof(BoxCollider2D));
			C<BonusButton>(b).m_BonusName = bonus;
			Obj("bonusButtonActive", b.transform, typeof(SpriteRenderer), typeof(FrameAssist)).GetComponent<FrameAssist>().Frames = Sprites(5);
			Obj("label", b.transform, typeof(TextMesh)).GetComponent<TextMesh>().text = bonus;   // the button's art
			b.SetActive(false);   // shown by BonusMenu.initButton when unlocked
		}
		BonusMenu bm = C<BonusMenu>(p);
		bm.m_InitialPosition = bm.m_InitialPositionPhone = new Vector2(0f, -340f);
		bm.m_BtnPositionOffset = bm.m_BtnPositionOffsetPhone = new Vector2(70f, 0f);
		bm.m_RespawnEffectPrefab = Particles("fxRespawn");
		bm.m_ActivationEffectPrefab = Particles("fxActivation");
		Menu.m_BonusMenuPrefab = Done(p);

		p = At(Prefab("ingameTrophy", typeof(IngameTrophy)), 0f, 300f);
		Obj("trophyIcon", p.transform, typeof(SpriteRenderer), typeof(FrameAssist));
		Obj("trophyDescTitle", p.transform, typeof(TextMesh));
		IngameTrophy trophy = C<IngameTrophy>(p);
		trophy.m_FadeTime = 0.2f; trophy.m_TrophyVisibleTime = 2f; trophy.m_TitleLength = 300f;
		Menu.m_TrophyPrefab = Done(p);

		p = Prefab("resourceImage", typeof(SpriteRenderer), typeof(ResourceImage));
		C<ResourceImage>(p).m_Map = new List<ResourceImage.ResourceMap>();
		Obj("label", p.transform, typeof(TextMesh));
		Menu.m_ResourceImage = Done(p);
		p = Prefab("chainTick", typeof(SpriteRenderer), typeof(FrameAssist));
		C<FrameAssist>(p).Frames = Sprites(2);
		p.layer = 0;
		Menu.m_ChainTickPrefab = Done(p);
		Menu.m_GoalEffectPrefab = Particles("fxGoal");
		Menu.m_FireworksPrefab = Particles("fxFireworks");
	}
}
