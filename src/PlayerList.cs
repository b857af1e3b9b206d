/*
 * Shows a profile picker built from a fixed array of slot buttons. Awake gives the create, delete
 * and select buttons their labels and handlers, gives each slot a handler bound to its index,
 * makes every renderer transparent and turns colliders off. show calls updateButtons, which reads
 * the profile count and names from PlayerPrefs and shows one slot per profile. It also selects the
 * slot whose name matches currentPlayer. Create hands control to PlayerCreateMenu, which comes
 * back through OnPlayerProfileCreationFinished. Delete asks through ConfirmMenu and then calls
 * SaveManager.RemovePlayer. Select stores the name in SaveManager and tells MainMenu.
 */
using UnityEngine;

public class PlayerList : MonoBehaviour {
	public Transform[] m_PlayerListButtons;
	
	public float m_FadeInTime;
	
	/// <summary>
	/// The selected slot, or null when no slot is selected. Its TextMesh holds the profile name
	/// that select and delete read.
	/// </summary>
	private Transform m_CurrentProfile;
	
	/// <summary>
	/// Equal to the number of slot buttons. Create becomes unclickable once the profile count
	/// reaches it.
	/// </summary>
	private int m_MaximumProfileCount;
	private int m_ProfileCount;
	
	private bool m_Visible;
	
	private PlayerCreateMenu m_PlayerCreateMenu;
	private MainMenu m_MainMenu;
	private ConfirmMenu m_ConfirmMenu;
	private string m_ConfirmDeleteText;
	
	private GuiBehavior m_SelectBehavior;
	private GuiBehavior m_DeleteBehavior;
	private GuiBehavior m_CreateBehavior;
	
	public MainMenu MainMenu {
		set {
			m_MainMenu = value;
		}
	}
	
	public ConfirmMenu ConfirmMenu {
		set {
			m_ConfirmMenu = value;
		}
	}
	
	public PlayerCreateMenu PlayerCreateMenu {
		set {
			m_PlayerCreateMenu = value;
		}
	}
	
	private void Awake() {
		LangManager obj = Singleton<LangManager>.Instance;
		
		m_MaximumProfileCount = m_PlayerListButtons.Length;
		
		foreach (Transform t in transform.gameObject.transform) {
			switch (t.name) {
			case "playerListCreateBtn":
				t.GetComponentInChildren<TextMesh>().text = obj.GetText("playerListCreateBtn");
				m_CreateBehavior = t.GetComponentInChildren<GuiBehavior>();
				m_CreateBehavior.OnMouseClick = delegate(GuiBehavior o) {
					OnCreateButtonClicked();
				};
				break;
			case "playerListDeleteBtn":
				t.GetComponentInChildren<TextMesh>().text = obj.GetText("playerListDeleteBtn");
				m_DeleteBehavior = t.GetComponentInChildren<GuiBehavior>();
				m_DeleteBehavior.OnMouseClick = delegate(GuiBehavior o) {
					OnDeleteButtonClicked();
				};
				break;
			case "playerListSelectBtn":
				t.GetComponentInChildren<TextMesh>().text = obj.GetText("playerListSelectBtn");
				m_SelectBehavior = t.GetComponentInChildren<GuiBehavior>();
				m_SelectBehavior.OnMouseClick = delegate(GuiBehavior o) {
					OnSelectButtonClicked();
				};
				break;
			case "selectPlayerText":
				t.GetComponentInChildren<TextMesh>().text = obj.GetText("selectProfile");
				break;
			default:
				break;
			}
		}
		
		initializeListButtons();
		
		m_ConfirmDeleteText = obj.GetText("areYouSureYouWantToDelete");
		
		foreach (Renderer r in gameObject.GetComponentsInChildren<Renderer>()) {
			// Alpha starts at 0, so the first fade in show starts from fully transparent.
			r.material.color = new Color(1, 1, 1, 0);
		}
		
		enableComponents(false);
	}
	
	public void Update() {
		if (!m_Visible) {
			return;
		}
		
		// While the list is visible, Escape acts like the select button, and like it only while
		// a profile is selected (m_CurrentProfile is set).
		if (Input.GetKeyUp(KeyCode.Escape) && m_CurrentProfile != null) {
			OnSelectButtonClicked();
		}
	}
	
	private void initializeListButtons() {
		for (int i = 0; i < m_MaximumProfileCount; ++i) {
			// A for loop shares one variable across all iterations, so without this copy every
			// handler would see i's final value, m_MaximumProfileCount.
			int iM = i;
			m_PlayerListButtons[i].GetComponentInChildren<GuiBehavior>().OnMouseClick = delegate(GuiBehavior o) {
				OnPlayerButtonClicked(iM);
			};
		}
	}
	
	private void updateButtons() {
		m_ProfileCount = PlayerPrefs.GetInt("playerCount");
		string currPlayer = PlayerPrefs.GetString("currentPlayer");
		
		// Hides the unused slots from the end. For example, 5 slots and 3 profiles hides indices 4
		// and 3.
		for (int i = m_MaximumProfileCount - 1; i >= m_ProfileCount; --i) {
			m_PlayerListButtons[i].gameObject.SetActive(false);
		}
		
		for (int i = 0; i < m_ProfileCount; ++i) {
			m_PlayerListButtons[i].gameObject.SetActive(true);
			// The PlayerPrefs keys count from 1, so slot 0 shows playerName1.
			string name = PlayerPrefs.GetString("playerName" + (i + 1));
			m_PlayerListButtons[i].GetComponentInChildren<TextMesh>().text = name;
			
			// If two names match currentPlayer, the last match ends up selected, because each
			// match clears the one before it.
			if (name == currPlayer) {
				if (m_CurrentProfile != null) {
					deselectCurrentProfile();
				}
				
				selectCurrentProfile(i);
			}
		}
		
		if (m_ProfileCount == m_MaximumProfileCount) {
			m_CreateBehavior.Clickable = false;
		} else {
			m_CreateBehavior.Clickable = true;
		}
	}
	
	private void showComponents(bool isTrue) {
		if (isTrue) {
			// Fading out takes no time; fading in takes m_FadeInTime.
			iTween.FadeTo(gameObject, 1.0f, m_FadeInTime);
		} else {
			iTween.FadeTo(gameObject, 0.0f, 0.0f);
		}
		
		enableComponents(isTrue);
	}
	
	private void enableComponents(bool isTrue) {
		Collider2D[] colliders = gameObject.GetComponentsInChildren<Collider2D>();
		foreach (Collider2D collider in colliders) {
			collider.enabled = isTrue;
		}
		
		// m_Visible follows the colliders, so Update ignores Escape whenever input is off, for
		// example behind the create menu or the confirm dialog.
		m_Visible = isTrue;
	}
	
	public void show() {
		updateButtons();
		showComponents(true);
		Singleton<AudioManager>.Instance.PlayFX("gui_dialog_open", transform);
	}
	
	public void hide() {
		showComponents(false);
		Singleton<AudioManager>.Instance.PlayFX("gui_dialog_close", transform);
	}
	
	private void OnCreateButtonClicked() {
		enableComponents(false);
		m_PlayerCreateMenu.show();
	}
	
	private void OnDeleteButtonClicked() {
		// With zero profiles there is nothing to delete and no dialog opens.
		if (m_ProfileCount == 0) return;
		
		GuiBehavior.MouseDelegate onConfirm = delegate(GuiBehavior o) {
			OnDeleteConfirmed();
		};
		GuiBehavior.MouseDelegate onCancel = delegate(GuiBehavior o) {
			enableComponents(true);
			m_ConfirmMenu.transform.position = Vector3.zero;
		};
		
		enableComponents(false);
		m_ConfirmMenu.setConfirmMenu(m_ConfirmDeleteText, onConfirm, onCancel);
		// Puts the dialog at this list's height. Both cancel and confirm move it back to the
		// origin.
		m_ConfirmMenu.transform.position = new Vector3(0, transform.position.y, 0);
		m_ConfirmMenu.show();
	}
	
	private void OnDeleteConfirmed() {
		m_ConfirmMenu.transform.position = Vector3.zero;
		m_ConfirmMenu.hide();
		enableComponents(true);
		
		string playerName = m_CurrentProfile.GetComponentInChildren<TextMesh>().text;
		deselectCurrentProfile();
		
		Singleton<SaveManager>.Instance.RemovePlayer(playerName);
		
		m_ProfileCount = PlayerPrefs.GetInt("playerCount");
		if (m_ProfileCount == 0) {
			// As with the create button, the list takes no input behind the create menu.
			enableComponents(false);
			m_PlayerCreateMenu.show();
		} else {
			// No slot is selected after deselectCurrentProfile, so select and delete are disabled.
			// updateButtons turns them back on only if currentPlayer still matches a remaining
			// name.
			m_SelectBehavior.Clickable = false;
			m_DeleteBehavior.Clickable = false;
		}
		
		updateButtons();
	}
	
	private void OnSelectButtonClicked() {
		hide();
		// Reads the name from the selected slot, so m_CurrentProfile has to be set. The Escape
		// path in Update checks this first.
		Singleton<SaveManager>.Instance.CurrentPlayer = m_CurrentProfile.GetComponentInChildren<TextMesh>().text;
		m_MainMenu.OnPlayerProfileSelected();
	}
	
	private void OnPlayerButtonClicked(int i) {
		if (m_PlayerListButtons[i] != m_CurrentProfile) {
			if (m_CurrentProfile != null) {
				deselectCurrentProfile();
			}
			
			selectCurrentProfile(i);
		}
	}
	
	private void selectCurrentProfile(int index) {
		GuiBehavior gui = m_PlayerListButtons[index].GetComponentInChildren<GuiBehavior>();
		gui.FrameDisabled = 3;
		// The selected slot stops taking clicks, and deselectCurrentProfile makes it clickable
		// again.
		gui.Clickable = false;
		m_CurrentProfile = m_PlayerListButtons[index];
		
		m_SelectBehavior.Clickable = true;
		m_DeleteBehavior.Clickable = true;
	}
	
	private void deselectCurrentProfile() {
		GuiBehavior gui = m_CurrentProfile.GetComponentInChildren<GuiBehavior>();
		gui.FrameDisabled = 2;
		gui.Clickable = true;
		m_CurrentProfile = null;
	}
	
	public void OnPlayerProfileCreationFinished() {
		// Reloads the slots from PlayerPrefs so the new profile shows before the list fades back
		// in.
		updateButtons();
		showComponents(true);
	}
}
