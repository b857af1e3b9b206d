using UnityEngine;

/// <summary>
/// Villa menu setup initial upgrade objects.
/// </summary>
public class VillaMenu : MonoBehaviour {
	void Awake() {
	}
	
	/// <summary>
	/// Determines whether this instance is the first time goto villa. (Has enough money to purchase at least one upgrade).
	/// </summary>
	/// <returns>
	/// <c>true</c> if this instance is goto villa; otherwise, <c>false</c>.
	/// </returns>
	public static bool IsGotoVilla() {
		SaveData profileData = SaveManager.Instance.ProfileData;
		// Returns true at most once per profile: the flag is set and saved on the first affordable
		// check.
		if (profileData.VillaFirstTime) { return false; }
		
		BalanceManager.VillaData villaData;
		// This list must match the upgrade object names known to the balance data; it is repeated
		// below and both copies must be kept in step.
		string villaString = "villaUpChimney1 villaUpPorch1 villaUpTree1 villaUpLamp1 villaUpGate1 villaUpRoof1 villaUpWindow1 villaUpWindow2 villaUpWindow3 villaUpTrees1 villaUpIvy villaUpWall villaUpSide1 villaUpFirstFloor1 villaUpSecondFloor1 villaUpTower1 villaUpBridge1 villaUpFlowerbedA1 villaUpFlowerbedB1 villaUpFlowerbedC villaUpFlowerbedD villaUpFlowerbedE villaUpFlowerbedF villaUpFlowerpotA villaUpFlowerpotB villaUpFlowerpotC villaUpFlowerpotD villaUpFlowerpotE villaUpGazebo1 villaUpPathA1 villaUpPathB1 villaUpPondA1 villaUpPondB1 villaUpStairs1 villaUpTopiaryA1 villaUpTopiaryB1";
		// The list splits on single spaces, so names must not contain spaces.
		foreach (string villaName in villaString.Split(" "[0])) {
			villaData = BalanceManager.Instance.GetVillaById(villaName);
			// Only cost is checked here, not bought state or prerequisites, so an owned or locked
			// upgrade can still make this true.
			if (villaData.UpgradeCost <= profileData.VillaMoneyAmount) {
				profileData.VillaFirstTime = true;
				SaveManager.Instance.SaveProfile();
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Determines whether this instance has enough money for at least one upgrade. Used to show the tutorial.
	/// </summary>
	/// <returns>
	/// <c>true</c> if this instance has enough money for upgrades; otherwise, <c>false</c>.
	/// </returns>
	public static bool HasEnoughMoneyForUpgrades() {
		SaveData profileData = SaveManager.Instance.ProfileData;
		BalanceManager.VillaData villaData;
		string villaString = "villaUpChimney1 villaUpPorch1 villaUpTree1 villaUpLamp1 villaUpGate1 villaUpRoof1 villaUpWindow1 villaUpWindow2 villaUpWindow3 villaUpTrees1 villaUpIvy villaUpWall villaUpSide1 villaUpFirstFloor1 villaUpSecondFloor1 villaUpTower1 villaUpBridge1 villaUpFlowerbedA1 villaUpFlowerbedB1 villaUpFlowerbedC villaUpFlowerbedD villaUpFlowerbedE villaUpFlowerbedF villaUpFlowerpotA villaUpFlowerpotB villaUpFlowerpotC villaUpFlowerpotD villaUpFlowerpotE villaUpGazebo1 villaUpPathA1 villaUpPathB1 villaUpPondA1 villaUpPondB1 villaUpStairs1 villaUpTopiaryA1 villaUpTopiaryB1";
		foreach (string villaName in villaString.Split(" "[0])) {
			villaData = BalanceManager.Instance.GetVillaById(villaName);
			if (villaData.UpgradeCost <= profileData.VillaMoneyAmount) {
				return true;
			}
		}
		
		return false;
	}
	
	public void RefreshUpgradeScreen() {
		foreach (Transform item in transform) {
			// Every child must hold a VillaUpgradeElement, since a null one throws here.
			VillaUpgradeElement vue = item.GetComponentInChildren<VillaUpgradeElement>();
			vue.RefreshData();
			if (vue.Bought) {
				vue.fadeInUpgrade();
			} else {
				vue.fadeOutUpgrade();
			}
		}
		
	}
}
