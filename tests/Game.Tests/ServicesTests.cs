/*
 * Tests for shared services and GUI helpers: the loading menu and its bar, texture size choice,
 * per-language text scaling, anchoring and nine-part resizing of GUI sprites, music, ambient and
 * FX audio, culture-independent number parsing, animation sounds, button frames and iTween
 * samples. Each test builds its objects with Host.Build or uses a singleton, moves time on with
 * Host.Frame, Run or RunUntil, and then checks the result. Tests that change process-wide settings
 * (screen size, current culture) put them back in a finally block, so later tests start from the
 * default 1024 x 768 screen and the original culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;
using static BootScenes;

public class ServicesTests : GameTest
{
	/// <summary>
	/// Both bounds are inclusive, so a value exactly at expected ± tolerance still passes.
	/// </summary>
	static void Near(float expected, float actual, float tolerance = 0.01f) { Assert.InRange(actual, expected - tolerance, expected + tolerance); }
	/// <summary>
	/// Counts every audio source that is playing the named clip right now, so overlapping one-shots
	/// of the same clip are each counted.
	/// </summary>
	static int PlayingFX(string clip) { return UnityEngine.Object.FindObjectsOfType<AudioSource>().Count(s => s.isPlaying && s.clip.name == clip); }

	[Fact]
	public void LoadingMenuShowsItsTextLoadsTheTargetAndFallsBackToTheMainMenu()
	{
		// The target is not loaded at once: the first frame shows loadingMenu, and the target
		// follows on a later frame.
		LoadingMenu.LoadLevel("levelMenu");
		Host.Frame();
		Assert.Equal("loadingMenu", Application.loadedLevelName);
		Assert.Equal("Loading...", GameObject.Find("loadingText").GetComponent<TextMesh>().text);
		// The bar keeps its left edge: full (4 x 100 = 400 wide) from -200 to 200, half from -200 to 0.
		GuiProgressbar bar = UnityEngine.Object.FindObjectOfType<GuiProgressbar>();
		Near(-200f, bar.renderer.bounds.min.x);
		Near(200f, bar.renderer.bounds.max.x);
		bar.Value = 0.5f;
		Near(-200f, bar.renderer.bounds.min.x);
		Near(0f, bar.renderer.bounds.max.x);
		// Values above 1 are clamped to 1, so a full bar never grows past its 400 width.
		bar.Value = 3f;
		Assert.Equal(1f, bar.Value);
		// No Pro licence: the blocking load, at once.
		Host.Frame();
		Assert.Equal("levelMenu", Application.loadedLevelName);

		// An empty target needs two frames: one to reach loadingMenu and one more to fall back to
		// mainMenu.
		LoadingMenu.LoadLevel("");
		Host.Frame();
		Host.Frame();
		Assert.Equal("mainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void TextureToggleWantsDoubleTexturesFromFullHdOnEitherSide()
	{
		try
		{
			// The default 1024 x 768 screen gets single-size textures.
			Assert.Equal(TextureToggleDimension.X1, TextureToggle.PreferredDimension);
			Host.SetScreen(1920, 1080);
			Assert.Equal(TextureToggleDimension.X2, TextureToggle.PreferredDimension);
			// The portrait 1080 x 1700 screen counts as full HD, while 1700 x 1000 below falls
			// short on both sides and stays at X1.
			Host.SetScreen(1080, 1700);
			Assert.Equal(TextureToggleDimension.X2, TextureToggle.PreferredDimension);
			Host.SetScreen(1700, 1000);
			Assert.Equal(TextureToggleDimension.X1, TextureToggle.PreferredDimension);
		}
		finally { Host.SetScreen(1024, 768); }
	}

	[Fact]
	public void ScaleTextMeshAppliesOnlyTheCurrentLanguagesFontScaleAndOffset()
	{
		SystemLanguage lang = LangManager.Instance.Language;
		// A second language different from the current one, so the entries made for it must be
		// ignored.
		SystemLanguage other = lang == SystemLanguage.German ? SystemLanguage.French : SystemLanguage.German;
		var font = new Font { material = new Material() };
		TextMesh a = null, b = null;
		Host.Build(() =>
		{
			a = Text("a", null, 0f, 0f).GetComponent<TextMesh>();
			b = Text("b", null, 0f, 0f).GetComponent<TextMesh>();
			foreach (TextMesh t in new[] { a, b }) { t.fontSize = 25; t.transform.position = new Vector3(100f, 50f, 0f); }
			a.gameObject.AddComponent<ScaleTextMesh>().m_Properties = new[] {
				new ScaleTextMesh.Property { Language = other, FontScale = 3f },
				new ScaleTextMesh.Property { Language = lang, Font = font, FontScale = 1.5f, Offset = new Vector2(10f, -5f) } };
			b.gameObject.AddComponent<ScaleTextMesh>().m_Properties = new[] { new ScaleTextMesh.Property { Language = other, FontScale = 3f } };
		});
		// 25 x 1.5 = 37.5, and the expected 37 shows that the scaled size is truncated rather than
		// rounded.
		Assert.Equal(37, a.fontSize);
		Assert.Equal(1.5f, a.characterSize);
		Assert.Same(font, a.font);
		Assert.Same(font.material, a.renderer.sharedMaterial);
		// The current language's offset (10, -5) is added to the starting position (100, 50).
		Assert.Equal(new Vector3(110f, 45f, 0f), a.transform.position);
		// b has only an entry for the other language, so its size and position stay as they were.
		Assert.Equal(25, b.fontSize);
		Assert.Equal(new Vector3(100f, 50f, 0f), b.transform.position);
	}

	[Fact]
	public void GuiResponsiveAnchorsInsideTheCameraView()
	{
		Host.Build(() => GuiCamera(true));
		GuiResponsive r = Obj("badge", null, 0f, 0f, typeof(SpriteRenderer)).AddComponent<GuiResponsive>();
		Assert.Equal(Vector3.zero, r.transform.position);
		r.Anchor = GuiResponsive.GuiAnchor.UpperRight;   // view 1024 x 768, sprite 100 x 100 kept inside
		// Half the view (512, 384) minus half the sprite (50) gives (462, 334), which keeps the
		// sprite fully on screen.
		Assert.Equal(new Vector3(462f, 334f, 0f), r.transform.position);
		r.Offset = new Vector2(-10f, 0f);
		Assert.Equal(new Vector3(452f, 334f, 0f), r.transform.position);
		r.Bounds = false;
		r.Anchor = GuiResponsive.GuiAnchor.LowerCenter;
		// With Bounds off, the sprite's centre sits on the view's bottom edge at -384, and the -10
		// offset still applies to x.
		Assert.Equal(new Vector3(-10f, -384f, 0f), r.transform.position);
	}

	[Fact]
	public void GuiResizableStretchesContentAndBordersToTheSize()
	{
		GameObject root = null;
		Host.Build(() =>
		{
			root = Obj("window", null, 0f, 0f, typeof(GuiResizable));
			root.transform.position = new Vector3(10.4f, 20.6f, 0f);
			// Nine sprites: the centre, four edges and four corners, named by compass direction.
			foreach (string n in new[] { "", "N", "E", "S", "W", "NE", "SE", "SW", "NW" }) Obj("background" + n, root.transform, 0f, 0f, typeof(SpriteRenderer));
		});
		Host.Frame();
		GuiResizable w = root.GetComponent<GuiResizable>();
		Assert.Equal(new Vector2(300f, 300f), w.PixelSize);   // 100 content and 100 borders
		w.PixelSize = new Vector2(500f, 400f);
		Func<string, Transform> part = n => root.transform.FindChild("background" + n);
		// With 100-unit borders, a 500 x 400 window leaves 300 x 200 of content, which is a scale
		// of (3, 2) on a 100-unit sprite.
		Assert.Equal(new Vector3(3f, 2f, 1f), part("").localScale);
		// The window's position (10.4, 20.6) is rounded to whole pixels.
		Assert.Equal(new Vector3(10f, 21f, 0f), part("").position);
		Assert.Equal(new Vector3(3f, 1f, 1f), part("N").localScale);
		// The north edge is at y = 21 + 200 / 2 + 100 / 2 = 171, and east is at x = 10 + 150 + 50
		// = 210 by the same rule.
		Assert.Equal(new Vector3(10f, 171f, 0f), part("N").position);
		Assert.Equal(new Vector3(210f, 21f, 0f), part("E").position);
		Assert.Equal(new Vector3(210f, 171f, 0f), part("NE").position);
		// The south-west corner is at (10 - 200, 21 - 150).
		Assert.Equal(new Vector3(-190f, -129f, 0f), part("SW").position);
		Assert.Equal(new Vector2(500f, 400f), w.PixelSize);
	}

	[Fact]
	public void AudioManagerFadesMusicAndAmbientAndPlaysFxWithTheDataVolumes()
	{
		AudioManager audio = Singleton<AudioManager>.Instance;   // saved volumes: music 0.5, ambient and FX 1
		audio.SetMusic("mm_music", 2f);
		AudioSource menuMusic = GameObject.Find("Fadeable Audio Source [mm_music]").audio;
		// A new music source starts silent and fades in over the given 2 s.
		Assert.Equal(0f, menuMusic.volume);
		Host.Run(1f);
		Near(0.2f, menuMusic.volume, 0.02f);   // half way to 0.8 (data) x 0.5
		Host.LoadScene("splash");   // the fade goes on across a level load
		Host.Run(1.1f);
		// After 2.1 s the fade is complete: 0.8 x 0.5 = 0.4.
		Near(0.4f, menuMusic.volume);
		audio.SetMusic("g_music01", 1f);
		Host.Run(1.2f);
		// Switching music fades the old track out and removes its source once the 1 s fade is
		// over.
		Assert.Null(GameObject.Find("Fadeable Audio Source [mm_music]"));
		AudioSource levelMusic = GameObject.Find("Fadeable Audio Source [g_music01]").audio;
		Near(0.4f, levelMusic.volume);
		Assert.True(levelMusic.isPlaying && levelMusic.loop);
		audio.VolumeMusic = 0.25f;
		// 0.8 from the data x 0.25 = 0.2.
		Near(0.2f, levelMusic.volume);
		audio.MuteMusic = true;
		Assert.Equal(0f, levelMusic.volume);

		audio.SetAmbient(new[] { "mm_ambient", "g_ambient_farm" }, 0f);
		Near(0.7f, GameObject.Find("Fadeable Audio Source [g_ambient_farm]").audio.volume);
		// A zero-time clear removes the sources by the next frame.
		audio.ClearAmbient(0f);
		Host.Frame();
		Assert.Null(GameObject.Find("Fadeable Audio Source [mm_ambient]"));
		audio.SetAmbient("mm_ambient", 0f);   // a track cleared at once plays again
		Assert.NotNull(GameObject.Find("Fadeable Audio Source [mm_ambient]"));

		// FX: volume and looping from the data; a one-shot source goes when its clip ends.
		audio.PlayFX("g_anim_step");
		audio.PlayFX("g_anim_crow_flap");
		AudioSource step = UnityEngine.Object.FindObjectsOfType<AudioSource>().First(s => s.clip != null && s.clip.name == "g_anim_step");
		// 0.6 from the data x an FX volume of 1.
		Near(0.6f, step.volume);
		Assert.False(step.loop);
		Host.Run(1.2f);
		// The step clip has ended and its source has been removed, while the crow flap, which
		// loops, is still playing.
		Assert.False(audio.IsPlayingFX("g_anim_step"));
		Assert.Null(GameObject.Find("FX Audio Source [g_anim_step]"));
		Assert.True(audio.IsPlayingFX("g_anim_crow_flap"));
		Assert.True(audio.StopFX("g_anim_crow_flap"));
		Assert.False(audio.IsPlayingFX("g_anim_crow_flap"));
		audio.MuteFX = true;
		audio.PlayFX("gui_button_click");
		// Muting FX gives newly played sources a volume of 0.
		Assert.Equal(0f, UnityEngine.Object.FindObjectsOfType<AudioSource>().First(s => s.clip != null && s.clip.name == "gui_button_click").volume);
	}

	[Fact]
	public void DataFractionsReadTheSameWhereTheDeviceWritesADecimalComma()
	{
		CultureInfo culture = CultureInfo.CurrentCulture;
		try
		{
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			Assert.Equal(0.5f, Singleton<BalanceManager>.Instance.GetBonusById("fastWork").Modifier);
			// Under de-DE the concatenation writes "1,5 -2,25", which must still parse back to the
			// same values.
			Assert.Equal(new Vector2(1.5f, -2.25f), Utils.ToVector2(1.5f + " " + -2.25f));   // a worker's saved position
		}
		finally { CultureInfo.CurrentCulture = culture; }
	}

	[Fact]
	public void CreatureAnimationPlaysTheSoundsOfItsFramesAndLoopsWhileVisible()
	{
		Creature c = null;
		Host.Build(() =>
		{
			GuiCamera(true);
			c = Obj("worker", null, 0f, 0f, typeof(SpriteRenderer), typeof(Animator), typeof(Creature)).GetComponent<Creature>();
			c.BalanceID = "worker";
			c.AnimEventsEnabled = true;
			c.Animations = new List<CreatureAnimation> {
				new CreatureAnimation("Run", new RuntimeAnimatorController { name = "Run" }),
				new CreatureAnimation("Fly", new RuntimeAnimatorController { name = "Fly" }) };
		});
		// "Run": steps at frames 2 and 6 of 60 a second.
		c.setAnimation("Run");
		Host.Run(0.3f);
		// At 60 frames a second, frames 2 and 6 both fall within 0.3 s, so two steps are playing.
		Assert.Equal(2, PlayingFX("g_anim_step"));
		Host.Run(0.8f);
		Assert.Equal(2, PlayingFX("g_anim_step"));   // the first two ended, the next loop's two began

		// "crow_Fly": the flap loops while the crow is seen and stops when it leaves the view.
		c.BalanceID = "crow";
		c.setAnimation("Fly");
		Host.Run(0.2f);
		Assert.Equal(1, PlayingFX("g_anim_crow_flap"));
		Host.Run(2f);
		Assert.Equal(1, PlayingFX("g_anim_crow_flap"));
		// Far outside the camera's view, the crow is no longer seen, so its looping flap stops.
		c.transform.position = new Vector3(5000f, 0f, 0f);
		Host.Run(0.1f);
		Assert.Equal(0, PlayingFX("g_anim_crow_flap"));
	}

	[Fact]
	public void FrameAssistShowsTheButtonStateFramesWithTheirColliders()
	{
		// Each frame's collider has a first point whose x equals the frame index, so shape() shows
		// which frame's collider is in use.
		Sprite[] frames = Enumerable.Range(0, 4).Select(i => new Sprite { name = "f" + i }).ToArray();
		GameObject go = null;
		Host.Build(() =>
		{
			go = Obj("button", null, 0f, 0f, typeof(SpriteRenderer), typeof(PolygonCollider2D), typeof(FrameAssist), typeof(GuiBehavior));
			FrameAssist fa = go.GetComponent<FrameAssist>();
			fa.Frames = frames;
			fa.Points = Enumerable.Range(0, 4).Select(i => new FrameAssist.ColliderPolygons(new[] { new Vector2(i, 0f) })).ToArray();
		});
		FrameAssist frame = go.GetComponent<FrameAssist>();
		Func<float> shape = () => go.GetComponent<PolygonCollider2D>().points[0].x;
		Assert.Equal("f0", go.GetComponent<SpriteRenderer>().sprite.name);   // GuiBehavior's normal frame
		go.GetComponent<GuiBehavior>().Clickable = false;
		// A GuiBehavior that is not clickable shows frame 3, and the collider follows it.
		Assert.Equal(3, frame.Frame);
		Assert.Equal(3f, shape());
		// An out-of-range frame is ignored and frame 3 stays.
		frame.Frame = 7;
		Assert.Equal(3, frame.Frame);
		frame.ReplaceFrames(new[] { new Sprite { name = "g0" }, frames[3] });   // the shown frame keeps its place by name
		// The shown sprite f3 is now at index 1 of the new set, so both the frame and the collider
		// move to 1.
		Assert.Equal(1, frame.Frame);
		Assert.Equal(1f, shape());
		frame.ReplaceFrames(new[] { new Sprite { name = "h0" }, new Sprite { name = "h1" } });
		// With no sprite of the same name in the new set, the frame falls back to 0.
		Assert.Equal("h0", go.GetComponent<SpriteRenderer>().sprite.name);
		Assert.Equal(0f, shape());
	}

	[Fact]
	public void ITweenSamplesMoveAndRotateBackAndForth()
	{
		GameObject mover = null, rotator = null;
		Host.Build(() =>
		{
			mover = Obj("mover", null, 0f, 0f, typeof(MoveSample));
			rotator = Obj("rotator", null, 0f, 0f, typeof(RotateSample));
			Obj("info", null, 0f, 0f, typeof(SampleInfo));
		});
		Host.RunUntil(() => Time.time >= 0.6f, 1f);
		Near(1f, mover.transform.position.x, 0.1f);   // half way, after the 0.1 s delay
		Host.RunUntil(() => Time.time >= 1.4f, 2f);
		// 0.7071 is sin 45°, the rotation's x component after a 90° turn about x.
		Near(0.7071f, rotator.transform.rotation.x, 0.02f);   // a quarter turn about x after 0.4 s + 1 s
		Host.RunUntil(() => Time.time >= 2.1f, 2f);
		Near(0f, mover.transform.position.x, 0.1f);   // and back
		Near(0f, mover.transform.position.y);
	}
}
