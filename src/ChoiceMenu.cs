/*
 * Drives a radial menu of three choice buttons around a selected plant, where the player picks a
 * build level. Setting Target or calling Show refreshes which buttons appear and, for a newly
 * selected plant, fans them out around it. A chosen level goes to the plant's BuildByChoice and
 * the menu closes, as it also does on a click elsewhere or on Target = null. A menu shown disabled
 * is rechecked on resource and action-finish events and becomes clickable once the plant can act.
 */
using UnityEngine;
using System;

public class ChoiceMenu : MonoBehaviour
{
	[Serializable]
	public class ChoiceSet
	{
		public string Name;
		public Sprite[] Icons; 
	}
	
	public GameObject m_Button;
	public float m_Radius;
	
	public ChoiceSet[] m_ChoiceSets;
	
	private ChoiceMenuBtn[] m_Buttons;

	private Plant m_Target;
	private bool m_InactiveVersion;

    private ChoiceSet m_ActualSet;
	private bool m_Enabled = true;
	
	/// <summary>
	/// These are tutorial switches: the first stops outside clicks, and clicks on buttons, from
	/// closing the menu, and the second makes every choice be ignored.
	/// </summary>
	public bool TutorialBlockChoiceMenu { get; set; }
	public bool TutorialBlockButtons { get; set; }
	
	public Plant Target
	{
		get
		{
			return m_Target;
		}
		set
		{
			if (value != null)
				Show(value);
			else
				Hide();
		}
	}

    public ChoiceSet ActualSet
    {
        get { return m_ActualSet; }
        set
        {
            m_ActualSet = value;
            RefreshSet();
        }
    }
	
    public string ActualSetName
    {
        get { return m_ActualSet != null ? m_ActualSet.Name : string.Empty; }

        // An unknown name leaves the current set unchanged and skips the icon refresh.
        set
        {
            foreach (var cs in m_ChoiceSets)
            {
                if (cs.Name == value)
                {
                    m_ActualSet = cs;
                    RefreshSet();
                    break;
                }
            }
        }
    }
	
	protected void Awake()
	{
		//instantiate choice buttons
		m_Buttons = new ChoiceMenuBtn[3]; //hardcoded -> we support 3 buttons for now
		for (int a = 0; a < m_Buttons.Length; ++a)
		{
			m_Buttons[a] = ((GameObject) Instantiate(m_Button)).GetComponent<ChoiceMenuBtn>();
		}

        // This needs m_ChoiceSets to have at least one entry; the property setter applies that
        // set's icons and hides the new buttons.
        ActualSet = m_ChoiceSets[0];
		TutorialBlockChoiceMenu = false;
		
		//manage the update of the options
		EventManager eventManager = Singleton<EventManager>.Instance;
		eventManager.Bind(GameEvent.ObjectActionFinish, this, obj => UpdateInternal());
		eventManager.Bind(GameEvent.ResourceChanged, this, obj => UpdateInternal());
	}
	
	public void Hide()
	{
		//hide all the buttons
		foreach (var button in m_Buttons)
		{
			button.hide();
		}
		
		//reset some values
		m_Target = null;
	}

	protected void UpdateInternal()
	{
        // Only a menu shown with enabled false is rechecked. Once the plant's field is reachable,
        // the plant has enough human resources and it can afford the action, ShowButtons runs with
        // its default and makes the choices clickable.
        if (m_Target == null || !m_InactiveVersion)
            return;
		
		if (!m_Target.ParentField.IsReachable)
			return;
		if (!m_Target.hasEnoughHumanResorces())
			return;
		if (!m_Target.canAffordAction(false))
			return;
		
        ShowButtons();
	}

    protected void RefreshSet()
    {
        if (m_ActualSet == null)
            return;

        // Icons must not outnumber the three buttons, because index i addresses m_Buttons
        // directly; each touched button is reparented under this menu and hidden.
        for (var i = 0; i < m_ActualSet.Icons.Length; ++i)
        {
            var button = m_Buttons[i];

            foreach (Transform child in button.transform)
            {
                if (child.name == "icon")
                {
                    ((child.renderer as SpriteRenderer)).sprite = m_ActualSet.Icons[i];
                    break;
                }
            }

            button.transform.parent = gameObject.transform;
            Utils.SetVisible(button.gameObject, false);
        }
    }

	/// <Summary>
	/// Manages events like detection of mouse click out of the bounds of
	/// the choice panel -> closes it
	/// </Summary>
	protected void Update()
	{
		if (TutorialBlockChoiceMenu)
			return;
		
        var srcManager = Singleton<SortedRaycastManager>.Instance;

        // A left click that hits neither the target plant nor any choice button closes the menu;
        // interactsWithButtons stays true only when no button was hit.
        if (Input.GetMouseButtonDown(0) && m_Target != null && !srcManager.InteractWith(m_Target.gameObject))
		{
            bool interactsWithButtons = true;
            foreach (var btn in m_Buttons)
            {
                if (srcManager.InteractWith(btn.gameObject))
                {
                    interactsWithButtons = false;
                    break;
                }
            }

            if (interactsWithButtons)
            {
                Hide();
                m_Target = null;
            }
		}
	}
	
	public void OnChoiceSelected(int level)
	{
        if (TutorialBlockButtons)
            return;
		
		if (!m_Enabled)
			return;
		
		// This is a tutorial case for one bed on level f02: picking level 2 locks the second
		// button and blocks further choices without building, while any other level reopens
		// outside clicks and builds normally.
		if (Singleton<LevelManager>.Instance.LevelID == "f02" && m_Target.gameObject.name == "BedPlant1" && !m_Target.CanChangeType)
		{
			if (Tutorial.Instance.Shown)
				return;
			
			if(!Tutorial.Instance.IsTutorialSkipped)
			{
				if (level == 2)
				{
					m_Buttons[1].collider2D.enabled = false;
					m_Buttons[1].Clickable = false;
					m_Buttons[1].show();
					
					Tutorial.Instance.PlantTutorialF02Hack();
					TutorialBlockButtons = true;
					return;
				}
				else
				{
					TutorialBlockChoiceMenu = false;
					Tutorial.Instance.CustomArrowF02Hack();
				}
			}
		}
		
		m_Target.BuildByChoice(level);
		Target = null;
	}
	
	public void Show(Plant target, bool enabled = true)
	{
		// Showing the plant that is already shown does nothing, so its buttons are not moved
		// again.
		if (target != null && target == m_Target)
			return;
		
		Plant prevTarget = m_Target;
		m_Target = target;
		ShowButtons(enabled);
		if (prevTarget == null || prevTarget != m_Target)
			Expand();

        Singleton<AudioManager>.Instance.PlayFX("gui_dialog_open", transform);
	}

    private void ShowButtons(bool enabled = true)
    {
        if (m_Target == null)
        {
            return;
        }

        this.m_InactiveVersion = !enabled;

        // Picks the icon set from the plant's balance ID, then shows one button per available
        // level. The level equal to GrownLevel is shown but not clickable; for example, three
        // levels with GrownLevel 2 leave buttons 1 and 3 clickable.
        var finalLevel = m_Target.AvailablePlantLevel;
        ActualSetName = m_Target.OriginalBalanceID;

        //show the buttons
        for (var a = 0; a < m_Buttons.Length; ++a)
        {
            var btn = m_Buttons[a];

            //kill all current tweens
            iTween.Stop(btn.gameObject);

            //fullfill the info about this choice
            btn.ChoiceLevel = a + 1;

            //these buttons are definitelly needed or not
            Utils.SetVisible(btn.gameObject, a < finalLevel);

            //then their visibilty about the level of the building
            if (a < finalLevel)
            {
                if (!enabled)
                    btn.Clickable = false;
                else
                    btn.Clickable = a + 1 != m_Target.GrownLevel;

                btn.show();
            }
            else
                btn.hide();

        }
    }
	
	private void Expand()
	{
		if (m_Target == null)
			return;
		
		int finalLevel = m_Target.AvailablePlantLevel;
		//let's place these bloody guys
		var basePos = (Vector2) m_Target.transform.position;
        var plantPixelSize = new Vector2(m_Target.renderer.bounds.extents.x, m_Target.renderer.bounds.extents.y);
		
		//Only two and three buttons are supported for this menu (design issue)
		//The positions for two buttons are weird
		float radius = m_Radius;
		if (radius <= plantPixelSize.x || radius <= plantPixelSize.y)
			radius = m_Radius - 20;
		
		// The angle fractions are 0.25, 0.583 and 0.917 for three buttons (90, 210 and 330
		// degrees), and 0.5 and 1.0 wrapped to 0 for two buttons (180 and 0 degrees).
		float offset = (float)((finalLevel == 2) ? 0.5f : 0.25f);
		//let's expand to the sides to guarantee the visibility of all options
        for (var a = 0; a < finalLevel; ++a)
        {
            var btn = m_Buttons[a];
            btn.ChoiceLevel = a + 1;

            var fraction = Fraction(a, finalLevel, offset, +1.0f, true);
            var offsetVect = new Vector2(Mathf.Cos(fraction * 2.0f * Mathf.PI), Mathf.Sin(fraction * 2.0f * Mathf.PI));
            // Each button starts half the radius from the plant's centre, and MoveBy carries it
            // another half outward, so it ends a full radius away.
            btn.transform.position = new Vector3(basePos.x + offsetVect.x * radius * 0.5f,
                basePos.y + offsetVect.y * radius * 0.5f,
                btn.transform.position.z);

            if (a < finalLevel)
                btn.MoveBy(new Vector3(offsetVect.x * radius * 0.5f, offsetVect.y * radius * 0.5f, 0.0f));
        }
	}
	
	// Used for the placement of buttons around central plant
	private float Fraction(int i, int count, float offset, float range, bool clockWise)
	{
		// With a partial range the last index lands on the range's end, so there are count - 1
		// gaps; a full turn keeps count gaps so that the first and last buttons do not coincide.
		if (range < 1.0f)
			count--; //nice fence problem heh
		
		float fraction = 
			clockWise ? ((float) i / count) * range + offset : 
						1.0f - (((float) i / count) * range - offset);
		
		// Wraps the fraction into [0, 1): -0.25 becomes 0.75 and 1.25 becomes 0.25.
		if (fraction < 0.0f)
			fraction += Mathf.Ceil(-fraction);
		
		if (fraction >= 1.0f)
			fraction -= Mathf.Floor(fraction);
		
		return fraction;
	}
	
	private void OnDestroy()
	{
		//unbind the event
        if (Singleton<EventManager>.Instance != null)
		    Singleton<EventManager>.Instance.Unbind(this);
		
		//destroy children
		for (int a = 0; a < m_Buttons.Length; ++a)
		{
			DestroyImmediate(m_Buttons[a]);
		}
		m_Buttons = null;
	}
}
