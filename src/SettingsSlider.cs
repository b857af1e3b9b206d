/*
 * Horizontal slider that holds a value from 0 to 1 and moves a child knob to match. Dragging turns
 * the mouse x into the slider's unscaled local x and then into a value. Each knob move clamps the
 * value and reports it through OnSliderChange. This includes the move when SettingName loads a
 * stored PlayerPrefs float.
 */
using UnityEngine;

public class SettingsSlider : MonoBehaviour {
	public float m_SliderSizeX;
	public float m_SliderCenterX;
	
	private string m_SettingName;
	private float m_SliderValue;
	private float m_InvertLossyScaleX;
	private Transform m_ButtonTransform;
	
	public delegate void SliderDelegate(float val);
	public SliderDelegate OnSliderChange;
	
	public string SettingName {
		get {
			return m_SettingName;
		}
		set {
			m_SettingName = value;
			
			m_SliderValue = PlayerPrefs.GetFloat(m_SettingName);
			
			UpdateButtonPosition();
		}
	}
	
	public float SliderValue {
		get {
			return m_SliderValue;
		}
		set {
			m_SliderValue = value;
			UpdateButtonPosition();
		}
	}
	
	private void Awake() {
		m_ButtonTransform = transform.FindChild("profileMenuSettingsSliderBtn");
		// Computed once, so later changes to scale are not picked up.
		m_InvertLossyScaleX = 1.0f / transform.lossyScale.x;
	}
	
	public void OnMouseDrag() {
		float xPos = Camera.main.ScreenToWorldPoint(Input.mousePosition).x;
		xPos -= transform.position.x;
		xPos *= m_InvertLossyScaleX;
		xPos -= m_SliderCenterX;
		
		// Example: size 4, center 0 and local x 1 give (1 + 2) / 4 = 0.75. An x beyond ±2 gives a
		// value outside 0 to 1, which UpdateButtonPosition clamps.
		float sliderValueOld = (xPos + m_SliderSizeX * 0.5f) / m_SliderSizeX;
		// The sound plays only when the value changed and the sound is not already playing, so a
		// continuous drag does not stack sounds.
		if (sliderValueOld != m_SliderValue && !Singleton<AudioManager>.Instance.IsPlayingFX("gui_slider_move")) {
			Singleton<AudioManager>.Instance.PlayFX("gui_slider_move", transform);
		}
		m_SliderValue = sliderValueOld;
		UpdateButtonPosition();
	}
	
	private void UpdateButtonPosition() {
		m_SliderValue = Mathf.Max(0.0f, Mathf.Min(1.0f, m_SliderValue));
		
		Vector3 oldBtnTransformLocPos = m_ButtonTransform.localPosition;
		// Reverses the drag mapping: with size 4 and center 0, a value of 0.75 gives 0.75 * 4 + 0
		// - 2 = 1.
		m_ButtonTransform.localPosition = new Vector3(m_SliderValue * m_SliderSizeX + m_SliderCenterX - m_SliderSizeX * 0.5f,
			oldBtnTransformLocPos.y, 0);
		
		if (OnSliderChange != null) {
			OnSliderChange(m_SliderValue);
		}
	}
}
