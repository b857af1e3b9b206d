/*
 * Runs the dialog for naming a new player profile. show reads the existing names from PlayerPrefs,
 * and Update re-validates the typed name each frame the input changes, turning the create button
 * on only for a non-empty name that is not already used. Create saves the player, makes it current
 * and reports back either to the main menu (first-time mode set by showFirstTime) or to the player
 * list. The dialog starts transparent with its colliders off, and show and hide fade it and toggle
 * its colliders.
 */
using UnityEngine;

public class PlayerCreateMenu : MonoBehaviour {

    public int m_PlayerNameMaxLength;
    public float m_FadeInTime;
    
    private string m_InputText;
    private string m_PrevValidatedName;
    private string m_AllowedCharacters;
    private string[] m_PlayerNames;
    private GuiBehavior m_CreateBehavior;
    private GuiBehavior m_CancelBehavior;
    /// <summary>
    /// While true, Update skips input checks entirely.
    /// </summary>
    private bool m_IsHidden;
    /// <summary>
    /// Chooses who is told when creation finishes. Set by showFirstTime after show has reset it.
    /// </summary>
    private bool m_IsFirstTime;
    private string m_DefaultName = string.Empty;
    private GuiInput m_Input;
    private PlayerList m_PlayerList;
    private MainMenu m_MainMenu;

    public PlayerList PlayerList
    {
        set {
            m_PlayerList = value;
        }
    }

    public MainMenu MainMenu
    {
        set {
            m_MainMenu = value;
        }
    }

	void Awake () {

        LangManager langManager = Singleton<LangManager>.Instance;
        m_AllowedCharacters = langManager.GetText("allowedChars");

        Transform tr = gameObject.transform.FindChild("playerCreateBox");
        Vector3 size = tr.GetComponentInChildren<BoxCollider2D>().size;
        Vector3 pos = tr.position;
        foreach (Transform child in this.gameObject.transform)
        {
            switch (child.name)
            {
                case "playerCancelBtn":
                    child.GetComponentInChildren<TextMesh>().text = langManager.GetText("playerCancelBtn");
                    this.m_CancelBehavior = child.GetComponentInChildren<GuiBehavior>();
                    this.m_CancelBehavior.OnMouseClick = (GuiBehavior o) => { this.OnCancelButtonClicked(); };
                    break;
                case "playerCreateBtn":
                    child.GetComponentInChildren<TextMesh>().text = langManager.GetText("playerCreateBtn");
                    this.m_CreateBehavior = child.GetComponentInChildren<GuiBehavior>();
                    this.m_CreateBehavior.OnMouseClick = (GuiBehavior o) => { this.OnCreateButtonClicked(); };
                    break;
                case "playerCreateText":
                    child.GetComponentInChildren<TextMesh>().text = langManager.GetText("createProfile");
                    break;
                case "playerCreateEnterNameText":
                    child.GetComponentInChildren<TextMesh>().text = langManager.GetText("createProfileEnterName");
                    break;
                case "playerCreateBox":
                    m_Input = child.GetComponent<GuiInput>();
                    break;
            }
        }

        if (m_Input != null)
        {
            m_Input.Text = langManager.GetText("defaultPlayer");
            m_Input.MaxLength = m_PlayerNameMaxLength;
            // Input filtering uses the same localized set that validateName checks against.
            m_Input.AllowedChars = langManager.GetText("allowedChars");
        }
		foreach (Renderer rend in this.transform.GetComponentsInChildren<Renderer>())
        {
            // Every renderer starts fully transparent, so the dialog is invisible until show fades
            // it in.
            rend.material.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        }
        this.enableComponents(false);
        m_IsHidden = true;
	}
	
	void Update () {
        if (m_IsHidden)
        {
            return;
        }
        // Validation runs only when the raw input differs from the last validated name.
        m_InputText = m_Input.Text;
        if (m_PrevValidatedName != m_InputText)
        {
            this.validateName();
        }
    }

    private void validateName()
    {
        // Deletes each character not in the allowed set. The index steps back after a removal so
        // the character that shifted into place is checked too. For example, "a#b" with '#'
        // disallowed becomes "ab" and 'b' is still tested.
        for (int i = 0; i < m_InputText.Length; i++)
        {
            if (!m_AllowedCharacters.Contains(m_InputText[i].ToString()))
            {
                m_InputText = m_InputText.Remove(i, 1);
                i--;
            }
        }

        bool create = true;
        if (m_InputText.Length == 0)
        {
            create = false;
        }

        // A name equal to any existing profile name cannot be created.
        foreach (string s in m_PlayerNames)
        {
            if (s == m_InputText)
            {
                create = false;
                break;
            }
        }
        
        // The typing sound plays only when the filtered name actually changed.
        if (m_PrevValidatedName != m_InputText)
        {
            Singleton<AudioManager>.Instance.PlayFX("gui_keyboard_typing");
        }
        m_PrevValidatedName = m_InputText;

        // The filtered name, not the raw input, is what OnCreateButtonClicked saves.
        if (m_CreateBehavior.Clickable != create)
        {
            m_CreateBehavior.Clickable = create;
        }
    }

    public void show()
    {
        this.showComponents(true);
        m_IsHidden = false;
        m_InputText = m_DefaultName;
        m_Input.Text = m_DefaultName;
        m_PrevValidatedName = m_InputText;

        // Player names are stored as "playerName1" to "playerName" + count, so index i reads key i
        // + 1.
        int cnt = PlayerPrefs.GetInt("playerCount");
        m_PlayerNames = new string[cnt];
        for (int i = 0; i < cnt; i++)
        {
            m_PlayerNames[i] = PlayerPrefs.GetString("playerName" + (i + 1));
        }
        // With no saved players there is nothing to go back to, so cancel is unclickable and a
        // profile must be created.
        if (cnt == 0)
        {
            m_CancelBehavior.Clickable = false;
        }
        else
        {
            m_CancelBehavior.Clickable = true;
        }

        m_IsFirstTime = false;
        Singleton<AudioManager>.Instance.PlayFX("gui_dialog_open", this.transform);
        this.validateName();
        // Drops a pending activation from an earlier show before scheduling a new one.
        if (this.IsInvoking("OnFadeIn"))
        {
            this.CancelInvoke("OnFadeIn");
        }
        if (!m_IsFirstTime)
        {    
            // The input is activated 0.5 seconds after opening, through OnFadeIn.
            this.Invoke("OnFadeIn", 0.5f);
        }
    }

    private void OnFadeIn()
    {
        m_Input.Active = true;
    }

    public void showFirstTime()
    {
        this.show();
        // Set after show, because show resets this flag to false.
        m_IsFirstTime = true;
    }

    public void hide()
    {
        // Cancels a pending activation so the input cannot turn on after the dialog is hidden.
        if (this.IsInvoking("OnFadeIn"))
        {
            this.CancelInvoke("OnFadeIn");
        }
        m_IsHidden = true;
        this.showComponents(false);
        Singleton<AudioManager>.Instance.PlayFX("gui_dialog_close", this.transform);
        m_Input.Active = false;
    }

    private void showComponents(bool isTrue)
    {
        if (isTrue)
        {
            iTween.FadeTo(this.gameObject, 1.0f, m_FadeInTime);
        }
        else
        {
            // Hiding is instant, while showing fades over m_FadeInTime.
            iTween.FadeTo(this.gameObject, 0.0f, 0.0f);
        }
        enableComponents(isTrue);
    }

    private void enableComponents(bool isTrue)
    {
        // All 2D colliders under the dialog are toggled, buttons and input box alike.
        Collider2D[] colArry = this.gameObject.GetComponentsInChildren<Collider2D>();
        foreach(Collider2D col in colArry)
        {
            col.enabled = isTrue;
        }
    }

    private void OnCreateButtonClicked()
    {
        this.hide();
        // The new player is saved and made current before the greeting is refreshed, so
        // SetWelcomeMessage sees a player name.
        Singleton<SaveManager>.Instance.AddPlayer(m_InputText);
        Singleton<SaveManager>.Instance.CurrentPlayer = m_InputText;
        m_MainMenu.SetWelcomeMessage();
        if (!m_IsFirstTime)
        {
            m_PlayerList.OnPlayerProfileCreationFinished();
        }
        else
        {
            // In first-time mode the main menu was locked with no player list open, so it is
            // unlocked directly.
            m_MainMenu.OnPlayerProfileSelected();
        }
    }

    private void OnCancelButtonClicked()
    {
        this.hide();
        m_PlayerList.OnPlayerProfileCreationFinished();
    }
}
