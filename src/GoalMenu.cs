/*
 * Builds the goal header of the HUD. Start finds the direct child named "goal", caches its frame
 * and text, and may spawn a goal bonus object. On non-tablet devices it also restyles the label
 * and sizes the frame and its dot to the text. Both counter setters redraw the title through
 * SetGoalsCount, which writes only once Start has loaded a template. Start resets both counts to
 * zero, so values set before Start are lost. The click and enable setters apply to the "goal"
 * children and to the bonus together.
 */
using System;
using UnityEngine;

public class GoalMenu : MonoBehaviour
{
  public GameObject m_GoalBonusPrefab = (GameObject) null;
  public Vector2 m_GoalBonusPosition = new Vector2(0.0f, 0.0f);
  public Font m_GoalMobileFont;
  private GuiBehavior m_GoalTitleFrame;
  private TextMesh m_GoalTitle;
  private string m_GoalTextTemplate;
  private int m_AccomplishedGoalsCount;
  private int m_GoalCount;
  private bool m_IsEnabled;

  /// <summary>
  /// Set only in Start, and only when a prefab is assigned and the current level has a non-empty
  /// bonus design goal; otherwise it stays null and the bonus steps of OnMouseClick and
  /// EnableButtons are skipped.
  /// </summary>
  public GoalBonus m_GoalBonus { get; private set; }

  /// <summary>
  /// Reads give an empty string and writes are dropped until Start has found the "goal" child's
  /// TextMesh.
  /// </summary>
  public string GoalTitle
  {
    get
    {
      if ((UnityEngine.Object) this.m_GoalTitle != (UnityEngine.Object) null)
        return this.m_GoalTitle.text;
      return string.Empty;
    }
    set
    {
      if (!((UnityEngine.Object) this.m_GoalTitle != (UnityEngine.Object) null))
        return;
      this.m_GoalTitle.text = value;
    }
  }

  /// <summary>
  /// The getter reports whether the frame's FrameNormal index is 1, while the setter writes
  /// FrameGlobal as 1 for true and 0 for false.
  /// </summary>
  public bool GoalTitleActive
  {
    get
    {
      if ((UnityEngine.Object) this.m_GoalTitleFrame != (UnityEngine.Object) null)
        return this.m_GoalTitleFrame.FrameNormal == 1;
      return false;
    }
    set
    {
      if (!((UnityEngine.Object) this.m_GoalTitleFrame != (UnityEngine.Object) null))
        return;
      this.m_GoalTitleFrame.FrameGlobal = !value ? 0 : 1;
    }
  }

  public int AccomplishedGoalsCount
  {
    get
    {
      return this.m_AccomplishedGoalsCount;
    }
    set
    {
      this.m_AccomplishedGoalsCount = value;
      // Each assignment rebuilds the title; with 2 accomplished out of 5 goals, "[AMOUNT]" becomes
      // "(2/5)".
      this.SetGoalsCount();
    }
  }

  public int GoalCount
  {
    get
    {
      return this.m_GoalCount;
    }
    set
    {
      this.m_GoalCount = value;
      this.SetGoalsCount();
    }
  }

  /// <summary>
  /// Write-only, and it replaces rather than adds to the handler on every GuiBehavior under "goal"
  /// (GetComponentsInChildren includes "goal" itself) and on the bonus if one exists.
  /// </summary>
  public GuiBehavior.MouseDelegate OnMouseClick
  {
    set
    {
      GuiBehavior[] componentsInChildren = this.transform.FindChild("goal").GetComponentsInChildren<GuiBehavior>();
      int index = 0;
      while (index < componentsInChildren.Length)
      {
        componentsInChildren[index].OnMouseClick = value;
        ++index;
      }
      if (!((UnityEngine.Object) this.m_GoalBonus != (UnityEngine.Object) null))
        return;
      this.m_GoalBonus.GetComponent<GuiBehavior>().OnMouseClick = value;
    }
  }

  public bool EnableButtons
  {
    get
    {
      return this.m_IsEnabled;
    }
    set
    {
      this.m_IsEnabled = value;
      // Only the Collider2D components are switched, so the buttons stay drawn while their
      // colliders are off.
      Collider2D[] componentsInChildren = this.transform.FindChild("goal").GetComponentsInChildren<Collider2D>();
      int index = 0;
      while (index < componentsInChildren.Length)
      {
        componentsInChildren[index].enabled = this.m_IsEnabled;
        ++index;
      }
      if (!((UnityEngine.Object) this.m_GoalBonus != (UnityEngine.Object) null))
        return;
      this.m_GoalBonus.collider2D.enabled = this.m_IsEnabled;
    }
  }

  private void Start()
  {
    this.m_IsEnabled = true;
    this.m_GoalCount = 0;
    this.m_AccomplishedGoalsCount = 0;
    // Only direct children are scanned; if several are named "goal", the last one found wins.
    foreach (Transform transform in this.transform)
    {
      string name = ((UnityEngine.Object) transform).name;
      if (name != null && name == "goal")
      {
        this.m_GoalTitleFrame = transform.GetComponent<GuiBehavior>();
        this.m_GoalTitle = transform.GetComponentInChildren<TextMesh>();
      }
    }
    if ((UnityEngine.Object) this.m_GoalBonusPrefab != (UnityEngine.Object) null && Singleton<LevelManager>.Instance.CurrentLevel.BonusDesignGoal != string.Empty)
      this.m_GoalBonus = (UnityEngine.Object.Instantiate((UnityEngine.Object) this.m_GoalBonusPrefab) as GameObject).GetComponent<GoalBonus>();
    // The frame starts with FrameGlobal 0.
    this.GoalTitleActive = false;
    // Phone layout: the template is kept so the counter is shown, the side ornaments are hidden,
    // and the frame is sized to the restyled label.
    if (!MobileUtils.IsTablet)
    {
      this.m_GoalTextTemplate = Singleton<LangManager>.Instance.GetText("goals");
      this.transform.FindChild("ornamentL").renderer.enabled = false;
      this.transform.FindChild("ornamentR").renderer.enabled = false;
      Transform transform = this.transform.FindChild("goal");
      transform.GetComponent<GuiResponsive>().Offset = new Vector2(83f, 34f);
      GuiBehavior component1 = this.gameObject.GetComponent<GuiBehavior>();
      component1.Label.characterSize = 7f;
      component1.Label.fontSize = 35;
      ((Component) component1.Label).transform.position += new Vector3(5f, 8f);
      component1.Label.font = this.m_GoalMobileFont;
      ((Component) component1.Label).renderer.material = this.m_GoalMobileFont.material;
      // This must run before the measurement below, so the pixel width includes the counter text
      // and the new font.
      this.SetGoalsCount();
      float x = Utils.GetPixelSize(component1.Label).x;
      GuiResizable componentInChildren = this.gameObject.GetComponentInChildren<GuiResizable>();
      // The frame width follows the label width and its height is kept.
      componentInChildren.PixelContentSize = new Vector2(x, componentInChildren.PixelContentSize.y);
      GameObject gameObject = transform.FindChild("dot").gameObject;
      // The dot goes left of the frame, at goal x minus half the content width minus 20% of the
      // dot sprite width; with a content width of 200 and a sprite width of 30, that is goal x -
      // 100 - 6.
      if ((UnityEngine.Object) gameObject != (UnityEngine.Object) null)
        gameObject.transform.position = new Vector3(transform.position.x - componentInChildren.PixelContentSize.x * 0.5f - (gameObject.renderer as SpriteRenderer).sprite.rect.width * 0.2f, transform.position.y, gameObject.transform.position.z);
      GuiResponsive component2 = this.gameObject.GetComponent<GuiResponsive>();
      // Shifts this object's offset by half the content width minus 44; a content width of 200
      // gives x = 56, and y is unchanged.
      component2.Offset = new Vector2(componentInChildren.PixelContentSize.x * 0.5f - 44f, component2.Offset.y);
    }
    else
    {
      // With a null template, SetGoalsCount leaves the title as it is.
      this.m_GoalTextTemplate = (string) null;
      this.GoalTitle = Singleton<LangManager>.Instance.GetText("goals").Replace("[AMOUNT]", string.Empty);
    }
  }

  private void SetGoalsCount()
  {
    // A null template (tablet layout, or before Start) means the counts are never written into the
    // title.
    if (this.m_GoalTextTemplate == null)
      return;
    this.GoalTitle = this.m_GoalTextTemplate.Replace("[AMOUNT]", string.Concat(new object[5]
    {
      (object) "(",
      (object) this.m_AccomplishedGoalsCount,
      (object) "/",
      (object) this.m_GoalCount,
      (object) ")"
    }));
  }
}
