/*
 * Builds and plays the end-of-level summary. prepareAndSaveSummary works out the score from the
 * level's reward tiers, remaining time and resources, and writes progress, best score, funds and
 * trophy counts into the profile. It then fills the six reward rows and saves. The show coroutine
 * reveals the title, each row's counter, the award, the bravo text and the buttons in a fixed
 * order, and m_CurrentReward records how far it got so a click or touch can jump to the end
 * through instantShow. The continue and restart buttons change scene, deferring that until an
 * overlay closes when one is present.
 */
using UnityEngine;
using System.Collections;

public class SummaryMenu : MonoBehaviour
{
	public int m_TimeBonus;  		// Per second left bonus
	public int m_ResBonus;  		// Per resource left bonus
	
	/// <summary>
	/// Duration of the background fade and of the pauses between the first stages of show.
	/// </summary>
	public float m_SummaryBlendTime;
	/// <summary>
	/// Fade duration for each row, award, text and button as it appears.
	/// </summary>
	public float m_ComponentsBlendTime;
	
	public Vector2 m_initPosition;
	
	// Reward reaching time parameters (seconds to count from initValue to finalValue)
	public float m_LevelScoreCounterSpeed;
	/// <summary>
	/// These act as upper limits: SummaryReward.startCounter finishes small amounts sooner. This
	/// one also times the completion-time row.
	/// </summary>
	public float m_TimeBonusCounterSpeed;
	public float m_ResBonusCounterSpeed;
	public float m_TotalScoreCounterSpeed;
	public float m_TotalFundsCounterSpeed;
	
	/// <summary>
	/// Index 0 is the silver award sprite and index 1 the sprite for a plain completion; for gold
	/// time setUpLayout leaves the sprite as it is.
	/// </summary>
	public Sprite[] m_Awards;
	
	public Object m_SummaryRewardEffectPrefab;
	/// <summary>
	/// Cloned once for each of the six rows in setUpLayout and played when that row's counter ends.
	/// </summary>
	public Object m_SummaryLineEffectPrefab;
	
	// Level result variables
	private int m_TotalScore;
	private int m_LevelScore;
	private int m_ResourceLeftBonus;
	private int m_TimeLeftBonus;
	
	/// <summary>
	/// Funds balance captured before setUpLayout adds the score improvement, so the funds row can
	/// count up from the old balance.
	/// </summary>
	private int m_LastVillaMoneyAmount;
	
	/// <summary>
	/// Set once every element is visible; after that instantShow returns at once.
	/// </summary>
	private bool m_IsFullyShown = false;
	/// <summary>
	/// True only while show runs; Update listens for skip input only then.
	/// </summary>
	private bool m_IsShowing = false;
	
	private SummaryReward[] m_Rewards;
	/// <summary>
	/// Row the show sequence is on. instantShow finishes rows from here onward and uses it to tell
	/// which extra elements are still hidden.
	/// </summary>
	private int m_CurrentReward;
	
	private bool m_IsTitleShown = false;
	
	private bool m_AreButtonShown = false;
	
	private float m_CompletionTime;
	private bool m_IsSilverTime = false;
	private bool m_IsGoldTime = false;
	private bool m_IsBonusCompleted = false;
	
	private float m_TimeLeft;
	
	/// <summary>
	/// Hides everything, then binds the six rows in the order that show and instantShow index them:
	/// time, level score, time bonus, resource bonus, total, funds. Each named child must exist, or
	/// GetComponent is called on a null Transform.
	/// </summary>
	private void Start()
	{
		hideComponents();
		
		// Assign script to every reward component
		m_Rewards = new SummaryReward[6];
		m_Rewards[0] = gameObject.transform.FindChild("summaryTime").GetComponent<SummaryReward>();
		m_Rewards[1] = gameObject.transform.FindChild("summaryReward1").GetComponent<SummaryReward>();
		m_Rewards[2] = gameObject.transform.FindChild("summaryReward2").GetComponent<SummaryReward>();
		m_Rewards[3] = gameObject.transform.FindChild("summaryReward3").GetComponent<SummaryReward>();
		m_Rewards[4] = gameObject.transform.FindChild("summaryRewardTotal").GetComponent<SummaryReward>();
		m_Rewards[5] = gameObject.transform.FindChild("summaryRewardFunds").GetComponent<SummaryReward>();
		
		m_IsTitleShown = false;
		m_AreButtonShown = false;
		
		m_TotalScore = 0;
		m_ResourceLeftBonus = 0;
		m_TimeLeftBonus = 0;
		
		m_IsShowing = false;
		m_IsFullyShown = false;
		
		m_CompletionTime = 0f;
		m_IsSilverTime = false;
		m_IsGoldTime = false;
		m_IsBonusCompleted = false;
		
		m_TimeLeft = 0f;
	}
	
	private void Update()
	{
		// Instant show
		if(m_IsShowing)
		{
			// A mouse release or any touch skips the animation.
			if(Input.GetMouseButtonUp(0) || Input.touchCount > 0)
			{
				// Stopping by name affects a show coroutine that was started with the string name.
				StopCoroutine("show");
				instantShow();
			}
		}
	}
	
	/// <summary>
	/// Computes the score parts and updates the profile's level progress and trophy counters. It
	/// must run before setUpLayout, which reads these fields and raises the funds.
	/// </summary>
	private void setUp()
	{
		LevelManager.LevelData currentLevel = Singleton<LevelManager>.Instance.CurrentLevel;
		ResourceManager resManager = Singleton<ResourceManager>.Instance;
		
		// Get rewards per time and ingredients
		int goldReward = currentLevel.RewardGold;
		int silverReward = currentLevel.RewardSilver;
		int bronzeReward = currentLevel.RewardBronze;
		int bonusReward = currentLevel.RewardBonus;
		
		// Bronze is always earned. For example bronze 100, silver 50, gold 80 and bonus 30, with
		// gold time and the bonus done, gives 260. Gold and bonus count only inside the silver
		// branch.
		int levelScore = bronzeReward;

		// Set flags
		m_CompletionTime = GameWorld.Instance.GameTime;
		Clock clock = IngameMenu.Instance.Clock;
		m_IsGoldTime = clock.LevelTimeState == Clock.ELevelTimeState.Gold;
		// Silver holds when the time state's integer value is at least 1, while gold needs
		// equality with the Gold state.
		m_IsSilverTime = (int)clock.LevelTimeState >= 1;
		m_IsBonusCompleted = (BonusDesignGoals.CurrentResult() == BonusResult.Complete);
		m_TimeLeft = GameWorld.Instance.TimeLeft;
		
		if(m_IsSilverTime)
		{
			levelScore += Mathf.CeilToInt(silverReward);
			if(m_IsGoldTime)
				levelScore += Mathf.CeilToInt(goldReward);
			if(m_IsBonusCompleted)
				levelScore += bonusReward;
		}
		
		m_LevelScore = levelScore;

		// Calculate resource and left time bonuses
		int resTimeLeftBonus = Mathf.FloorToInt(m_TimeLeft) * m_TimeBonus;
		if(resTimeLeftBonus < 0) resTimeLeftBonus = 0;
		
		int resourceLeftBonus = 0;
		// Resource types 0 to 3 are summed and multiplied by m_ResBonus, then cash is added
		// unmultiplied. For example 3+2+0+1 = 6 at 5 each is 30, plus 40 cash gives 70; a negative
		// sum is clamped to 0.
		for(int i = 0; i < 4; ++i)
			resourceLeftBonus += resManager.GetResource((ResourceType)i);
		
		resourceLeftBonus *= m_ResBonus;
		resourceLeftBonus += resManager.GetResource(ResourceType.Cash);
		
		if(resourceLeftBonus < 0) resourceLeftBonus = 0;
		
		// The total is level score plus both bonuses, e.g. 260 + 120 + 70 = 450.
		levelScore += resTimeLeftBonus + resourceLeftBonus;
		
		m_TimeLeftBonus = resTimeLeftBonus;
		m_ResourceLeftBonus = resourceLeftBonus;
		m_TotalScore = levelScore;
		
		// Update level rewards
		SaveData sd = Singleton<SaveManager>.Instance.ProfileData;
		
		SaveData.ProfileLevelData playerData = sd.GetLevelData(Singleton<LevelManager>.Instance.LevelID);
		LevelManager.LevelData levelData = Singleton<LevelManager>.Instance.CurrentLevel;
		
		// Read here, before setUpLayout changes VillaMoneyAmount.
		m_LastVillaMoneyAmount = sd.VillaMoneyAmount;
		
	    // Unlock and select next mission if necessary
	    playerData.LevelCompleted = true;
	    // The next level is unlocked and selected on every completion, including replays.
	    string nextID = levelData.Next;
	    sd.GetLevelData(nextID).LevelUnlocked = true;
	    sd.SelectedLevel = nextID;
		
		// Keeps the lowest completion time seen.
		if(m_CompletionTime < playerData.BestCompletionTime)
			playerData.BestCompletionTime = m_CompletionTime;
			
		if(m_IsSilverTime && !playerData.SilverRewardEarned)
			playerData.SilverRewardEarned = true;
		// Counters rise only the first time a level earns gold or bonus, so each level adds at
		// most one. A trophy tier unlocks when the count hits exactly 10, 25 or 50 (5, 22 or 44
		// for bonus).
		if(m_IsGoldTime && !playerData.GoldRewardEarned)
		{
			playerData.GoldRewardEarned = true;
			
			sd.TrophyGoldCount++;
			Singleton<SocialManager>.Instance.ReportAchievement("trophyRealGoldTimes", 1);
			switch(sd.TrophyGoldCount)
			{
				case 10:
					sd.UnlockTrophy("trophyRealGoldTimes", 1);
					break;
					
				case 25:
					sd.UnlockTrophy("trophyRealGoldTimes", 2);
					break;
					
				case 50:
					sd.UnlockTrophy("trophyRealGoldTimes", 3);
					break;
			}
		}
		if(m_IsBonusCompleted && !playerData.BonusRewardEarned)
		{
			playerData.BonusRewardEarned = true;
			
			sd.TrophyBonusCount++;
			Singleton<SocialManager>.Instance.ReportAchievement("trophyRealBonusDesign", 1);
			switch(sd.TrophyBonusCount)
			{
				case 5:
					sd.UnlockTrophy("trophyRealBonusDesign", 1);
					break;
					
				case 22:
					sd.UnlockTrophy("trophyRealBonusDesign", 2);
					break;
					
				case 44:
					sd.UnlockTrophy("trophyRealBonusDesign", 3);
					break;
			}
		}
	}

	/// <summary>
	/// Sets the award, texts and buttons from the flags computed in setUp, credits any score
	/// improvement to the funds and fills the rows. Each call adds another click handler to each
	/// button.
	/// </summary>
	private void setUpLayout()
	{
		LangManager lang = Singleton<LangManager>.Instance;
		LevelManager.LevelData currentLevel = Singleton<LevelManager>.Instance.CurrentLevel;

		Transform awardSprite = gameObject.transform.FindChild("summaryAward");
		Transform typeText = gameObject.transform.FindChild("summaryTypeText");

		if(m_IsGoldTime)
			typeText.GetComponent<TextMesh>().text = lang.GetText("summaryGoldTime");
		else if(m_IsSilverTime)
		{
			awardSprite.GetComponent<SpriteRenderer>().sprite = m_Awards[0];
			typeText.GetComponent<TextMesh>().text = lang.GetText("summarySilverTime");
		}
		else
		{
			awardSprite.GetComponent<SpriteRenderer>().sprite = m_Awards[1];
			typeText.GetComponent<TextMesh>().text = lang.GetText("summaryChapterCompleted");
		}
		
		SaveData sd = Singleton<SaveManager>.Instance.ProfileData;
		
		SaveData.ProfileLevelData playerData = sd.GetLevelData(Singleton<LevelManager>.Instance.LevelID);
		int bestScore = playerData.BestLevelScore;
		
		Transform bravoText = gameObject.transform.FindChild("summaryBravoText");
		// Only a new best pays out, and only the difference: best 900 and total 1200 adds 300 to
		// the funds and stores 1200. The dev-score text wins when this run is the first to exceed
		// the level's DevScore; a previous best of 0 counts as a first clear.
		if(bestScore < m_TotalScore)
		{
			if(m_TotalScore > currentLevel.DevScore && bestScore <= currentLevel.DevScore)
				bravoText.GetComponent<TextMesh>().text = lang.GetText("summaryDevScoreBeaten");
			else if(bestScore != 0)
				bravoText.GetComponent<TextMesh>().text = lang.GetText("summaryBestScore");
			else
				bravoText.GetComponent<TextMesh>().text = lang.GetText("summaryWellDone");
			sd.VillaMoneyAmount += m_TotalScore - bestScore;
			
			playerData.BestLevelScore = m_TotalScore;
		}
		else
		{
			bravoText.GetComponent<TextMesh>().text = lang.GetText("summaryWellDone");
		}

		// Get data and set text for each reward
		foreach(Transform c in gameObject.transform)
		{
			switch(c.name)
			{
				case "summarySuccessText":
					c.GetComponent<TextMesh>().text = lang.GetText("summarySuccess");
					break;
					
				case "summaryContinueButton":
					c.GetComponentInChildren<TextMesh>().text = lang.GetText("summaryButtonContinue");
					c.GetComponent<GuiBehavior>().OnMouseClick += 
									delegate(GuiBehavior o)
									{
										continueAction();
									};
					break;
					
				case "summaryRestartButton":
					c.GetComponentInChildren<TextMesh>().text = lang.GetText("summaryButtonReplay");
					c.GetComponent<GuiBehavior>().OnMouseClick += 
									delegate(GuiBehavior o)
									{
										restartAction();
									};
					break;
				
			}
		}

		// IsTime and FinalValue are set before RewardText, because its setter formats and lays out
		// the amount from them.
		m_Rewards[0].IsTime = true;
		m_Rewards[0].FinalValue = m_CompletionTime;
		m_Rewards[0].RewardText = lang.GetText("summaryLevelTime");  // Get reward text and parse the amount
		
		m_Rewards[1].FinalValue = m_LevelScore;
		m_Rewards[1].RewardText = lang.GetText("summaryReward1");
		
		m_Rewards[2].FinalValue = m_TimeLeftBonus;
		m_Rewards[2].RewardText = lang.GetText("summaryReward2");
		
		m_Rewards[3].FinalValue = m_ResourceLeftBonus;
		m_Rewards[3].RewardText = lang.GetText("summaryReward3");
		
		m_Rewards[4].FinalValue = m_TotalScore;
		m_Rewards[4].RewardText = lang.GetText("summaryTotalScore");
		
		// Read after the payout above, so it holds the new balance.
		m_Rewards[5].FinalValue = Singleton<SaveManager>.Instance.ProfileData.VillaMoneyAmount;
		m_Rewards[5].RewardText = lang.GetText("summaryTotalFunds");
		
		// Spawn summary line effect
		foreach(SummaryReward reward in m_Rewards)
			reward.SummaryLineEffect = (Instantiate(m_SummaryLineEffectPrefab) as GameObject).GetComponent<ParticleSystem>();
	}
	
	/// <summary>
	/// Runs setUp then setUpLayout in that order and saves the profile; show displays the values
	/// these steps compute.
	/// </summary>
	public void prepareAndSaveSummary()
	{
		setUp();
		setUpLayout();
		
		Singleton<SaveManager>.Instance.SaveProfile();
	}
	
	/// <summary>
	/// Each stage waits for the fade time, or for the counter time returned by startCounter, before
	/// moving on. m_CurrentReward is advanced before the stage it names, so a skip knows which rows
	/// remain.
	/// </summary>
	public IEnumerator show()
	{
		Singleton<AudioManager>.Instance.PlayFX("gui_dialog_open", transform);
		
		float time = 0.0f;
		
		// Blending setting
		m_IsShowing = true;
		m_CurrentReward = 0;

		// Fade background at the beginning
		gameObject.renderer.enabled = true;
		iTween.FadeFrom(gameObject, 0.0f, m_SummaryBlendTime);
		yield return new WaitForSeconds(m_SummaryBlendTime);

		// Show congrats title
		showTitle(false);
		yield return new WaitForSeconds(m_SummaryBlendTime);

		// Show time level reward
		blendSummaryReward(m_Rewards[0]);
		// The completion time counts up from 0 and is formatted as a time.
		m_Rewards[0].startCounter(0, m_CompletionTime, true, m_TimeBonusCounterSpeed, out time);
		yield return new WaitForSeconds(time);
		m_Rewards[0].onCounterEnd();
		
		// Show level reward
		m_CurrentReward = 1;

		// The award and type text appear as the sequence leaves the time row; instantShow repeats
		// this only while m_CurrentReward is still 0.
		showAwards();
		
		yield return new WaitForSeconds(m_SummaryBlendTime);
		
		blendSummaryReward(m_Rewards[1]);
		m_Rewards[1].startCounter(0, m_LevelScore, false, m_LevelScoreCounterSpeed, out time);
		yield return new WaitForSeconds(time);
		m_Rewards[1].onCounterEnd();
		
		// Show time bonus
		m_CurrentReward = 2;
		
		blendSummaryReward(m_Rewards[2]);
		m_Rewards[2].startCounter(0, m_TimeLeftBonus, false, m_TimeBonusCounterSpeed, out time);
		yield return new WaitForSeconds(time);
		m_Rewards[2].onCounterEnd();
		
		// Show resource bonus
		m_CurrentReward = 3;

		blendSummaryReward(m_Rewards[3]);
		m_Rewards[3].startCounter(0, m_ResourceLeftBonus, false, m_ResBonusCounterSpeed, out time);
		yield return new WaitForSeconds(time);
		m_Rewards[3].onCounterEnd();

		// Show total score
		m_CurrentReward = 4;
		
		blendSummaryReward(m_Rewards[4]);
		m_Rewards[4].startCounter(0, m_TotalScore, false, m_TotalScoreCounterSpeed, out time);
		yield return new WaitForSeconds(time);
		m_Rewards[4].onCounterEnd();
		
		// Show total funds
		m_CurrentReward = 5;

		// The bravo text appears with the funds row, which counts from the balance before the
		// payout to the current one.
		showBravoText();
		
		blendSummaryReward(m_Rewards[5]);
		m_Rewards[5].startCounter(m_LastVillaMoneyAmount, Singleton<SaveManager>.Instance.ProfileData.VillaMoneyAmount,
			false, m_TotalFundsCounterSpeed, out time);
		yield return new WaitForSeconds(time);
		m_Rewards[5].onCounterEnd();
		
		// Stop audio count
		stopCountAudio();
		
		// Show buttons at the end
		showButtons();
		
		m_IsShowing = false;
		m_IsFullyShown = true;
	}
	
	/// <summary>
	/// Forces every renderer opaque, then sets each row from m_CurrentReward onward to its final
	/// value, enabling and fading in those not yet reached. Rows before m_CurrentReward are already
	/// done. Title, awards, bravo text and buttons are shown only when the sequence had not reached
	/// them: awards come at stage 1 and the bravo text at stage 5.
	/// </summary>
	private void instantShow()
	{
		if(m_IsFullyShown)
			return;
		
		stopCountAudio();
		
		foreach(Renderer c in gameObject.GetComponentsInChildren<Renderer>())
		{
			c.material.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		}
		
		for(int i = m_CurrentReward; i < 6; ++i)
		{
			// Started is true only while a counter runs, so this branch enables rows that have not
			// begun counting.
			if(!m_Rewards[i].Started)
			{
				Renderer [] rendChildren = m_Rewards[i].GetComponentsInChildren<Renderer>();
				foreach(Renderer rend in rendChildren)
				{
					rend.enabled = true;
					Color rendColor = rend.material.color;
					rendColor.a = 1.0f;
					rend.material.color = rendColor;
				}
				
				iTween.FadeFrom(m_Rewards[i].gameObject, 0.0f, m_ComponentsBlendTime);
			}
			
			m_Rewards[i].instantShow();
		}
		
		if(!m_IsTitleShown)
			showTitle(false);
		if(m_CurrentReward == 0)
			showAwards();
		if(m_CurrentReward <= 4)
			showBravoText();
		if(!m_AreButtonShown)
			showButtons();
			
		m_IsShowing = false;
		m_IsFullyShown = true;
	}
	
	/// <summary>
	/// Sets m_IsTitleShown so instantShow does not show the title a second time.
	/// </summary>
	private void showTitle(bool skip = false)
	{
		Transform summarySuccessText = gameObject.transform.FindChild("summarySuccessText");
		summarySuccessText.renderer.enabled = true;
		
		iTween.FadeFrom(summarySuccessText.gameObject, 0.0f, 0.2f);
		
		Singleton<AudioManager>.Instance.PlayFX("gui_points_reward", summarySuccessText);
		PlayRewardEffect(summarySuccessText.position);
		
		m_IsTitleShown = true;
	}
	
	private void showAwards()
	{
		Transform summaryAward = gameObject.transform.FindChild("summaryAward");
		Transform summaryRibbon = gameObject.transform.FindChild("summaryRibbon");
		Transform summaryTypeText = gameObject.transform.FindChild("summaryTypeText");
		
		summaryAward.renderer.enabled = true;
		summaryTypeText.renderer.enabled = true;
		
		iTween.FadeFrom(summaryAward.gameObject, 0.0f, m_ComponentsBlendTime);
		iTween.FadeFrom(summaryTypeText.gameObject, 0.0f, m_ComponentsBlendTime);
		PlayRewardEffect(summaryAward.position);
		PlayRewardEffect(summaryTypeText.position);
		
		// The ribbon appears only when the bonus goal was completed.
		if(m_IsBonusCompleted)
		{
			summaryRibbon.renderer.enabled = true;
			iTween.FadeFrom(summaryRibbon.gameObject, 0.0f, m_ComponentsBlendTime);
			PlayRewardEffect(summaryRibbon.position);
		}
		
		Singleton<AudioManager>.Instance.PlayFX("gui_points_reward", summaryTypeText);
	}
	
	private void showBravoText()
	{
		Transform bravoText = gameObject.transform.FindChild("summaryBravoText");
		bravoText.renderer.enabled = true;
		
		iTween.FadeFrom(bravoText.gameObject, 0.0f, m_ComponentsBlendTime);
		
		Singleton<AudioManager>.Instance.PlayFX("gui_points_reward", bravoText);
		PlayRewardEffect(bravoText.position);
	}
	
	/// <summary>
	/// Children are matched by name substring. Those containing Ornament fade in; those containing
	/// Button also get their child text renderer and collider enabled so they accept clicks.
	/// </summary>
	private void showButtons()
	{
		foreach(Transform c in gameObject.transform)
		{
			if(c.name.Contains("Ornament"))
			{
				c.renderer.enabled = true;
				iTween.FadeFrom(c.gameObject, 0.0f, m_ComponentsBlendTime);
			}
			else if(c.name.Contains("Button"))
			{
				c.renderer.enabled = true;
				c.GetComponentInChildren<MeshRenderer>().renderer.enabled = true;
				c.GetComponentInChildren<PolygonCollider2D>().enabled = true;
				iTween.FadeFrom(c.gameObject, 0.0f, m_ComponentsBlendTime);
			}
		}
		
		m_AreButtonShown = true;
	}
	
	/// <summary>
	/// Enables the row's own renderer and every child renderer, then fades the row in from
	/// transparent.
	/// </summary>
	private void blendSummaryReward(SummaryReward reward)
	{	
		GameObject parent = reward.gameObject;
		parent.renderer.enabled = true;
		Renderer [] rendChildren = parent.GetComponentsInChildren<Renderer>();
		foreach(Renderer rend in rendChildren)
		{
			rend.enabled = true;
		}

		iTween.FadeFrom(parent, 0.0f, m_ComponentsBlendTime);
	}
	
	// Skip/Stop the audio count section
	private void stopCountAudio()
	{
		if(Singleton<AudioManager>.Instance.IsPlayingFX("gui_points_count"))
			Singleton<AudioManager>.Instance.StopFX("gui_points_count");
	}
	
	/// <summary>
	/// When Present() reports an overlay, the scene change moves into its OnClosed callback, which
	/// clears itself and calls StartRequesting; otherwise the change happens now.
	/// </summary>
	private void continueAction()
	{
		if(Singleton<GameHouse>.Instance.Present())
		{
			// Show GH and change level right after close
			Singleton<GameHouse>.Instance.OnClosed = delegate()
			{
				continueActionInternal();

				Singleton<GameHouse>.Instance.OnClosed = null;
				Singleton<GameHouse>.Instance.StartRequesting();
			};	
		}
		else
		{
			continueActionInternal();
		}
	}
	
	/// <summary>
	/// Resets Time.timeScale to 1 before leaving. It then plays the cutscene tied to the current
	/// scene if there is one, or else loads the villa or level menu as VillaMenu.IsGotoVilla
	/// decides.
	/// </summary>
	private void continueActionInternal()
	{
		hideComponents();
		
		Time.timeScale = 1.0f;
		
		string preCutscene = Singleton<CutsceneManager>.Instance.GetLevelCutscene(Application.loadedLevelName);

		if(!string.IsNullOrEmpty(preCutscene))
			CutsceneMenu.PlayCutscene(preCutscene);
		else if(VillaMenu.IsGotoVilla())
			Application.LoadLevel("villaMenu");
		else
			Application.LoadLevel("levelMenu");
		
	}

	// Restart the same level
	private void restartAction()
	{
		if(Singleton<GameHouse>.Instance.Present())
		{
			// Show GH and change level right after close
			Singleton<GameHouse>.Instance.OnClosed = delegate()
			{
				restartActionInternal();

				Singleton<GameHouse>.Instance.OnClosed = null;
				Singleton<GameHouse>.Instance.StartRequesting();
			};	
		}
		else
		{
			restartActionInternal();
		}
	}
	
	private void restartActionInternal()
	{
		// Reloads the scene named by the current level ID.
		Application.LoadLevel(Singleton<LevelManager>.Instance.LevelID);
	}
	
	// Hide everything related to the summary menu
	private void hideComponents()
	{
		Renderer [] renderers = gameObject.GetComponentsInChildren<Renderer>();
		foreach(Renderer renderer in renderers)
		{
			renderer.enabled = false;
		}
		
		PolygonCollider2D [] colliders = gameObject.GetComponentsInChildren<PolygonCollider2D>();
		foreach(PolygonCollider2D collider in colliders)
		{
			collider.enabled = false;
		}
	}
	
	/// <summary>
	/// Each call creates a new effect from the prefab at pos and runs Utils.PlayEffect on it as a
	/// coroutine of this menu.
	/// </summary>
	private void PlayRewardEffect(Vector3 pos)
	{
		ParticleSystem sums = (Instantiate(m_SummaryRewardEffectPrefab) as GameObject).GetComponent<ParticleSystem>();
		sums.transform.position = pos;		
		StartCoroutine(Utils.PlayEffect(sums, false));
	}
}
