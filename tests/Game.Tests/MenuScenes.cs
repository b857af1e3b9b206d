using System;
using UnityEngine;
using static BootScenes;

// The objects of the map, villa and trophy scenes (loadingMenu is BootScenes'), named as their scripts look them up.
// Screen 1024x768 with a GUI camera of orthographicSize 384: one world unit is one pixel, (0,0) mid-screen.
public static class MenuScenes
{
	static GameObject Sprite(string name, Transform parent) { return Obj(name, parent, 0f, 0f, typeof(SpriteRenderer)); }

	// A menu button: an 80x40 polygon collider.
	static GameObject Btn(string name, Transform parent, float x, float y) { return Button(name, parent, x, y, true, 80f, 40f, typeof(GuiBehavior)); }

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
		Host.Scenes["loadingMenu"] = Loading;
		Host.Scenes["villaMenu"] = VillaScene;
		Host.Scenes["trophyMenu"] = TrophyScene;
		Host.Scenes["mainMenu"] = () => new GameObject("mainMenuMarker");
		foreach (string id in levels) { string l = id; Host.Scenes[l] = () => new GameObject(l + "Marker"); }
	}

	static GameObject ConfirmPrefab()
	{
		GameObject root = Obj("confirmMenu", null, 0f, 0f, typeof(ConfirmMenu));
		Btn("confirmYes", root.transform, -100f, -150f);
		Btn("confirmNo", root.transform, 100f, -150f);
		Text("confirmText", root.transform, 0f, 0f);
		return Host.Prefab(root);
	}

	public static void LevelMenuScene()
	{
		GuiCamera(true);
		GameObject reward = Sprite("levelReward", null);
		reward.AddComponent<FrameAssist>().Frames = new[] { new Sprite(), new Sprite(), new Sprite() };
		reward.AddComponent<LevelReward>();
		Sprite("levelBonusReward", reward.transform);
		Host.Prefab(reward);

		// LevelInfo finds its texts in Start and LevelMenu.Start fills them, so levelInfo comes first in the scene.
		GameObject info = Obj("levelInfo", null, 0f, 250f);
		info.AddComponent<LevelInfo>().m_ScoreMobileFont = new Font { material = new Material() };
		foreach (string n in new[] { "title", "subtitle", "score" }) Text(n, info.transform, 0f, 0f);
		GameObject root = Obj("levelMenu", null, 0f, 0f);
		info.transform.parent = root.transform;
		var menu = root.AddComponent<LevelMenu>();
		menu.m_ConfirmMenuPrefab = ConfirmPrefab();
		menu.m_LevelRewardPrefab = reward;
		menu.m_levelMenuButtons = Obj("levelMenuButtons", root.transform, 0f, 0f).transform;
		string[] buttons = { "levelMainMenuButton", "levelPlayButton", "levelVillaButton", "levelTrophiesButton" };
		for (int i = 0; i < buttons.Length; i++) Btn(buttons[i], menu.m_levelMenuButtons, -300f + 200f * i, -300f);
		menu.m_levelsButtons = Obj("levelButtons", root.transform, 0f, 0f).transform;
		for (int i = 1; i <= 6; i++) Btn("levelBtnf0" + i, menu.m_levelsButtons, -420f + 120f * i, 0f);
		menu.m_levelChosenFlag = Sprite("levelChosenFlag", root.transform).transform;
	}

	// villaUpgrades (with VillaMenu, as in mainMenu): one element per id at the origin, each with a base layer
	// child (the id with 1 replaced by 0); the balance data says which base layers a bought upgrade hides.
	public static GameObject VillaUpgrades(params string[] ids)
	{
		GameObject root = Obj("villaUpgrades", null, 0f, 0f, typeof(VillaMenu));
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
		GuiCamera(true);
		VillaUpgrades(VillaIds);
		GameObject buy = Button("villaBuyButton", null, 0f, 0f, true, 80f, 40f, typeof(VillaUpgradeBuyButton), typeof(GuiBehavior));
		Host.Prefab(buy);

		GameObject tut = Obj("tutorial", null, 0f, 0f, typeof(Tutorial));
		tut.AddComponent<BoxCollider2D>().size = new Vector2(10f, 10f);
		Text("Text", tut.transform, 0f, 0f);
		GameObject arrow = Sprite("Arrow", tut.transform);
		arrow.AddComponent<TutorialArrow>().m_ArrowLightTransform = Sprite("light", arrow.transform).transform;
		Host.Prefab(tut);

		GameObject root = Obj("villaGui", null, 0f, 0f);
		var gui = root.AddComponent<VillaGui>();
		gui.m_VillaUpgradeBuyButtonPrefab = buy;
		gui.m_TutorialPrefab = tut;
		GameObject summary = Obj("villaSummaryWindow", root.transform, -350f, 330f, typeof(VillaSummary));
		Text("villaPlayerMoney", summary.transform, 0f, 0f);
		Text("villaPlayerName", summary.transform, 0f, 0f);
		GameObject fix = Sprite("villaFixWindow", root.transform);
		fix.AddComponent<VillaFixWindow>().m_FadeTime = 0.2f;
		Btn("villaIconBuy", fix.transform, 0f, -40f);
		Btn("villaIconProblem", fix.transform, 0f, 40f);
		Text("villaUpgradeCost", fix.transform, 0f, 0f);
		Text("villaUpgradeName", fix.transform, 0f, 0f);
		GameObject frame = Obj("villaUpgradeFrame", fix.transform, 0f, 0f);
		foreach (string side in new[] { "N", "E", "W", "S", "NE", "NW", "SE", "SW" }) Sprite("villaFrame" + side, frame.transform);
		Btn("villaMapButton", root.transform, -400f, -330f);
		Btn("villaStoreButton", root.transform, 400f, -330f);
		Btn("villaBackButton", root.transform, 250f, -330f);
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
		GuiCamera(true);
		GameObject root = Obj("trophyMenu", null, 0f, 0f, typeof(TrophyMenu));
		Btn("trophyMapButton", root.transform, -400f, -330f);
		Text("trophyText", root.transform, 0f, 0f);
		GameObject descObj = Sprite("trophyDesc", root.transform);
		TrophyDesc desc = descObj.AddComponent<TrophyDesc>();
		desc.m_TitleLineLength = desc.m_WhatForLineLength = desc.m_UnlockLineLength = 200f;
		desc.m_ProgressBg = new Sprite();
		foreach (string n in new[] { "trophyDescTitle", "trophyDescWhatFor", "trophyDescNextUnlock" }) Text(n, descObj.transform, 0f, 0f);
		desc.m_Bar = Obj("trophyBar", descObj.transform, 0f, 0f).transform;
		Sprite("trophyGold", desc.m_Bar);
		Text("trophyBarText", desc.m_Bar, 0f, 0f);
		GameObject trophies = Obj("trophies", root.transform, 0f, 0f);
		for (int i = 0; i < TrophyIds.Length; i++)
			Button(TrophyIds[i], trophies.transform, -300f + 200f * i, 200f, true, 80f, 40f, typeof(FrameAssist), typeof(TrophyAward), typeof(GuiBehavior));
	}
}
