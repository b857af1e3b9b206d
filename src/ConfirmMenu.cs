/*
 * A localized yes/no dialog: Start finds its child parts by name and hides it, then a caller fills
 * in the text and click handlers with setConfirmMenu and calls show. Visibility comes from
 * toggling renderers and polygon colliders, not from deactivating the object.
 */
using UnityEngine;

public class ConfirmMenu : MonoBehaviour
{
	TextMesh m_ConfirmText;
	GuiBehavior m_YesBehavior;
	GuiBehavior m_NoBehavior;
	
	bool m_Visible;
	public bool Visible { get { return m_Visible; } }
	
	/// <summary>
	/// Children must be named confirmYes, confirmNo and confirmText, and any other child is
	/// ignored. setConfirmMenu relies on the fields filled here, so Start must have run first.
	/// </summary>
	void Start()
	{
		var langManager = Singleton<LangManager>.Instance;
        foreach( Transform child in gameObject.transform )
		{
			switch (child.name)
			{
			case "confirmYes":
				child.GetComponentInChildren<TextMesh>().text = langManager.GetText("confirmYes");
				m_YesBehavior = child.GetComponentInChildren<GuiBehavior>();
				break;
			case "confirmNo":
				child.GetComponentInChildren<TextMesh>().text = langManager.GetText("confirmNo");
				m_NoBehavior = child.GetComponentInChildren<GuiBehavior>();
				break;
			case "confirmText":
				m_ConfirmText = child.GetComponentInChildren<TextMesh>();
				break;
			}
        }
		showComponents(false);
	}
	
	public void show()
	{
		showComponents(true);
		
		Singleton<AudioManager>.Instance.PlayFX("gui_dialog_open", transform);
	}
	
	public void hide()
	{
		showComponents(false);
		
		Singleton<AudioManager>.Instance.PlayFX("gui_dialog_close", transform);
	}
	
	/// <summary>
	/// Runs the No handler as if it were clicked, so any caller-given no action runs and the dialog
	/// hides.
	/// </summary>
	public void hideWithAction()
	{
		if (m_NoBehavior != null)
		{
			m_NoBehavior.OnMouseClick(m_NoBehavior);
		}
	}
	
	public void setConfirmMenu(string text, GuiBehavior.MouseDelegate yesAction, GuiBehavior.MouseDelegate noAction)
	{
		m_ConfirmText.text = text;
		
		// Unlike No, the Yes handler gets no hide step appended, so yesAction must close the
		// dialog itself if that is wanted.
		m_YesBehavior.OnMouseClick = yesAction;
		
		if (noAction != null)
		{
			m_NoBehavior.OnMouseClick = noAction;
			
			m_NoBehavior.OnMouseClick += delegate(GuiBehavior b) {
				hide();
			};
		}
		else
		{
			m_NoBehavior.OnMouseClick = delegate(GuiBehavior b) {
				hide();
			};
		}
	}
	
	void showComponents(bool isTrue)
	{
		Renderer[] list = gameObject.GetComponentsInChildren<Renderer>();
		
		foreach( Renderer l in list )
		{
			l.enabled = isTrue;
		}
		
		PolygonCollider2D[] list2 = gameObject.GetComponentsInChildren<PolygonCollider2D>();
		
		foreach( PolygonCollider2D l in list2 )
		{
			l.enabled = isTrue;
		}
		
		m_Visible = isTrue;
	}
}
