/*
 * Shows a fading tooltip above a bonus button with the bonus's title, its description and a live
 * status line. Awake caches the localized status strings and the three child text meshes, then
 * makes every renderer transparent. show fills in, sizes, positions and fades in the panel. Update
 * then refreshes the status every frame until hide clears the bonus and fades the panel out.
 */
using UnityEngine;
using System.Collections;

public class BonusTooltip : MonoBehaviour
{
	// Public Fields
	public float m_FadeTime;
	public float m_TooltipOffsetY;
	
	// Inner Fields
	private BonusButton m_CurrentBonus;
	private TextMesh m_TitleTextObj;
	private TextMesh m_DescTextObj;
	private TextMesh m_StatusTextObj;
	private GuiResizable m_GuiController;
	/// <summary>
	/// Every fade reuses this one argument table, and only alpha and time are overwritten;
	/// ignoretimescale lets fades run while the time scale is zero.
	/// </summary>
	private Hashtable m_FadeArgs = iTween.Hash("alpha", 1f, "time", 0f, "ignoretimescale", true);
	private string m_StatusReady;
	private string m_StatusReadyIn;
	private string m_StatusLeft;
	
	void Awake()
	{
		m_CurrentBonus = null;
		
		LangManager langManager = Singleton<LangManager>.Instance;
		m_StatusReady = langManager.GetText("bonus_state_ready");
		m_StatusReadyIn = langManager.GetText("bonus_state_ready_in");
		m_StatusLeft = langManager.GetText("bonus_state_left");
		
		m_GuiController = transform.GetComponent<GuiResizable>();
		
		// Children are matched by exact name, so the prefab must provide text meshes named
		// bonusName, bonusDesc and bonusStatus for show to work.
		foreach (Transform child in transform)
		{
			switch(child.name)
			{
				case "bonusName":
					m_TitleTextObj = child.GetComponent<TextMesh>();
					break;
				case "bonusDesc":
					m_DescTextObj = child.GetComponent<TextMesh>();
					break;
				case "bonusStatus":
					m_StatusTextObj = child.GetComponent<TextMesh>();
					break;
			}
		}
		
		foreach (Renderer r in GetComponentsInChildren<Renderer>())
		{
			r.material.color = new Color(1, 1, 1, 0);
		}
	}
	
	void Update()
	{
		if (m_CurrentBonus != null)
		{
			OnTooltipUpdate();
		}
	}
	
	/// <summary>
	/// Makes the same three-way choice as show: an active bonus shows its time left in green, a
	/// nonzero cooldown shows the time until ready in red, and otherwise the ready text appears in
	/// green.
	/// </summary>
	private void OnTooltipUpdate()
	{
		if (m_CurrentBonus.Activated)
		{
			m_StatusTextObj.text = m_StatusLeft.Replace("[TIME]",Utils.TimeToString(m_CurrentBonus.CurrentDuration));
			m_StatusTextObj.color = new Color(0,1,0);
		}
		else if (m_CurrentBonus.CurrentCooldown != 0)
		{
			m_StatusTextObj.text = m_StatusReadyIn.Replace("[TIME]",Utils.TimeToString(m_CurrentBonus.CurrentCooldown));
			m_StatusTextObj.color = new Color(1,0,0);
		}
		else
		{
			m_StatusTextObj.text = m_StatusReady;
			m_StatusTextObj.color = new Color(0,1,0);
		}
	}
	
	public void show(BonusButton bonusButton)
	{
		m_CurrentBonus = bonusButton;
		
		m_TitleTextObj.text = bonusButton.BonusTitle;
		m_DescTextObj.text = bonusButton.BonusDesc;
		
		float textWidth = Mathf.Max(m_TitleTextObj.renderer.bounds.size.x, m_DescTextObj.renderer.bounds.size.x);
		float textHeight = m_TitleTextObj.renderer.bounds.size.y + m_DescTextObj.renderer.bounds.size.y + m_StatusTextObj.renderer.bounds.size.y;
		// The summed height of the three texts is reduced by a fixed 30 before it becomes the
		// panel's content size.
		textHeight -= 30;
		
		m_GuiController.PixelContentSize = new Vector2(textWidth, textHeight);
					
		Vector2 newPosition = bonusButton.transform.localPosition;
		// Centres the tooltip above the button; for example, an offset of 10 and a sized height of
		// 80 place it 50 units above the button's local y.
		newPosition.y += m_TooltipOffsetY + m_GuiController.PixelSize.y * 0.5f;
		
		this.transform.localPosition = newPosition;
		
		if (bonusButton.Activated)
		{
			m_StatusTextObj.text = m_StatusLeft.Replace("[TIME]",Utils.TimeToString(bonusButton.CurrentDuration));
			m_StatusTextObj.color = new Color(0,1,0);
		}
		else if (bonusButton.CurrentCooldown != 0)
		{
			m_StatusTextObj.text = m_StatusReadyIn.Replace("[TIME]",Utils.TimeToString(bonusButton.CurrentCooldown));
			m_StatusTextObj.color = new Color(1,0,0);
		}
		else
		{
			m_StatusTextObj.text = m_StatusReady;
			m_StatusTextObj.color = new Color(0,1,0);
		}

		showComponents(true);
	}
	
	public void hide()
	{
		m_CurrentBonus = null;
		showComponents(false);
	}
	
	private void showComponents(bool isTrue)
	{
		if (isTrue)
        {
            m_FadeArgs["alpha"] = 1f;
            m_FadeArgs["time"] = m_FadeTime;
            iTween.FadeTo(gameObject, m_FadeArgs);
        }
        else
        {
            m_FadeArgs["alpha"] = 0f;
            m_FadeArgs["time"] = m_FadeTime;
            iTween.FadeTo(gameObject, m_FadeArgs);
        }
	}
}
