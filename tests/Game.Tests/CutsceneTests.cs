/*
 * Plays scripted cutscenes and checks the objects, captions and scene changes they produce at
 * given seconds. Play makes a profile, requests the cutscene, checks that it passes through the
 * loading menu into the cutscene scene within a second, and returns the time of arrival. RunTo
 * then advances the host to that start plus a given second, so each later check is timed from the
 * moment the cutscene scene is loaded. Alpha and Caption read the current material alpha and
 * caption text of named objects.
 */
using System;
using UnityEngine;
using Xunit;

public class CutsceneTests : GameTest
{
	static GameObject Find(string name) { return GameObject.Find(name); }
	static float Alpha(string name) { return Find(name).renderer.material.color.a; }
	static string Caption { get { return Find("cutsceneCaption").GetComponent<TextMesh>().text; } }

	// Plays until the given second of the cutscene (counted from its scene's load).
	static void RunTo(float start, float second) { Host.RunUntil(() => Time.time >= start + second, 30f); }

	static float Play(string name)
	{
		Profile("Ann");
		CutsceneMenu.PlayCutscene(name);
		// A single frame is enough for the request to switch to the loading menu.
		Host.Frame();
		Assert.Equal("loadingMenu", Application.loadedLevelName);
		// The wait's result is not asserted here; the assertion on the next line fails with the
		// scene name shown instead.
		Host.RunUntil(() => Application.loadedLevelName == "cutsceneMenu", 1f);
		Assert.Equal("cutsceneMenu", Application.loadedLevelName);
		return Time.time;
	}

	[Fact]
	public void IntroRowsRunInOrderWithTheirDelaysThenEndSceneLoadsTheLevelMap()
	{
		float start = Play("CutIntro");
		// Rows 1-7 at once: music, picture 1 chosen, its image, size, position and blend set.
		GameObject pic = Find("cutsceneObj1");
		Assert.Equal("intro1_s", pic.GetComponent<SpriteRenderer>().sprite.name);
		// The starting position and scale come directly from the script rows, before anything has
		// moved.
		Assert.Equal(new Vector3(10f, -20f, 0f), pic.transform.position);
		Assert.Equal(new Vector3(2f, 1f, 1f), pic.transform.localScale);
		Assert.Equal(0f, Alpha("cutsceneObj1"));
		Assert.NotNull(Find("Fadeable Audio Source [g_music01]"));
		Assert.Equal("", Caption);

		RunTo(start, 2.5f);   // blended in; after 1 s the font and the first caption
		Assert.Equal(1f, Alpha("cutsceneObj1"));
		Assert.Equal("Jill comes back to the old farm.", Caption);
		Assert.Equal("caption", Find("cutsceneCaption").GetComponent<TextMesh>().font.fontNames[0]);
		Assert.Equal(new Vector3(10f, -20f, 0f), pic.transform.position);

		RunTo(start, 5.5f);   // MoveTo at 4 s
		Assert.Equal(new Vector3(0f, -10f, 0f), pic.transform.position);

		RunTo(start, 7.5f);   // MoveBy and SizeTo at 6 s, the sound and the crossfade at 7 s
		// MoveBy at 6 s moves the picture from (0, -10, 0) by (5, -5, 0), giving (5, -15, 0).
		Assert.Equal(new Vector3(5f, -15f, 0f), pic.transform.position);
		Assert.Equal(new Vector3(2f, 2f, 1f), pic.transform.localScale);
		Assert.True(AudioManager.Instance.IsPlayingFX("gui_dialog_open"));

		RunTo(start, 8.5f);
		// By 8.5 s the crossfade that starts at 7 s has finished: picture 1 is fully out and
		// picture 2 fully in.
		Assert.Equal(0f, Alpha("cutsceneObj1"));
		Assert.Equal(1f, Alpha("cutsceneObj2"));
		Assert.Equal("The old farm", Find("cutsceneBigText").GetComponent<TextMesh>().text);

		RunTo(start, 10f);
		Assert.Equal("There is a lot of work to do.", Caption);
		Assert.Equal(1f, Alpha("cutsceneCaption"));
		Assert.Equal(1f, Alpha("cutsceneBigText"));

		// At 12.9 s the caption has faded out but the cutscene scene is still current; by 13.2 s
		// the end scene has loaded the level map.
		RunTo(start, 12.9f);
		Assert.Equal(0f, Alpha("cutsceneCaption"));
		Assert.Equal("cutsceneMenu", Application.loadedLevelName);
		RunTo(start, 13.2f);
		Assert.Equal("levelMenu", Application.loadedLevelName);
	}

	[Fact]
	public void TapFastForwardsToTheNextTextWithoutItsSounds()
	{
		float start = Play("CutIntro");
		RunTo(start, 1.5f);
		Host.Click(new Vector3(100f, 400f, 0f));
		// A tap makes the cutscene fast-forward by raising the time scale to 50.
		Assert.Equal(50f, Time.timeScale);
		// Stops at the next text (the big title, 8 s into the script) and puts the time scale back.
		Assert.True(Host.RunUntil(() => Time.timeScale == 1f, 2f));
		// At least 8 s of script time have passed, which reaches the big title.
		Assert.True(Time.time - start >= 8f);
		Assert.Equal("The old farm", Find("cutsceneBigText").GetComponent<TextMesh>().text);
		Assert.Equal("Jill comes back to the old farm.", Caption);
		// The sound row at 7 s was passed during the fast-forward and did not play.
		Assert.False(AudioManager.Instance.IsPlayingFX("gui_dialog_open"));
	}

	[Fact]
	public void SkipGoesToTheEndSceneOrToThePaywallAfterF06UntilBought()
	{
		Play("CutIntro");
		Host.ClickObject(Find("cutsceneSkipButton"));
		// One frame after the skip the level map is current and the time scale is back to 1.
		Host.Frame();
		Assert.Equal("levelMenu", Application.loadedLevelName);
		Assert.Equal(1f, Time.timeScale);

		// Completing f06 and saving the profile makes skipping f06's cutscene lead to the paywall.
		SaveManager.Instance.ProfileData.GetLevelData("f06").LevelCompleted = true;
		SaveManager.Instance.SaveProfile();
		CutsceneMenu.PlayCutscene(CutsceneManager.Instance.GetLevelCutscene("f06"));
		Host.RunUntil(() => Application.loadedLevelName == "cutsceneMenu", 1f);
		Host.ClickObject(Find("cutsceneSkipButton"));
		Host.Frame();
		Assert.Equal("paywall", Application.loadedLevelName);

		// Once the purchase is marked, CutOne plays to its end without a skip and then goes to the
		// level map within 5 s.
		IAPManager.Instance.MarkPurchasedForTest();
		CutsceneMenu.PlayCutscene("CutOne");
		Host.RunUntil(() => Application.loadedLevelName == "cutsceneMenu", 1f);
		Host.RunUntil(() => Application.loadedLevelName != "cutsceneMenu", 5f);
		Assert.Equal("levelMenu", Application.loadedLevelName);
	}
}
