/*
 * Tests the levelMenu map against a saved profile. Each test edits level data, OpenMap writes it
 * and loads the scene, and the asserts read back labels, buttons, the chosen-level flag and the
 * camera. Beyond the level info and the play path, the tests cover the main-menu confirm, the
 * villa and trophy round trips, and pinch and drag on the map camera.
 */
using UnityEngine;
using Xunit;

public class LevelMenuTests : GameTest
{
	/// <summary>
	/// Finds the child "levelBtn" + id under the menu's button holder, so "f02" finds levelBtnf02.
	/// </summary>
	static Transform LevelButton(string id) { return Object.FindObjectOfType<LevelMenu>().m_levelsButtons.FindChild("levelBtn" + id); }

	/// <summary>
	/// Allows 0.01 world units, because the pan positions come from float divisions.
	/// </summary>
	static void Near(Vector3 expected, Vector3 actual) { Assert.InRange(Vector3.Distance(expected, actual), 0f, 0.01f); }

	/// <summary>
	/// Saves first, then loads the map and runs one frame so the scene has set itself up before the
	/// asserts.
	/// </summary>
	static void OpenMap()
	{
		Save();
		Host.LoadScene("levelMenu");
		Host.Frame();
	}

	[Fact]
	public void PlayStartsTheSavedSelectionThroughTheLoadingScreen()
	{
		SaveData p = Profile("Ann");
		p.GetLevelData("f02").LevelUnlocked = true;
		p.SelectedLevel = "f02";
		OpenMap();

		Assert.Equal("Chapter 2", Label("title"));
		Assert.Equal("Flower beds", Label("subtitle"));
		Assert.Equal("Not completed yet", Label("score"));
		// The flag hangs under the selected level's button, so its parent shows which level the
		// saved selection chose.
		Assert.Equal(LevelButton("f02"), GameObject.Find("levelChosenFlag").transform.parent);

		Host.ClickObject(GameObject.Find("levelPlayButton"));
		// Play goes through loadingMenu first; the chosen level is loaded one frame later.
		Assert.Equal("loadingMenu", Application.loadedLevelName);
		Assert.Equal("Loading...", GameObject.Find("loadingText").GetComponent<TextMesh>().text);
		Host.Frame();
		Assert.Equal("f02", Application.loadedLevelName);
		Assert.Equal("f02", Singleton<LevelManager>.Instance.LevelID);
	}

	[Fact]
	public void ButtonsFollowTheProfileAndInfoShowsBestResults()
	{
		SaveData p = Profile("Ann");
		SaveData.ProfileLevelData f01 = p.GetLevelData("f01");
		f01.LevelCompleted = true;
		f01.GoldRewardEarned = true;
		f01.BestCompletionTime = 75.2f;
		f01.BestLevelScore = 1234;
		p.GetLevelData("f02").LevelUnlocked = true;
		OpenMap();

		Assert.True(LevelButton("f02").gameObject.activeSelf);
		Assert.False(LevelButton("f03").gameObject.activeSelf);
		// A best time of 75.2 s shows as 1:16, so best times round up to whole seconds.
		Assert.Equal("Best time: 1:16\nBest score: 1234", Label("score"));
		LevelReward reward = LevelButton("f01").GetComponentInChildren<LevelReward>();
		// With gold earned, the reward shows the FrameAssist frame at index 2 and the bonus child
		// stays hidden; an uncompleted level has no LevelReward at all.
		Assert.Same(reward.GetComponent<FrameAssist>().Frames[2], ((SpriteRenderer)reward.renderer).sprite);
		Assert.False(reward.transform.FindChild("levelBonusReward").gameObject.activeSelf);
		Assert.Null(LevelButton("f02").GetComponentInChildren<LevelReward>());

		// Selecting another level moves the flag and the info; a second click on it starts it.
		Host.ClickObject(LevelButton("f02").gameObject);
		Assert.Equal("Not completed yet", Label("score"));
		Assert.Equal(LevelButton("f02"), GameObject.Find("levelChosenFlag").transform.parent);
		Assert.Equal("levelMenu", Application.loadedLevelName);
		Host.ClickObject(LevelButton("f02").gameObject);
		Host.Frame();
		Assert.Equal("f02", Application.loadedLevelName);

		// Full access shows every level.
		Singleton<SaveManager>.Instance.ProfileData.FullAcess = true;
		OpenMap();
		Assert.True(LevelButton("f06").gameObject.activeSelf);
	}

	[Fact]
	public void MainMenuAsksFirstAndTheMapStaysLockedMeanwhile()
	{
		Profile("Ann");
		OpenMap();
		ConfirmMenu confirm = Object.FindObjectOfType<ConfirmMenu>();
		Collider2D level = LevelButton("f01").GetComponent<Collider2D>();

		Host.ClickObject(GameObject.Find("levelMainMenuButton"));
		Assert.True(confirm.Visible);
		Assert.Equal("Go to the main menu?", Label("confirmText"));
		// While the confirm is up, the level button's collider is off, so the map ignores clicks
		// behind it.
		Assert.False(level.enabled);
		Host.ClickObject(GameObject.Find("confirmNo"));
		Assert.False(confirm.Visible);
		Assert.True(level.enabled);

		Host.KeyUp(KeyCode.Escape);
		Assert.True(confirm.Visible);
		Host.KeyUp(KeyCode.Escape);
		Assert.False(confirm.Visible);
		Assert.Equal("levelMenu", Application.loadedLevelName);

		Host.ClickObject(GameObject.Find("levelMainMenuButton"));
		Host.ClickObject(GameObject.Find("confirmYes"));
		Assert.Equal("mainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void VillaAndTrophiesOpenFromTheMapAndTheirMapButtonsComeBack()
	{
		Profile("Ann");
		OpenMap();
		// A Frame after each load lets the new scene run before its buttons are clicked.
		Host.ClickObject(GameObject.Find("levelVillaButton"));
		Assert.Equal("villaMenu", Application.loadedLevelName);
		Host.Frame();
		Host.ClickObject(GameObject.Find("villaMapButton"));
		Assert.Equal("levelMenu", Application.loadedLevelName);
		Host.Frame();
		Host.ClickObject(GameObject.Find("levelTrophiesButton"));
		Assert.Equal("trophyMenu", Application.loadedLevelName);
		Host.Frame();
		Host.ClickObject(GameObject.Find("trophyMapButton"));
		Assert.Equal("levelMenu", Application.loadedLevelName);
	}

	[Fact]
	public void CameraPinchZoomsAndPansTheMapWithinTheStartView()
	{
		Profile("Ann");
		OpenMap();
		Camera cam = Object.FindObjectOfType<CameraPinch>().camera;
		// Spreading two fingers zooms in down to the smallest size.
		Host.Pinch(new Vector3(412f, 384f, 0f), new Vector3(612f, 384f, 0f), new Vector3(262f, 384f, 0f), new Vector3(762f, 384f, 0f), 10);
		Assert.Equal(260f, cam.orthographicSize);
		Assert.Equal(new Vector3(0f, 0f, -10f), cam.transform.position);
		// One finger pans the other way, only as far as the start view reaches.
		Host.Drag(new Vector3(512f, 384f, 0f), new Vector3(562f, 334f, 0f), 5);
		// A pixel moves the camera size / 384 world units, so a 50 px drag right and down at size
		// 260 moves it 50 × 260 / 384 ≈ 33.85 left and up.
		Near(new Vector3(-50f * 260f / 384f, 50f * 260f / 384f, -10f), cam.transform.position);
		Host.Drag(new Vector3(512f, 384f, 0f), new Vector3(112f, 84f, 0f), 10);
		// This drag would overshoot, so the camera stops where the edge of the size-260 view meets
		// the edge of the start view: 384 − 260 = 124 up and 124 × 4/3 ≈ 165.33 right.
		Near(new Vector3((384f - 260f) * 4f / 3f, 384f - 260f, -10f), cam.transform.position);
		// Closing the fingers zooms out to the start size, which pins the camera to the centre.
		Host.Pinch(new Vector3(212f, 384f, 0f), new Vector3(812f, 384f, 0f), new Vector3(462f, 384f, 0f), new Vector3(562f, 384f, 0f), 10);
		Assert.Equal(384f, cam.orthographicSize);
		Assert.Equal(new Vector3(0f, 0f, -10f), cam.transform.position);
	}
}
