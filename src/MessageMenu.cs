/*
 * Runs a one-button message dialog. Start finds the message text and the OK button among the
 * direct children, puts the localized label on OK and hides the dialog. setMessage fills in the
 * text and makes OK hide the dialog and then run the caller's action. show and hide switch the
 * renderers and colliders and play the open and close sounds.
 */
using UnityEngine;

public class MessageMenu : MonoBehaviour {
	private TextMesh m_Message;
	private GuiBehavior m_OkBehavior;
	
	private void Start() {
		LangManager obj = Singleton<LangManager>.Instance;
		
		foreach (Transform t in transform.gameObject.transform) {
			switch (t.name) {
			case "messageOk":
				t.GetComponentInChildren<TextMesh>().text = obj.GetText("profileMenuButtonOK");
				m_OkBehavior = t.GetComponentInChildren<GuiBehavior>();
				break;
			case "messageText":
				m_Message = t.GetComponentInChildren<TextMesh>();
				break;
			default:
				break;
			}
		}
		
		showComponents(false);
	}
	
	public void show() {
		showComponents(true);
		Singleton<AudioManager>.Instance.PlayFX("gui_dialog_open", transform);
	}
	
	public void hide() {
		showComponents(false);
		Singleton<AudioManager>.Instance.PlayFX("gui_dialog_close", transform);
	}
	
	public void setMessage(string text, GuiBehavior.MouseDelegate action) {
		m_Message.text = text;
		// Using = instead of += drops the handlers of any earlier setMessage call, so OK runs only
		// hide plus the action given now.
		m_OkBehavior.OnMouseClick = delegate(GuiBehavior gui) {
			hide();
		};
		
		m_OkBehavior.OnMouseClick += action;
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
		
		if (collider2D != null) {
			collider2D.enabled = isTrue;
		}
	}
}
