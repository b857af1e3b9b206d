/*
 * Drives one summary row: a label and an amount taken from a localized template, plus a counter
 * that moves the amount from a start value to a final value over frames. SummaryMenu sets
 * FinalValue, IsTime and RewardText to lay the row out. It then calls startCounter, and after the
 * returned time, onCounterEnd. instantShow jumps straight to the final value.
 */
using UnityEngine;

public class SummaryReward : MonoBehaviour
{
	public ParticleSystem SummaryLineEffect { get; set; }

	private string m_RewardText;
	private string m_AmountText;
	private bool m_Started;
	private float m_StartValue;
	private float m_FinalValue;
	private float m_DifferenceValue;
	private bool m_IsTime;
	private float m_DeltaTime;
	private float m_CounterTime;
	private TextMesh m_RewardAmountTextMesh;

	public bool Started { get{ return m_Started; } }
	
	public float FinalValue { set{ m_FinalValue = value; } }

	public bool IsTime { set{ m_IsTime = value; } }
	
	/// <summary>
	/// The value must contain a colon. Text before it becomes the label with the colon kept, and
	/// text after it is the amount template holding [AMOUNT]. The label is first measured with the
	/// amount appended and shifted left by the amount's half-width, then reset to the label alone,
	/// and the amount is placed at its right edge.
	/// </summary>
	public string RewardText
	{
		set
		{
			string [] replaceText = value.Split(new char[]{':'});
			m_RewardText = replaceText[0] + ':';
			m_AmountText = replaceText[1];
			
			Transform rewardText = gameObject.transform.FindChild("summaryRewardText");
			Transform rewardAmount = gameObject.transform.FindChild("summaryRewardAmountText");

			m_RewardAmountTextMesh = rewardAmount.GetComponentInChildren<TextMesh>();
			m_RewardAmountTextMesh.text = getReplacedAmountText(m_FinalValue);
			
			rewardText.GetComponent<TextMesh>().text = m_RewardText + getReplacedAmountText(m_FinalValue);
			
			float boundsExtent = rewardText.renderer.bounds.extents.x;
			float amountExtent = rewardAmount.renderer.bounds.extents.x;
			
			Vector3 fatherPos = rewardText.transform.position;
			rewardText.position = new Vector3(fatherPos.x - amountExtent, fatherPos.y, 0.0f);
			
			
			rewardText.GetComponent<TextMesh>().text = m_RewardText;
			
			boundsExtent = rewardText.renderer.bounds.max.x;
			
			fatherPos = rewardText.transform.position;
			rewardAmount.position = new Vector3(boundsExtent, fatherPos.y, 0.0f);
		}
	}
	
	private void Start()
	{
		m_DeltaTime = 0f;
		m_Started = false;
		m_FinalValue = 0f;
	}
	
	private void Update()
	{
		if(m_Started)
		{
			// m_DeltaTime is the elapsed fraction of m_CounterTime. For example, start 0,
			// difference 1000 and counter time 2 s gives ceil(1000 × 0.25) = 250 after 0.5 s. On
			// reaching the final value the text is clamped to it and counting stops.
			m_DeltaTime += Time.deltaTime / m_CounterTime;
			float curValue = m_StartValue + Mathf.CeilToInt((m_DifferenceValue * m_DeltaTime));
			if(curValue < m_FinalValue)
			{
				setAmountText(curValue);
			}
			else
			{
				setAmountText(m_FinalValue);
				m_Started = false;
			}
		}
	}
	
	public void startCounter(float startValue, float finalValue, bool isTime, float counterSpeed, out float timeInSeconds)
	{
		m_IsTime = isTime;
		m_FinalValue = finalValue;
		m_StartValue = startValue;
		m_DeltaTime = 0f;
		m_DifferenceValue = finalValue - startValue;
		if(m_DifferenceValue < 0.0f)
			m_DifferenceValue = 0.0f;
			
		// Counting runs at least 100 units per second but never longer than counterSpeed seconds.
		// Difference 50 with speed 2 takes 0.5 s, and difference 1000 takes 2 s. A zero or
		// negative difference gives 0 s, so the counter never starts.
		if(m_DifferenceValue < (counterSpeed * 100))
			m_CounterTime = m_DifferenceValue / 100;
		else
			m_CounterTime = counterSpeed;
			
		setAmountText(m_StartValue);
		
		if(m_CounterTime > 0.0f)
			m_Started = true;
		
		timeInSeconds = m_CounterTime;
		
		if(Singleton<AudioManager>.Instance.IsPlayingFX("gui_points_count"))
			Singleton<AudioManager>.Instance.StopFX("gui_points_count");
			
		Singleton<AudioManager>.Instance.PlayFX("gui_points_count", transform);
	}
	
	public void onCounterEnd()
	{
		if(Singleton<AudioManager>.Instance.IsPlayingFX("gui_points_count"))
			Singleton<AudioManager>.Instance.StopFX("gui_points_count");
			
		Singleton<AudioManager>.Instance.PlayFX("gui_points_counted", transform);
		
		// Display line effect
		if(SummaryLineEffect != null)
		{
			SummaryLineEffect.transform.position = transform.position + new Vector3(3f, 10);
			StartCoroutine(Utils.PlayEffect(SummaryLineEffect, false));
		}
	}
	
	public void instantShow()
	{
		m_Started = false;
		setAmountText(m_FinalValue);
		onCounterEnd();
	}
	
	private void setAmountText(float val)
	{
		m_RewardAmountTextMesh.text = getReplacedAmountText(val);
	}
	
	private string getReplacedAmountText(float val)
	{
		// Non-time values are truncated to int.
		if(!m_IsTime)
			return replaceString(m_AmountText, ((int)val).ToString());
		else
			return replaceString(m_AmountText, Utils.TimeToString(val));
	}
	
	/// <summary>
	/// Keeps the text before [AMOUNT], appends the value and drops anything after the placeholder.
	/// The template must contain [AMOUNT], since IndexOf otherwise returns -1 and Remove throws.
	/// </summary>
	private string replaceString(string str, string into)
	{
		int length = str.IndexOf("[AMOUNT]");
		str = str.Remove(length);
		
		str += into;
		
		return str;
	}
}
