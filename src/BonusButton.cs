/*
 * Runs one bonus button in the GUI through three states: ready, active and cooldown. Awake loads
 * the button's title, description and timings for m_BonusName, turning milliseconds into seconds.
 * A click on a clickable button starts the active period. While the level is unfinished, Update
 * counts down the duration and then the cooldown, and writes the remaining fraction into the
 * overlay material's _Cutoff value. BonusMenu is told when a bonus starts and when it ends.
 */
using UnityEngine;

public class BonusButton : MonoBehaviour
{
    private ParticleSystem m_RespawnEffect = null;
    public ParticleSystem RespawnEffect
    {
        get
        {
            return m_RespawnEffect;
        }
        // Puts the effect on the "Gui" layer one sorting order above the active overlay, at the
        // button's position. m_ButtonActiveOverlay must already be set by Awake before this setter
        // runs.
        set
        {
            m_RespawnEffect = value;
            m_RespawnEffect.gameObject.layer = LayerMask.NameToLayer("Gui");
            m_RespawnEffect.renderer.sortingLayerID = m_ButtonActiveOverlay.renderer.sortingLayerID;
            m_RespawnEffect.renderer.sortingOrder = m_ButtonActiveOverlay.renderer.sortingOrder + 1;
            m_RespawnEffect.transform.position = transform.position;
            m_RespawnEffect.name = "FX_" + m_RespawnEffect.name;
        }
    }

    /// <summary>
    /// Awake uses this as the key for the balance data and for the "bonus_&lt;name&gt;_name" and
    /// "bonus_&lt;name&gt;_desc" text entries.
    /// </summary>
    public string m_BonusName;
    public string BonusName {
        get { return m_BonusName; }
    }
    
    public BonusTooltip BonusTooltip { get; set; }

    public string BonusTitle { get; private set; }

    public string BonusDesc { get; private set; }

    public float BonusDuration { get; private set; }

    public float BonusCooldown { get; private set; }

    public float BonusModifier { get; private set; }

    /// <summary>
    /// Child named "bonusButtonActive". Its material and frame show cooldown and duration progress,
    /// and it is hidden while the bonus is ready.
    /// </summary>
    private Transform m_ButtonActiveOverlay;
    private GuiBehavior m_ButtonBehavior;
	
    private bool m_bActivated;
    public bool Activated
    {
        get { return m_bActivated; }
        set
        {
            m_bActivated = value;
            m_ButtonActiveOverlay.gameObject.SetActive(value);
            m_ButtonActiveOverlay.GetComponent<FrameAssist>().Frame = 4;
            m_ButtonActiveOverlay.renderer.enabled = value;
        }
    }

    public float CurrentCooldown { get; set; }
    public float CurrentDuration { get; set; }

    private bool m_bVisible;
    public bool Visible
    {
        get { return m_bVisible; }
        // While invisible the GameObject is inactive, so Update does not run and any countdown
        // pauses.
        set
        {
            m_bVisible = value;
            gameObject.SetActive(value);
            m_ButtonActiveOverlay.gameObject.SetActive(false);
        }
    }

    public bool Clickable
    {
        get { return m_ButtonBehavior.Clickable; }
        set { m_ButtonBehavior.Clickable = value; }
    }

    public bool EnableCollider
    {
        set { gameObject.collider2D.enabled = value; }
    }

    void Awake()
    {
        LangManager langManager = LangManager.Instance;
        BalanceManager.BonusData bonusData = BalanceManager.Instance.GetBonusById(m_BonusName);
        m_ButtonActiveOverlay = gameObject.transform.FindChild("bonusButtonActive");

        BonusTitle = langManager.GetText("bonus_" + m_BonusName + "_name");
        BonusDesc = langManager.GetText("bonus_" + m_BonusName + "_desc");
        // Balance times are in milliseconds; e.g. a Cooldown of 15000 becomes 15 seconds.
        BonusDuration = bonusData.Duration / 1000f;
        BonusCooldown = bonusData.Cooldown / 1000f;
        BonusModifier = bonusData.Modifier;

        m_ButtonBehavior = transform.GetComponent<GuiBehavior>();
        Activated = false;
        CurrentCooldown = 0;
        CurrentDuration = 0;
    }
	
	void Update()
	{
	    if (GameWorld.Instance.IsLevelFinished)
	        return;
        
        // Cooldown is checked before duration, so a cooldown started by a bonus ending this frame
        // first counts down on the next frame.
        if (CurrentCooldown > 0)
            UpdateCooldown();

        if (Activated)
            UpdateDuration();
	}

    private void UpdateCooldown()
    {
        CurrentCooldown -= Time.deltaTime;
        // The value falls from 0.92 at full cooldown to 0.08 at zero; e.g. 5 s left of 10 gives
        // 0.08 + 0.84 * 0.5 = 0.5.
        m_ButtonActiveOverlay.renderer.material.SetFloat("_Cutoff", 0.08f + 0.84f * (CurrentCooldown / BonusCooldown));

        if (CurrentCooldown <= 0f)
            TurnIntoActive();
    }

    private void UpdateDuration()
    {
        CurrentDuration -= Time.deltaTime;
        // The value rises from 0.07 at full duration to 0.95 at zero; e.g. 2 s left of 8 gives
        // 0.95 - 0.88 * 0.25 = 0.73.
        m_ButtonActiveOverlay.renderer.material.SetFloat("_Cutoff", 0.95f - 0.88f * (CurrentDuration / BonusDuration));

        if (CurrentDuration <= 0f) {
            CurrentDuration = 0f;
            Activated = false;

            TurnIntoCooldown(1f);
            BonusMenu.Instance.OnFinishedBonus(this);
        }
    }

    private void ActivateBonus()
    {
        // Blocks activation during a running cooldown, even if Clickable was set from outside.
        if (CurrentCooldown > 0f)
            return;

        CurrentDuration = BonusDuration;
        Activated = true;
        m_ButtonBehavior.Clickable = false;

        StartCoroutine(Utils.PlayEffect(m_RespawnEffect, false));

        BonusMenu.Instance.OnActivatedBonus(this);
    }

    public void TurnIntoCooldown(float cd_modifier)
    {
        // With no running cooldown it starts at BonusCooldown times cd_modifier. Otherwise the
        // remaining time moves toward the full cooldown by that fraction; e.g. a 10 s cooldown
        // with 4 s left and modifier 0.5 gives 4 + 6 * 0.5 = 7 s.
        if (CurrentCooldown <= 0)
            CurrentCooldown = BonusCooldown * cd_modifier;
        else
            CurrentCooldown += (BonusCooldown - CurrentCooldown) * cd_modifier;
        m_ButtonBehavior.Clickable = false;
        m_ButtonActiveOverlay.GetComponent<FrameAssist>().Frame = 0;
        m_ButtonActiveOverlay.gameObject.SetActive(true);
        m_ButtonActiveOverlay.renderer.enabled = true;
    }

    public void TurnIntoActive()
    {
        CurrentCooldown = 0;
        m_ButtonBehavior.Clickable = true;
        m_ButtonActiveOverlay.gameObject.SetActive(false);

        StartCoroutine(Utils.PlayEffect(m_RespawnEffect, false));
    }

    public void OnSortedMouseDown()
    {
        // BonusTooltip must be assigned from outside before the pointer reaches the button.
        BonusTooltip.show(this);
    }

    public void OnSortedMouseExit()
    {
        BonusTooltip.hide();
    }

    public void OnSortedMouseEnter()
    {
        BonusTooltip.show(this);
    }

    public void OnSortedMouseUpAsButton()
    {
        if (m_ButtonBehavior.Clickable)
        {
            ActivateBonus();
        }
    }
}
