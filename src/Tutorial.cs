using UnityEngine;

/// <summary>
/// The tutorial info box: a localized text with an arrow pointing at what it is about.
/// Prefab shape: this component with a BoxCollider2D (a tap closes an info shown with closeOnTap),
/// and two children found by name:
///   "Text"  - TextMesh showing the info (its own child renderers, e.g. a backdrop, show and hide with it);
///   "Arrow" - TutorialArrow (its m_ArrowLightTransform is a child with a renderer).
/// In a level an info freezes the game (time scale 0, GameWorld.TutorialOpen) until it hides; a blocking
/// info holds clicks on every object but its target.
/// </summary>
public class Tutorial : MonoBehaviour {
	public static Tutorial Instance = null;
	
	public bool Shown { get; private set; }
	public bool IsBlocking { get; private set; }
	public bool IsTutorialSkipped { get; private set; }
	// A blocking info is already up as the level opens, so the tutorial, not the briefing, re-enables clicks.
	public bool TutorialFirst { get { return IsBlocking; } }
	
	private TextMesh m_Text;
	private TutorialArrow m_Arrow;
	private ObjectBase m_Target;
	private bool m_CloseOnTap;
	private ChoiceMenu m_HeldChoiceMenu;
	private int m_VillaStep = 0;
	
	void Awake() {
		Instance = this;
		m_Text = transform.FindChild("Text").GetComponent<TextMesh>();
		m_Arrow = transform.FindChild("Arrow").GetComponent<TutorialArrow>();
		Hide();
	}
	
	void OnDestroy() {
		if (Instance == this)
			Instance = null;
	}
	
	/// <summary>
	/// Shows the text of textKey at pos. The arrow points in arrowDir at target, else at arrowTarget, else
	/// is hidden. A blocking info holds clicks on every object but target until target is clicked.
	/// </summary>
	public void ShowInfo(string textKey, Vector2 pos, ObjectBase target, bool blocking, bool closeOnTap, GameObject arrowTarget, string arrowDir) {
		m_Text.text = LangManager.Instance.GetTextWithNewLines(textKey);
		transform.position = new Vector3(pos.x, pos.y, transform.position.z);
		Utils.SetVisible(m_Text.gameObject, true);
		collider2D.enabled = true;
		
		m_Arrow.hide();
		if (target != null) {
			Bounds b = target.renderer.bounds;
			m_Arrow.show(b.min, arrowDir, b.size, target.name.TrimEnd('0', '1', '2', '3', '4', '5', '6', '7', '8', '9'));
		} else if (arrowTarget != null) {
			m_Arrow.show(arrowTarget.transform.position, arrowDir, null);
		}
		
		m_Target = target;
		m_CloseOnTap = closeOnTap;
		Shown = true;
		if (GameWorld.Instance != null) {
			GameWorld.Instance.TutorialOpen = true;
			Time.timeScale = 0.0f;
		}
		
		if (blocking) {
			ObjectBase.IgnoreCollisionsOnObjects = true;
			// An open menu calls UnlockTutorialObjects itself as it closes.
			if (!MenuVisible())
				UnlockTutorialObjects();
		} else if (IsBlocking && !MenuVisible()) {
			ObjectBase.IgnoreCollisionsOnObjects = false;
		}
		IsBlocking = blocking;
	}
	
	/// <summary>
	/// Lets clicks through to the current info's target only; the other objects stay held.
	/// </summary>
	public void UnlockTutorialObjects() {
		if (m_Target != null)
			m_Target.EnableCollision = true;
	}
	
	public void Skip() {
		IsTutorialSkipped = true;
		Hide();
	}
	
	private void Hide() {
		m_Arrow.hide();
		Utils.SetVisible(m_Text.gameObject, false);
		collider2D.enabled = false;
		m_Target = null;
		
		if (m_HeldChoiceMenu != null) {
			m_HeldChoiceMenu.TutorialBlockChoiceMenu = false;
			m_HeldChoiceMenu.TutorialBlockButtons = false;
			m_HeldChoiceMenu = null;
		}
		
		if (IsBlocking) {
			IsBlocking = false;
			if (!MenuVisible())
				ObjectBase.IgnoreCollisionsOnObjects = false;
		}
		if (Shown && GameWorld.Instance != null) {
			GameWorld.Instance.TutorialOpen = false;
			if (!MenuVisible())
				Time.timeScale = 1.0f;
		}
		Shown = false;
	}
	
	private static bool MenuVisible() {
		return IngameMenu.Instance != null && IngameMenu.Instance.MenuVisible;
	}
	
	void OnSortedMouseUpAsButton() {
		if (Shown && m_CloseOnTap)
			Hide();
	}
	
	public void OnObjectClicked(ObjectBase obj) {
		if (Shown && obj == m_Target)
			Hide();
	}
	
	// The target can't be paid for, so the step can't be done now: let the player go and gather.
	public void OnNotEnoughResources(ObjectBase obj) {
		if (Shown && obj == m_Target)
			Hide();
	}
	
	// f04: the fast run bonus the info asked for has been used.
	public void OnFastRunBonusF04Hack() {
		if (Singleton<LevelManager>.Instance.LevelID == "f04")
			Hide();
	}
	
	// f02: the level 2 plant was picked on BedPlant1 and its button disabled; the menu stays open and the
	// arrow points at the level 1 plant until the info is tapped away.
	public void PlantTutorialF02Hack() {
		if (Singleton<LevelManager>.Instance.LevelID != "f02")
			return;
		ChoiceMenu menu = IngameMenu.Instance.ChoiceMenu;
		GameObject level1 = null;
		foreach (ChoiceMenuBtn btn in menu.GetComponentsInChildren<ChoiceMenuBtn>()) {
			if (btn.ChoiceLevel == 1)
				level1 = btn.gameObject;
		}
		ShowInfo("tut_f02_plant", new Vector2(0f, 0f), null, false, true, level1, "S");
		menu.TutorialBlockChoiceMenu = true;
		m_HeldChoiceMenu = menu;
	}
	
	// f02: the plant was chosen, so the arrow at the choice menu goes.
	public void CustomArrowF02Hack() {
		if (Singleton<LevelManager>.Instance.LevelID == "f02")
			Hide();
	}
	
	public void VillaMenuTutorialStarted() {
		m_VillaStep = 1;
		ShowInfo("tut_villa_1", new Vector2(0f, 0f), null, false, false, GameObject.Find("villaStoreButton"), "S");
	}
	
	public void VillaMenuTutorialOnStoreButton() {
		if (m_VillaStep != 1)
			return;
		m_VillaStep = 2;
		VillaUpgradeBuyButton button = FindObjectOfType<VillaUpgradeBuyButton>();
		ShowInfo("tut_villa_2", new Vector2(0f, 0f), null, false, false, button != null ? button.gameObject : null, "S");
	}
	
	public void VillaMenuTutorialOnBuyButton() {
		if (m_VillaStep != 2)
			return;
		m_VillaStep = 3;
		ShowInfo("tut_villa_3", new Vector2(0f, 0f), null, false, false, GameObject.Find("villaIconBuy"), "S");
	}
	
	public void VillaMenuTutorialOnBuy() {
		m_VillaStep = 0;
		Hide();
	}
}
