/*
 * Tests the villa menu and the money that feeds it. OpenVilla writes money and the tutorial flag
 * into the current profile, saves, loads the scene and waits for the buttons to arrive. Helpers
 * read each upgrade layer's alpha, and BuyButton returns null for anything that cannot be clicked,
 * so Assert.Null means "not buyable now". Tests reload the profile to check what was actually
 * saved.
 */
using UnityEngine;
using Xunit;
using static MenuScenes;

public class VillaTests : GameTest
{
	static Transform Upgrade(string id) { return GameObject.Find("villaUpgrades").transform.FindChild(id); }
	static float Alpha(Transform t) { return t.renderer.material.color.a; }
	static float Alpha(string id) { return Alpha(Upgrade(id)); }
	/// <summary>
	/// The base layer's id has its "1" turned into "0", e.g. villaUpPorch1 gives villaUpPorch0.
	/// </summary>
	static float BaseAlpha(string id) { return Alpha(Upgrade(id).FindChild(id.Replace("1", "0"))); }

	// A buy button that takes clicks (a dropped one stays, faded and without its collider).
	static VillaUpgradeBuyButton BuyButton(string id)
	{
		VillaUpgradeBuyButton b = Upgrade(id).GetComponentInChildren<VillaUpgradeBuyButton>();
		// Returns null both when no button exists and when its collider is off.
		return b != null && b.collider2D.enabled ? b : null;
	}

	static string TutorialText() { return Tutorial.Instance.transform.FindChild("Text").GetComponent<TextMesh>().text; }

	static void OpenVilla(int money, bool tutorialSeen)
	{
		SaveData p = Singleton<SaveManager>.Instance.ProfileData;
		p.VillaMoneyAmount = money;
		p.VillaTutorialSeen = tutorialSeen;
		Save();
		Host.LoadScene("villaMenu");
		Host.Run(0.5f);   // the scene's animation brings the buttons in
	}

	static void Buy(string id)
	{
		Host.ClickObject(BuyButton(id).gameObject);
		Host.ClickObject(GameObject.Find("villaIconBuy"));
		Host.Run(0.5f);
	}

	[Fact]
	public void FirstVisitTutorialLeadsThroughBuyingAnUpgrade()
	{
		Profile("Ann");
		OpenVilla(1000, false);
		Assert.Equal("1000", Label("villaPlayerMoney"));
		Assert.Equal("Ann's villa", Label("villaPlayerName"));
		Assert.True(Tutorial.Instance.Shown);
		Assert.Contains("store button", TutorialText());

		Host.ClickObject(GameObject.Find("villaStoreButton"));
		Assert.Contains("buy button", TutorialText());
		Host.ClickObject(BuyButton("villaUpPorch1").gameObject);
		Assert.Contains("buy it", TutorialText());
		// A cost of 300 taken from 1000 leaves the 700 checked after the purchase.
		Assert.Equal("Cost: 300", Label("villaUpgradeCost"));
		Assert.Equal("Porch", Label("villaUpgradeName"));
		Host.ClickObject(GameObject.Find("villaIconBuy"));
		Host.Run(0.5f);

		Assert.False(Tutorial.Instance.Shown);
		Assert.Equal("700", Label("villaPlayerMoney"));
		Assert.Equal(1f, Alpha("villaUpPorch1"));
		Assert.Equal(0f, BaseAlpha("villaUpPorch1"));
		Assert.Null(BuyButton("villaUpPorch1"));

		// Reloading replaces the in-memory profile with the saved one, so these checks prove the
		// purchase was written.
		Singleton<SaveManager>.Instance.LoadProfile();
		SaveData saved = Singleton<SaveManager>.Instance.ProfileData;
		Assert.True(saved.HasUpgrade("villaUpPorch1"));
		Assert.Equal(700, saved.VillaMoneyAmount);
		Assert.True(saved.VillaTutorialSeen);
		// The first upgrade bought gives the villa trophy level 1.
		Assert.Equal(1, saved.GetTrophyLevel("trophyRealVilla"));
	}

	[Fact]
	public void OnlyAffordableUpgradesWithTheirRequirementCanBeBought()
	{
		Profile("Ann");
		// The first floor costs 500 (1500 → 1000) and the roof 1000 (1000 → 0). The window is
		// buyable while money lasts and loses its button at 0.
		OpenVilla(1500, true);
		Assert.False(Tutorial.Instance.Shown);
		Assert.NotNull(BuyButton("villaUpWindow1"));
		Assert.Null(BuyButton("villaUpRoof1"));   // needs the first floor

		Buy("villaUpFirstFloor1");
		Assert.Equal(1000, Singleton<SaveManager>.Instance.ProfileData.VillaMoneyAmount);
		Assert.NotNull(BuyButton("villaUpRoof1"));
		Assert.NotNull(BuyButton("villaUpWindow1"));

		Buy("villaUpRoof1");
		Assert.Equal(0, Singleton<SaveManager>.Instance.ProfileData.VillaMoneyAmount);
		Assert.Equal("0", Label("villaPlayerMoney"));
		// VillaIds comes from the static MenuScenes import.
		foreach (string id in VillaIds) Assert.Null(BuyButton(id));
		Assert.Equal(1f, Alpha("villaUpRoof1"));
		Assert.Equal(0f, Alpha("villaUpWindow1"));
	}

	[Fact]
	public void WithoutMoneyTheTutorialOnlyExplainsAndStaysUnseen()
	{
		Profile("Ann");
		OpenVilla(100, false);
		Assert.Contains("earn money", TutorialText());
		foreach (string id in VillaIds) Assert.Null(BuyButton(id));
		// With 100 the tutorial only explains earning money and offers no purchase, so the seen
		// flag is not saved.
		Singleton<SaveManager>.Instance.LoadProfile();
		Assert.False(Singleton<SaveManager>.Instance.ProfileData.VillaTutorialSeen);
	}

	[Fact]
	public void MainMenuVillaShowsTheBoughtLayersOfTheProfile()
	{
		SaveData p = Profile("Ann");
		p.AddUpgrade("villaUpPorch1");
		p.AddUpgrade("villaUpChimney1");
		Save();
		VillaMenu villa = null;
		// The villa is built outside the villa scene, and the lambda captures its VillaMenu for
		// the refresh below.
		Host.Build(() => villa = VillaUpgrades(VillaIds).GetComponent<VillaMenu>());

		Assert.Equal(1f, Alpha("villaUpPorch1"));
		Assert.Equal(0f, BaseAlpha("villaUpPorch1"));   // the porch hides its base layer
		Assert.Equal(1f, Alpha("villaUpChimney1"));
		// Unlike the porch, the chimney leaves its base layer visible.
		Assert.Equal(1f, BaseAlpha("villaUpChimney1"));
		Assert.Equal(0f, Alpha("villaUpRoof1"));
		Assert.Equal(1f, BaseAlpha("villaUpRoof1"));

		// Another profile selected: MainMenu.OnPlayerProfileSelected refreshes the villa.
		Singleton<SaveManager>.Instance.CurrentPlayer = "Bob";
		// The newly current profile has no upgrades, so after the refresh and a short run the
		// porch fades and its base returns.
		villa.RefreshUpgradeScreen();
		Host.Run(0.5f);
		Assert.Equal(0f, Alpha("villaUpPorch1"));
		Assert.Equal(1f, BaseAlpha("villaUpPorch1"));
	}

	// The summary's total score is the sum of its shown parts, cash left over counted once, and it goes to the funds.
	[Fact]
	public void TheSummaryTotalIsItsShownPartsAndGoesToTheFunds()
	{
		StartLevel("g01");
		BeginLevel();
		Singleton<ResourceManager>.Instance.AddResources(new[] { 0, 0, 0, 0, 100 });   // g01: gather Cash 100
		Assert.True(GameWorld.Instance.IsLevelFinished);
		Transform summary = GameObject.Find("summaryMenu(Clone)").transform;
		// The continue button's collider switches on only after the summary has finished showing
		// its amounts, so the test waits for it up to 20 s.
		Assert.True(Host.RunUntil(() => summary.FindChild("summaryContinueButton").GetComponent<PolygonCollider2D>().enabled, 20f));
		// Each amount is read from a child path and parsed; a non-numeric label would make
		// int.Parse throw.
		int[] parts = System.Array.ConvertAll(new[] { "summaryReward1", "summaryReward2", "summaryReward3", "summaryRewardTotal" },
			n => int.Parse(summary.FindChild(n + "/summaryRewardAmountText").GetComponent<TextMesh>().text));
		Assert.Equal(parts[0] + parts[1] + parts[2], parts[3]);
		// After the level the profile's villa money equals the shown total.
		Assert.Equal(parts[3], Singleton<SaveManager>.Instance.ProfileData.VillaMoneyAmount);
	}
}
