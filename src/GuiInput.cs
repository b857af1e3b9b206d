/*
 * Edits a TextMesh through the platform touch keyboard. Activating it, by a tap or by setting
 * Active, opens the keyboard with empty text and starts a blinking indicator. Each Update copies
 * the keyboard text through the Text setter, which caps the length and drops characters outside
 * AllowedChars. When the keyboard reports done or cancelled, OnTextEntered is raised and the input
 * deactivates, closing the keyboard and stopping the blink.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

[RequireComponent(typeof(TextMesh))]
public class GuiInput : MonoBehaviour
{
	public GameObject m_IndicatorPrefab;
	public Vector2 m_IndicatorOffset = Vector2.zero;
	
	private GameObject m_Indicator;
	private TextMesh m_TextMesh;
	private int m_MaxLength = 128;
	private string m_AllowedChars;
	
	public string Text
	{
		get
		{
			if (m_TextMesh == null) {
				m_TextMesh = GetComponent<TextMesh>();
			}
			
			return m_TextMesh.text;
		}
		set
		{
			if (string.IsNullOrEmpty(value)) {
				value = string.Empty;
			}
			
			if (m_TextMesh == null) {
				m_TextMesh = GetComponent<TextMesh>();
			}
			
			// truncates max length
			if (value.Length >= m_MaxLength) {
				value = value.Substring(0, m_MaxLength);
			}
			
			// purge not allowed characters
			if (m_AllowedChars != null) {
				// i is stepped back after each removal so the character that moved into slot i is
				// tested too; a null AllowedChars accepts every character.
				for(int i = 0; i < value.Length; i++) {
					if (!m_AllowedChars.Contains(value[i].ToString())) {
						value = value.Remove(i, 1);
						i--;
					}
				}
			}
			
			m_TextMesh.text = value;
		}
	}

	public int MaxLength
	{
		get
		{
			return m_MaxLength;
		}
		set
		{
			m_MaxLength = value;
		}
	}
	
	public string AllowedChars
	{
		get
		{
			return m_AllowedChars;
		}
		set
		{
			m_AllowedChars = value;
		}
	}
	
	public bool Active
	{
		get
		{
			// False whenever no keyboard is open.
			return (m_Keyboard != null) ? m_Keyboard.active : false;
		}
		set
		{
			if (value) {
				ShowKeyboard();
			} else {
				HideKeyboard();	
			}
			
			if (m_Indicator != null)
			{
				m_Indicator.SetActive(value);
				UpdateIndicatorPosition();
				
				if (value)
				{
					// BLINK_PARAMS fades the indicator to transparent black and back every 0.24 s;
					// stopping resets it to opaque white.
					iTween.ColorTo(m_Indicator, BLINK_PARAMS);
				}
				else
				{
					iTween.Stop(m_Indicator);
					m_Indicator.renderer.material.color = Color.white;
				}
			}
		}
	}
	
	private static Hashtable BLINK_PARAMS = iTween.Hash(
		"time", 0.24f,
		"color", new Color(0f, 0f, 0f, 0f),
		"looptype", iTween.LoopType.pingPong,
		"includechildren", false
		);
	
	void Awake()
	{
		if (m_IndicatorPrefab != null) {
			m_Indicator = Instantiate(m_IndicatorPrefab) as GameObject;
			m_Indicator.SetActive(false);
		}
	}
	
	private TouchScreenKeyboard m_Keyboard;
	public Action<GuiInput> OnTextEntered;
	
	public void ShowKeyboard()
	{
		// Returns unchanged when a keyboard is already open and visible; otherwise the text is
		// cleared and a new keyboard is opened.
		if ((m_Keyboard != null) && TouchScreenKeyboard.visible) {
			return;
		}
		
		Text = string.Empty;
		
		// hideInput asks the platform not to show its own input field above the keyboard.
		TouchScreenKeyboard.hideInput = true;
		m_Keyboard = TouchScreenKeyboard.Open(Text, TouchScreenKeyboardType.Default, false, false);
	}
	
	public void HideKeyboard()
	{
		if (m_Keyboard == null) {
			return;
		}
		
		m_Keyboard.active = false;
		m_Keyboard.text = string.Empty;
		m_Keyboard = null;
	}
	
	void Update()
	{
		if (m_Keyboard == null) {
			return;
		}
		
		if (m_Keyboard.done || m_Keyboard.wasCanceled) {
			// Cancelling also raises OnTextEntered, and before Active is cleared, so handlers
			// still read the entered Text.
			if (OnTextEntered != null) {
				OnTextEntered(this);
			}
			
			Active = false;
		}
		else {
			// The filtered text is written back to the keyboard so it matches what the mesh shows.
			if (m_Keyboard.text != Text) {
				Text = m_Keyboard.text;
				
				// fix overwriting of text
				m_Keyboard.text = Text;
				
				UpdateIndicatorPosition();
			}
		}
	}
	
	void OnSortedMouseUp()
	{
		Active = true;
	}
	
	private void UpdateIndicatorPosition()
	{
		if (m_Indicator == null) {
			return;
		}
		
		Vector3 position = transform.position;
		// The indicator sits half the text's pixel width to the right of this object, plus
		// m_IndicatorOffset.
		m_Indicator.transform.position = new Vector3(position.x + m_IndicatorOffset.x + Utils.GetPixelSize(m_TextMesh).x * 0.5f, position.y + m_IndicatorOffset.y, 0);
	}
}
