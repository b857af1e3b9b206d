/*
 * Builds the trophy screen. Awake localises the labels, makes the map button load "levelMenu", and
 * hides the shared TrophyDesc pop-up. Start loads the generic sprite sheet and sets up each child
 * of "trophies" from balance data and the saved profile. If the player is signed in, it opens the
 * social achievements view, then starts the menu music and ambient sound. Clicking a trophy button
 * toggles the one shared pop-up. m_CurrentTrophy remembers which trophy the pop-up shows, so
 * clicking the same trophy again closes it.
 */
using UnityEngine;


public class TrophyMenu: MonoBehaviour
{
	public Sprite[] m_GenericSprite;
	private TrophyDesc m_TrophyDesc;
	private Transform m_CurrentTrophy;

	void Awake()
	{
		LangManager langManager = Singleton<LangManager>.Instance;
		
		foreach(Transform child in gameObject.transform)
		{	
			switch(child.name)
			{
				case "trophyMapButton" :
					child.GetComponentInChildren<TextMesh>().text = langManager.GetText("trophyMapButton");
					child.GetComponentInChildren<GuiBehavior>().OnMouseClick = (GuiBehavior o) => {
						Application.LoadLevel("levelMenu");
					}; 
					break;
				case "trophyText":
					child.GetComponentInChildren<TextMesh>().text = langManager.GetText("trophyTrophies");
					break;
				case "trophyDesc" :
					m_TrophyDesc = child.GetComponentInChildren<TrophyDesc>();
					break;
			}
		}

		m_TrophyDesc.showComponents(false);

		Resources.UnloadUnusedAssets();
	}
	
	void Start()
	{
		m_GenericSprite = Resources.LoadAll<Sprite>("game/assets/common/images/trophies/trophyGeneric_3x1");

		setTrophyButtons(gameObject.transform.FindChild("trophies"));

		if (Singleton<SocialManager>.Instance.IsSignedIn) 
		{
			Singleton<SocialManager>.Instance.ShowAchievements();
		}

		Singleton<AudioManager>.Instance.SetMusic("mm_music", 2.0f);
		Singleton<AudioManager>.Instance.SetAmbient("mm_ambient", 2.0f);
	}
	
	/// <summary>
	/// The Escape key leaves the screen the same way the map button does.
	/// </summary>
	void Update()
	{
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			Application.LoadLevel("levelMenu");
		}
	}

	/// <summary>
	/// Each button's GameObject name is its balance ID. The trophy's real ID plus a suffix and the
	/// saved level then builds the text keys, for example ID + "Name" + 2.
	/// </summary>
	private void setTrophyButtons(Transform parent)
	{
		BalanceManager balance = Singleton<BalanceManager>.Instance;
		SaveData profileData = Singleton<SaveManager>.Instance.ProfileData;
		LangManager langManager = Singleton<LangManager>.Instance;
		
		foreach(Transform trophyButton in parent.gameObject.transform)
		{
			BalanceManager.TrophyData trophyObj = balance.GetTrophyById(trophyButton.name);
			
			string buttonName = trophyObj.TrophyRealID;		
			TrophyAward trophyAward = trophyButton.GetComponentInChildren<TrophyAward>();
			
			int trophyLevel = profileData.GetTrophyLevel(buttonName);
			
			trophyAward.TrophyID = buttonName;
			trophyAward.TrophyRealIDName = langManager.GetText(buttonName + "Name" + trophyLevel);
			trophyAward.TrophyRealIDDesc = langManager.GetText(buttonName + "Desc" + trophyLevel);
			trophyAward.TrophyLevel = trophyLevel;
			
			if(!string.IsNullOrEmpty(trophyObj.TrophyVariableName))
			{
				int currentValue = profileData.GetTrophyValue(trophyObj.TrophyVariableName);
				int finalValue = pickProgressValue(currentValue, trophyObj);
				
				// The value is clamped so the progress fraction never goes above 1.
				if(currentValue > finalValue)
				{
					currentValue = finalValue;
				}
				
				trophyAward.currentValue = currentValue;
				trophyAward.finalValue = finalValue;
				
				trophyAward.HasProgress = true;
				// With bronze 10, silver 50, gold 100 and a current value of 30, the target is 50
				// and the fraction is 0.6.
				trophyAward.TrophyProgressPercent = (float)currentValue /(float)finalValue;
			}
			
			// A level-0 trophy gets the generic sheet, with frame 0 set but its renderer off, and
			// has no unlock text.
			if(trophyLevel == 0)
			{
				(trophyButton.renderer as SpriteRenderer).sprite = m_GenericSprite[0];
				trophyButton.GetComponentInChildren<FrameAssist>().Frames = m_GenericSprite;
				trophyButton.renderer.enabled = false;
				
				trophyAward.TrophyRealIDUnlock = string.Empty;
			}
			else
			{
				Sprite[] buttonSprites = Resources.LoadAll<Sprite>("game/assets/common/images/trophies/" + buttonName + "_3x1");
				trophyButton.GetComponentInChildren<FrameAssist>().Frames = buttonSprites;
				(trophyButton.renderer as SpriteRenderer).sprite = buttonSprites[trophyLevel-1];
				
				// Only levels 1 and 2 have a next-unlock text; positionTrophyDesc uses the same
				// range for IsUnlockTextVisible.
				if(trophyLevel < 3) //no next unlock once the top level is reached
				{
					trophyAward.TrophyRealIDUnlock = langManager.GetText(buttonName + "Unlock" + trophyLevel);
				}
				else
				{	
					trophyAward.TrophyRealIDUnlock = string.Empty;
				}
				
				trophyButton.GetComponentInChildren<GuiBehavior>().FrameGlobal = trophyLevel - 1;
			}
			
			// The button is copied into a local, so each closure holds its own button whatever
			// rules the compiler uses for capturing foreach variables.
			Transform trophyButtonlocalCopy = trophyButton;
			trophyButton.GetComponentInChildren<GuiBehavior>().OnMouseClick = (GuiBehavior o) => {
				OnTrophyButtonClick(trophyButtonlocalCopy);
			}; 
			
		}
	}
	
	/// <summary>
	/// Clicking the open trophy again hides the pop-up and clears the selection. Any other trophy
	/// moves the pop-up there, and positionTrophyDesc records that trophy as current.
	/// </summary>
	private void OnTrophyButtonClick(Transform award)
	{
		if(m_CurrentTrophy == award)
		{
			m_CurrentTrophy = null;
			m_TrophyDesc.showComponents(false);
		}
		else
		{
			positionTrophyDesc(award);
			m_TrophyDesc.showComponents(true);
		}
	}

	private void positionTrophyDesc(Transform award)
	{
		TrophyAward trophyAward = award.GetComponentInChildren<TrophyAward>();
		
		// setUpWindow runs first because it swaps the background sprite, and the pop-up's bounds
		// read below depend on that sprite.
		m_TrophyDesc.setUpWindow(trophyAward);
		
		Vector3 awardPosition = award.transform.position;
		Vector3 awardExtent = award.renderer.bounds.extents;
		Vector3 descExtent = m_TrophyDesc.renderer.bounds.extents;
		
		// If the trophy's bottom edge is below -190, the pop-up goes above the trophy; otherwise
		// it goes below, touching the trophy's edge.
		if(awardPosition.y -  awardExtent.y < -190.0f)
		{
			m_TrophyDesc.transform.position = new Vector3(awardPosition.x, awardExtent.y + descExtent.y + awardPosition.y, 0.0f);
		}
		else
		{
			m_TrophyDesc.transform.position = new Vector3(awardPosition.x,  -awardExtent.y - descExtent.y + awardPosition.y, 0.0f);
		}
		
		Vector3 descPosition = m_TrophyDesc.transform.position;
		// The pop-up is then kept inside X -463 to 460. With a half-width of 150 at X 400, the
		// right edge would be 550, so X becomes 310.
		if(descPosition.x + descExtent.x > 460.0f)
		{
			descPosition.x = 460.0f - descExtent.x;
		}
		
		if(descPosition.x - descExtent.x < -463.0f)
		{
			descPosition.x = -463.0f + descExtent.x;
		}	
		
		m_TrophyDesc.transform.position = descPosition;
		
		bool IsUnlockTextVisible = trophyAward.TrophyLevel > 0 && trophyAward.TrophyLevel < 3;
		
		// The texts are set before positionText because it reads their line counts and rendered
		// bounds.
		m_TrophyDesc.Title = trophyAward.TrophyRealIDName;
		m_TrophyDesc.WhatFor = trophyAward.TrophyRealIDDesc;
		m_TrophyDesc.Unlock = trophyAward.TrophyRealIDUnlock;
		
		m_TrophyDesc.positionText(IsUnlockTextVisible);
		
		if(trophyAward.HasProgress)
		{
			m_TrophyDesc.setUpProgressBar(trophyAward);
		}

		m_CurrentTrophy = award;
	}
	
	/// <summary>
	/// Returns the next threshold above currentValue: bronze, then silver, then gold. A bronze
	/// value of 0 means gold is the only target.
	/// </summary>
	private int pickProgressValue(int currentValue, BalanceManager.TrophyData trophyData)
	{
		if(trophyData.TrophyForBronze == 0)
		{
			return trophyData.TrophyForGold;
		}
		
		if(currentValue < trophyData.TrophyForBronze)
		{
			return trophyData.TrophyForBronze;
		}
		else if(currentValue < trophyData.TrophyForSilver)
		{
			return trophyData.TrophyForSilver;
		}
		else
		{
			return trophyData.TrophyForGold;
		}
	}
}
