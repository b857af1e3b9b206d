/*
 * A level goal shown as a label with a point marker and a cross-out line. Initialize makes either
 * a gather goal, which reads the current resource amount on each ResourceChanged event, or a heal
 * goal, which counts matching finished objects up on ObjectActionFinish and down on
 * ObjectDestroyed. Every change goes through UpdateInternal, which marks completion once, reopens
 * the goal when the amount falls back, redraws the text and fires GoalUpdated. Completing the last
 * open goal finishes the level through GameWorld.
 */
using UnityEngine;
using System;

public class Goal : StateBehaviour
{
	
	/// <summary>
	/// This gap is added after the point and the label in the width that UpdateText returns.
	/// </summary>
	protected static float m_GoalOffsetX = 16;
	protected GameObject m_Point;
	protected GameObject m_Cross;
	protected TextMesh m_Text;
	
	public string m_Type;
	public string m_Subtype;
	
	public bool Completed	{ get { return m_Completed; } }
	
	protected int m_Amount;
	protected int m_AmountRequired;
	protected bool m_Completed;
	
	public string Text { get { return m_Text.text; } }
	
	public enum GoalType
	{
		Heal,
		Gather,
	}
	
	protected GoalType m_GoalType;
	
	void Start()
	{
		// UpdateText needs all three children, found here by the names point, cross and label.
		foreach (Transform child in transform)
		{
			switch (child.name)
			{
			case "point": m_Point = child.gameObject; break;
			case "cross": m_Cross = child.gameObject; break;
			case "label": m_Text = child.GetComponent<TextMesh>(); break;
			}
		}
		
		m_Completed = false;
		
		UpdateText();
	}
	
	public virtual void Initialize(string type, string subtype, int amountRequired)
	{
		// The match ignores case, so "Gather" or "GATHER" makes a gather goal; any other type is
		// treated as a heal goal.
		if (string.Equals(type, "gather", StringComparison.CurrentCultureIgnoreCase))
		{
			m_GoalType = GoalType.Gather;
			Singleton<EventManager>.Instance.Bind(GameEvent.ResourceChanged, this, delegate(object param) { UpdateInternal(); });
		}
		else
		{
			EventManager em = Singleton<EventManager>.Instance;
            em.Bind(GameEvent.ObjectActionFinish, this, delegate(object param) { Increment(param as ObjectBase); });
            em.Bind(GameEvent.ObjectDestroyed, this, delegate(object param) { Decrement(param as ObjectBase); });

			m_GoalType = GoalType.Heal;
		}
		
		
		
		m_Type = type;
		m_Subtype = subtype;
		m_AmountRequired = amountRequired;
		m_Amount = 0;
		m_Completed = false;
	}
	
	public override string UniqueID
	{
		get { return string.Format("{0}_{1}_{2}", m_Type, m_Subtype, m_AmountRequired); }
	}
	
	public override void Save(StateContext ctx)
	{
		base.Save(ctx);
		ctx["completed"] = m_Completed;
		ctx["amount"] = m_Amount;
	}
	
	public override void Load(StateContext ctx)
	{
		base.Load(ctx);
		m_Completed = Convert.ToBoolean(ctx["completed"]);
		m_Amount = Convert.ToInt32(ctx["amount"]);
		// The completion check is rerun without replaying OnComplete, because m_Completed is
		// already restored.
		UpdateInternal();
	}
	
	void OnDestroy()
	{
		if (Singleton<EventManager>.Instance)
            Singleton<EventManager>.Instance.Unbind(this);
	}
	
	private void OnComplete()
	{
		// Sound effect: Complete
        AudioManager audioManager = Singleton<AudioManager>.Instance;
        while (audioManager.IsPlayingFX("g_goal_complete"))
            audioManager.StopFX("g_goal_complete");
        audioManager.PlayFX("g_goal_complete");
		
		// The level finishes only when the in-game menu reports every goal done; completing an
		// earlier goal just plays the sound.
		if (IngameMenu.Instance.AreGoalsCompleted())
		{
			GameWorld.Instance.OnLevelFinished();
		}
		
		if (MobileUtils.IsTablet)
		{
			GameObject fx = Instantiate(IngameMenu.Instance.m_GoalEffectPrefab) as GameObject;
			PlayGoalEffect(fx.GetComponentInChildren<ParticleSystem>());
		}
	}
	
	public virtual void UpdateInternal()
	{
		if (m_GoalType == GoalType.Gather)
		{
			ResourceManager resourceManager = Singleton<ResourceManager>.Instance;
			// Gather goals overwrite the amount with the current stock, so spending resources can
			// drop it below the requirement and reopen the goal.
			m_Amount = resourceManager.GetResource(resourceManager.ConvertToResource(m_Subtype));
		}
		
		// Check for Complete
		if (m_Amount >= m_AmountRequired)
		{
			// This flag makes OnComplete run once each time the requirement is crossed, not on
			// every update above it.
			if(!m_Completed)
			{
				m_Completed = true;
				OnComplete();
			}
		}
		else if (m_Completed)
		{
			Reopen();
		}
		
		UpdateText();
		Singleton<EventManager>.Instance.Trigger(GameEvent.GoalUpdated, this);
	}
	
	private void Reopen()
	{
		m_Completed = false;
		
		// Reopening plays the same tablet effect as completing, but no sound.
		if (MobileUtils.IsTablet)
		{
			GameObject fx = Instantiate(IngameMenu.Instance.m_GoalEffectPrefab) as GameObject;
			PlayGoalEffect(fx.GetComponentInChildren<ParticleSystem>());
		}
	}
	
	public float UpdateText()
	{
		// Make sure the shown amount doesn't overshoot.
		m_Text.text = Singleton<LangManager>.Instance.GetGoalText(m_Type, m_Subtype, Mathf.Min(m_Amount, m_AmountRequired), m_AmountRequired, false, true);
		
		// recalculate the goal text and the cross over text
		Vector2 currentTextSize = Utils.GetPixelSize(m_Text); 
		// The cross is placed half the label's width to the right of the label's position and
		// raised by 15 percent of its height.
		m_Cross.transform.position = new Vector3(m_Text.transform.position.x + currentTextSize.x * 0.5f,
			m_Text.transform.position.y + currentTextSize.y * 0.15f,
			m_Text.transform.position.z );
		
		// recalculate the scale of the cross texture to fit the goal text
		m_Cross.transform.localScale = new Vector3((currentTextSize.x / (m_Cross.renderer as SpriteRenderer).sprite.rect.width),
			m_Cross.transform.localScale.y,
			m_Cross.transform.localScale.z );
		
		// recalculate the setting circle position to always stay left from/in front of goal text  
		m_Point.transform.position = new Vector3(Mathf.Round(m_Text.transform.position.x - m_Point.renderer.bounds.extents.x * 2),
			Mathf.Round(m_Text.transform.position.y + currentTextSize.y * 0.15f),
			m_Text.transform.position.z ); 
		
		if (MobileUtils.IsTablet)
		{
			// On tablets the cross shows only while the amount meets the requirement.
			Utils.SetVisible(m_Cross, m_AmountRequired <= m_Amount);
		}
		
		// The returned width is the label's width plus the point's width plus the 16-unit gap;
		// extents of 40 and 5 give 80 + 10 + 16 = 106.
		return m_Text.renderer.bounds.extents.x * 2 + m_Point.renderer.bounds.extents.x * 2 + m_GoalOffsetX;
	}
	
	public void Increment (ObjectBase obj)
	{
		LevelObject levelObject = obj.gameObject.GetComponent<LevelObject>();
        BalanceManager.ObjectData data = levelObject.Balance;

        bool matched = false;
		
		// Only count fully built objects as for the goal
		if (obj.getRemainingWaterCost () != 0) return;
		// Some objects should not be added to the goalobject, although they've been fixed =)
		if (obj.IgnoreGoal()) return;
		
		// An empty subtype matches any object; otherwise the balance ID, the base ID or the whole
		// goal type must equal the subtype.
		if (m_Subtype == string.Empty || m_Subtype == levelObject.BalanceID || m_Subtype == data.BaseId || data.GoalType == m_Subtype)
        {
            matched = true;
        }
		
		// The goal type may list several words separated by spaces, and matching any one is
		// enough, so type "a b" counts for subtype "b".
		string[] words = data.GoalType.Split(' ');
        foreach (string word in words) {
            if (word == m_Subtype)
            {
                matched = true;
            }
        }
		
        if (matched)
        {
            // One matching object adds exactly one, however many of the rules matched.
            m_Amount++;
            UpdateInternal();
        }
	}
	
	public void Decrement(ObjectBase obj)
	{
		LevelObject levelObject = obj.gameObject.GetComponent<LevelObject>();
        BalanceManager.ObjectData data = levelObject.Balance;

        bool matched = false;
		
		// Only count fully built objects as for the goal
		if (obj.getRemainingWaterCost () != 0) return;
		// Objects that Increment never counted are not taken off either
		if (obj.IgnoreGoal()) return;
		
		if (m_Subtype == string.Empty || m_Subtype == levelObject.BalanceID || m_Subtype == data.BaseId || data.GoalType == m_Subtype)
        {
            matched = true;
        }
		
		string[] words = data.GoalType.Split(' ');
        foreach (string word in words) {
            if (word == m_Subtype)
            {
                matched = true;
            }
        }
		
        if (matched)
        {
            // The amount can fall below the requirement here, and UpdateInternal then reopens a
            // completed goal.
            m_Amount--;
            UpdateInternal();
        }
	}
	
	public void PlayGoalEffect(ParticleSystem fx)
	{
		// Start play explosion!
		Vector3 pos = m_Point.renderer.bounds.center;
		// The effect is placed 2 units below the point's center.
		pos.y -= 2.0f;
		fx.transform.position = pos;
		StartCoroutine(Utils.PlayEffect(fx, true));
	}
}
