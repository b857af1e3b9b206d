using UnityEngine;

/// <summary>
/// VillaUpgradeBuyButton is a button that appears after introduction of each villa feature (info window).
/// Belongs to one of upgrade elements. VillaGui manages the visibility and the number of such buttons.
/// </summary>
public class VillaUpgradeBuyButton : MonoBehaviour {
	private const float FADE_TIME = 0.3f;
	private GuiBehavior m_ButtonBehavior;
	/// <summary>
	/// Upgrade cost.
	/// </summary>
	public int UpgradeCost {
		get; private set;
	}
	
	/// <summary>
	/// Upgrade name. Is used in the info window.
	/// </summary>
	public string UpgradeName {
		get; private set;
	}
	
	/// <summary>
	/// Gets the villa upgrade.
	/// </summary>
	/// <value>
	/// The villa upgrade.
	/// </value>
	public VillaUpgradeElement VillaUpgrade {
		get; private set;
	}
	
	/// <summary>
	/// Active state of the button.
	/// </summary>	
	public bool Active {
		get; set;	
	}
	
	public GuiBehavior ButtonBehavior {
		get {
			return m_ButtonBehavior;
		}
		set {
			m_ButtonBehavior = value;
		}
	}
	
	void Awake() {
		m_ButtonBehavior = gameObject.GetComponent<GuiBehavior>();
		// Starts fully transparent with no collider, so a new button stays invisible and
		// unclickable until show(true).
		this.gameObject.renderer.material.color = new Color(1, 1, 1, 0);
		enableCollision(false);
	}
	
	/// <summary>
	/// Sets up the button and its behaviors.
	/// </summary>
	/// <param name='parent'>
	/// Upgrade element
	/// </param>
	/// <param name='name'>
	/// Upgrade name
	/// </param>
	/// <param name='cost'>
	/// Upgrade cost
	/// </param>
	public void SetUpButton(VillaUpgradeElement parent, string name, int cost, Vector2? position = null) {
		VillaUpgrade = parent;
		UpgradeCost = cost;
		UpgradeName = name;
		
		transform.parent = parent.transform;
		transform.localScale = new Vector3(1, 1, 1);
		transform.localPosition = new Vector3(0, 0, 0);
		// Without a position the button sits at the element's origin, at scale 1 relative to it.
		if (position != null) {
			transform.localPosition = (Vector3)position;
		}
	}
	
	public void show(bool isTrue) {
		if (isTrue) {
			iTween.FadeTo(gameObject, 1, FADE_TIME);
		} else {
			iTween.FadeTo(gameObject, 0, FADE_TIME);
		}
		// The collider switches at once while the fade takes 0.3 s, so a button fading out is
		// already unclickable.
		enableCollision(isTrue);
	}
	
	public void showDisabled() {
		// Partly transparent yet unclickable.
		iTween.FadeTo(gameObject, 0.4f, FADE_TIME);
		enableCollision(false);
	}
	
	public void enableCollision(bool isTrue) {
		gameObject.collider2D.enabled = isTrue;
	}
	
}
