/*
 * Drives a level countdown display with two medal stages. Initialize stores the total time and the
 * gold threshold, shows both progress bars and the tag, then defers setting the full time to
 * InitializeInternal. Each write to TimeLeft updates the label and the active bar. Once time left
 * reaches the threshold the state moves from Gold to Silver, and at zero from Silver to Bronze,
 * with a sound at each drop and a one-time warning sound as each deadline nears. In Bronze the
 * setter only stores the value.
 */
using UnityEngine;

public class Clock : MonoBehaviour
{
	public enum ELevelTimeState
	{
		Bronze,
		Silver,
		Gold,
	}
	
	/// <summary>
	/// Seconds before a stage deadline at which the warning sound plays and, in Silver, the label
	/// starts blinking.
	/// </summary>
	static float WARNING_DELAY = 30.0f;
	
	public Vector2 m_ProgressPosition;
	
	ELevelTimeState 	m_LevelTimeState = ELevelTimeState.Gold;
	
	GuiBehavior 		m_Beh;
	GuiProgressbar 	    m_GoldProgress;
	GuiProgressbar 	  	m_SilverProgress;
	SpriteRenderer		m_Tag;
	float				m_TimeLeft;
	float				m_LevelTime;
	float				m_ExpertTime;
	bool				m_bWarningPlayed = false;

	void Awake()
	{		
		m_Beh = GetComponent<GuiBehavior>();
		
		foreach(Transform child in transform) {
			switch(child.name) {
			case "gold":
				m_GoldProgress = child.GetComponent<GuiProgressbar>();
				break;
			case "silver":
				m_SilverProgress = child.GetComponent<GuiProgressbar>();
				break;
			case "tag":
				m_Tag = child.GetComponent<SpriteRenderer>();
				break;
			}
		}
	}
	
	public void Initialize(float time, float expertTime)//a little hack around Invoke limitation
	{
		m_LevelTime = time;
		// Stored as the time left at which gold is lost; e.g. time 300 and expertTime 120 give
		// 180, so the silver bar starts at 180/300 = 0.6.
		m_ExpertTime = time - expertTime;
		m_Tag.renderer.enabled = true;	
		m_GoldProgress.renderer.enabled = true;
		m_SilverProgress.renderer.enabled = true;
		m_SilverProgress.Value = m_ExpertTime / m_LevelTime;
		
		m_Beh.Label.color = new Color(1,1,0.4f, 1);	
		m_LevelTimeState = ELevelTimeState.Gold;
		m_bWarningPlayed = false;
		
		Invoke("InitializeInternal",0f);
	}
	
	void InitializeInternal()
	{
		TimeLeft = m_LevelTime;
		// Places the tag at the silver bar's position plus its renderer's half width, marking
		// where the silver bar ends.
		m_Tag.transform.position = new Vector3(m_SilverProgress.transform.position.x + m_SilverProgress.renderer.bounds.extents.x,
											   m_Tag.transform.position.y, m_Tag.transform.position.z);
	}
	
	public ELevelTimeState LevelTimeState
	{
		get { return m_LevelTimeState; }
	}
	
	public float TimeLeft {
		set	{
			m_TimeLeft = value;
			if (m_LevelTimeState == ELevelTimeState.Bronze)
				return;
			m_Beh.Label.text = Utils.TimeToString(value > 0 ? value:0);
			
			if (m_LevelTimeState == ELevelTimeState.Gold)
			{				
				m_GoldProgress.Value = m_TimeLeft / m_LevelTime;
				if (m_TimeLeft <= m_ExpertTime)
				{
					Singleton<AudioManager>.Instance.PlayFX("g_timeup_gold");
					m_LevelTimeState = ELevelTimeState.Silver;
					m_bWarningPlayed = false;
					
					m_Beh.Label.color = new Color(1,1,1, 1);					
					m_Tag.renderer.enabled = false;
					m_GoldProgress.renderer.enabled = false;
				}
				else if (m_TimeLeft <= m_ExpertTime + WARNING_DELAY)
				{
					if (!m_bWarningPlayed)
					{
						m_bWarningPlayed = true;
						Singleton<AudioManager>.Instance.PlayFX("g_time_short_gold");
					}
				}
				else if (m_bWarningPlayed)
					m_bWarningPlayed = false;
			}
			else if (m_LevelTimeState == ELevelTimeState.Silver)
			{
				m_SilverProgress.Value = m_TimeLeft / m_LevelTime;
				if (m_TimeLeft <= 0.0f)
				{
					Singleton<AudioManager>.Instance.PlayFX("g_timeup_silver");
					m_LevelTimeState = ELevelTimeState.Bronze;
					m_bWarningPlayed = false;
					
					m_Beh.Label.color = new Color(1,0,0, 1);
					m_SilverProgress.renderer.enabled = false;					
				}
				else if (m_TimeLeft <= WARNING_DELAY)
				{					
					// Alternates the color every half second: 29.8 gives ceil(59.6)=60, which is
					// even, so red; 29.4 gives 59, which is odd, so white.
					if (Mathf.CeilToInt(m_TimeLeft*2.0f) % 2 == 0)
						m_Beh.Label.color = new Color(1,0,0, 1);
					else
						m_Beh.Label.color = new Color(1,1,1, 1);		
					
					if (!m_bWarningPlayed)	
					{
						m_bWarningPlayed = true;
						Singleton<AudioManager>.Instance.PlayFX("g_time_short_silver");	
					}
				}
				else if (m_bWarningPlayed)
				{
					m_Beh.Label.color = new Color(1,1,1, 1);
					m_bWarningPlayed = false;
				}
			}
		}
	}
}
