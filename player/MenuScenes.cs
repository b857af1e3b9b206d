// The start: the scenes of the level map, the villa, the trophies, the cutscenes and the paywall, built in code
// since scenes are not written (loadingMenu and the dialogs are BootScenes'). Objects are named as their scripts
// look them up. Screen 1024x768 with a GUI camera of orthographicSize 384: one world unit is one pixel, (0,0)
// mid-screen.
using System;
using UnityEngine;
using static BootScenes;

public static class MenuScenes
{
	static GameObject Sprite(string name, Transform parent) { return Obj(name, parent, 0f, 0f, typeof(SpriteRenderer)); }

	// A menu button: an 80x40 polygon collider.
	static GameObject Btn(string name, Transform parent, float x, float y) { return Button(name, parent, x, y, true, 80f, 40f, typeof(GuiBehavior)); }

	public static void Register()
	{
		Host.Scenes["levelMenu"] = LevelMenuScene;
		Host.Scenes["villaMenu"] = VillaScene;
		Host.Scenes["trophyMenu"] = TrophyScene;
		Host.Scenes["cutsceneMenu"] = CutsceneScene;
		Host.Scenes["paywall"] = PaywallScene;
	}

	public static void LevelMenuScene()
	{
		GuiCamera(true).gameObject.AddComponent<CameraPinch>();   // pinch zoom and pan of the map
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
		menu.m_ConfirmMenuPrefab = ConfirmMenuPrefab();
		menu.m_LevelRewardPrefab = reward;
		menu.m_levelMenuButtons = Obj("levelMenuButtons", root.transform, 0f, 0f).transform;
		string[] buttons = { "levelMainMenuButton", "levelPlayButton", "levelVillaButton", "levelTrophiesButton" };
		for (int i = 0; i < buttons.Length; i++) Btn(buttons[i], menu.m_levelMenuButtons, -300f + 200f * i, -300f);
		// One button for each level row, in rows of six, its id drawn on it.
		menu.m_levelsButtons = Obj("levelButtons", root.transform, 0f, 0f).transform;
		string[] levels = LevelScene.Ids();
		for (int i = 0; i < levels.Length; i++)
			Btn("levelBtn" + levels[i], menu.m_levelsButtons, -300f + 120f * (i % 6), 60f - 120f * (i / 6)).GetComponentInChildren<TextMesh>().text = levels[i];
		menu.m_levelChosenFlag = Sprite("levelChosenFlag", root.transform).transform;
	}

	// villaUpgrades (with VillaMenu, in mainMenu and villaMenu): one element per id at the origin, each with a base
	// layer child (the id with 1 replaced by 0); the balance data says which base layers a bought upgrade hides.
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

	// The tutorial with its text and arrow.
	public static GameObject TutorialPrefab()
	{
		GameObject tut = Obj("tutorial", null, 0f, 0f, typeof(Tutorial));
		tut.AddComponent<BoxCollider2D>().size = new Vector2(80f, 60f);
		Text("Text", tut.transform, 0f, 0f);
		GameObject arrow = Sprite("Arrow", tut.transform);
		arrow.AddComponent<TutorialArrow>().m_ArrowLightTransform = Sprite("light", arrow.transform).transform;
		return Host.Prefab(tut);
	}

	public static void VillaScene()
	{
		GuiCamera(true);
		VillaUpgrades(VillaIds);
		GameObject buy = Button("villaBuyButton", null, 0f, 0f, true, 80f, 40f, typeof(VillaUpgradeBuyButton), typeof(GuiBehavior));
		buy.GetComponentInChildren<TextMesh>().text = "Buy";   // the button's art
		Host.Prefab(buy);

		GameObject root = Obj("villaGui", null, 0f, 0f);
		var gui = root.AddComponent<VillaGui>();
		gui.m_VillaUpgradeBuyButtonPrefab = buy;
		gui.m_TutorialPrefab = TutorialPrefab();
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
		root.AddComponent<VillaButtonsIn>();
	}

	// The villa scene's animation: once VillaGui.ShowStoreButtons has hidden the store and back buttons, it brings
	// them in again after its time, each clickable as far as it is drawn (store mode draws the back button, else the
	// store button).
	public class VillaButtonsIn : MonoBehaviour
	{
		public float m_Time = 0.3f;
		float m_Hidden = -1f;

		void Update()
		{
			Transform store = transform.FindChild("villaStoreButton"), back = transform.FindChild("villaBackButton");
			if (store.gameObject.activeSelf || back.gameObject.activeSelf) { m_Hidden = -1f; return; }
			if (m_Hidden < 0f) m_Hidden = Time.time;
			if (Time.time - m_Hidden < m_Time) return;
			foreach (Transform t in new[] { store, back })
			{
				t.gameObject.SetActive(true);
				t.GetComponent<Collider2D>().enabled = t.renderer.enabled;
			}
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
			Button(TrophyIds[i], trophies.transform, -300f + 200f * i, 200f, true, 80f, 40f, typeof(FrameAssist), typeof(TrophyAward), typeof(GuiBehavior))
				.GetComponentInChildren<TextMesh>().text = TrophyIds[i];   // the trophy's art
	}

	static Sprite Picture(string name) { return new Sprite { name = name }; }

	// cutsceneObj1 and cutsceneObj2 are the pictures the script moves; obj2 starts hidden.
	public static void CutsceneScene()
	{
		GuiCamera(true);
		GameObject root = Obj("cutsceneMenu", null, 0f, 0f, typeof(CutsceneMenu));
		foreach (string n in new[] { "cutsceneDown", "cutsceneUp", "cutsceneCurtain" })
			Obj(n, root.transform, 0f, 0f, typeof(SpriteRenderer));
		Text("cutsceneBigText", root.transform, 0f, 0f);
		Text("cutsceneCaption", root.transform, 0f, -250f);
		Button("cutsceneSkipButton", root.transform, 400f, -300f, false, 100f, 50f, typeof(GuiBehavior));
		for (int i = 1; i <= 2; i++)
			Obj("cutsceneObj" + i, null, 0f, 0f, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite = Picture("pic" + i);
		GameObject.Find("cutsceneObj2").renderer.material.color = new Color(1f, 1f, 1f, 0f);
		CutsceneMenu menu = root.GetComponent<CutsceneMenu>();
		menu.m_Fonts = new[] { new Font { fontNames = new[] { "caption" }, material = new Material() } };
		menu.m_Resources = new[] { Picture("intro1_s") };
	}

	// unlockNow, price and exit buttons; labels and the message box come from prefabs.
	public static void PaywallScene()
	{
		GuiCamera(true);
		GameObject root = Obj("paywall", null, 0f, 0f, typeof(Paywall));
		Button("unlockNow", root.transform, 0f, -200f, false, 100f, 50f, typeof(GuiBehavior));
		Text("label", Obj("price", root.transform, 0f, -280f).transform, 0f, 0f);
		Button("exit", root.transform, 400f, 300f, false, 100f, 50f, typeof(GuiBehavior)).GetComponentInChildren<TextMesh>().text = "X";   // the button's art
		Paywall paywall = root.GetComponent<Paywall>();
		paywall.m_LabelPosition = new Vector2(0f, 200f);
		paywall.m_LabelVerticalOffset = 10f;
		paywall.m_LabelPrefab = Host.Prefab(Text("paywallLabel", null, 0f, 0f));
		paywall.m_MessageMenuPrefab = MessageMenuPrefab();
	}
}
