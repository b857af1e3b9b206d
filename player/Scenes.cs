// The start: the boot scenes' objects and the dialogs, built in code since scenes are not written; Register names
// every scene the game loads. Objects are named as the scripts look them up; the screen is 1024x768 and the
// cameras show one world unit per pixel.
using System;
using UnityEngine;

public static class BootScenes
{
	/// <summary>
	/// Fills Host.Scenes with a builder for each scene name. Program calls it before loading
	/// "splash", so every scene, including each level id from LevelScene.Ids, must be registered
	/// here or through MenuScenes.Register.
	/// </summary>
	public static void Register()
	{
		Host.Scenes["splash"] = Splash;
		Host.Scenes["loadingMenu"] = Loading;
		Host.Scenes["mainMenu"] = MainMenuScene;
		MenuScenes.Register();
		foreach (string id in LevelScene.Ids()) LevelScene.Register(id);
	}

	// An object with components under a parent, at a local position; sprite renderers get a (blank) sprite.
	public static GameObject Obj(string name, Transform parent, float x, float y, params Type[] comps)
	{
		var go = new GameObject(name);
		// The parent is set before localPosition, so x and y are relative to the parent. With a
		// null parent they are world coordinates.
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, 0f);
		foreach (Type t in comps) go.AddComponent(t);
		// Any SpriteRenderer passed in comps gets a fresh blank Sprite. Button adds its own
		// SpriteRenderer after this call, so it sets the sprite itself.
		if (go.GetComponent<SpriteRenderer>() != null) go.GetComponent<SpriteRenderer>().sprite = new Sprite();
		return go;
	}

	// A text object: a TextMesh with its MeshRenderer.
	public static GameObject Text(string name, Transform parent, float x, float y, params Type[] comps)
	{
		GameObject go = Obj(name, parent, x, y, comps);
		// A TextMesh is added only when comps did not already bring one. The MeshRenderer is
		// always added.
		if (go.GetComponent<TextMesh>() == null) go.AddComponent<TextMesh>();
		go.AddComponent<MeshRenderer>();
		return go;
	}

	// A button: a sprite, a w x h collider (a polygon where the menu switches polygon colliders), a child label.
	public static GameObject Button(string name, Transform parent, float x, float y, bool polygon, float w, float h, params Type[] comps)
	{
		GameObject go = Obj(name, parent, x, y, comps);
		go.AddComponent<SpriteRenderer>().sprite = new Sprite();
		// The polygon is a rectangle centred on the object. For w 80 and h 40 its corners are
		// (-40,-20), (40,-20), (40,20) and (-40,20).
		if (polygon)
			go.AddComponent<PolygonCollider2D>().points = new[] { new Vector2(-w / 2, -h / 2), new Vector2(w / 2, -h / 2), new Vector2(w / 2, h / 2), new Vector2(-w / 2, h / 2) };
		else
			go.AddComponent<BoxCollider2D>().size = new Vector2(w, h);
		// Every button gets a child named "label". Program's View prints a text named "label"
		// under its parent's name.
		Text("label", go.transform, 0f, 0f);
		return go;
	}

	/// <summary>
	/// This is the dialog button: 200x60 with a GuiBehavior, and a box collider unless polygon is
	/// true.
	/// </summary>
	static GameObject Button(string name, Transform parent, float x, float y, bool polygon = false)
	{
		return Button(name, parent, x, y, polygon, 200f, 60f, typeof(GuiBehavior));
	}

	// A dialog drawn over the menu (a higher sorting order), marked as a prefab.
	static GameObject Dialog(GameObject root)
	{
		// Each renderer found under the root is raised by 10, keeping the order within the dialog.
		// A back button at 1 becomes 11 over a background at 10.
		foreach (Renderer r in root.GetComponentsInChildren<Renderer>()) r.sortingOrder += 10;
		return Host.Prefab(root);
	}

	public static Camera GuiCamera(bool sortedRaycast)
	{
		GameObject go = Obj("GuiCamera", null, 0f, 0f, typeof(Camera));
		// The MainCamera tag lets lookups of the main camera find this object.
		go.tag = "MainCamera";
		// At z -10 the camera sits in front of the objects, which Obj places at z 0.
		go.transform.position = new Vector3(0f, 0f, -10f);
		// 384 is half of the 768-pixel screen height, so one world unit is one pixel.
		go.GetComponent<Camera>().orthographicSize = 384f;
		// Layers 0 to 7 map to sort orders equal to their ids.
		if (sortedRaycast) go.AddComponent<SortedRaycast>().LayerIdToSortOrder = new[] { 0, 1, 2, 3, 4, 5, 6, 7 };
		return go.GetComponent<Camera>();
	}

	public static void Splash()
	{
		GuiCamera(false);
		GameObject root = Obj("SplashScreenMenu", null, 0f, 0f, typeof(SplashScreenMenu), typeof(BoxCollider2D));
		// The collider spans the whole 1024x768 screen, so a tap anywhere reaches the splash
		// object.
		root.GetComponent<BoxCollider2D>().size = new Vector2(1024f, 768f);
		SplashScreenMenu menu = root.GetComponent<SplashScreenMenu>();
		menu.m_FadeInTime = 1f;
		menu.m_WaitTime = 1.5f;
		menu.m_FadeOutTime = 0.5f;
		menu.m_BlackTime = 0.3f;
		menu.m_SplashScreens = new[] {
			Obj("splash1", root.transform, 0f, 0f, typeof(SpriteRenderer), typeof(SplashScreen)).transform,
			Obj("splash2", root.transform, 0f, 0f, typeof(SpriteRenderer), typeof(SplashScreen)).transform };
	}

	public static void Loading()
	{
		GuiCamera(false);
		GameObject root = Obj("LoadingMenu", null, 0f, 0f, typeof(LoadingMenu));
		Text("loadingText", root.transform, 0f, -100f);
		// The progress bar is given a width of 400.
		Obj("progressbar", root.transform, 0f, -200f, typeof(SpriteRenderer), typeof(GuiProgressbar)).GetComponent<GuiProgressbar>().m_Width = 400f;
	}

	public static void MainMenuScene()
	{
		GuiCamera(true);
		// The main menu shows the villa upgrades as well, built the same way as in the villa
		// scene.
		MenuScenes.VillaUpgrades(MenuScenes.VillaIds);
		GameObject root = Obj("MainMenu", null, 0f, 0f, typeof(MainMenu));
		Text("mmWelcome", root.transform, 0f, 300f);
		string[] buttons = { "mmStartButton", "mmChangePlayerButton", "mmOptionsButton", "mmCreditsButton", "mmQuitButton" };
		// The five buttons are stacked 90 apart at y 150, 60, -30, -120 and -210.
		for (int i = 0; i < buttons.Length; i++) Button(buttons[i], root.transform, 0f, 150f - 90f * i, true);
		Button("mmUnlockNowButton", root.transform, 350f, -300f, true);
		Button("mmRestoreButton", root.transform, -350f, -300f, true);

		MainMenu mm = root.GetComponent<MainMenu>();
		mm.m_ConfirmMenuPrefab = ConfirmMenuPrefab();
		mm.m_PlayerListPrefab = PlayerListPrefab();
		mm.m_PlayerCreateMenuPrefab = PlayerCreateMenuPrefab();
		mm.m_SettingsMenuPrefab = SettingsMenuPrefab();
		mm.m_CreditsMenuPrefab = CreditsMenuPrefab();
		mm.m_MessageMenuPrefab = MessageMenuPrefab();
	}

	public static GameObject ConfirmMenuPrefab()
	{
		GameObject root = Obj("ConfirmMenu", null, 0f, 0f, typeof(ConfirmMenu));
		Text("confirmText", root.transform, 0f, 80f);
		Button("confirmYes", root.transform, -150f, -60f, true);
		Button("confirmNo", root.transform, 150f, -60f, true);
		return Dialog(root);
	}

	public static GameObject PlayerListPrefab()
	{
		GameObject root = Obj("PlayerList", null, 0f, 0f, typeof(PlayerList));
		PlayerList list = root.GetComponent<PlayerList>();
		list.m_FadeInTime = 0.3f;
		Text("selectPlayerText", root.transform, 0f, 300f);
		// The five player slots are made in order, at y 210, 130, 50, -30 and -110.
		list.m_PlayerListButtons = new Transform[5];
		for (int i = 0; i < 5; i++) list.m_PlayerListButtons[i] = Button("playerSlot" + (i + 1), root.transform, 0f, 210f - 80f * i).transform;
		Button("playerListCreateBtn", root.transform, -250f, -250f);
		Button("playerListDeleteBtn", root.transform, 0f, -250f);
		Button("playerListSelectBtn", root.transform, 250f, -250f);
		return Dialog(root);
	}

	public static GameObject PlayerCreateMenuPrefab()
	{
		GameObject root = Obj("PlayerCreateMenu", null, 0f, 0f, typeof(PlayerCreateMenu));
		PlayerCreateMenu menu = root.GetComponent<PlayerCreateMenu>();
		menu.m_PlayerNameMaxLength = 12;
		menu.m_FadeInTime = 0.3f;
		Text("playerCreateText", root.transform, 0f, 200f);
		Text("playerCreateEnterNameText", root.transform, 0f, 120f);
		// The name box is a text with an input component and a 400x60 collider to take taps.
		Text("playerCreateBox", root.transform, 0f, 40f, typeof(GuiInput), typeof(BoxCollider2D)).GetComponent<BoxCollider2D>().size = new Vector2(400f, 60f);
		Button("playerCreateBtn", root.transform, 150f, -100f);
		Button("playerCancelBtn", root.transform, -150f, -100f);
		return Dialog(root);
	}

	public static GameObject SettingsMenuPrefab()
	{
		GameObject root = Obj("SettingsMenu", null, 0f, 0f, typeof(SettingsMenu));
		root.GetComponent<SettingsMenu>().m_FadeInTime = 0.3f;
		Text("settingsLabel", root.transform, 0f, 300f);
		foreach (var s in new[] { new { name = "profileMenuSettingsMusic", y = 150f }, new { name = "profileMenuSettingsFX", y = 50f } })
		{
			// Each slider row has a 300x40 box collider, with m_SliderSizeX matching that width,
			// and a knob child.
			GameObject slider = Button(s.name, root.transform, -100f, s.y, false, 300f, 40f, typeof(SettingsSlider));
			slider.GetComponent<SettingsSlider>().m_SliderSizeX = 300f;
			Obj("profileMenuSettingsSliderBtn", slider.transform, 0f, 0f, typeof(SpriteRenderer));
			// The mute switch sits at x 250 on the slider's row and has a tick child.
			GameObject mute = Button(s.name + "Mute", root.transform, 250f, s.y, false, 80f, 60f, typeof(GuiBehavior), typeof(SettingsSwitchButton));
			Obj("profileMenuSwitchTick", mute.transform, 0f, 0f, typeof(SpriteRenderer));
		}
		Button("profileMenuButtonDefault", root.transform, -150f, -250f);
		Button("profileMenuButtonOK", root.transform, 150f, -250f);
		return Dialog(root);
	}

	public static GameObject CreditsMenuPrefab()
	{
		GameObject root = Obj("CreditsMenu", null, 0f, 0f, typeof(CreditsMenu));
		// The credits text is built without a parent and marked as its own prefab, so Dialog's
		// sorting change below does not reach it.
		root.GetComponent<CreditsMenu>().m_CreditsTextPrefab = Host.Prefab(Text("creditsText", null, 0f, 0f));
		Obj("background", root.transform, 0f, 0f, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(CreditsMenuBg));
		// Sorting order 1 draws the back button over the background at 0. After Dialog these
		// become 11 and 10.
		Button("btnBack", root.transform, 0f, -330f).GetComponent<SpriteRenderer>().sortingOrder = 1;
		return Dialog(root);
	}

	public static GameObject MessageMenuPrefab()
	{
		GameObject root = Obj("MessageMenu", null, 0f, 0f, typeof(MessageMenu));
		Text("messageText", root.transform, 0f, 80f);
		Button("messageOk", root.transform, 0f, -60f, true);
		return Dialog(root);
	}
}
