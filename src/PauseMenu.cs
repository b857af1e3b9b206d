/*
 * Runs the in-game pause overlay. Awake does all the setup: it gives the five child buttons their
 * labels and click handlers, creates the confirm and settings dialogs from prefabs, loads the
 * confirm texts, sizes the box collider to the GUI camera and starts hidden. show stops time
 * (timeScale 0), turns off object collisions and disables the bonus and goal input, and hide turns
 * these back on. Restart, map and main menu ask for confirmation through the shared ConfirmMenu.
 * Escape closes the confirm dialog if it is open and otherwise resumes play.
 */
using UnityEngine;

public class PauseMenu : MonoBehaviour {
	public float m_FadeInTime;
	
	public Object m_ConfirmMenuPrefab;
	public Object m_SettingsMenuPrefab;
	
	public Vector2 m_InitPosition;
	
	private bool m_Visible;
	private int m_ShownFrame;
	private MenuButton m_MenuButton;
	
	private ConfirmMenu m_ConfirmMenu;
	private SettingsMenu m_SettingsMenu;
	
	private string m_RestartConfirmText;
	private string m_MapConfirmText;
	private string m_MainMenuConfirmText;
	
	/// <summary>
	/// Built once in Awake and used as the cancel action of every confirm dialog. It turns
	/// colliders back on and leaves the renderers alone, because the menu was never hidden.
	/// </summary>
	private GuiBehavior.MouseDelegate m_EnableComponentsDelegate;
	
	public bool Visible {
		get {
			return m_Visible;
		}
	}
	
	public MenuButton MenuButton {
		set {
			m_MenuButton = value;
		}
	}
	
	private void Awake() {
		LangManager obj = Singleton<LangManager>.Instance;
		
		transform.position = m_InitPosition;
		
		// set all text
		foreach (Transform t in transform.gameObject.transform) {
			switch (t.name) {
			case "pauseButtonMainMenu":
				t.GetComponentInChildren<TextMesh>().text = obj.GetText("pauseButtonMainMenu");
				t.GetComponent<GuiBehavior>().OnMouseClick += delegate(GuiBehavior o) {
					OnMainMenuButtonClicked();
				};
				break;
			case "pauseButtonMap":
				t.GetComponentInChildren<TextMesh>().text = obj.GetText("pauseButtonMap");
				t.GetComponent<GuiBehavior>().OnMouseClick += delegate(GuiBehavior o) {
					OnMapButtonClicked();
				};
				break;
			case "pauseButtonSettings":
				t.GetComponentInChildren<TextMesh>().text = obj.GetText("pauseButtonSettings");
				t.GetComponent<GuiBehavior>().OnMouseClick += delegate(GuiBehavior o) {
					OnSettingsButtonClicked();
				};
				break;
			case "pauseButtonRestart":
				t.GetComponentInChildren<TextMesh>().text = obj.GetText("pauseButtonRestart");
				t.GetComponent<GuiBehavior>().OnMouseClick += delegate(GuiBehavior o) {
					OnRestartButtonClicked();
				};
				break;
			case "pauseButtonResume":
				t.GetComponentInChildren<TextMesh>().text = obj.GetText("pauseButtonResume");
				t.GetComponent<GuiBehavior>().OnMouseClick += delegate(GuiBehavior o) {
					OnResumeButtonClicked();
				};
				break;
			default:
				break;
			}
		}
		
		if (m_ConfirmMenuPrefab != null) {
			// Update and the button handlers use both dialogs without null checks, so both prefabs
			// are expected to be assigned.
			m_ConfirmMenu = ((GameObject)Instantiate(m_ConfirmMenuPrefab)).GetComponentInChildren<ConfirmMenu>();
		}
		if (m_SettingsMenuPrefab != null) {
			m_SettingsMenu = ((GameObject)Instantiate(m_SettingsMenuPrefab)).GetComponentInChildren<SettingsMenu>();
			// Gives SettingsMenu a reference back so that its OK can call OnSettingsChanged.
			m_SettingsMenu.PauseMenu = this;
		}
		
		m_MainMenuConfirmText = obj.GetTextWithNewLines("areYouSureYouWantToExitToMenu");
		m_MapConfirmText = obj.GetTextWithNewLines("areYouSureYouWantToExitToMap");
		m_RestartConfirmText = obj.GetTextWithNewLines("areYouSureYouWantToRestartLevel");
		
		m_EnableComponentsDelegate = delegate(GuiBehavior b) {
			enableComponents(true);
		};
		
		BoxCollider2D collider = GetComponent<BoxCollider2D>();
		if (collider != null) {
			Camera guiCam = GameObject.FindWithTag("GuiCamera").GetComponent<Camera>();
			// The collider covers the whole orthographic view: width is orthographicSize * aspect
			// * 2 and height is orthographicSize * 2. For example, size 5 at aspect 1.6 gives 16
			// by 10 world units.
			collider.size = new Vector2(guiCam.orthographicSize * guiCam.aspect * 2, guiCam.orthographicSize * 2);
		}
		
		showComponents(false);
	}
	
	private void Update() {
		// Escape is ignored while settings are open; SettingsMenu handles Escape itself. It is also
		// ignored while this menu is hidden or was opened this frame (by the same Escape, in MenuButton).
		if (!Input.GetKeyUp(KeyCode.Escape) || m_SettingsMenu.Visible || !m_Visible || m_ShownFrame == Time.frameCount) {
			return;
		}
		
		// With a confirm dialog open, Escape goes to that dialog instead of resuming.
		if (m_ConfirmMenu.Visible) {
			m_ConfirmMenu.hideWithAction();
		} else {
			hideWithAction();
		}
	}
	
	private void showComponents(bool isTrue) {
		Renderer[] rends = gameObject.GetComponentsInChildren<Renderer>();
		foreach (Renderer r in rends) {
			r.enabled = isTrue;
		}
		
		PolygonCollider2D[] cols = gameObject.GetComponentsInChildren<PolygonCollider2D>();
		foreach (PolygonCollider2D c in cols) {
			c.enabled = isTrue;
		}
		
		BoxCollider2D boxcol = GetComponent<BoxCollider2D>();
		if (boxcol != null) {
			boxcol.enabled = isTrue;
		}
		
		m_Visible = isTrue;
	}
	
	/// <summary>
	/// Unlike showComponents, this touches only colliders. Renderers stay on and m_Visible keeps
	/// its value, so the menu stays drawn while a dialog on top takes input.
	/// </summary>
	private void enableComponents(bool isTrue) {
		PolygonCollider2D[] cols = gameObject.GetComponentsInChildren<PolygonCollider2D>();
		foreach (PolygonCollider2D c in cols) {
			c.enabled = isTrue;
		}
		
		BoxCollider2D boxcol = GetComponent<BoxCollider2D>();
		if (boxcol != null) {
			boxcol.enabled = isTrue;
		}
	}
	
	public void show() {
		showComponents(true);
		m_ShownFrame = Time.frameCount;
		// Time stays frozen until hide calls IngameMenu.resumeGame or a confirm action sets
		// timeScale back to 1.
		Time.timeScale = 0;
		ObjectBase.IgnoreCollisionsOnObjects = true;
		BonusMenu.Instance.EnableComponents(false);
		IngameMenu.Instance.EnableGoalButtons(false);
		IngameMenu.Instance.MenuVisible = true;
	}
	
	public void hide() {
		showComponents(false);
		IngameMenu.Instance.resumeGame();
		// While a blocking tutorial is active, Tutorial.UnlockTutorialObjects runs instead of
		// clearing the collision flag here.
		if (Tutorial.Instance != null && Tutorial.Instance.IsBlocking) {
			Tutorial.Instance.UnlockTutorialObjects();
		} else {
			ObjectBase.IgnoreCollisionsOnObjects = false;
		}
		BonusMenu.Instance.EnableComponents(true);
		IngameMenu.Instance.EnableGoalButtons(true);
		IngameMenu.Instance.MenuVisible = false;
	}
	
	public void hideWithAction() {
		OnResumeButtonClicked();
	}
	
	private void OnResumeButtonClicked() {
		hide();
		// Resuming also turns the button that opened this menu back on.
		m_MenuButton.Activate = true;
		m_MenuButton.SetFrameDisabled = 0;
	}
	
	private void OnRestartButtonClicked() {
		GuiBehavior.MouseDelegate onConfirm = delegate(GuiBehavior ooo) {
			LoadingMenu.LoadLevel(Singleton<LevelManager>.Instance.LevelID);
			Singleton<GameStateManager>.Instance.Delete();
		};
		GuiBehavior.MouseDelegate onCancel = m_EnableComponentsDelegate;
		
		m_ConfirmMenu.setConfirmMenu(m_RestartConfirmText, onConfirm, onCancel);
		m_ConfirmMenu.show();
		
        // Colliders go off after the dialog is shown, so this menu's buttons ignore clicks until
        // cancel runs m_EnableComponentsDelegate.
        enableComponents(false);
	}
	
	private void OnSettingsButtonClicked() {
		m_SettingsMenu.show();
		enableComponents(false);
	}
	
	private void OnMapButtonClicked() {
		GuiBehavior.MouseDelegate onConfirm = delegate(GuiBehavior ooo) {
			Time.timeScale = 1;
			Application.LoadLevel("levelMenu");
			Singleton<GameStateManager>.Instance.Delete();
		};
		GuiBehavior.MouseDelegate onCancel = m_EnableComponentsDelegate;
		
		m_ConfirmMenu.setConfirmMenu(m_MapConfirmText, onConfirm, onCancel);
		m_ConfirmMenu.show();
		
        enableComponents(false);
	}
	
	private void OnMainMenuButtonClicked() {
		GuiBehavior.MouseDelegate onConfirm = delegate(GuiBehavior ooo) {
			Time.timeScale = 1;
			Application.LoadLevel("mainMenu");
			Singleton<GameStateManager>.Instance.Delete();
		};
		GuiBehavior.MouseDelegate onCancel = m_EnableComponentsDelegate;
		
		m_ConfirmMenu.setConfirmMenu(m_MainMenuConfirmText, onConfirm, onCancel);
		m_ConfirmMenu.show();

        enableComponents(false);
	}
	
	/// <summary>
	/// Called from SettingsMenu's OK handler to give input back after OnSettingsButtonClicked
	/// turned it off.
	/// </summary>
	public void OnSettingsChanged() {
		enableComponents(true);
	}
}
