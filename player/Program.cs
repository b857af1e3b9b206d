// The start: the host's part of the engine's player. It builds every scene, loads the first one and runs
// frames; standard input stands in for the touch screen and keyboard (click <object name or GUI button text>,
// drag <object name> <pixels>, pinch <pixels>, slide <GUI slider value>, type <text>, wait <seconds>, quit). After
// each command, and whenever a scene loads, it prints the scene's name, the texts now visible (TextMeshes and the
// last OnGUI pass's controls), the view of a camera that pinches and, in a level, its objects, workers and guards
// (each on its field): the stand-in for the screen.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Program
{
	static string s_Scene;
	static float s_LoadTime;

	public static void Main(string[] args)
	{
		BootScenes.Register();
		Host.LoadScene("splash");
		Frames(30f, () => Application.loadedLevelName == "mainMenu");
		Frames(1f, null);
		string line;
		while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			int space = line.IndexOf(' ');
			string cmd = space < 0 ? line : line.Substring(0, space), arg = space < 0 ? "" : line.Substring(space + 1).Trim();
			float seconds = 1f;
			if (line.Length == 0) continue;
			Console.WriteLine("> " + line);
			if (cmd == "quit") break;
			else if (cmd == "click")
			{
				GameObject go = Named(arg);
				if ((go == null || !Host.ClickObject(go)) && !Host.ClickGui(arg)) Console.WriteLine("no object or GUI button named \"" + arg + "\" on the screen");
			}
			else if (cmd == "drag")
			{
				int cut = arg.LastIndexOf(' ');
				float dx;
				GameObject go = cut < 0 ? null : Named(arg.Substring(0, cut));
				Vector3? from = go == null ? null : Host.ScreenPoint(go);
				if (from.HasValue && float.TryParse(arg.Substring(cut + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out dx))
					Host.Drag(from.Value, from.Value + new Vector3(dx, 0f, 0f), 10);
				else Console.WriteLine("drag <object name> <pixels to the right, negative to the left>: no such object on the screen");
			}
			else if (cmd == "pinch")
			{
				// Two fingers about the screen centre spread (positive) or close (negative) by that many pixels.
				float d, h0;
				if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) { Console.WriteLine("pinch <pixels>"); continue; }
				h0 = 100f + Math.Max(0f, -d / 2f);
				Vector3 c = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f), x0 = new Vector3(h0, 0f, 0f), x1 = new Vector3(h0 + d / 2f, 0f, 0f);
				Host.Pinch(c - x0, c + x0, c - x1, c + x1, 10);
			}
			else if (cmd == "slide")
			{
				float value;
				if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out value) || !Host.SetGuiSlider(value))
					Console.WriteLine("slide <value>: no GUI slider on the screen");
			}
			else if (cmd == "type") { if (!Host.Type(arg, true)) Console.WriteLine("no keyboard open"); }
			else if (cmd == "back") Host.KeyUp(KeyCode.Escape);
			else if (cmd == "pause") { Host.Pause(true); Host.Pause(false); }
			else if (cmd != "wait" || !float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
			{
				Console.WriteLine("commands: click <object name or GUI button text>, drag <object name> <pixels>, pinch <pixels>, slide <value>, type <text>, back, pause, wait <seconds>, quit");
				continue;
			}
			Frames(seconds, null);
			Console.Write(View());
		}
		Application.Quit();
	}

	// The object of that name, one taking clicks first; "<name> #n" is the n-th made of that name (a ChoiceMenu's
	// buttons are made in the order of their choices).
	static GameObject Named(string name)
	{
		int hash = name.LastIndexOf(" #"), n = 0;
		bool nth = hash > 0 && int.TryParse(name.Substring(hash + 2), out n);
		string bare = nth ? name.Substring(0, hash) : name;
		var named = Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).Where(g => g.name == bare);
		if (nth) return named.Skip(n - 1).FirstOrDefault();
		return named.OrderByDescending(g => g.GetComponent<Collider2D>() != null && g.GetComponent<Collider2D>().enabled).FirstOrDefault();
	}

	// Runs frames for some seconds (or until the condition holds). A scene that loads is printed after its first
	// frame (its Start), or as loaded when that frame already loads the next one.
	static void Frames(float seconds, Func<bool> until)
	{
		for (float t = 0f; t < seconds && !Host.QuitRequested && (until == null || !until()); t += Host.FrameSeconds)
		{
			string loaded = Loaded(true) ? View() : null;
			Host.Frame();
			if (loaded != null) Console.Write(Loaded(false) ? loaded : View());
		}
	}

	// Whether a scene loaded since the last call that noted it.
	static bool Loaded(bool note)
	{
		float loadTime = Time.time - Time.timeSinceLevelLoad;
		if (Application.loadedLevelName == s_Scene && Math.Abs(loadTime - s_LoadTime) < Host.FrameSeconds / 2) return false;
		if (note) { s_Scene = Application.loadedLevelName; s_LoadTime = loadTime; }
		return true;
	}

	// The scene's name and its visible texts: active, drawn, not transparent; grouped by root object, top to bottom.
	static string View()
	{
		var sb = new StringBuilder("[" + Application.loadedLevelName + "]\n");
		TextMesh[] texts = Object.FindObjectsOfType<TextMesh>();
		var roots = texts.Select(t => t.transform.root).Distinct().ToList();
		foreach (TextMesh t in texts.Where(Visible).OrderBy(t => roots.IndexOf(t.transform.root))
			.ThenByDescending(t => t.transform.position.y).ThenBy(t => t.transform.position.x))
		{
			GameObject go = t.name == "label" ? t.transform.parent.gameObject : t.gameObject;
			sb.Append("  " + go.name + ": " + t.text.Replace("\n", " / ") + "\n");
		}
		foreach (CameraPinch p in Object.FindObjectsOfType<CameraPinch>())
			sb.Append(string.Format(CultureInfo.InvariantCulture, "  camera: size {0:0}, centre ({1}, {2})\n", p.camera.orthographicSize, (int)Math.Round(p.transform.position.x), (int)Math.Round(p.transform.position.y)));
		foreach (Host.GuiControl c in Host.GuiControls.Where(c => c.Text != null))
			sb.Append("  GUI " + c.Kind + ": " + c.Text.Replace("\n", " / ") + "\n");
		// In a level: the level objects drawn and the creatures that are not level objects (workers, guards), each with its
		// balance id.
		foreach (LevelObject o in Object.FindObjectsOfType<LevelObject>().Where(o => o.renderer != null && o.renderer.enabled)
			.OrderByDescending(o => o.transform.position.y).ThenBy(o => o.transform.position.x))
			sb.Append("  " + o.name + " (" + o.BalanceID + ")\n");
		foreach (CreatureBase c in Object.FindObjectsOfType<CreatureBase>().Where(c => c.GetComponent<LevelObject>() == null))
			sb.Append("  " + c.name + " (" + c.GetComponent<Creature>().BalanceID + ")" + (c.ParentField != null ? " on " + c.ParentField.name : "") + "\n");
		return sb.ToString();
	}

	static bool Visible(TextMesh t)
	{
		Renderer r = t.GetComponent<Renderer>();
		return !string.IsNullOrEmpty(t.text) && t.color.a > 0.01f
			&& (r == null || (r.enabled && (r.sharedMaterial == null || r.sharedMaterial.color.a > 0.01f)));
	}
}
