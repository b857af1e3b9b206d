using UnityEngine;
using static BootScenes;

// The objects of the service scenes (cutsceneMenu, paywall; loadingMenu is BootScenes'), named as their scripts look them up.
public static class ServiceScenes
{
	// A menu button: a 100 x 50 box collider.
	static GameObject Btn(string name, Transform parent, float x, float y) { return Button(name, parent, x, y, false, 100f, 50f, typeof(GuiBehavior)); }

	public static Sprite Sprite(string name) { return new Sprite { name = name }; }

	// cutsceneObj1 and cutsceneObj2 are the pictures the script moves; obj2 starts hidden.
	public static void CutsceneMenu()
	{
		Host.Scenes["loadingMenu"] = Loading;
		Host.Scenes["cutsceneMenu"] = () =>
		{
			GuiCamera(true);
			GameObject root = Obj("cutsceneMenu", null, 0f, 0f, typeof(CutsceneMenu));
			foreach (string n in new[] { "cutsceneDown", "cutsceneUp", "cutsceneCurtain" })
				Obj(n, root.transform, 0f, 0f, typeof(SpriteRenderer));
			Text("cutsceneBigText", root.transform, 0f, 0f);
			Text("cutsceneCaption", root.transform, 0f, 0f);
			Btn("cutsceneSkipButton", root.transform, 400f, -300f);
			for (int i = 1; i <= 2; i++)
				Obj("cutsceneObj" + i, null, 0f, 0f, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite = Sprite("pic" + i);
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
			GuiCamera(true);
			GameObject root = Obj("paywall", null, 0f, 0f, typeof(Paywall));
			Btn("unlockNow", root.transform, 0f, -200f);
			Text("label", Obj("price", root.transform, 0f, 0f).transform, 0f, 0f);
			Btn("exit", root.transform, 400f, 300f);
			Paywall paywall = root.GetComponent<Paywall>();
			paywall.m_LabelPosition = new Vector2(0f, 200f);
			paywall.m_LabelVerticalOffset = 10f;
			paywall.m_LabelPrefab = Host.Prefab(Text("paywallLabel", null, 0f, 0f));
			GameObject message = Obj("messageMenu", null, 0f, 0f, typeof(MessageMenu));
			Btn("messageOk", message.transform, 0f, 0f);
			Text("messageText", message.transform, 0f, 0f);
			paywall.m_MessageMenuPrefab = Host.Prefab(message);
		};
	}
}
