 /*
  * Runs the pop-up for buying a villa upgrade. Awake connects the buy and cancel icons, finds the
  * cost and name texts and the frame, measures the frame's edge pieces, makes every child renderer
  * transparent, and hides the pop-up. showInfo stores the chosen upgrade, fades it in, places the
  * window beside it, fits the frame around it, fills in the texts and fades the window in. Buy
  * passes the stored upgrade, name and price to VillaGUI.BuyUpgrade and then hides the window;
  * cancel hides it and shows VillaGUI's buy buttons again. VillaGUI must be set before either
  * button is clicked.
  */
 using UnityEngine;

public class VillaFixWindow : MonoBehaviour 
{
	public float m_FadeTime;

	public VillaGui VillaGUI
	{
		get;
		set;
	}
	
	// Private
	private TextMesh m_VillaUpgradeNameTextObj;
	private TextMesh m_VillaUpgradeCostTextObj;
	private string m_VillaCostTemplate;
	
	private Transform m_VillaUpgradeFrame;
	
	private VillaUpgradeElement m_CurrentUpgrade;
	private string m_CurrentUpgradeName;
	private int m_CurrentUpgradePrice;
	
	private float m_FrameXLength;
	private float m_FrameYLength;
	
	void Awake()
	{
		m_VillaCostTemplate = Singleton<LangManager>.Instance.GetText("villaUpgradeCost");
		
		foreach(Transform child in gameObject.transform)
		{
			switch(child.name)
			{	
				case "villaIconBuy":
					child.GetComponent<GuiBehavior>().OnMouseClick = (GuiBehavior o) => {
						OnBuyButtonClicked();
					}; 
					break;
				
				case "villaIconProblem":
					child.GetComponent<GuiBehavior>().OnMouseClick = (GuiBehavior o) => {
						OnCancelButtonClicked();
					};
					break;
				
				case "villaUpgradeCost":
					m_VillaUpgradeCostTextObj = child.GetComponent<TextMesh>();
					break;
				
				case "villaUpgradeName":
					m_VillaUpgradeNameTextObj = child.GetComponent<TextMesh>();
					break;
				
				case "villaUpgradeFrame":
					m_VillaUpgradeFrame = child;
					// The lengths are read once here at the pieces' starting scale. SetUpFrame
					// divides by them to turn a wanted length into a scale.
					m_FrameXLength = m_VillaUpgradeFrame.FindChild("villaFrameN").renderer.bounds.size.x;
					m_FrameYLength = m_VillaUpgradeFrame.FindChild("villaFrameE").renderer.bounds.size.y;
					break;
			}	
		}
		
		//initial state
		Renderer[] childRender = gameObject.GetComponentsInChildren<Renderer>();
		foreach(Renderer render in childRender)
		{
			// Each renderer starts with alpha 0, so the first fade-in starts from fully
			// transparent.
			render.material.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
		}
		
		showComponents(false);
	}
	
	/// <summary>
	/// iTween fades the whole object over m_FadeTime, but the 2D colliders switch at once, so a
	/// window that is fading out can no longer be clicked.
	/// </summary>
	private void showComponents(bool isTrue)
	{		
		if(isTrue)
		{
			iTween.FadeTo(gameObject, 1.0f, m_FadeTime);
		}
		else
		{
			iTween.FadeTo(gameObject, 0.0f, m_FadeTime);
		}
		
		Collider2D[] childs = gameObject.GetComponentsInChildren<Collider2D>();
		foreach(Collider2D child in childs)
		{
			child.enabled = isTrue;
		}
	}
	
	public void showInfo(VillaUpgradeElement upgrade, string name, int price)
	{
		m_CurrentUpgrade = upgrade;
		// The GameObject name is stored for BuyUpgrade, while the name argument is only the text
		// shown on screen.
		m_CurrentUpgradeName = upgrade.gameObject.name;
		m_CurrentUpgradePrice = price;
		
		m_CurrentUpgrade.fadeInUpgrade();
		
		Vector2 upgradePosition = m_CurrentUpgrade.transform.position;
		Vector2 upgradeExtents = m_CurrentUpgrade.renderer.bounds.extents;
		Vector2 windowExtents = renderer.bounds.extents;
		
		// When the upgrade's right edge is past X 350, the window goes on its left side; otherwise
		// it goes on the right. Either way the edges touch.
		if(upgradePosition.x + upgradeExtents.x > 350.0f)
		{
			transform.position = new Vector2(upgradePosition.x - upgradeExtents.x - windowExtents.x, upgradePosition.y);
		}
		else
		{
			transform.position = new Vector2(upgradePosition.x + upgradeExtents.x + windowExtents.x, upgradePosition.y);
		}
		
		SetUpFrame(upgradePosition, upgradeExtents);
		
		// The cost text comes from the localised template, with "[UPGRADEAMOUNT]" replaced by the
		// price.
		m_VillaUpgradeCostTextObj.text = m_VillaCostTemplate.Replace("[UPGRADEAMOUNT]", price.ToString());
		m_VillaUpgradeNameTextObj.text = name;
		
		showComponents(true);
	}

	/// <summary>
	/// Fades the upgrade back out unless it was bought, clears the stored selection and sets the
	/// price to -1, then hides the window.
	/// </summary>
	public void hide()
	{
		if(m_CurrentUpgrade != null)
		{
			//hide upgrade if not bought
			if(!m_CurrentUpgrade.Bought)
			{
				m_CurrentUpgrade.fadeOutUpgrade();
			}
			
			//clear data
			m_CurrentUpgrade = null;
			m_CurrentUpgradeName = string.Empty;
			m_CurrentUpgradePrice = -1;
		}
		
		showComponents(false);
	}
	
	//SETTING POSITIONS ETC
	private void SetUpFrame(Vector2 pos, Vector2 exts)
	{
		m_VillaUpgradeFrame.position = pos;
		
		Transform frameNorth = m_VillaUpgradeFrame.FindChild("villaFrameN");
		Transform frameEast = m_VillaUpgradeFrame.FindChild("villaFrameE");
		Transform frameWest = m_VillaUpgradeFrame.FindChild("villaFrameW");
		Transform frameSouth = m_VillaUpgradeFrame.FindChild("villaFrameS");
		
		Transform frameNE = m_VillaUpgradeFrame.FindChild("villaFrameNE");
		Transform frameNW = m_VillaUpgradeFrame.FindChild("villaFrameNW");
		Transform frameSE = m_VillaUpgradeFrame.FindChild("villaFrameSE");
		Transform frameSW = m_VillaUpgradeFrame.FindChild("villaFrameSW");
		
		//positioning sides
		frameNorth.localPosition = new Vector2(0.0f, exts.y - 17.0f);
		frameEast.localPosition = new Vector2(exts.x - 14.0f, 0.0f);
		frameWest.localPosition = new Vector2(-exts.x + 14.0f, 0);
		frameSouth.localPosition = new Vector2(0, -exts.y + 17.0f);
		
		//size correction
		frameNorth.localScale = new Vector2((exts.x * 2.0f - 56.0f) / m_FrameXLength, 1.0f);
		frameEast.localScale = new Vector2(1.0f, (exts.y * 2.0f - 68.0f) / m_FrameYLength);
		frameWest.localScale = new Vector2(1.0f, (exts.y * 2.0f - 68.0f) / m_FrameYLength);
		frameSouth.localScale = new Vector2((exts.x * 2.0f - 56.0f) / m_FrameXLength, 1.0f);
		
		//corners
		frameNE.localPosition = new Vector2(frameEast.localPosition.x, frameNorth.localPosition.y);
		frameNW.localPosition = new Vector2(frameWest.localPosition.x, frameNorth.localPosition.y);
		frameSE.localPosition = new Vector2(frameEast.localPosition.x, frameSouth.localPosition.y);
		frameSW.localPosition = new Vector2(frameWest.localPosition.x, frameSouth.localPosition.y);
	}
	
	//GUI EVENTS
	private void OnBuyButtonClicked()
	{
		VillaGUI.BuyUpgrade(m_CurrentUpgrade, m_CurrentUpgradeName, m_CurrentUpgradePrice);
		hide();
	}
	
	private void OnCancelButtonClicked()
	{
		hide();
		// Cancelling brings the buy buttons back; buying does not do that here and leaves it to
		// BuyUpgrade.
		VillaGUI.ShowBuyButtons(true);
	}
}
