/*
 * Tests the trophy menu scene end to end. OpenTrophies writes counters and two unlocked trophies
 * into a profile, saves it, loads the scene and runs one frame before anything is read. The tests
 * then inspect each button's TrophyAward and the single description panel. Clicking a button
 * toggles that panel and fills it with title, purpose, next unlock and a progress bar.
 */
using UnityEngine;
using Xunit;

public class TrophyMenuTests : GameTest
{
	static GameObject Trophy(string id) { return GameObject.Find("trophies").transform.FindChild(id).gameObject; }
	static TrophyAward Award(string id) { return Trophy(id).GetComponent<TrophyAward>(); }
	/// <summary>
	/// Every access searches the scene again, so the panel and its bar are found even after the
	/// scene was loaded anew.
	/// </summary>
	static TrophyDesc Desc { get { return Object.FindObjectOfType<TrophyDesc>(); } }
	static Transform Bar { get { return Desc.m_Bar; } }

	/// <summary>
	/// The fields must be set before Save and LoadScene, because the menu reads the saved profile
	/// when it opens.
	/// </summary>
	static void OpenTrophies(int plants, int time, int villa)
	{
		SaveData p = Profile("Ann");
		p.TrophyPlantCount = plants;
		p.TrophyTimeCount = time;
		p.TrophyVillaUpgrades = villa;
		p.UnlockTrophy("trophyRealPlants", SaveData.TrophyValue.Bronze);
		p.UnlockTrophy("trophyRealVilla", SaveData.TrophyValue.Gold);
		Save();
		Host.LoadScene("trophyMenu");
		Host.Frame();
	}

	[Fact]
	public void TrophyButtonShowsItsLevelProgressAndDescription()
	{
		OpenTrophies(30, 200, 40);
		Assert.Equal("Trophies", Label("trophyText"));
		TrophyAward plants = Award("trophyPlants");
		Assert.Equal("trophyRealPlants", plants.TrophyID);
		Assert.Equal(1, plants.TrophyLevel);
		// Bronze (level 1) shows frame 0 here and gold (level 3) shows frame 2 further down, so
		// the sprite tracks the level.
		Assert.Same(Trophy("trophyPlants").GetComponent<FrameAssist>().Frames[0], ((SpriteRenderer)Trophy("trophyPlants").renderer).sprite);
		Assert.True(Trophy("trophyPlants").renderer.enabled);
		Assert.False(Desc.renderer.enabled);

		Host.ClickObject(Trophy("trophyPlants"));
		Assert.True(Desc.renderer.enabled);
		Assert.Equal("Gardener (bronze)", Label("trophyDescTitle"));
		Assert.Equal("Plant plants.", Label("trophyDescWhatFor"));
		Assert.Equal("Next: plant plants (100)", Label("trophyDescNextUnlock").Replace("\n", " "));
		Assert.True(Bar.gameObject.activeSelf);
		Assert.Equal("30 / 100", Bar.GetComponentInChildren<TextMesh>().text);
		// Plant count 30 against the next mark 100 gives the gold fill a scale of 30 / 100 = 0.3.
		Assert.Equal(0.3f, Bar.FindChild("trophyGold").localScale.x, 3);

		Host.ClickObject(Trophy("trophyPlants"));
		Assert.False(Desc.renderer.enabled);
	}

	[Fact]
	public void LockedGoldAndCountlessTrophiesShowTheirOwnForms()
	{
		OpenTrophies(0, 200, 40);

		// Not earned: generic frames, hidden button art, no next-unlock text; time shown as m:ss.
		TrophyAward time = Award("trophyTime");
		Assert.Equal(0, time.TrophyLevel);
		Assert.False(Trophy("trophyTime").renderer.enabled);
		Assert.Equal("", time.TrophyRealIDUnlock);
		Host.ClickObject(Trophy("trophyTime"));
		Assert.Equal("Time keeper", Label("trophyDescTitle"));
		// The time counter of 200 s is written as 3:20 against its 300 s mark of 5:00.
		Assert.Equal("3:20 / 5:00", Bar.GetComponentInChildren<TextMesh>().text);

		// Gold: the count is held at the gold mark, the last frame, no next unlock.
		TrophyAward villa = Award("trophyVilla");
		Assert.Equal(3, villa.TrophyLevel);
		// The saved villa count is 40, but at gold the shown value is held at 36, so the progress
		// is exactly 1.
		Assert.Equal(36, villa.currentValue);
		Assert.Equal(1f, villa.TrophyProgressPercent);
		Assert.Same(Trophy("trophyVilla").GetComponent<FrameAssist>().Frames[2], ((SpriteRenderer)Trophy("trophyVilla").renderer).sprite);
		Assert.Equal("", villa.TrophyRealIDUnlock);

		// No counter behind it: no progress bar.
		Host.ClickObject(Trophy("trophyVan"));
		Assert.Equal("Van upgrades", Label("trophyDescTitle"));
		Assert.False(Bar.gameObject.activeSelf);

		Host.KeyUp(KeyCode.Escape);
		Assert.Equal("levelMenu", Application.loadedLevelName);
	}
}
