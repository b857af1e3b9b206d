/*
 * Runs the settings dialog: music and sound volume sliders, two mute switches, and OK and Default
 * buttons. Awake builds the fade parameter tables and starts the dialog transparent and hidden.
 * Both fades ignore timeScale, so they still run while the pause menu holds time at 0. Start gives
 * the children their labels and binds each control to a PlayerPrefs key and a SaveManager
 * callback. OK or Escape saves, hides the dialog and notifies whichever of MainMenu and PauseMenu
 * is set.
 */
using UnityEngine;
using System.Collections;

public class SettingsMenu : MonoBehaviour {
	public float m_FadeInTime;
	
	private Hashtable m_FadeInProps;
	private Hashtable m_FadeOutProps;
	
	private SettingsSwitchButton m_ToggleMusicButton;
	private SettingsSwitchButton m_ToggleFXButton;
	private SettingsSwitchButton m_ToggleTutorialButton;
	private SettingsSlider m_MusicSlider;
	private SettingsSlider m_SoundSlider;
	private bool m_Visible;
	
	public MainMenu MainMenu {
		get;
		set;
	}
	
	public PauseMenu PauseMenu {
		get;
		set;
	}
	
	public bool Visible {
		get {
			return m_Visible;
		}
	}
	
	private void Awake() {
		m_FadeInProps = iTween.Hash("time", m_FadeInTime, "alpha", 1f, "ignoretimescale", true);
		// A time of 0 makes hiding immediate.
		m_FadeOutProps = iTween.Hash("time", 0f, "alpha", 0f, "ignoretimescale", true);
		
		foreach (Renderer r in transform.GetComponentsInChildren<Renderer>()) {
			r.material.color = new Color(1, 1, 1, 0);
		}
		
		showComponents(false);
	}
	
	private void Start() {
		LangManager obj = Singleton<LangManager>.Instance;
		
		foreach (Transform t in transform.gameObject.transform) {
			switch (t.name) {
			case "profileMenuButtonOK":
				t.GetComponentInChildren<TextMesh>().text = obj.GetText("profileMenuButtonOK");
				t.GetComponentInChildren<GuiBehavior>().OnMouseClick = delegate(GuiBehavior o) {
					OnOkButtonClicked();
				};
				break;
			case "profileMenuButtonDefault":
				t.GetComponentInChildren<TextMesh>().text = obj.GetText("profileMenuButtonDefault");
				t.GetComponentInChildren<GuiBehavior>().OnMouseClick = delegate(GuiBehavior o) {
					OnDefaultButtonClicked();
				};
				break;
			case "profileMenuSettingsMusic":
				t.GetComponentInChildren<TextMesh>().text = obj.GetText("music");
				m_MusicSlider = t.GetComponent<SettingsSlider>();
				m_MusicSlider.SettingName = "musicVolume";
				// SettingName is set before the callback, so loading the stored value does not
				// call ChangeMusicVolume. Later drags and the Default button do call it.
				m_MusicSlider.OnSliderChange = new SettingsSlider.SliderDelegate(Singleton<SaveManager>.Instance.ChangeMusicVolume);
				break;
			case "profileMenuSettingsFX":
				t.GetComponentInChildren<TextMesh>().text = obj.GetText("FX");
				m_SoundSlider = t.GetComponent<SettingsSlider>();
				m_SoundSlider.SettingName = "soundVolume";
				m_SoundSlider.OnSliderChange = new SettingsSlider.SliderDelegate(Singleton<SaveManager>.Instance.ChangeSoundVolume);
				break;
			case "profileMenuSettingsMusicMute":
				t.GetComponentInChildren<TextMesh>().text = obj.GetText("mute");
				m_ToggleMusicButton = t.GetComponent<SettingsSwitchButton>();
				m_ToggleMusicButton.SettingName = "muteMusic";
				m_ToggleMusicButton.OnSettingChange = new SettingsSwitchButton.SettingSwitchDelegate(Singleton<SaveManager>.Instance.MuteMusic);
				break;
			case "profileMenuSettingsFXMute":
				t.GetComponentInChildren<TextMesh>().text = obj.GetText("mute");
				m_ToggleFXButton = t.GetComponent<SettingsSwitchButton>();
				m_ToggleFXButton.SettingName = "muteSound";
				m_ToggleFXButton.OnSettingChange = new SettingsSwitchButton.SettingSwitchDelegate(Singleton<SaveManager>.Instance.MuteSound);
				break;
			case "settingsLabel":
				t.GetComponent<TextMesh>().text = obj.GetText("settings");
				break;
			default:
				break;
			}
		}
	}
	
	public void Update() {
		if (!m_Visible) {
			return;
		}
		
		// Escape acts like OK. PauseMenu's Update skips Escape while this dialog is visible.
		if (Input.GetKeyUp(KeyCode.Escape)) {
			OnOkButtonClicked();
		}
	}
	
	public void show() {
		showComponents(true);
		Singleton<AudioManager>.Instance.PlayFX("gui_dialog_open", transform);
	}
	
	public void hide() {
		showComponents(false);
		Singleton<AudioManager>.Instance.PlayFX("gui_dialog_close", transform);
	}
	
	private void showComponents(bool isTrue) {
		if (isTrue) {
			iTween.FadeTo(gameObject, m_FadeInProps);
		} else {
			iTween.FadeTo(gameObject, m_FadeOutProps);
		}
		
		foreach (Collider2D c in transform.GetComponentsInChildren<Collider2D>()) {
			c.enabled = isTrue;
		}
		
		m_Visible = isTrue;
	}
	
	private void OnOkButtonClicked() {
        // Every close through OK or Escape saves. The controls have already passed each change to
        // SaveManager through their callbacks.
        Singleton<SaveManager>.Instance.SaveSettings();
		showComponents(false);
		// Either owner can be null. Only an owner that has been set is notified, and PauseMenu
		// uses the call to turn its colliders back on.
		if (MainMenu != null) {
			MainMenu.OnSettingsChanged();
		}
		if (PauseMenu != null) {
			PauseMenu.OnSettingsChanged();
		}
	}
	
	private void OnDefaultButtonClicked() {
		// The defaults are both mutes off, music 0.5 and sound 1.0. Each setter fires its
		// callback, so SaveManager gets the values at once, but they are saved only on OK.
		m_ToggleMusicButton.UpdateTick(false);
		m_ToggleFXButton.UpdateTick(false);
		m_MusicSlider.SliderValue = 0.5f;
		m_SoundSlider.SliderValue = 1.0f;
	}
}
