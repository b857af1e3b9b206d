/*
 * Runs the level map. Start returns to the main menu if no profile is loaded. Otherwise it labels
 * and wires the menu buttons, sets up each level button from save data, spawns the confirm dialog
 * and selects the profile's saved level. Level buttons are named "levelBtn" plus the level id, and
 * stripping that prefix gives the id used for save lookups and loading. Clicking a level selects
 * it and updates the info panel, and clicking the selected level again starts it. Leaving for the
 * main menu goes through the confirm dialog, which blocks map input while open.
 */
using UnityEngine;

public class LevelMenu : MonoBehaviour
{
  public Transform m_levelMenuButtons;
  public Transform m_levelsButtons;
  public Transform m_levelChosenFlag;
  public Object m_ConfirmMenuPrefab;
  public Object m_LevelRewardPrefab;
  /// <summary>
  /// The highlighted level button; the chosen-level flag is parented to it.
  /// </summary>
  private Transform m_selectedLevel;
  private Transform m_levelPlayButton;
  private ConfirmMenu m_ConfirmMenu;
  private CameraPinch m_CameraPinch;
  private LevelInfo m_LevelInfo;
  /// <summary>
  /// The profile read in Start; every level lookup uses it.
  /// </summary>
  private SaveData m_PlayerData;

  private void Start()
  {
    this.m_PlayerData = Singleton<SaveManager>.Instance.ProfileData;
    // Without a profile, nothing below is set up.
    if (this.m_PlayerData == null)
      Application.LoadLevel("mainMenu");
    else {
      foreach (Transform transform in this.m_levelMenuButtons)
      {
        string name = ((UnityEngine.Object) transform).name;
        switch (name)
        {
          case "levelMainMenuButton":
            transform.GetComponentInChildren<TextMesh>().text = Singleton<LangManager>.Instance.GetText("levelMainMenuButton");
            // Handlers are added with +=, so each button keeps any handlers it already had.
            transform.GetComponentInChildren<GuiBehavior>().OnMouseClick += (GuiBehavior.MouseDelegate) (o => this.mainMenuAction());
            break;
          case "levelPlayButton":
            transform.GetComponentInChildren<TextMesh>().text = Singleton<LangManager>.Instance.GetText("levelPlayButton");
            transform.GetComponentInChildren<GuiBehavior>().OnMouseClick += (GuiBehavior.MouseDelegate) (o => this.startGameAction());
            break;
          case "levelVillaButton":
            transform.GetComponentInChildren<TextMesh>().text = Singleton<LangManager>.Instance.GetText("levelVillaButton");
            transform.GetComponentInChildren<GuiBehavior>().OnMouseClick += (GuiBehavior.MouseDelegate) (o => this.villaAction());
            break;
          case "levelTrophiesButton":
            transform.GetComponentInChildren<TextMesh>().text = Singleton<LangManager>.Instance.GetText("levelTrophiesButton");
            transform.GetComponentInChildren<GuiBehavior>().OnMouseClick += (GuiBehavior.MouseDelegate) (o => this.trophiesAction());
            break;
        }
      }
      foreach (Transform transform in this.m_levelsButtons)
        this.setLevelButton(transform);
      if ((UnityEngine.Object) this.m_ConfirmMenuPrefab != (UnityEngine.Object) null)
        this.m_ConfirmMenu = (UnityEngine.Object.Instantiate(this.m_ConfirmMenuPrefab) as GameObject).GetComponentInChildren<ConfirmMenu>();
      this.m_CameraPinch = UnityEngine.Object.FindObjectOfType<CameraPinch>();
      this.m_LevelInfo = this.gameObject.transform.FindChild("levelInfo").GetComponentInChildren<LevelInfo>();
      // SelectedLevel "3" picks the child "levelBtn3" for both the highlight and the info panel.
      string levelName = "levelBtn" + this.m_PlayerData.SelectedLevel;
      this.selectLevel(this.m_levelsButtons.FindChild(levelName));
      this.m_LevelInfo.SetLevelInfo(levelName);
      Singleton<AudioManager>.Instance.PlayFX("map_show");
      Singleton<AudioManager>.Instance.SetMusic("mm_music", 2f);
      Singleton<AudioManager>.Instance.SetAmbient("map_ambient", 2f);
    }
  }

  private void enableComponents(bool isTrue)
  {
    foreach (PolygonCollider2D componentsInChild in this.gameObject.GetComponentsInChildren<PolygonCollider2D>())
      componentsInChild.enabled = isTrue;
    // The bool cast tests that the pinch component exists and has not been destroyed.
    if (!(bool) ((UnityEngine.Object) this.m_CameraPinch))
      return;
    this.m_CameraPinch.enabled = isTrue;
  }

  private void Update()
  {
    // Escape closes an open confirm dialog through hideWithAction, or else opens the exit
    // confirmation.
    if (!Input.GetKeyUp(KeyCode.Escape))
      return;
    if (this.m_ConfirmMenu.Visible)
      this.m_ConfirmMenu.hideWithAction();
    else
      this.mainMenuAction();
  }

  private void levelAction(Transform level)
  {
    // A second click on the selected level starts loading it; the info update and reselection
    // below still run.
    if ((UnityEngine.Object) this.m_selectedLevel == (UnityEngine.Object) level)
      this.startGameAction();
    this.m_LevelInfo.SetLevelInfo(((UnityEngine.Object) level).name);
    this.selectLevel(level);
  }

  private void mainMenuAction()
  {
    if (this.m_ConfirmMenu.Visible)
      return;
    GuiBehavior.MouseDelegate okAction = (GuiBehavior.MouseDelegate) (o => Application.LoadLevel("mainMenu"));
    // Cancel re-enables map input and OK loads the main menu.
    GuiBehavior.MouseDelegate cancelAction = (GuiBehavior.MouseDelegate) (o => this.enableComponents(true));
    this.m_ConfirmMenu.setConfirmMenu(Singleton<LangManager>.Instance.GetText("areYouSureYouWantToExitToMenuSimple"), okAction, cancelAction);
    // Input is disabled before the dialog appears, so the map cannot be clicked or pinched behind
    // it.
    this.enableComponents(false);
    this.m_ConfirmMenu.show();
  }

  private void startGameAction()
  {
    if ((UnityEngine.Object) this.m_selectedLevel == (UnityEngine.Object) null)
      return;
    string str = ((UnityEngine.Object) this.m_selectedLevel).name;
    // Loads through the loading scene by level id; "levelBtn3" loads the scene "3".
    LoadingMenu.LoadLevel(str.Replace("levelBtn", string.Empty));
  }

  private void villaAction()
  {
    Application.LoadLevel("villaMenu");
  }

  private void trophiesAction()
  {
    Application.LoadLevel("trophyMenu");
  }

  private void selectLevel(Transform level)
  {
    // deselectLevel acts on m_selectedLevel rather than on its argument, and clears it.
    this.deselectLevel(this.m_selectedLevel);
    this.m_selectedLevel = level;
    LevelReward componentInChildren = this.m_selectedLevel.GetComponentInChildren<LevelReward>();
    if ((UnityEngine.Object) componentInChildren != (UnityEngine.Object) null)
      componentInChildren.Flagged = true;
    this.m_selectedLevel.GetComponent<GuiBehavior>().FrameGlobal = 2;
    this.m_levelChosenFlag.renderer.enabled = true;
    // Reparenting makes the flag follow the selected button, and the local position and scale are
    // relative to it.
    this.m_levelChosenFlag.parent = this.m_selectedLevel;
    this.m_levelChosenFlag.localPosition = new Vector3(-1f, 40f, 0.0f);
    this.m_levelChosenFlag.localScale = new Vector3(1f, 1f, 1f);
  }

  private void deselectLevel(Transform level)
  {
    if ((UnityEngine.Object) this.m_selectedLevel == (UnityEngine.Object) null)
      return;
    LevelReward componentInChildren = this.m_selectedLevel.GetComponentInChildren<LevelReward>();
    if ((UnityEngine.Object) componentInChildren != (UnityEngine.Object) null)
      componentInChildren.Flagged = false;
    GuiBehavior component = this.m_selectedLevel.GetComponent<GuiBehavior>();
    // Deselection sets FrameGlobal to 0 and restores the per-state frames: normal 0, hover 1,
    // click 2.
    component.FrameGlobal = 0;
    component.FrameNormal = 0;
    component.FrameMouseOver = 1;
    component.FrameMouseClick = 2;
    this.m_selectedLevel = (Transform) null;
  }

  private void setLevelButton(Transform levelButton)
  {
    // The lambda captures this call's levelButton, so each button passes its own transform.
    levelButton.GetComponentInChildren<GuiBehavior>().OnMouseClick += (GuiBehavior.MouseDelegate) (o => this.levelAction(levelButton));
    string str = ((UnityEngine.Object) levelButton).name.Replace("levelBtn", string.Empty);
    SaveData.ProfileLevelData levelData = this.m_PlayerData.GetLevelData(str);
    ((Component) levelButton).gameObject.SetActive(levelData.LevelUnlocked || this.m_PlayerData.FullAcess);
    // Only completed levels get a reward badge.
    if (!levelData.LevelCompleted)
      return;
    GameObject gameObject = UnityEngine.Object.Instantiate(this.m_LevelRewardPrefab) as GameObject;
    gameObject.transform.parent = levelButton;
    gameObject.transform.localPosition = new Vector3(0.0f, 8f, 0.0f);
    gameObject.transform.localScale = new Vector3(1f, 1f, 0.0f);
    LevelReward component = gameObject.GetComponent<LevelReward>();
    // Gold uses frame 2 and silver frame 1; otherwise the prefab's frame is kept.
    if (levelData.GoldRewardEarned)
      component.RewardFrame = 2;
    else if (levelData.SilverRewardEarned)
      component.RewardFrame = 1;
    // The bonus icon is hidden unless the bonus reward was earned.
    if (levelData.BonusRewardEarned)
      return;
    component.BonusDesignCompleted = false;
  }
}
