using UnityEngine;
using System.Collections;

/// <summary>
/// VillaUpgradeElement works with fading level upgrades in the villa game, it should be an RGBA level element
/// with one layer and specific naming (see balance manager for that).
/// </summary>
public class VillaUpgradeElement : MonoBehaviour {
	private const float FADE_TIME = 0.2f;
	/// <summary>
	/// Tables are shared by all elements; includechildren false keeps the fade off the base-layer
	/// child, which is faded separately.
	/// </summary>
	private static Hashtable FADE_IN_ARGS = iTween.Hash("includechildren", false, "alpha", 1.0f, "time", FADE_TIME);
	private static Hashtable FADE_OUT_ARGS = iTween.Hash("includechildren", false, "alpha", 0.0f, "time", FADE_TIME);
	
	private Transform m_InitialUpgrade;

	/// <summary>
	/// Bought flag
	/// </summary>
	public bool Bought {
		get; set;
	}
	
	/// <summary>
	/// Hide effect of initial level layer
	/// </summary>
	/// <value>
	/// true/false
	/// </value>
	public bool HideLayer {
		get; private set;
	}
	
	void Awake() {
		SaveData profileData = SaveManager.Instance.ProfileData;
		BalanceManager.VillaData villaData = BalanceManager.Instance.GetVillaById(name);
		
		if (profileData == null) {
			Bought = false;
		} else {
			Bought = profileData.HasUpgrade(this.gameObject.name);
		}
		
		// update transparency flags
		this.HideLayer = villaData.UpgradeHideLayers != string.Empty;
		
		// update transparency
		this.m_InitialUpgrade = this.gameObject.transform.FindChild(this.name.Replace("1", "0"));
		showUpgrade();
	}
	
	/// <summary>
	/// Update transparency state of upgrade element (is used in Awake method).
	/// </summary>
	public void showUpgrade() {
		if (Bought) {
			// sets to opaque
			if(this.m_InitialUpgrade != null && this.HideLayer) {
				m_InitialUpgrade.renderer.material.color = new Color(1, 1, 1, 0);
			}
			this.gameObject.renderer.material.color = new Color(1, 1, 1, 1);
		} else {
			// sets to transparent
			if (this.m_InitialUpgrade != null) {
				m_InitialUpgrade.renderer.material.color = new Color(1, 1, 1, 1);
			}
			this.gameObject.renderer.material.color = new Color(1, 1, 1, 0);
		}
	}
	
	/// <summary>
	/// Fades to opaque and hides base layer (if necessary).
	/// </summary>
	public void fadeInUpgrade() {
		iTween.FadeTo(this.gameObject, FADE_IN_ARGS);
		if (HideLayer) {
			// Assumes the base layer child exists whenever HideLayer is set, otherwise this
			// throws.
			iTween.FadeTo(this.m_InitialUpgrade.gameObject, FADE_OUT_ARGS);
		}
	}
	
	public void fadeOutUpgrade() {
		iTween.FadeTo(this.gameObject, FADE_OUT_ARGS);
		if (HideLayer) {
			iTween.FadeTo(this.m_InitialUpgrade.gameObject, FADE_IN_ARGS);
		}
	}

	
	/// <summary>
	/// Refreshs bought flag.
	/// </summary>
	public void RefreshData() {
		SaveData profileData = SaveManager.Instance.ProfileData;
		Bought = profileData.HasUpgrade(this.gameObject.name);
	}
}
