/*
 * Runs the villa screen. Awake finds child windows and buttons by name, sets click handlers and
 * localized labels, and picks a tutorial. Start links the fix window back and builds buy buttons
 * under the upgrade elements in 'villaUpgrades'; a list of these buttons controls their fading.
 * Clicking a button opens the fix window, and BuyUpgrade spends money, saves the profile and
 * re-runs the button pass. Store mode swaps which of the store and back buttons is shown and
 * clickable.
 */
using UnityEngine;
using System.Collections.Generic; 

/// <summary>
/// VillaGui setups callbacks for menus, initializes starting settings.
/// </summary>
public class VillaGui : MonoBehaviour {
	/// <summary>
	/// Both prefabs must be GameObjects, since instances are cast with 'as GameObject' before
	/// GetComponent.
	/// </summary>
	public Object m_VillaUpgradeBuyButtonPrefab;
	public Object m_TutorialPrefab;
	
	private VillaSummary m_VillaSummary;
	private VillaFixWindow m_VillaFixWindow;
	private Tutorial m_Tutorial;
	private Transform m_BackButton;
	private Transform m_StoreButton;
	/// <summary>
	/// Set only when the interactive tutorial starts, and it gates each tutorial step call in the
	/// handlers.
	/// </summary>
	private bool m_TutorialIsOn = false;
	/// <summary>
	/// Buttons dropped by RefreshBuyButton stay in the scene but are no longer faded through this
	/// list.
	/// </summary>
	private List<VillaUpgradeBuyButton> m_BuyButtons;
	
	void Awake() {
		LangManager langManager = LangManager.Instance;
		m_BuyButtons = new List<VillaUpgradeBuyButton>();
		
		// Children are matched by exact name, and the store and back buttons must be found here
		// because ToggleStoreMode below uses them.
		foreach (Transform item in gameObject.transform) {
			switch (item.name) {
			 	case "villaSummaryWindow":
					m_VillaSummary = item.GetComponent<VillaSummary>();
					break;
				case "villaFixWindow":
					m_VillaFixWindow = item.GetComponent<VillaFixWindow>();
					break;
				case "villaMapButton":
					item.GetComponent<GuiBehavior>().OnMouseClick = (o) => OnMapButtonClicked();
					item.GetComponentInChildren<TextMesh>().text = langManager.GetText("villaMapButton");
					break;
				case "villaStoreButton":
					m_StoreButton = item;
					item.GetComponent<GuiBehavior>().OnMouseClick = (o) => OnStoreButtonClicked();
					item.GetComponentInChildren<TextMesh>().text = langManager.GetText("villaStoreButton");
					break;
				case "villaBackButton":
					m_BackButton = item;
					item.GetComponent<GuiBehavior>().OnMouseClick = (o) => OnBackButtonClicked();
					item.GetComponentInChildren<TextMesh>().text = langManager.GetText("villaBackButton");
					break;
			}
		}
		
		if (m_TutorialPrefab != null) {
			m_Tutorial = (Instantiate(m_TutorialPrefab) as GameObject).GetComponent<Tutorial>();
		}
		
		// at the initial time villa objects should be in non-store mode
		ToggleStoreMode(false);
		
		// tutorial
		SaveData pd = SaveManager.Instance.ProfileData;
		// If money is too short, only the info panel is shown and the flag stays false, so the
		// check repeats on the next visit.
		if (!pd.VillaTutorialSeen)
		{
			if (VillaMenu.HasEnoughMoneyForUpgrades()) {
				// if enough money to make purchases
				m_Tutorial.VillaMenuTutorialStarted();
				m_TutorialIsOn = true;
				pd.VillaTutorialSeen = true;
				SaveManager.Instance.SaveProfile();
			} else {
				// if not enough money to make purchases - show an explanatory tutorial
				m_Tutorial.ShowInfo("tut_villa_1a", new Vector2(0f, 0f), null, false, false, null, "SW");
			}
		}
		
		//sound
		AudioManager.Instance.SetMusic("mm_music", 2f);
	}
		
	/// <summary>
	/// Runs after Awake, so the upgrade elements have already read their Bought flags from the
	/// profile.
	/// </summary>
	void Start() {
		m_VillaFixWindow.VillaGUI = this;
		SetBuyButtons();
		ShowStoreButtons();
	}
	
	/// <summary>
	/// Escape leaves the villa the same way as the map button.
	/// </summary>
	void Update() {
		if (Input.GetKeyUp(KeyCode.Escape)) {
			OnMapButtonClicked();
		}
	}
	
	/// <summary>
	/// A button already parented under an element is only refreshed, never recreated, and an
	/// element without one may get a new one.
	/// </summary>
	private void SetBuyButtons() {
		GameObject scroller = GameObject.Find("villaUpgrades");
	    foreach (Transform item in scroller.transform) {
			VillaUpgradeElement villaUpgrade = item.GetComponent<VillaUpgradeElement>();
			VillaUpgradeBuyButton buyButton = item.GetComponentInChildren<VillaUpgradeBuyButton>();
			
			if (buyButton != null) {
				RefreshBuyButton(buyButton);
			} else {
				AddBuyButton(villaUpgrade);
			}
	    }
	}
	
	private void AddBuyButton(VillaUpgradeElement villaUpgrade) {
		LangManager langManager = LangManager.Instance;
		BalanceManager.VillaData villaData = BalanceManager.Instance.GetVillaById(villaUpgrade.gameObject.name);
		SaveData profileData = SaveManager.Instance.ProfileData;
		// Example: cost 300 with 500 money and no requirement creates a button; with 200 money
		// none is made, and the next pass tries again.
		if (villaUpgrade.Bought) { return; }
		
		if (villaData.UpgradeCost <= profileData.VillaMoneyAmount) {
			if (villaData.UpgradeRequirement == string.Empty || profileData.HasUpgrade(villaData.UpgradeRequirement)) {
				string upgradeName = langManager.GetText(villaUpgrade.gameObject.name);
				VillaUpgradeBuyButton buyButton = (Instantiate(m_VillaUpgradeBuyButtonPrefab) as GameObject).GetComponent<VillaUpgradeBuyButton>();
				buyButton.SetUpButton(villaUpgrade, upgradeName, villaData.UpgradeCost, villaData.UpgradeButtonPosition);
				// The lambda captures this call's buyButton, so each click passes its own button.
				buyButton.ButtonBehavior.OnMouseClick = (o) => OnBuyUpgradeButtonClicked(buyButton);
				m_BuyButtons.Add(buyButton);
			}
		}
	}
	
	private void RefreshBuyButton(VillaUpgradeBuyButton buyButton) {
		VillaUpgradeElement villaUpgrade = buyButton.VillaUpgrade;
		SaveData profileData = SaveManager.Instance.ProfileData;
		
		// Example: after money falls from 500 to 200, a button costing 250 is removed from the
		// list and faded out.
		if (villaUpgrade.Bought || buyButton.UpgradeCost > profileData.VillaMoneyAmount) {
			m_BuyButtons.Remove(buyButton);
			buyButton.show(false);
		}
	}
	
	/// <summary>
	/// True hides the store button and disables its clicks, shows the back button and makes it
	/// clickable, and fades the listed buy buttons in; false does the reverse.
	/// </summary>
	private void ToggleStoreMode(bool isTrue) {
		foreach (Renderer rend in m_StoreButton.GetComponentsInChildren<Renderer>()) {
			rend.enabled = !isTrue;
		}
		foreach (Renderer rend in m_BackButton.GetComponentsInChildren<Renderer>()) {
			rend.enabled = isTrue;
		}
		m_StoreButton.collider2D.enabled = !isTrue;
		m_BackButton.collider2D.enabled = isTrue;
		ShowBuyButtons(isTrue);
	}
	
	public void ShowBuyButtons(bool isTrue) {
		foreach (VillaUpgradeBuyButton button in m_BuyButtons) {
			button.show(isTrue);
		}
	}
	
	public void ShowStoreButtons() {
		// disable until animation is done
		m_StoreButton.gameObject.SetActive(false);
		m_BackButton.gameObject.SetActive(false);
		m_StoreButton.collider2D.enabled = false;
		m_BackButton.collider2D.enabled = false;
		
		ShowBuyButtons(true);
	}	
	
	// handle 'buy upgrade from store' button
	public void BuyUpgrade(VillaUpgradeElement upgrade, string upgradeName, int upgradePrice) {
		// Money and the summary are updated before saving, so the saved profile and the displayed
		// cash match.
		upgrade.Bought = true;
		SaveData profileData = SaveManager.Instance.ProfileData;
		profileData.AddUpgrade(upgradeName);
		profileData.VillaMoneyAmount -= upgradePrice;
		m_VillaSummary.Cash = profileData.VillaMoneyAmount;
		
		// trophy
		profileData.TrophyVillaUpgrades++;
		SocialManager.Instance.ReportAchievement("trophyRealVilla", 1);
		// Only exact counts unlock a tier, so tier 2 unlocks on the 18th purchase and on no later
		// one.
		switch (profileData.TrophyVillaUpgrades) {
			case 1:
				profileData.UnlockTrophy("trophyRealVilla", 1);
				break;
			case 18:
				profileData.UnlockTrophy("trophyRealVilla", 2);
				break;
			case 36:
				profileData.UnlockTrophy("trophyRealVilla", 3);
				break;
		}
		
		SaveManager.Instance.SaveProfile();
		AudioManager.Instance.PlayFX("mm_buy_villa_part", upgrade.transform.position);
		
		// Re-running the pass hides buttons the new balance can't cover and adds any that now
		// qualify.
		SetBuyButtons();
		ShowBuyButtons(true);
		ShowStoreButtons();
		
		if (m_TutorialIsOn) {
			m_Tutorial.VillaMenuTutorialOnBuy();
		}
	}
	
	// handle 'buy button' click
	private void OnBuyUpgradeButtonClicked(VillaUpgradeBuyButton upgradeBuyButton) {
		m_VillaFixWindow.showInfo(upgradeBuyButton.VillaUpgrade, upgradeBuyButton.UpgradeName, upgradeBuyButton.UpgradeCost);
		
		// Hiding every listed button keeps a second upgrade from being picked while the fix window
		// is open.
		foreach (VillaUpgradeBuyButton button in m_BuyButtons) {
			button.show(false);
		}
		
		if (m_TutorialIsOn) {
			m_Tutorial.VillaMenuTutorialOnBuyButton();
		}
	}
	
	// handle 'store button' click
	private void OnStoreButtonClicked() {
		ToggleStoreMode(true);
		
		if (m_TutorialIsOn) {
			m_Tutorial.VillaMenuTutorialOnStoreButton();
		}
	}
	
	// handle 'map button' click
	private void OnMapButtonClicked() {
		Application.LoadLevel("levelMenu");
	}
	
	// handle 'back button' click
	private void OnBackButtonClicked() {
		ToggleStoreMode(false);
		// Back also closes any open fix window.
		m_VillaFixWindow.hide();
	}
}
