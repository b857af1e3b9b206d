/*
 * Checkbox toggled by its child GuiBehavior, with a tick sprite showing its state. Setting
 * SettingName loads the state from PlayerPrefs without firing OnSettingChange; only a stored 1
 * counts as ticked. Clicks and UpdateTick set the state and fire the callback.
 */
using UnityEngine;

public class SettingsSwitchButton : MonoBehaviour {
	private string m_SettingName;
	private bool m_IsTicked;
	private SpriteRenderer m_TickRenderer;
	
	public delegate void SettingSwitchDelegate(bool isTrue);
	public SettingSwitchDelegate OnSettingChange;
	
	public string SettingName {
		get {
			return m_SettingName;
		}
		set {
			m_SettingName = value;
			
			m_IsTicked = (PlayerPrefs.GetInt(m_SettingName) == 1) ? true : false;
			
			if (m_TickRenderer == null) {
				m_TickRenderer = transform.FindChild("profileMenuSwitchTick").GetComponentInChildren<SpriteRenderer>();
			}
			m_TickRenderer.enabled = m_IsTicked;
		}
	}
	
	private void Awake() {
		gameObject.GetComponentInChildren<GuiBehavior>().OnMouseClick = delegate(GuiBehavior o) {
			OnSwitchButtonClicked();
		};
	}
	
	public void UpdateTick(bool isTrue) {
		m_IsTicked = isTrue;
		// m_TickRenderer is found only in the SettingName setter, so SettingName has to be set
		// before UpdateTick is called.
		m_TickRenderer.enabled = isTrue;
		if (OnSettingChange != null) {
			OnSettingChange(isTrue);
		}
	}
	
	private void OnSwitchButtonClicked() {
		UpdateTick(!m_IsTicked);
	}
}
