using System;
using UnityEngine;

// The objects of the service scenes (loadingMenu, cutsceneMenu, paywall), named as their scripts look them up.
public static class ServiceScenes
{
	public static GameObject Obj(string name, Transform parent, params Type[] comps)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.parent = parent;
		foreach (Type t in comps) go.AddComponent(t);
		return go;
	}

	// GUI camera: one world unit is one pixel, the origin at the screen centre.
	public static Camera Camera()
	{
		GameObject go = Obj("guiCamera", null, typeof(Camera), typeof(SortedRaycast));
		go.tag = "MainCamera";
		go.transform.position = new Vector3(0f, 0f, -10f);
		go.GetComponent<Camera>().orthographicSize = 384f;
		go.GetComponent<SortedRaycast>().LayerIdToSortOrder = new int[8];
		return go.GetComponent<Camera>();
	}

	public static TextMesh Text(string name, Transform parent)
	{
		return Obj(name, parent, typeof(TextMesh), typeof(MeshRenderer)).GetComponent<TextMesh>();
	}

	// A menu button: GuiBehavior and a 100 x 50 collider, with a label child.
	public static GameObject Button(string name, Transform parent, float x, float y)
	{
		GameObject go = Obj(name, parent, typeof(GuiBehavior), typeof(BoxCollider2D));
		go.GetComponent<BoxCollider2D>().size = new Vector2(100f, 50f);
		go.transform.position = new Vector3(x, y, 0f);
		Text("label", go.transform);
		return go;
	}

	public static Sprite Sprite(string name) { return new Sprite { name = name }; }

	public static void Profile(string name)
	{
		Singleton<SaveManager>.Instance.AddPlayer(name);
		Singleton<SaveManager>.Instance.CurrentPlayer = name;
	}

	public static void LoadingMenu()
	{
		Host.Scenes["loadingMenu"] = () =>
		{
			Camera();
			GameObject menu = Obj("loadingMenu", null, typeof(LoadingMenu));
			Text("loadingText", menu.transform);
			GameObject bar = Obj("progressBar", menu.transform, typeof(SpriteRenderer), typeof(GuiProgressbar));
			bar.GetComponent<SpriteRenderer>().sprite = Sprite("bar");
			bar.GetComponent<GuiProgressbar>().m_Width = 400f;
		};
	}

	// cutsceneObj1 and cutsceneObj2 are the pictures the script moves; obj2 starts hidden.
	public static void CutsceneMenu()
	{
		LoadingMenu();
		Host.Scenes["cutsceneMenu"] = () =>
		{
			Camera();
			GameObject root = Obj("cutsceneMenu", null, typeof(CutsceneMenu));
			foreach (string n in new[] { "cutsceneDown", "cutsceneUp", "cutsceneCurtain" })
				Obj(n, root.transform, typeof(SpriteRenderer));
			Text("cutsceneBigText", root.transform);
			Text("cutsceneCaption", root.transform);
			Button("cutsceneSkipButton", root.transform, 400f, -300f);
			for (int i = 1; i <= 2; i++)
				Obj("cutsceneObj" + i, null, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite = Sprite("pic" + i);
			GameObject.Find("cutsceneObj2").renderer.material.color = new Color(1f, 1f, 1f, 0f);
			CutsceneMenu menu = root.GetComponent<CutsceneMenu>();
			menu.m_Fonts = new[] { new Font { fontNames = new[] { "caption" }, material = new Material() } };
			menu.m_Resources = new[] { Sprite("intro1_s") };
		};
	}

	// unlockNow, price and exit buttons; labels and the message box come from prefabs.
	public static void Paywall()
	{
		Host.Scenes["paywall"] = () =>
		{
			Camera();
			GameObject root = Obj("paywall", null, typeof(Paywall));
			Button("unlockNow", root.transform, 0f, -200f);
			Text("label", Obj("price", root.transform).transform);
			Button("exit", root.transform, 400f, 300f);
			Paywall paywall = root.GetComponent<Paywall>();
			paywall.m_LabelPosition = new Vector2(0f, 200f);
			paywall.m_LabelVerticalOffset = 10f;
			paywall.m_LabelPrefab = Host.Prefab(Text("paywallLabel", null).gameObject);
			GameObject message = Obj("messageMenu", null, typeof(MessageMenu));
			Button("messageOk", message.transform, 0f, 0f);
			Text("messageText", message.transform);
			paywall.m_MessageMenuPrefab = Host.Prefab(message);
		};
	}
}
