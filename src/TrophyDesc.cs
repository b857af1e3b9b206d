/*
 * Runs the pop-up that describes one trophy: a title, a description, an optional next-unlock line,
 * and an optional progress bar. Awake finds the three text meshes by child name, stores the normal
 * background sprite and the gold bar's half-width, and hides the bar. TrophyMenu calls setUpWindow
 * first, then assigns Title, WhatFor and Unlock, then calls positionText, and calls
 * setUpProgressBar last when the trophy has progress. setUpWindow puts every text back to local
 * zero, so each later move starts from the same place however many times the window is reused.
 */
using UnityEngine;


public class TrophyDesc : MonoBehaviour
{
	//internal
	public float m_TitleLineLength;
	public float m_WhatForLineLength;
	public float m_UnlockLineLength;
	public Sprite m_ProgressBg;
	public Transform m_Bar;
	
	
	//private
	private TextMesh m_Title;
	private TextMesh m_WhatFor;
	private TextMesh m_Unlock;
	private Sprite m_NormalBg;
	private SpriteRenderer m_BgRenderer;
	private float m_GoldBarExtentX;
	private float m_ScaleY;
	
	
	public string Title
	{
		set
		{
			// Utils.SetText returns a line count, and positionText later reads that count to
			// decide whether to add a wider gap.
			TitleLineCount = Utils.SetText(m_Title, value, m_TitleLineLength) ;
		}
	}
	
	public string WhatFor
	{
		set
		{
			WhatForLineCount = Utils.SetText(m_WhatFor, value, m_WhatForLineLength);
		}
	}
	
	public string Unlock
	{
		set
		{
			UnlockLineCount	= Utils.SetText(m_Unlock, value, m_WhatForLineLength);
		}
	}
	
	public int TitleLineCount
	{
		get;
		set;
	}
	
	public int WhatForLineCount
	{
		get;
		set;
	}
	
	public int UnlockLineCount
	{
		get;
		set;
	}
	
	void Awake()
	{
		foreach(Transform child in gameObject.transform)
		{
			switch(child.name )
			{
				case "trophyDescTitle" :
					m_Title = child.GetComponentInChildren<TextMesh>();
					break;
				case "trophyDescWhatFor" :
					m_WhatFor = child.GetComponentInChildren<TextMesh>();
					break;
				case "trophyDescNextUnlock" :
					m_Unlock = child.GetComponentInChildren<TextMesh>();
					break;
			}	
		}
		
		// On devices that are not tablets, every text is two font sizes larger.
		if(!MobileUtils.IsTablet)
		{
			m_Title.fontSize += 2;
			m_WhatFor.fontSize += 2;
			m_Unlock.fontSize += 2;
		}
		
		// The world Y scale is read once and turns the fixed 5-unit extra gap in positionText into
		// world units.
		m_ScaleY = transform.lossyScale.y;
		m_BgRenderer = gameObject.GetComponent<SpriteRenderer>();
		m_NormalBg = m_BgRenderer.sprite;
		
		Transform goldBar = m_Bar.transform.FindChild("trophyGold");
		// The half-width is read here, before setUpProgressBar rescales the gold bar, so later
		// scaling does not change it.
		m_GoldBarExtentX = goldBar.transform.renderer.bounds.extents.x;
		
		m_Bar.gameObject.SetActive(false);
	}
	

	/// <summary>
	/// Picks the background and bar visibility for this trophy and shifts the texts up by 63 units
	/// with a progress bar or 6 without, measured from a local zero.
	/// </summary>
	public void setUpWindow(TrophyAward trophyAward)
	{
		m_Title.transform.localPosition = Vector3.zero;
		m_WhatFor.transform.localPosition = Vector3.zero;
		m_Unlock.transform.localPosition = Vector3.zero;
		
		Vector3 positionModifier;
		if(trophyAward.HasProgress)
		{
			positionModifier = new Vector3(0.0f, 63.0f, 0.0f);
			m_BgRenderer.sprite = m_ProgressBg;
			m_Bar.gameObject.SetActive(true);
		}
		else
		{		
			positionModifier = new Vector3(0.0f, 6.0f, 0.0f);
			m_BgRenderer.sprite = m_NormalBg;
			m_Bar.gameObject.SetActive(false);
		}

		m_Title.transform.position += positionModifier;
		m_WhatFor.transform.position += positionModifier;
		m_Unlock.transform.position += positionModifier;
	}
	
	/// <summary>
	/// Stacks the texts below the title, then shifts the whole stack. The description moves down by
	/// the title's height, plus 5 scaled units when there is no unlock text and the title and
	/// description together have fewer than 4 lines. The unlock text moves down by the title and
	/// description heights together. The final shift uses only Y and is half the span from the
	/// title's top to the bottom of the lowest visible text, minus 2 when the unlock text is
	/// hidden. For example, a title top at 100 and an unlock bottom at 20 raise everything by 40.
	/// </summary>
	public void positionText(bool IsUnlockTextVisible)
	{
		float rightSideScaleLoss = 0.0f;
		Vector3 moveByVector;
			
		//Title and what for
		moveByVector = new Vector3(rightSideScaleLoss, m_Title.renderer.bounds.size.y, 0.0f);
			
		if(!IsUnlockTextVisible && (TitleLineCount + WhatForLineCount < 4))
		{
			moveByVector.y += 5.0f * m_ScaleY;
		}
			
		m_WhatFor.transform.localPosition -= moveByVector;
		if(IsUnlockTextVisible)
		{
			moveByVector.y += m_WhatFor.renderer.bounds.size.y;
			m_Unlock.transform.localPosition -= moveByVector;
			moveByVector.y += m_Unlock.renderer.bounds.size.y;
		}
		else
		{
			moveByVector.y += m_WhatFor.renderer.bounds.size.y;
		}
			
		Vector3 verticalOffsetFromCenter = new Vector3();
		
		//offset up or down based on interseption
		if(IsUnlockTextVisible)
		{
			verticalOffsetFromCenter  = m_Title.renderer.bounds.max - m_Unlock.renderer.bounds.min;	
		}
		else
		{
			verticalOffsetFromCenter  = m_Title.renderer.bounds.max - m_WhatFor.renderer.bounds.min;	
		}
		
		verticalOffsetFromCenter.x = verticalOffsetFromCenter.z = 0.0f;
		verticalOffsetFromCenter *= 0.5f;
		
		if(!IsUnlockTextVisible)
		{
			verticalOffsetFromCenter.y -= 2.0f;
		}
		
		m_Title.transform.position += verticalOffsetFromCenter;
		m_WhatFor.transform.position += verticalOffsetFromCenter;
		if(IsUnlockTextVisible)
		{
			m_Unlock.transform.position += verticalOffsetFromCenter;
		}
	}
	
	/// <summary>
	/// The gold bar's X scale is the progress fraction, and its centre moves so its left edge stays
	/// at the bar's left edge. With a half-width of 100 and progress 0.25, the centre goes to barX
	/// - 75, so the gold covers barX - 100 to barX - 50.
	/// </summary>
	public void setUpProgressBar(TrophyAward trophyAward)
	{
		//positioning gold bar
		Transform goldBar = m_Bar.FindChild("trophyGold");
		goldBar.transform.localScale = new Vector3(trophyAward.TrophyProgressPercent, 1.0f, 1.0f);
		
		float goldBarCurrentExtent = m_GoldBarExtentX * trophyAward.TrophyProgressPercent;
		Vector3 goldBarPosition = goldBar.transform.position;
		goldBar.transform.position = new Vector3(-m_GoldBarExtentX  + goldBarCurrentExtent + m_Bar.transform.position.x, goldBarPosition.y, 0.0f);
		
		// Progress for this trophy is a time, so both values go through Utils.TimeToString; other
		// trophies show the raw counts.
		if(trophyAward.TrophyID == "trophyRealTime")
		{
			m_Bar.transform.GetComponentInChildren<TextMesh>().text = Utils.TimeToString(trophyAward.currentValue) +  " / " + Utils.TimeToString(trophyAward.finalValue);
		}
		else
		{
			m_Bar.transform.GetComponentInChildren<TextMesh>().text = trophyAward.currentValue + " / " + trophyAward.finalValue;
		}
	}
	
	/// <summary>
	/// Shows or hides the pop-up by turning on or off every renderer under this object, bar
	/// included, while leaving the objects themselves active.
	/// </summary>
	public void showComponents(bool isTrue)
	{
		Renderer[] childs = transform.GetComponentsInChildren<Renderer>();
		foreach(Renderer child in childs)
		{
			child.renderer.enabled = isTrue;
		}
	}
}
