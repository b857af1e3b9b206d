using System;
using UnityEngine;

// The objects of the map, loading, villa and trophy scenes, named as their scripts look them up.
// Screen 1024x768 with a GUI camera of orthographicSize 384: one world unit is one pixel, (0,0) mid-screen.
public static class MenuScenes
{
	public static GameObject Obj(string name, Transform parent, params Type[] comps)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.parent = parent;
		foreach (Type t in comps) go.AddComponent(t);
		return go;
	}

	public static GameObject At(this GameObject go, float x, float y)
	{
		go.transform.localPosition = new Vector3(x, y, 0f);
		return go;
	}

	public static GameObject Sprite(string name, Transform parent)
	{
		GameObject go = Obj(name, parent, typeof(SpriteRenderer));
		go.GetComponent<SpriteRenderer>().sprite = new Sprite();
		return go;
	}

	public static TextMesh Text(string name, Transform parent)
	{
		return Obj(name, parent, typeof(MeshRenderer), typeof(TextMesh)).GetComponent<TextMesh>();
	}

	// A menu button: sprite, an 80x40 polygon collider, GuiBehavior and a child label.
	public static GameObject Button(string name, Transform parent, float x, float y, params Type[] more)
	{
		GameObject go = Sprite(name, parent).At(x, y);
		go.AddComponent<PolygonCollider2D>().points = new[] { new Vector2(-40f, -20f), new Vector2(40f, -20f), new Vector2(40f, 20f), new Vector2(-40f, 20f) };
		foreach (Type t in more) go.AddComponent(t);
		go.AddComponent<GuiBehavior>();
		Text("label", go.transform);
		return go;
	}

	public static void GuiCamera()
	{
		GameObject cam = Obj("guiCamera", null, typeof(Camera));
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0f, 0f, -10f);
		cam.GetComponent<Camera>().orthographicSize = 384f;
		cam.AddComponent<SortedRaycast>().LayerIdToSortOrder = new int[32];
	}

	public static SaveData Profile(string name)
	{
		SaveManager save = Singleton<SaveManager>.Instance;
		save.AddPlayer(name);
		save.CurrentPlayer = name;
		return save.ProfileData;
	}

	// SaveManager is made anew in each scene and reads the .sav, so a test saves what it set up.
	public static void Save() { Singleton<SaveManager>.Instance.SaveProfile(); }

	public static string Label(string name) { return GameObject.Find(name).GetComponentInChildren<TextMesh>().text; }

	// Every scene of the menus; a level scene holds only a marker object.
	public static void Register(params string[] levels)
	{
		Host.Scenes["levelMenu"] = LevelMenuScene;
		Host.Scenes["loadingMenu"] = LoadingScene;
		Host.Scenes["villaMenu"] = VillaScene;
		Host.Scenes["trophyMenu"] = TrophyScene;
		Host.Scenes["mainMenu"] = () => Obj("mainMenuMarker", null);
		foreach (string id in levels) { string l = id; Host.Scenes[l] = () => Obj(l + "Marker", null); }
	}

	static GameObject ConfirmPrefab()
	{
		GameObject root = Obj("confirmMenu", null, typeof(ConfirmMenu));
		Button("confirmYes", root.transform, -100f, -150f);
		Button("confirmNo", root.transform, 100f, -150f);
		Text("confirmText", root.transform);
		return Host.Prefab(root);
	}

	public static void LevelMenuScene()
	{
		GuiCamera();
		GameObject reward = Sprite("levelReward", null);
		reward.AddComponent<FrameAssist>().Frames = new[] { new Sprite(), new Sprite(), new Sprite() };
		reward.AddComponent<LevelReward>();
		Sprite("levelBonusReward", reward.transform);
		Host.Prefab(reward);

		// LevelInfo finds its texts in Start and LevelMenu.Start fills them, so levelInfo comes first in the scene.
		GameObject info = Obj("levelInfo", null);
		info.AddComponent<LevelInfo>().m_ScoreMobileFont = new Font { material = new Material() };
		foreach (string n in new[] { "title", "subtitle", "score" }) Text(n, info.transform);
		GameObject root = Obj("levelMenu", null);
		info.transform.parent = root.transform;
		info.At(0f, 250f);
		var menu = root.AddComponent<LevelMenu>();
		menu.m_ConfirmMenuPrefab = ConfirmPrefab();
		menu.m_LevelRewardPrefab = reward;
		menu.m_levelMenuButtons = Obj("levelMenuButtons", root.transform).transform;
		string[] buttons = { "levelMainMenuButton", "levelPlayButton", "levelVillaButton", "levelTrophiesButton" };
		for (int i = 0; i < buttons.Length; i++) Button(buttons[i], menu.m_levelMenuButtons, -300f + 200f * i, -300f);
		menu.m_levelsButtons = Obj("levelButtons", root.transform).transform;
		for (int i = 1; i <= 6; i++) Button("levelBtnf0" + i, menu.m_levelsButtons, -420f + 120f * i, 0f);
		menu.m_levelChosenFlag = Sprite("levelChosenFlag", root.transform).transform;
	}

	public static void LoadingScene()
	{
		GameObject root = Obj("loadingMenu", null, typeof(LoadingMenu));
		Text("loadingText", root.transform);
		GameObject bar = Sprite("loadingBar", root.transform);
		bar.AddComponent<GuiProgressbar>().m_Width = 400f;
	}

	// villaUpgrades (with VillaMenu, as in mainMenu): one element per id at the origin, each with a base layer
	// child (the id with 1 replaced by 0); the balance data says which base layers a bought upgrade hides.
	public static GameObject VillaUpgrades(params string[] ids)
	{
		GameObject root = Obj("villaUpgrades", null, typeof(VillaMenu));
		foreach (string id in ids)
		{
			GameObject el = Sprite(id, root.transform);
			el.AddComponent<VillaUpgradeElement>();
			Sprite(id.Replace("1", "0"), el.transform);
		}
		return root;
	}

	public static string[] VillaIds = { "villaUpChimney1", "villaUpPorch1", "villaUpFirstFloor1", "villaUpRoof1", "villaUpWindow1" };

	public static void VillaScene()
	{
		GuiCamera();
		VillaUpgrades(VillaIds);
		GameObject buy = Button("villaBuyButton", null, 0f, 0f, typeof(VillaUpgradeBuyButton));
		Host.Prefab(buy);

		GameObject tut = Obj("tutorial", null, typeof(Tutorial));
		tut.AddComponent<BoxCollider2D>().size = new Vector2(10f, 10f);
		Text("Text", tut.transform);
		GameObject arrow = Sprite("Arrow", tut.transform);
		arrow.AddComponent<TutorialArrow>().m_ArrowLightTransform = Sprite("light", arrow.transform).transform;
		Host.Prefab(tut);

		GameObject root = Obj("villaGui", null);
		var gui = root.AddComponent<VillaGui>();
		gui.m_VillaUpgradeBuyButtonPrefab = buy;
		gui.m_TutorialPrefab = tut;
		GameObject summary = Obj("villaSummaryWindow", root.transform, typeof(VillaSummary)).At(-350f, 330f);
		Text("villaPlayerMoney", summary.transform);
		Text("villaPlayerName", summary.transform);
		GameObject fix = Sprite("villaFixWindow", root.transform);
		fix.AddComponent<VillaFixWindow>().m_FadeTime = 0.2f;
		Button("villaIconBuy", fix.transform, 0f, -40f);
		Button("villaIconProblem", fix.transform, 0f, 40f);
		Text("villaUpgradeCost", fix.transform);
		Text("villaUpgradeName", fix.transform);
		GameObject frame = Obj("villaUpgradeFrame", fix.transform);
		foreach (string side in new[] { "N", "E", "W", "S", "NE", "NW", "SE", "SW" }) Sprite("villaFrame" + side, frame.transform);
		Button("villaMapButton", root.transform, -400f, -330f);
		Button("villaStoreButton", root.transform, 400f, -330f);
		Button("villaBackButton", root.transform, 250f, -330f);
	}

	// The scene's intro animation: brings the store and back buttons in again after VillaGui.ShowStoreButtons
	// hid them, each clickable as far as it is drawn (store mode draws the back button, else the store button).
	public static void VillaButtonsIn()
	{
		foreach (string n in new[] { "villaStoreButton", "villaBackButton" })
		{
			Transform t = GameObject.Find("villaGui").transform.FindChild(n);
			t.gameObject.SetActive(true);
			t.GetComponent<Collider2D>().enabled = t.renderer.enabled;
		}
	}

	public static string[] TrophyIds = { "trophyPlants", "trophyTime", "trophyVan", "trophyVilla" };

	public static void TrophyScene()
	{
		GuiCamera();
		GameObject root = Obj("trophyMenu", null, typeof(TrophyMenu));
		Button("trophyMapButton", root.transform, -400f, -330f);
		Text("trophyText", root.transform);
		GameObject descObj = Sprite("trophyDesc", root.transform);
		TrophyDesc desc = descObj.AddComponent<TrophyDesc>();
		desc.m_TitleLineLength = desc.m_WhatForLineLength = desc.m_UnlockLineLength = 200f;
		desc.m_ProgressBg = new Sprite();
		foreach (string n in new[] { "trophyDescTitle", "trophyDescWhatFor", "trophyDescNextUnlock" }) Text(n, descObj.transform);
		desc.m_Bar = Obj("trophyBar", descObj.transform).transform;
		Sprite("trophyGold", desc.m_Bar);
		Text("trophyBarText", desc.m_Bar);
		GameObject trophies = Obj("trophies", root.transform);
		for (int i = 0; i < TrophyIds.Length; i++)
			Button(TrophyIds[i], trophies.transform, -300f + 200f * i, 200f, typeof(FrameAssist), typeof(TrophyAward));
	}
}
