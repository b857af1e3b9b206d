/*
 * Drives the main menu scene. Awake creates the dialog prefabs, finds the menu's buttons by child
 * name, gives them localized labels and click handlers, and checks the full-game purchase. Start
 * then links the dialogs to each other and to this menu, since they are all created by then. Each
 * dialog that opens calls enableComponents(false) to lock the menu underneath, and the dialog's
 * own callback (OnCreditsClosed, OnSettingsChanged, OnPlayerProfileSelected or a deny action)
 * unlocks it again. m_ComponentsEnabled tracks that lock, and Update reads it to handle Escape and
 * the continue-level prompt.
 */
using UnityEngine;


public class MainMenu : MonoBehaviour
{
    public Object m_ConfirmMenuPrefab;
    public Object m_PlayerListPrefab;
    public Object m_PlayerCreateMenuPrefab;
    public Object m_SettingsMenuPrefab;
    public Object m_CreditsMenuPrefab;
    public Object m_MessageMenuPrefab;
    
    /// <summary>
    /// Static, so the once-per-run session start and sign-in in SetWelcomeMessage survive this menu
    /// being destroyed and reloaded.
    /// </summary>
    private static bool s_SignShown = false;
    /// <summary>
    /// True only while no dialog holds the menu locked. Set only through enableComponents.
    /// </summary>
    private bool m_ComponentsEnabled = true;

    private MessageMenu m_MessageMenu;
    private ConfirmMenu m_ConfirmMenu;
    /// <summary>
    /// A second instance of the confirm prefab, so the continue-level prompt and the quit prompt
    /// keep separate messages and actions.
    /// </summary>
    private ConfirmMenu m_ContinueLevelMenu;
    private string m_QuitMessage;
    private string m_ContinueLevelMessage;
    /// <summary>
    /// Localized text containing the [PLAYERNAME] placeholder that SetWelcomeMessage fills in.
    /// </summary>
    private string m_WelcomeMessageTemplate;
    private TextMesh m_WelcomeMessageObj;

    private PlayerList m_PlayerList;
    private PlayerCreateMenu m_PlayerCreateMenu;
    private SettingsMenu m_SettingsMenu;
    private VillaMenu m_VillaMenu;
    private CreditsMenu m_CreditsMenu;
    private GameObject m_UnlockNowBtn;
    private GameObject m_RestoreBtn;

    void Awake()
    {
        SaveManager saveManager = Singleton<SaveManager>.Instance;
        AudioManager audioManager = Singleton<AudioManager>.Instance;
        MobileUtils.CheckMobileDevice();

        LangManager langManager = Singleton<LangManager>.Instance;
        if (m_ConfirmMenuPrefab != null)
        {
            // Both confirm dialogs are made from the same prefab. The component is searched in
            // children because it sits below the prefab's root.
            m_ConfirmMenu = (Instantiate(m_ConfirmMenuPrefab) as GameObject).GetComponentInChildren<ConfirmMenu>();
            m_ContinueLevelMenu = (Instantiate(m_ConfirmMenuPrefab) as GameObject).GetComponentInChildren<ConfirmMenu>();
        }

        if (m_PlayerCreateMenuPrefab != null)
        {
            m_PlayerCreateMenu = (Instantiate(m_PlayerCreateMenuPrefab) as GameObject).GetComponentInChildren<PlayerCreateMenu>();
        }

        if (m_PlayerListPrefab != null)
        {
            m_PlayerList = (Instantiate(m_PlayerListPrefab) as GameObject).GetComponent<PlayerList>();
        }

        if (m_SettingsMenuPrefab != null)
        {
            m_SettingsMenu = (Instantiate(m_SettingsMenuPrefab) as GameObject).GetComponent<SettingsMenu>();
        }
        
        if (m_CreditsMenuPrefab != null)
        {
            m_CreditsMenu = (Instantiate(m_CreditsMenuPrefab) as GameObject).GetComponent<CreditsMenu>();
            // Credits calls back into this menu when it closes, and it is linked here rather than
            // in Start.
            m_CreditsMenu.MainMenu = this;
        }

        // Only direct children are matched, by exact name. Any child with another name is left
        // unwired.
        foreach (Transform tr in this.gameObject.transform)
        {
            switch (tr.name)
            {
                case "mmChangePlayerButton":
                    tr.GetComponentInChildren<TextMesh>().text = langManager.GetText("mmChangePlayerButton");
                    tr.GetComponent<GuiBehavior>().OnMouseClick = (GuiBehavior g) => { this.OnChangePlayerButtonClicked(); };
                    break;
                case "mmQuitButton":
                    tr.GetComponentInChildren<TextMesh>().text = langManager.GetText("mmQuitButton");
                    tr.GetComponent<GuiBehavior>().OnMouseClick = (GuiBehavior g) => { this.OnQuitButtonClicked(); };
                    break;
                case "mmOptionsButton":
                    tr.GetComponentInChildren<TextMesh>().text = langManager.GetText("mmOptionsButton");
                    tr.GetComponent<GuiBehavior>().OnMouseClick = (GuiBehavior g) => { this.OnOptionsButtonClicked(); };
                    break;
                case "mmCreditsButton":
                    tr.GetComponentInChildren<TextMesh>().text = langManager.GetText("mmCreditsButton");
                    tr.GetComponent<GuiBehavior>().OnMouseClick = (GuiBehavior g) => { this.OnCreditsButtonClicked(); };
                    break;
                case "mmStartButton":
                    tr.GetComponentInChildren<TextMesh>().text = langManager.GetText("mmStartButton");
                    tr.GetComponent<GuiBehavior>().OnMouseClick = (GuiBehavior g) => { this.OnStartButtonClicked(); };
                    break;
                case "mmUnlockNowButton":
                    m_UnlockNowBtn = tr.gameObject;
                    // The unlock label may sit on any direct child, so each child with a TextMesh
                    // gets the multi-line paywall text.
                    foreach (Transform child in m_UnlockNowBtn.transform)
                    {
                        TextMesh tm = child.GetComponent<TextMesh>();
                        if (tm != null)
                        {
                            tm.text = langManager.GetTextWithNewLines("paywallUnlock");
                        }
                    }
                    m_UnlockNowBtn.GetComponent<GuiBehavior>().OnMouseClick = (GuiBehavior g) => { this.OnUnlockNowClicked(); };
                    break;
                case "mmRestoreButton":
                    m_RestoreBtn = tr.gameObject;
                    m_RestoreBtn.GetComponentInChildren<TextMesh>().text = langManager.GetText("restorePurchase");
                    m_RestoreBtn.GetComponent<GuiBehavior>().OnMouseClick = (GuiBehavior g) => { this.OnRestorePurchaseClicked(); };
                    break;
                case "mmWelcome":
                    m_WelcomeMessageObj = tr.GetComponentInChildren<TextMesh>();
                    // Only the template is stored here. The shown text waits for
                    // SetWelcomeMessage, which needs the current player.
                    m_WelcomeMessageTemplate = langManager.GetTextWithNewLines("mainWelcome");
                    break;
            }
        }

        // Expects an object named "villaUpgrades" in the scene, and its menu is refreshed when the
        // profile changes.
        m_VillaMenu = GameObject.Find("villaUpgrades").GetComponent<VillaMenu>();
        m_QuitMessage = langManager.GetTextWithNewLines("areYouSureYouWantToExitGame");
        m_ContinueLevelMessage = langManager.GetTextWithNewLines("doYouWantToContinueLevel");
        if (m_MessageMenuPrefab != null)
        {
            m_MessageMenu = (Instantiate(m_MessageMenuPrefab) as GameObject).GetComponentInChildren<MessageMenu>();
        }
        if (!Singleton<IAPManager>.Instance.IsFullgamePurchased)
        {
            // Skips the request when data is already loaded or a request is still pending, so
            // requests are not duplicated.
            if (!Singleton<IAPManager>.Instance.HasProductsData && !Singleton<IAPManager>.Instance.IsRequestingProductsData)
            {
                Singleton<IAPManager>.Instance.RequestProductsData();
            }
        }
        else
        {
            // Once the full game is owned, neither button is offered.
            m_UnlockNowBtn.SetActive(false);
            m_RestoreBtn.SetActive(false);
        }
    }

    void Start()
    {
        // Runs in Start because the dialog instances only exist after Awake has created them.
        m_PlayerList.MainMenu = this;
        m_PlayerList.PlayerCreateMenu = m_PlayerCreateMenu;
        m_PlayerList.ConfirmMenu = m_ConfirmMenu;

        m_PlayerCreateMenu.MainMenu = this;
        m_PlayerCreateMenu.PlayerList = m_PlayerList;

        m_SettingsMenu.MainMenu = this;

        AudioManager.Instance.PlayFX("mm_menu_show");
        AudioManager.Instance.SetMusic("mm_music", 2.0f);
        AudioManager.Instance.SetAmbient("mm_ambient", 2.0f);
        // May open the first-time profile dialog and lock the menu when no player is stored.
        this.SetWelcomeMessage();
    }

    void Update()
    {
        // Closes the continue-level prompt whenever the components have been enabled by something
        // else while it is open.
        if (m_ComponentsEnabled && m_ContinueLevelMenu.Visible)
        {
            m_ContinueLevelMenu.hideWithAction();
        }
        // Escape does nothing while credits or settings are open. Those dialogs are not handled
        // here.
        if( Input.GetKeyUp(KeyCode.Escape) && !m_CreditsMenu.Visible && !m_SettingsMenu.Visible)
        {
            // An open quit prompt is closed by Escape. The prompt is only raised when the menu is
            // unlocked, so a second Escape cannot stack another one.
            if (m_ConfirmMenu.Visible)
            {
                m_ConfirmMenu.hideWithAction();
            }
            else if (m_ComponentsEnabled)
            {
                this.OnQuitButtonClicked();
            }
        }
    }

    void enableComponents(bool isTrue)
    {
        // Only PolygonCollider2D is toggled across the menu. The unlock button's collider is
        // toggled separately because it may be of another kind.
        PolygonCollider2D[] colArry = gameObject.GetComponentsInChildren<PolygonCollider2D>();
        foreach (PolygonCollider2D col in colArry)
        {
            col.enabled = isTrue;
        }
        if (m_UnlockNowBtn != null)
        {
            m_UnlockNowBtn.collider2D.enabled = isTrue;
        }
        // Read by Update to tell whether a dialog is open.
        m_ComponentsEnabled = isTrue;
    }

    public void SetWelcomeMessage()
    {
        string currentPlayer = PlayerPrefs.GetString("currentPlayer");
        // No stored player name means no profile exists yet. The create dialog then opens in
        // first-time mode and the menu stays locked until a profile is made.
        if (currentPlayer == string.Empty)
        {
            m_WelcomeMessageObj.text = string.Empty;
            m_PlayerCreateMenu.showFirstTime();
            this.enableComponents(false);
        }
        else
        {
            // For example, a template "Welcome [PLAYERNAME]" with player "Player1" gives "Welcome
            // Player1".
            m_WelcomeMessageObj.text = m_WelcomeMessageTemplate.Replace("[PLAYERNAME]", currentPlayer);
            // Analytics session, request start and social sign-in run once per app run, the first
            // time a player name is known.
            if (!s_SignShown)
            {
                Flurry.Instance.StartSession();
                GameHouse.Instance.StartRequesting();
                SocialManager.Instance.SignIn();
                s_SignShown = true;
            }
        }
    }

    private void OnStartButtonClicked()
    {
        // Once level "f06" is completed, a player without the full game is sent to the paywall
        // scene instead of playing.
        if (SaveManager.Instance.ProfileData.GetLevelData("f06").LevelCompleted && !IAPManager.Instance.IsFullgamePurchased)
        {
            Application.LoadLevel("paywall");
        }
        else
        {
            if (GameStateManager.Instance.PlayerStateExist(SaveManager.Instance.CurrentPlayer))
            {
                // The confirm action resumes the saved level state. The deny action deletes that
                // state and starts as if none existed.
                m_ContinueLevelMenu.setConfirmMenu(
                    m_ContinueLevelMessage,
                    (GuiBehavior o) => {
                        GameStateManager.Instance.Load();
                    },
                    (GuiBehavior o) => {
                        GameStateManager.Instance.Delete();
                        this.OnStartButtonClickedInternal();
                    }
                );
                // Locking the menu here also lets Update close this prompt if something else
                // unlocks the menu while it is open.
                this.enableComponents(false);
                m_ContinueLevelMenu.show();
            }
            else
            {
                this.OnStartButtonClickedInternal();
            }
        }
    }

    private void OnStartButtonClickedInternal()
    {
        // The intro cutscene plays only on the first start. IntroViewed is saved before playback,
        // so leaving during the cutscene does not show it again.
        if (Singleton<SaveManager>.Instance.ProfileData.IntroViewed)
        {
            Application.LoadLevel("levelMenu");
        }
        else
        {
            Singleton<SaveManager>.Instance.ProfileData.IntroViewed = true;
            Singleton<SaveManager>.Instance.SaveProfile();
            CutsceneMenu.PlayCutscene("CutIntro");
        }
    }

    private void OnCreditsButtonClicked()
    {
        m_CreditsMenu.Show();
        this.enableComponents(false);
    }

    /// <summary>
    /// Called by the credits menu when it closes.
    /// </summary>
    public void OnCreditsClosed()
    {
        this.enableComponents(true);
    }

    private void OnOptionsButtonClicked()
    {
        m_SettingsMenu.show();
        this.enableComponents(false);
    }

    private void OnQuitButtonClicked()
    {
        GuiBehavior.MouseDelegate m_ConfirmAction = (GuiBehavior o) => { Application.Quit(); };
        // Declining only unlocks the menu. Confirming quits the application.
        GuiBehavior.MouseDelegate m_DeniedAction = (GuiBehavior o) => { enableComponents(true); };
        m_ConfirmMenu.setConfirmMenu(m_QuitMessage, m_ConfirmAction, m_DeniedAction);
        m_ConfirmMenu.show();
        enableComponents(false);
    }

    private void OnChangePlayerButtonClicked()
    {
        m_PlayerList.show();
        enableComponents(false);
    }

    /// <summary>
    /// Called after a profile is chosen or created. It unlocks the menu, updates the greeting and
    /// refreshes the upgrade screen for the new profile.
    /// </summary>
    public void OnPlayerProfileSelected()
    {
        enableComponents(true);
        SetWelcomeMessage();
        m_VillaMenu.RefreshUpgradeScreen();
    }

    /// <summary>
    /// Called by the settings menu when it closes.
    /// </summary>
    public void OnSettingsChanged()
    {
        enableComponents(true);
    }

    public void OnUnlockNowClicked()
    {
        Application.LoadLevel("paywall");
    }

    public void OnRestorePurchaseClicked()
    {
        // Restoring needs product data. Without it a network error message is shown and a new
        // request starts unless one is pending.
        if (!Singleton<IAPManager>.Instance.HasProductsData)
        {
            m_MessageMenu.setMessage(Singleton<LangManager>.Instance.GetTextWithNewLines("paywallNetworkError"), (GuiBehavior gui) => {});
            m_MessageMenu.show();
            if (!Singleton<IAPManager>.Instance.IsRequestingProductsData)
            {
                Singleton<IAPManager>.Instance.RequestProductsData();
            }    
        }
        else
        {
            // The buttons are hidden only when the restore reports success. A failed restore
            // leaves them visible.
            Singleton<IAPManager>.Instance.RestoreFullgamePurchase((bool restoreSuccess) =>
            {
                if (restoreSuccess)
                {
                    m_UnlockNowBtn.SetActive(false);
                    m_RestoreBtn.SetActive(false);
                }
            });
        }
    }
}
