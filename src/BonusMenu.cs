using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class BonusMenu : MonoBehaviour
{		
	public static BonusMenu Instance = null;

	// Inner Fields
	private Dictionary<string,bool> m_TrophyAllBonusesUsed = new Dictionary<string,bool>();
	/// <summary>
	/// bonuses unlocked for this current level
	/// </summary>
	private string[] m_UnlockedBonuses;
	private int m_BonusCount;
	/// <summary>
	/// initial camera size on platform
	/// </summary>
	private float m_OrthoOriginalSize;
	/// <summary>
	/// Bonus menu button default position on the scene
	/// </summary>
	public Vector2 m_InitialPosition;
	/// <summary>
	/// Button position offset
	/// </summary>
	public Vector2 m_BtnPositionOffset;
	/// <summary>
	/// bonus menu position on the scene
	/// </summary>
	public Vector2 m_InitialPositionPhone;
	/// <summary>
	/// low res button position offset
	/// </summary>
	public Vector2 m_BtnPositionOffsetPhone;
	/// <summary>
	/// We store the applied used hires or losres offsets
	/// </summary>
	private Vector2 m_UsedInitialPosition;
	private Vector2 m_UsedBtnPositionOffset;
	/// <summary>
	/// This holds effect prefabs
	/// </summary>
	public UnityEngine.Object m_ActivationEffectPrefab;
	public UnityEngine.Object m_RespawnEffectPrefab;
	/// <summary>
	/// This holds a playing respawn effect system
	/// </summary>
	private ParticleSystem m_RespawnEffect;
	/// <summary>
	/// This holds a playing actiivation effect
	/// </summary>
	private GameObject m_ActivationEffect;
	/// <summary>
	/// Bonus tooltip object
	/// </summary>
	private BonusTooltip m_BonusTooltip;
	/// <summary>
	/// bonus buttons handling this menu
	/// </summary>
	private List<BonusButton> m_BonusButtons;
	/// <summary>
	/// current button offset
	/// </summary>
	private Vector2 m_CurrentButtonOffset;
	
	// Bonuses Unlocked
	public static bool FastWork;
	public static bool FastRun;
	public static bool FastStand;
	public static bool TimeHalt;
	public static bool FastCash;
	
	void Awake()
	{
		FastWork = false;
		FastRun = false;
		FastStand = false;
		TimeHalt = false;
		FastCash = false;
		//initiatize
		if (Instance == null)
			Instance = this;
		else
			Debug.LogError("Bonus Menu already created");

		// Decide if we are using Hi-Res / Low-Res mode
		if (MobileUtils.IsTablet)
		{
			m_UsedInitialPosition = m_InitialPosition;
			m_UsedBtnPositionOffset = m_BtnPositionOffset;
		}
		else
		{
			m_UsedInitialPosition = m_InitialPositionPhone;
			m_UsedBtnPositionOffset = m_BtnPositionOffsetPhone;
		}
		
		//provide our button positon desired on the screen.
		transform.position = m_UsedInitialPosition;
		
		//Create Bonus
		m_BonusTooltip = gameObject.GetComponentInChildren<BonusTooltip>();
		if (Singleton<LevelManager>.Instance.CurrentLevel.UnlockedBonuses != string.Empty)
		{
			// Bonus names are separated by single spaces. Two spaces in a row give an empty name,
			// and initButton would find no button for it.
			m_UnlockedBonuses = Singleton<LevelManager>.Instance.CurrentLevel.UnlockedBonuses.Split(" "[0]);
			m_BonusCount = m_UnlockedBonuses.Length;
		}
		else
		{
			m_BonusCount = 0;
			m_UnlockedBonuses = new string[0];
		}
	
		// Centres the row on the menu origin: with 4 bonuses the first button starts at -2
		// offsets, so they sit at -2, -1, 0, +1. The integer division drops the half, so with 3
		// bonuses they sit at -1, 0, +1.
		m_CurrentButtonOffset = m_UsedBtnPositionOffset * -(float)Mathf.FloorToInt(m_BonusCount / 2);
		//get our bonus buttons
		m_BonusButtons = new List<BonusButton>();
		
		foreach (Transform child in transform)
		{
			BonusButton tempBtn = child.GetComponent<BonusButton>();
			if (tempBtn != null)
			{
				tempBtn.BonusTooltip = m_BonusTooltip;
				m_BonusButtons.Add(tempBtn);
			}
		}
		
		//init buttons
		foreach (string bonusName in m_UnlockedBonuses)
		{
			initButton(bonusName);
		}
		
		
		//instantiate effects
		m_RespawnEffect = ((GameObject) Instantiate(m_RespawnEffectPrefab)).GetComponent<ParticleSystem>();
		// One activation effect is shared by every unlock. Two unlocks inside one second move the
		// same object and stop each other's particles early.
		m_ActivationEffect = (GameObject) Instantiate(m_ActivationEffectPrefab);

		m_RespawnEffect.name = "FX_" + m_RespawnEffect.name;
		m_ActivationEffect.name = "FX_" + m_ActivationEffect.name;
			
		// Button colliders start disabled and stay that way until EnableComponents(true) is
		// called.
		EnableComponents(false);
		
		//init values
		m_OrthoOriginalSize = Camera.main.orthographicSize;
	}
	
	/// <summary>
	/// This is the first step before we can use a new bonus
	/// </summary>
	/// <returns>
	/// The a pointer of the corresponding button;
	/// </returns>
	/// <param name='bonusName'>
	/// Bonus name from the string in the game editor.
	/// </param>
	public BonusButton initButton(string bonusName)
	{
		// Each name must match a child BonusButton, or tempBtn is null and the next line throws.
		// Every call moves the shared offset forward by one, so each button should be initialised
		// only once.
		BonusButton tempBtn = m_BonusButtons.Find(o => o.m_BonusName == bonusName);
		tempBtn.Visible = true;
		tempBtn.transform.localPosition = m_CurrentButtonOffset;
		// Each button gets its own respawn particle instance, apart from the menu-wide
		// m_RespawnEffect used by addButton.
		tempBtn.RespawnEffect = ((GameObject) Instantiate(m_RespawnEffectPrefab)).GetComponent<ParticleSystem>();
		
		m_CurrentButtonOffset += m_UsedBtnPositionOffset;
		
		return tempBtn;
	}

	public void addButton(string bonusName, Transform objTrans)
	{
		BonusButton tempBtn = initButton(bonusName);
		
		//start effect for unlocking the bonus
		StartCoroutine(PlayActivationEffect(objTrans, tempBtn));
		
		
		//respawn object
		m_RespawnEffect.renderer.sortingLayerID = tempBtn.renderer.sortingLayerID;
		m_RespawnEffect.renderer.sortingOrder = tempBtn.renderer.sortingOrder;
		m_RespawnEffect.transform.position = tempBtn.transform.position;
		StartCoroutine(Utils.PlayEffect(m_RespawnEffect, false));
		
		// Counts every bonus on the menu, including ones unlocked at level start. The trophy tiers
		// fire only when the count lands exactly on 1, 3 or 5.
		m_BonusCount++;
		
		// Trophy for collecting bonuses
		SaveData data = Singleton<SaveManager>.Instance.ProfileData;
		switch(m_BonusCount)
		{
			case 1:
				data.UnlockTrophy("trophyRealBonusCollect", 1);
				Singleton<SocialManager>.Instance.UnlockAchievement("trophyRealBonusCollect", 1);
				break;
			case 3:
				data.UnlockTrophy("trophyRealBonusCollect", 2);
				Singleton<SocialManager>.Instance.UnlockAchievement("trophyRealBonusCollect", 2);
				break;
			case 5:
				data.UnlockTrophy("trophyRealBonusCollect", 3);
				Singleton<SocialManager>.Instance.UnlockAchievement("trophyRealBonusCollect", 3);
				break;
		}
		
		//tutorial stuff
		if (Singleton<LevelManager>.Instance.LevelID == "f04" && !Tutorial.Instance.IsTutorialSkipped)
		{
			// The f04 tutorial keeps a newly unlocked bonus unclickable until the tutorial itself
			// allows it.
			tempBtn.Clickable = false;
		}
	}
	
	/// <summary>
	/// This method recive an bonus button witch need to be activated
	/// </summary>
	/// <param name='activatedBonus'>
	/// Bonus played button
	/// </param>
	public void OnActivatedBonus(BonusButton activatedBonus)
	{
		foreach (BonusButton button in m_BonusButtons)
		{
			if (!button.Visible || button.Activated || button == activatedBonus)
				continue;
			
			// Every other visible, inactive button gets a short cooldown, so bonuses cannot be
			// fired together in the same instant.
			button.TurnIntoCooldown(0.5f);
		}
		
		//check for  trophies
		int trophiesUnlocked;
		SaveData data = Singleton<SaveManager>.Instance.ProfileData;
		// The lifetime usage counter is raised on every activation. The tiers fire only when it
		// exactly equals 50, 250 or 500.
		data.TrophyBonusesUsed++;
		Singleton<SocialManager>.Instance.ReportAchievement("trophyRealBonusUsed", 1);
		trophiesUnlocked = data.TrophyBonusesUsed;
		switch(trophiesUnlocked)
		{
			case 50:
				data.UnlockTrophy("trophyRealBonusUsed", 1);
				break;
			case 250:
				data.UnlockTrophy("trophyRealBonusUsed", 2);
				break;
			case 500:
				data.UnlockTrophy("trophyRealBonusUsed", 3);
				break;
		}
		// Keys are bonus names, so duplicates count once. The all-bonuses trophy fires each time
		// an activation leaves the set at 5 distinct names.
		m_TrophyAllBonusesUsed[activatedBonus.BonusName] = true;
		if (m_TrophyAllBonusesUsed.Count == 5)
		{
			data.UnlockTrophy("trophyRealAll5BonusUsed", 3);
			Singleton<SocialManager>.Instance.UnlockAchievement("trophyRealAll5BonusUsed", 3);
		}
		
		//apply bonus
		switch (activatedBonus.BonusName)
		{
		case "fastRun":
			FastRun = true;
			Singleton<AudioManager>.Instance.PlayFX("g_bonus_fast_run_start", transform);
			// The same event is triggered on both start and finish, so listeners must read the
			// static flag to tell which one happened.
			Singleton<EventManager>.Instance.Trigger(GameEvent.BonusFastRun, null);
			// tutorial
			if (Singleton<LevelManager>.Instance.LevelID == "f04" && !Tutorial.Instance.IsTutorialSkipped)
			{
				Tutorial.Instance.OnFastRunBonusF04Hack();
			}
	
			Debug.Log("Fast Run has started!");
			break;
		
		case "fastWork":
			FastWork = true;
			Singleton<AudioManager>.Instance.PlayFX("g_bonus_fast_work_start", transform);
			Singleton<EventManager>.Instance.Trigger(GameEvent.BonusFastWork, null);
			Debug.Log("Fast Work has started!");
			break;
		
		case "fastCash":
			FastCash = true;
			Singleton<AudioManager>.Instance.PlayFX("g_bonus_fast_cash_start", transform);
			Singleton<EventManager>.Instance.Trigger(GameEvent.BonusFastCash, null);
			Debug.Log("Fast Cash has started!");
			break;
		
		case "fastStand":
			FastStand = true;
			Singleton<AudioManager>.Instance.PlayFX("g_bonus_fast_stand_start", transform);
			Singleton<EventManager>.Instance.Trigger(GameEvent.BonusFastStand, null);
			Debug.Log("Fast Stand has started!");
			break;
		
		// timeHalt only sets its flag and triggers no event, so anything reacting to it has to
		// poll TimeHalt.
		case "timeHalt":
			TimeHalt = true;
			Singleton<AudioManager>.Instance.PlayFX("g_bonus_freeze_time_start", transform);
			Debug.Log("Time Halt has started!");
			break;
		}
	}
	
	/// <summary>
	/// This Evens happens when a Bonus is over
	/// </summary>
	public void OnFinishedBonus(BonusButton bonusButton)
	{
		switch (bonusButton.BonusName)
		{
		case "fastRun":
			FastRun = false;
			Singleton<AudioManager>.Instance.PlayFX("g_bonus_fast_run_end", transform);
			Singleton<EventManager>.Instance.Trigger(GameEvent.BonusFastRun, null);
			Debug.Log("Fast Run has finished!");
			break;
		
		case "fastWork":
			FastWork = false;
			Singleton<AudioManager>.Instance.PlayFX("g_bonus_fast_work_end", transform);
			Singleton<EventManager>.Instance.Trigger(GameEvent.BonusFastWork, null);
			Debug.Log("Fast Work has finished!");
			break;
		
		case "fastCash":
			FastCash = false;
			Singleton<AudioManager>.Instance.PlayFX("g_bonus_fast_cash_end", transform);
			Singleton<EventManager>.Instance.Trigger(GameEvent.BonusFastCash, null);
			Debug.Log("Fast Cash has finished!");
			break;
			
		case "fastStand":
			FastStand = false;
			Singleton<AudioManager>.Instance.PlayFX("g_bonus_fast_stand_end", transform);
			Singleton<EventManager>.Instance.Trigger(GameEvent.BonusFastStand, null);
			Debug.Log("Fast Stand has finished!");
			break;
		
		case "timeHalt":
			TimeHalt = false;
			Singleton<AudioManager>.Instance.PlayFX("g_bonus_freeze_time_end", transform);
			Debug.Log("Time Halt has finished!");
			break;
		}
	}
	
	/// <summary>
	/// Respawn bonuses that are still in cooldow
	/// </summary>
	public void RespawnBonuses ()
	{
		foreach (BonusButton button in m_BonusButtons)
		{
			// Active bonuses keep running. Only visible buttons that are not active are reset.
			if (!button.Visible || button.Activated)
				continue;
			
			button.TurnIntoActive();
		}
	}
	
	/// <summary>
	/// Enables the components of the Bonus And HUD menu.
	/// </summary>
	/// <param name='isTrue'>
	/// If set to <c>true</c> is true.
	/// </param>
	public void EnableComponents (bool isTrue)
	{
		foreach (BonusButton button in m_BonusButtons)
		{
			button.EnableCollider = isTrue;
		}
	}
	
	/// <summary>
	/// Plays an activation Effect moving a suck to the button
	/// </summary>
	private IEnumerator PlayActivationEffect (Transform objTrans, BonusButton bonusButton)
	{
		m_ActivationEffect.transform.position = objTrans.position;
		
		foreach (Renderer r in m_ActivationEffect.GetComponentsInChildren<Renderer>())
		{
			r.sortingLayerID = bonusButton.renderer.sortingLayerID;
			r.sortingOrder = bonusButton.renderer.sortingOrder - 1;
		}
		
		foreach (ParticleSystem ps in m_ActivationEffect.GetComponentsInChildren<ParticleSystem>())
			ps.Play();
	
		// Get the position for the bonus and give some offset, because when we zoom in out, the
		// position of the bonus button change a little bit.
		Vector3 bonusPos = bonusButton.transform.position * (Camera.main.orthographicSize / m_OrthoOriginalSize);
		bonusPos += Camera.main.transform.position;
		bonusPos.z = 0;
		
		iTween.MoveTo(m_ActivationEffect.gameObject, bonusPos, 1f);
		
		// Matches the 1 second tween time, so the particles stop when the effect arrives at the
		// button.
		yield return new WaitForSeconds(1f);
		
		foreach (ParticleSystem ps in m_ActivationEffect.GetComponentsInChildren<ParticleSystem>())
			ps.Stop();
	}
	
	/// <summary>
	/// Gets the modifier for this bonus.
	/// </summary>
	/// <returns>
	/// The modifier.
	/// </returns>
	/// <param name='bonusName'>
	/// Bonus name.
	/// </param>
	public float GetModifier(string bonusName)
	{
		// Throws if no button has this name.
		return m_BonusButtons.Find(bonus => bonus.BonusName == bonusName).BonusModifier;
	}
	
	/// <summary>
	/// Search the specified bonusName in the created bonuses.
	/// </summary>
	/// <param name='bonusName'>
	/// Bonus name.
	/// </param>
	public BonusButton GetBonusButtonByName(string bonusName)
	{
		return m_BonusButtons.Find(bonus => bonus.BonusName == bonusName);
	}
	
	
}
