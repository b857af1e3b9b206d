/*
 * Displays the level's bonus design goal with a status dot and a label color, re-evaluated after
 * each plant action. On tablets the label shows the goal's own text and the collider is disabled;
 * otherwise the label switches to a mobile font and shows a generic bonus-goal text.
 * CheckBonusDesign maps the current result to MarkComplete, MarkFailed or MarkNeutral. The first
 * two change the color, and on tablets play a particle effect, only when the state actually
 * changes; only completion plays a sound.
 */
using UnityEngine;

public class GoalBonus : MonoBehaviour
{
	public Font m_BonusMobileFont;

	GuiBehavior 	m_Beh;
	GuiBehavior 	m_Dot;
	GuiResizable 	m_Background;
	bool m_Completed;	
	bool m_Neutral;
	bool m_Failed;
	
	void Start()
	{
		m_Beh = gameObject.GetComponent<GuiBehavior>();
		m_Background = gameObject.GetComponent<GuiResizable>();
		
		foreach(Transform child in transform) {
			switch(child.name) {
			case "dot":
				m_Dot = child.GetComponent<GuiBehavior>();
				break;
			}
		}
		
		// Text is assigned after m_Beh is fetched, because the Text setter does nothing while
		// m_Beh is null.
		if (MobileUtils.IsTablet) {			
			this.Text = Singleton<LangManager>.Instance.GetGoalText(Singleton<LevelManager>.Instance.CurrentLevel.BonusDesignGoal); 
			gameObject.collider2D.enabled = false;
		} else {			
			m_Beh.Label.characterSize = 7;
			m_Beh.Label.fontSize = 35;
			m_Beh.Label.transform.position += new Vector3(-1,-2);		
			m_Beh.Label.font = m_BonusMobileFont;
			m_Beh.Label.renderer.material = m_BonusMobileFont.material;			
			gameObject.GetComponent<GuiResponsive>().Offset = new Vector2(0,34);
			this.Text = Singleton<LangManager>.Instance.GetText("bonusGoal"); 
		}
		
		Singleton<EventManager>.Instance.Bind(GameEvent.PlantActionFinished, this, delegate(object param) {
			CheckBonusDesign();
		});
		
		// Starts neutral until the first plant action triggers an evaluation.
		MarkNeutral();
	}
	
	void OnDestroy()
	{
		if ((bool)Singleton<EventManager>.Instance) //check if invalid
			Singleton<EventManager>.Instance.Unbind(this);
	}
	
	void CheckBonusDesign()
	{
		BonusResult result = BonusDesignGoals.CurrentResult();
		
		switch(result) {
		case BonusResult.Complete:
			MarkComplete();
			break;
		case BonusResult.Fail:
			MarkFailed();
			break;
		default:
			MarkNeutral();
			break;
		}
	}
		
	public void MarkNeutral()
	{
		m_Dot.FrameGlobal = 0; //yellow
		m_Completed = false;
		m_Failed = false;
		
		m_Beh.Label.color = new Color(1,1,0.4f);
	}
	
	public void MarkComplete()
	{
		// The dot frame is set on every call, but the color, sound and effect below run only on a
		// change into the completed state.
		m_Dot.FrameGlobal = 1; //green
		
		if (m_Completed) return;
		m_Completed = true;
		m_Failed = false;
		
		m_Beh.Label.color = new Color(0.4f,1.0f,0.4f);
		Singleton<AudioManager>.Instance.PlayFX("g_goal_bonus_complete");
		
		if (MobileUtils.IsTablet) {
			GameObject fxInstance = Instantiate(IngameMenu.Instance.m_GoalEffectPrefab) as GameObject;			
			PlayGoalEffect(fxInstance.GetComponentInChildren<ParticleSystem>());
		}
		
	}
	
	public void MarkFailed()
	{
		m_Dot.FrameGlobal = 2; //red
		
		if (m_Failed) return;
		m_Completed = false;
		m_Failed = true;
		
		m_Beh.Label.color = new Color(1f,0.4f,0.4f);	
		
		if (MobileUtils.IsTablet) {
			GameObject fxInstance = Instantiate(IngameMenu.Instance.m_GoalEffectPrefab) as GameObject;			
			PlayGoalEffect(fxInstance.GetComponentInChildren<ParticleSystem>());
		}
	}
	
	public string Text
	{
		set {
			if (m_Beh == null)
				return;
			
			m_Beh.Label.text = value;
			
			//resize background
			var size = Utils.GetPixelSize(m_Beh.Label);			
			// The background width follows the label's measured pixel width less 5.
			size.x -= 5;
			m_Background.PixelContentSize = new Vector2(size.x, m_Background.PixelContentSize.y);
			
			//adjust dot flag
			var dotFlag = m_Beh.FindChild("dot");
			
			if(dotFlag != null)
			{
				// Places the dot past the background's right edge by 0.2 of its sprite width.
				dotFlag.transform.position = new Vector3(gameObject.transform.position.x + m_Background.PixelContentSize.x/2 + ((dotFlag.renderer as SpriteRenderer).sprite.rect.width)*0.2f, 
														 gameObject.transform.position.y,
														 dotFlag.transform.position.z);	
			}
			
			//adjust responsive
			var responsive = gameObject.GetComponent<GuiResponsive>();			
			// Shifts the responsive anchor left by half the content width plus 0.9 of the dot
			// sprite width, less 10.
			responsive.Offset = new Vector2(-m_Background.PixelContentSize.x / 2 - ((dotFlag.renderer as SpriteRenderer).sprite.rect.width)*0.9f + 10, responsive.Offset.y);
			
		}
	}
	
	
	public void PlayGoalEffect(ParticleSystem fx)
	{
		Transform label = transform.FindChild("label");
		// The effect starts at the label's left edge, found as its bounds center minus its half
		// width.
		Vector3 position = label.renderer.bounds.center;
		position.x -= label.renderer.bounds.extents.x;
		fx.transform.position = position;
		StartCoroutine(Utils.PlayEffect(fx, true));
	}
}
