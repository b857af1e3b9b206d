/*
 * Turns an object into a button driven by the OnSorted* mouse messages. While enabled, it switches
 * FrameAssist frames for normal, hover, pressed and disabled, plays hover and click sounds, and
 * raises OnMouseOver and OnMouseClick; when disabled, every handler returns at once. Awake also
 * replaces the child label with language text keyed by the object's name, if such text exists.
 */
using UnityEngine;

public class GuiBehavior : MonoBehaviour
{
#region Frame asistance
	private FrameAssist Frames;
	
	public int FrameNormal = 0;
	public int FrameMouseOver = 1;
	public int FrameMouseClick = 2;
	public int FrameDisabled = 3;
	
	/// <summary>
	/// Write-only; giving all four states the same frame keeps the look constant whatever the mouse
	/// does.
	/// </summary>
	public int FrameGlobal
	{
		set
		{
			FrameNormal = value;
			FrameMouseOver = value;
			FrameMouseClick = value;
			FrameDisabled = value;
			
			if (Frames != null) {
				Frames.Frame = FrameNormal;
			}
		}
	}
#endregion
	
	public bool IsMouseOver { get; private set; } 
	
	public MouseDelegate OnMouseOver;
	public MouseDelegate OnMouseClick;
	
	public delegate void MouseDelegate(GuiBehavior btn);
	
	/// <summary>
	/// Clickable is the component's enabled flag; switching it also shows the normal or disabled
	/// frame.
	/// </summary>
	public bool Clickable
	{
		get
		{
			return enabled;
		}
		
		set
		{
			enabled = value;
			
			if (Frames != null) {
				Frames.Frame = (enabled) ? FrameNormal : FrameDisabled;
			}
		}
	}
	
	public TextMesh Label {
		get {
			// Looked up on every access; null when no child has a TextMesh.
			return GetComponentInChildren<TextMesh>();
		}
	}
	
	public virtual void Awake()
	{		
		Frames = GetComponent<FrameAssist>();
		
		// tries to get text from lang manager (synchronously)
		var text = LangManager.Instance.GetTextOrNull(gameObject.name);
		if (!string.IsNullOrEmpty(text) && Label != null) {
			Label.text = text;
		}
		
		if(Frames != null) {
			Frames.Frame = FrameNormal;
		}
		
		IsMouseOver = false;
	}
	
	/// <summary>
	/// Plays the click sound before calling OnMouseClick, which receives this button.
	/// </summary>
	public virtual void OnSortedMouseUpAsButton()
	{
		if (!enabled) {
			return;
		}
		
		Singleton<AudioManager>.Instance.PlayFX("gui_button_click", transform);
		
		if (OnMouseClick != null) {
			OnMouseClick(this);
		}
	}
	
	public void OnSortedMouseEnter()
	{
		if (!enabled) {
			return;
		}
		
		IsMouseOver = true;
		
		Singleton<AudioManager>.Instance.PlayFX("gui_button_hover", transform);
		
		if (Frames != null) {
			Frames.Frame = FrameMouseOver;
		}
		
		if (OnMouseOver != null) {
			OnMouseOver(this);
		}
	}
	
	/// <summary>
	/// Leaving restores the normal frame, as does OnSortedMouseUp, so after a press the normal
	/// frame shows even while the pointer is still over the button.
	/// </summary>
	public void OnSortedMouseExit()
	{
		if (!enabled) {
			return;
		}
		
		IsMouseOver = false;
		
		if (Frames != null) {
			Frames.Frame = FrameNormal;
		}
	}
	
	public void OnSortedMouseDown()
	{
		if (!enabled) {
			return;
		}
		
		if (Frames != null) {
			Frames.Frame = FrameMouseClick;
		}
	}
	
	public void OnSortedMouseUp()
	{	
		if (!enabled) {
			return;
		}
		
		if (Frames != null) {
			Frames.Frame = FrameNormal;
		}
	}
	
	/// <summary>
	/// Searches direct children only and returns the first with that exact name, or null.
	/// </summary>
	public GameObject FindChild(string name)
	{
		foreach (Transform child in transform)
		{
			if (child.name == name)
			{
				return child.gameObject;
			}
		}
		
		return null;
	}
}
