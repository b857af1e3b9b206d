/*
 * Shows the player's villa money and name by filling placeholders in localized templates. Setting
 * Cash rewrites the money text, which needs the 'villaPlayerMoney' child that Awake finds.
 */
using UnityEngine;

/// <summary>
/// Villa summary window updates user money and player name after purchasing.
/// </summary>
public class VillaSummary : MonoBehaviour {
	private string m_VillaCashTemplate;
	private TextMesh m_CashTextMesh;
	private int m_Cash;

	public int Cash {
		get {
			return m_Cash;
		}
		set {
			m_Cash = value;
			// Example: a template 'Cash: [MONEYAMOUNT]' with 250 gives 'Cash: 250'.
			m_CashTextMesh.text = m_VillaCashTemplate.Replace("[MONEYAMOUNT]", m_Cash.ToString());
		}
	}
	
	void Awake() {
		LangManager langManager = LangManager.Instance;
		SaveData profileData = SaveManager.Instance.ProfileData;
		string playerName = SaveManager.Instance.CurrentPlayer;
		// The field is set directly here, because the Cash setter would use the text mesh before
		// it is found.
		m_Cash = profileData.VillaMoneyAmount;
		m_VillaCashTemplate = langManager.GetText("villaCash");
		
		foreach (Transform item in transform) {
			switch (item.name) {
				case "villaPlayerMoney":
					m_CashTextMesh = item.GetComponent<TextMesh>();
					m_CashTextMesh.text = m_VillaCashTemplate.Replace("[MONEYAMOUNT]", m_Cash.ToString());
					break;
				case "villaPlayerName":
					item.GetComponent<TextMesh>().text = langManager.GetText("villaJillsVilla").Replace("[PLAYERNAME]", playerName);
					break;
			}
		}
	}
}
