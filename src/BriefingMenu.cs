/*
 * Builds and runs a briefing panel. On wake it places itself, hides every renderer and collider,
 * and fills its title, story, head portrait, bonus clue and button from language text keyed by the
 * level ID. Except on tablets, it also listens for goal updates and level start. Goal rows come
 * from a public initGoals call, which instantiates one prefab per goal and lays them out with
 * updateGoals; later goal changes only set a flag, and the layout is redone on the next show. show
 * enables the panel and fades it in, and the button's click calls hide, which disables everything
 * again and notifies the in-game menu.
 */
using UnityEngine;
using System.Collections.Generic;

public class BriefingMenu : MonoBehaviour
{
	public GameObject m_BriefGoalPrefab;
	public List<Sprite> m_Heads;
	public float m_BriefFadeTime;
	public float m_BriefGoalScale;
	/// <summary>
	/// Written to the world position in Awake.
	/// </summary>
	public Vector2 m_InitPosition;	
	
	private GameObject[] m_GoalsObjects;
	private string m_LevelID;
	private bool m_IsBonusDesignGoal;
	/// <summary>
	/// m_ScaleX and m_ScaleY are the root's local scale multiplied by m_BriefGoalScale; updateGoals
	/// multiplies its spacing and offsets by them.
	/// </summary>
	private float m_ScaleY;
	private float m_ScaleX;
	/// <summary>
	/// Rows available for goals: 3 when a bonus clue is shown, 4 otherwise. More goals than this
	/// switch updateGoals to its two-per-row layout.
	/// </summary>
	private int m_MaxLines;
	private int m_NumberOfGoals;
	private List<Goal> m_Goals;
	/// <summary>
	/// Set by GoalUpdated when goal text may have changed widths; show then reruns updateGoals once
	/// and clears it.
	/// </summary>
	private bool m_UpdateRequired;
	
	void Awake()
	{	
		m_UpdateRequired = false;
		
		transform.position = m_InitPosition;
		m_LevelID = LevelManager.Instance.LevelID;
		// True when the current level has a non-empty bonus design goal. This picks the bonus
		// text, the row limit, the vertical offset of the goals and whether the bonus frame stays
		// hidden.
		m_IsBonusDesignGoal = LevelManager.Instance.CurrentLevel.BonusDesignGoal != string.Empty;
		
		m_ScaleX = gameObject.transform.localScale.x * m_BriefGoalScale;
		m_ScaleY = gameObject.transform.localScale.y * m_BriefGoalScale;
		
		// Hidden from the start; only show turns renderers and colliders on.
		hideComponents();
		
		// Children are matched by exact name; a child with any other name is left as it is.
		foreach (Transform child in gameObject.transform) {
			switch (child.name) {
			case "briefBonus":
				setBriefBonus(child);
				break;
			case "briefTitle":
				setBriefTitle(child);
				break;
			case "briefIntroFrameLong":
				setBriefStory(child);
				setBriefHead(child);
				break;
			case "button":
				setBriefButton(child);
				break;
			}
		}
		
		// On tablets no handlers are bound, so goal changes never reach this panel and the button
		// keeps its "begin" label.
		if (!MobileUtils.IsTablet) {
			EventManager.Instance.Bind(
				GameEvent.GoalUpdated,
				this,
				delegate(object param) {
					GoalUpdated(param as Goal);
				});
			EventManager.Instance.Bind(
				GameEvent.LevelStarted,
				this,
				delegate(object param) {
					OnLevelStarted();
				});
		}
	}
	
	void Start()
	{}
	
	void Update()
	{}
	
	private void setBriefTitle(Transform briefObject)
	{
		var langManager = LangManager.Instance;
		
		// The "briefChapterTitle" template has its [CHAPTER], [NUMBER] and [TITLE] tags replaced
		// by the "chapter" text and the level's "_number" and "_title" texts.
		var briefText = langManager.GetText("briefChapterTitle");
		briefText = briefText.Replace("[CHAPTER]", langManager.GetText("chapter"));
		briefText = briefText.Replace("[NUMBER]", langManager.GetText(m_LevelID + "_number"));
		briefText = briefText.Replace("[TITLE]", langManager.GetText(m_LevelID + "_title"));
		
		briefObject.GetComponentInChildren<TextMesh>().text = briefText;
	}

	private void setBriefStory(Transform briefObject)
	{
		var langManager = LangManager.Instance;
		
		float w = 420;
		// Passes the level's "_briefing" text and a width of 420 to Utils.SetText.
		Utils.SetText(briefObject.GetComponentInChildren<TextMesh>(), langManager.GetText(m_LevelID + "_briefing"), w);
	}
	
	private void setBriefHead(Transform briefObject)
	{
		// The portrait is chosen by sprite name, "brief" + the level's Head + "Long". The first
		// sprite in m_Heads with that name is used; with no match the sprite is left unchanged.
		string spriteName = "brief" + LevelManager.Instance.CurrentLevel.Head + "Long";
		
		Transform briefHead = briefObject.FindChild("briefHead");
		foreach (Sprite briefHeadSprite in m_Heads) {
			if (briefHeadSprite.name == spriteName) {
				briefHead.GetComponent<SpriteRenderer>().sprite = briefHeadSprite;
				break;
			}
		}
	}
	
	private void setBriefBonus(Transform briefObject)
	{
		var langManager = LangManager.Instance;
		
		// Without a bonus goal the text is left untouched, and showComponents later hides this
		// frame and its text.
		if (m_IsBonusDesignGoal)
		{
			var bonusText = langManager.GetGoalText(LevelManager.Instance.CurrentLevel.BonusDesignGoal);
			briefObject.GetComponentInChildren<TextMesh>().text = langManager.GetText("briefBonusGoalClue") + " " + bonusText;
		}
	}
	
	private void setBriefButton(Transform briefObject)
	{
		var langManager = LangManager.Instance;
		
		string text = langManager.GetText("briefButtonBegin");
		briefObject.GetComponentInChildren<TextMesh>().text = text;
		// Clicking the button closes the panel through hide.
		briefObject.GetComponent<GuiBehavior>().OnMouseClick += (o) =>
		{
			hide();
		};
	}
	
	/// <summary>
	/// Must run before show or any GoalUpdated, since both use the arrays it fills.
	/// </summary>
	public void initGoals(List<Goal> goals)
	{
		m_NumberOfGoals = goals.Count;
		m_GoalsObjects = new GameObject[m_NumberOfGoals];
		m_Goals = goals;
		m_UpdateRequired = false;
		
		m_MaxLines = m_IsBonusDesignGoal ? 3 : 4;
		
		for( int i=0; i<m_NumberOfGoals; ++i )
		{
			m_GoalsObjects[i] = Instantiate(m_BriefGoalPrefab) as GameObject;
			m_GoalsObjects[i].transform.parent = gameObject.transform;
			m_GoalsObjects[i].transform.localScale = new Vector3(m_BriefGoalScale, m_BriefGoalScale, 0);
			
			m_GoalsObjects[i].GetComponentInChildren<TextMesh>().text = goals[i].Text;
		}

		// Layout runs while renderers are still disabled, and each goal's own components are then
		// hidden until showComponents shows them again.
		updateGoals();
		
		for( int i=0; i<m_NumberOfGoals; ++i ) 
			m_GoalsObjects[i].GetComponentInChildren<BriefGoal>().ShowComponents( false );
	}
	
	/// <summary>
	/// Positions every goal object in world space from the panel's current position. It needs at
	/// least one goal, because it reads the sprite bounds of m_GoalsObjects[0].
	/// </summary>
	private void updateGoals()
	{
		var relPosition = gameObject.transform.position;
		// Each row sits 30 units times m_ScaleY below the previous one.
		var relStep = new Vector3(0, -30 * m_ScaleY, 0);
		
		var spriteBounds = m_GoalsObjects[0].GetComponentInChildren<SpriteRenderer>().renderer.bounds;
		Vector3 extImage = spriteBounds.extents;
		
		// Only the x extent of the goal sprite is kept, so adding or subtracting it shifts goals
		// horizontally.
		extImage.y = extImage.z = 0;
		
		int numRows = 1;
		
		// standard layout
		if (m_MaxLines >= m_NumberOfGoals)
		{
			for (int i = 0; i < m_NumberOfGoals; ++i)
			{
				Vector3 extTextMesh = m_GoalsObjects[i].GetComponentInChildren<TextMesh>().renderer.bounds.extents;
				
				// Goal i is placed i rows down, then moved left by its text's half-width plus 5.
				m_GoalsObjects[i].transform.position = relStep * i + relPosition;
				m_GoalsObjects[i].transform.position -= new Vector3(extTextMesh.x + 5f, 0, 0);
			}
			numRows = m_NumberOfGoals;
		}
		else
		{
			float rowWidth = 0.0f;
			// The usable row width is the "briefBgLong" child's width minus 40; counter counts
			// goals in the current row.
			float rowWidthMax = transform.FindChild("briefBgLong").renderer.bounds.size.x - 40;
			int counter = 0;
			Vector3 spacing = new Vector3(10 * m_ScaleX, 0, 0);
			
			for (int i = 0; i < m_NumberOfGoals; ++i)
			{
				// Zeroed first so that adding relPosition below gives a position relative to the
				// current row.
				m_GoalsObjects[i].transform.position = new Vector3(0, 0, 0);
				var img = m_GoalsObjects[i].transform.GetComponentInChildren<MeshRenderer>();
				// A goal's half-width is its root renderer extent plus its first MeshRenderer
				// child's extent; curWidth doubles it.
				float extTextMesh = m_GoalsObjects[i].transform.renderer.bounds.extents.x + img.renderer.bounds.extents.x;
				
				float curWidth = 2.0f * extTextMesh;
				
				// Opens a new row when the goal would overflow the row or the row already holds
				// two goals. Example: goals 0 and 1 fit in row one; goal 2 meets counter == 2 and
				// starts row two with counter reset. A first goal wider than the row also opens a
				// new row, leaving the earlier row empty.
				if ((curWidth + rowWidth + spacing.x > rowWidthMax) || (counter == 2))
				{
					numRows++;
					relPosition += relStep;
					counter = 0;
					rowWidth = 0;
				}
				else
				{
					// When a second goal fits, the row's first goal is moved left by this goal's
					// half-width plus spacing, minus the sprite's x extent, making room on its
					// right.
					if (counter == 1)
					{
						var difference = new Vector3(extTextMesh, 0, 0);
						difference += spacing;
						difference -= extImage;
						
						m_GoalsObjects[i - 1].transform.position -= difference;
					}
				}
				
				counter++;
				m_GoalsObjects[i].transform.position += relPosition;
				
				// The second goal in a row is placed just right of the first goal's
				// "briefGoalText" bounds, plus spacing and the sprite's x extent, at the row's y.
				if (counter == 2)
				{
					var widthSecond = m_GoalsObjects[i - 1].transform.FindChild("briefGoalText").renderer.bounds.max;
					widthSecond += spacing + extImage;
					widthSecond.y = relPosition.y;
					widthSecond.z = 0;
					m_GoalsObjects[i].transform.position = widthSecond;
				}
				else
				{
					// A first goal in a row is shifted left by its half-width, and its width
					// counts toward the row.
					var difference = new Vector3(extTextMesh, 0, 0);
					m_GoalsObjects[i].transform.position -= difference;
					rowWidth += curWidth;
				}
			}
		}
		
		float yOffsetIfClue = -73;
		float yOffsetIfNoClue = -98;
		// Example: with m_ScaleY 1 and no bonus clue, 4 rows give -98 - (-30 * 2) = -38. Each
		// extra row lifts the whole block by 15 units, half a row step.
		Vector3 posOffset = new Vector3(0, (m_IsBonusDesignGoal) ? yOffsetIfClue : yOffsetIfNoClue, 0);
		posOffset.y *= m_ScaleY;
		posOffset.y -= relStep.y * (numRows / 2f);
		
		for (int i = 0; i < m_NumberOfGoals; ++i)
			m_GoalsObjects[i].transform.position += posOffset;
	}
	
	public void show()
	{
		// Renderers are enabled first, then any pending relayout from GoalUpdated runs once.
		showComponents();
		if (m_UpdateRequired)
		{
			updateGoals();
			m_UpdateRequired = false;
		}
		// Clears the tooltip target when the panel opens.
		IngameMenu.Instance.Tooltip.Target = null;
		// Fades from alpha 0 over m_BriefFadeTime; ignoretimescale lets the fade run even when
		// Time.timeScale is 0.
		iTween.FadeFrom(gameObject, iTween.Hash("alpha", 0f, "time", m_BriefFadeTime, "ignoretimescale", true));
		Singleton<AudioManager>.Instance.PlayFX("gui_dialog_open", transform);
	}
	
	public void hide()
	{
		hideComponents();
		IngameMenu.Instance.OnHiddenBriefingMenu();
		Singleton<AudioManager>.Instance.PlayFX("gui_dialog_close", transform);
	}
	
	private void showComponents()
	{
		var renderers = gameObject.GetComponentsInChildren<Renderer>();
		foreach(var r in renderers)
			r.enabled = true;
		
		foreach (BriefGoal briefGoal in transform.GetComponentsInChildren<BriefGoal>())
			briefGoal.ShowComponents( true );
		
		var colliders = gameObject.GetComponentsInChildren<PolygonCollider2D>();
		foreach(var c in colliders)
			c.enabled = true;
		
		// Enabling all renderers above also turned on the bonus frame; without a bonus goal, it
		// and its text are switched off again.
		if (!m_IsBonusDesignGoal) {
			var briefBonusHeadObj = gameObject.transform.FindChild("briefBonus");
			briefBonusHeadObj.renderer.enabled = false;
			briefBonusHeadObj.GetComponentInChildren<MeshRenderer>().renderer.enabled = false;
		}
	}
	
	private void hideComponents()
	{
		// Disables every child renderer and PolygonCollider2D, goal objects included, so nothing
		// shows or collides until showComponents runs.
		var renderers = gameObject.GetComponentsInChildren<Renderer>();
		foreach(var r in renderers)
			r.enabled = false;
		
		var colliders = gameObject.GetComponentsInChildren<PolygonCollider2D>();
		foreach(var c in colliders)
			c.enabled = false;
	}
	
	private void OnDestroy() {
		// Removes every binding made for this component, but only while the EventManager instance
		// still exists.
		if (Singleton<EventManager>.Instance != null) {
			Singleton<EventManager>.Instance.Unbind(this);
		}
	}
	
	private void GoalUpdated(Goal goal) {
		m_UpdateRequired = true;
		
		// Finds the slot by comparing each stored goal with ==. The text and completion flag at
		// that index are updated, while positions wait for the next show.
		int i = m_Goals.FindIndex(o => o == goal);
		
		m_GoalsObjects[i].GetComponentInChildren<TextMesh>().text = goal.Text;
		m_GoalsObjects[i].GetComponentInChildren<BriefGoal>().Complete = goal.Completed;
	}
	
	private void OnLevelStarted() {
		var langManager = LangManager.Instance;
		
		string text = langManager.GetText("briefButtonContinue");
		// Once the level has started, the button label changes from the "briefButtonBegin" text to
		// the "briefButtonContinue" text.
		transform.FindChild("button").GetComponentInChildren<TextMesh>().text = text;
	}
}
