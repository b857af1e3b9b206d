/*
 * Shows a one-line in-game message inside a three-piece frame that stretches to fit the text, and
 * fades it in and out with iTween. After a message, the first click or touch becomes the
 * level-start signal. Start fills an array of localized strings indexed by SubtitleType, then
 * hides the object. show picks the text, resizes the frame and fades in. Update fades problem
 * messages out after a delay and, until the level has started, raises GameEvent.LevelStarted on
 * input.
 */
using UnityEngine;

public class IngameSubtitles : MonoBehaviour
{
  public Vector2 m_SubtitlePosition = new Vector2(0.0f, 0.0f);
  public float m_FadeInTime = 0.5f;
  public float m_FadeOutTime = 1f;
  public float m_FadeOutDelay = 1f;
  private Transform m_EastPart;
  private Transform m_WestPart;
  private TextMesh m_SubtitleText;
  private Renderer m_Renderer;
  private Vector3 m_SideExtents;
  /// <summary>
  /// True only for messages shown as problems; Update clears it once the delay has passed and
  /// starts the fade-out.
  /// </summary>
  private bool m_IsFadeNeeded;
  /// <summary>
  /// Shared by the fade-out delay and the ClickToStart fade-in wait; show and levelStarted reset it
  /// to zero.
  /// </summary>
  private float m_TimePassed;
  private string[] m_Subtitles;
  /// <summary>
  /// Never cleared in this class once set, so LevelStarted is raised at most once per instance.
  /// </summary>
  private bool m_hasLevelStarted;
  private IngameSubtitles.SubtitleType m_CurrentSubtitleType;

  private void Start()
  {
    LangManager instance = Singleton<LangManager>.Instance;
    this.m_IsFadeNeeded = false;
    this.m_TimePassed = 0.0f;
    this.m_hasLevelStarted = false;
    this.m_CurrentSubtitleType = IngameSubtitles.SubtitleType.None;
    this.gameObject.transform.position = new Vector3(this.m_SubtitlePosition.x, this.m_SubtitlePosition.y, 0.0f);
    this.m_SubtitleText = this.gameObject.GetComponentInChildren<TextMesh>();
    this.m_SubtitleText.text = string.Empty;
    foreach (Transform transform in this.gameObject.transform)
    {
      string name = ((UnityEngine.Object) transform).name;
      switch (name)
      {
        case "ingameProblemMid":
          this.m_Renderer = transform.renderer;
          break;
        case "ingameProblemE":
          this.m_EastPart = transform;
          // Half-width of the end cap, with y and z zeroed so that positionFrame only pushes the
          // caps sideways.
          this.m_SideExtents = ((Component) this.m_EastPart).renderer.bounds.extents;
          this.m_SideExtents.y = this.m_SideExtents.z = 0.0f;
          break;
        case "ingameProblemW":
          this.m_WestPart = transform;
          break;
      }
    }
    // Slots match the SubtitleType values 0 to 9, so show can index with the enum cast; Count
    // gives the size.
    this.m_Subtitles = new string[10];
    this.m_Subtitles[1] = instance.GetText("problemCantOpen");
    this.m_Subtitles[9] = instance.GetText("clickToStart");
    this.m_Subtitles[8] = instance.GetText("levelCompleted");
    this.m_Subtitles[0] = instance.GetText("problemNoAccess");
    this.m_Subtitles[2] = instance.GetText("problemNoActors");
    this.m_Subtitles[7] = instance.GetText("problemNoManaCash");
    this.m_Subtitles[6] = instance.GetText("problemNoManaRock");
    this.m_Subtitles[4] = instance.GetText("problemNoManaSeed");
    this.m_Subtitles[5] = instance.GetText("problemNoManaTool");
    this.m_Subtitles[3] = instance.GetText("problemNoManaWood");
    // Starts inactive and fully transparent; show reactivates it and fades it in.
    this.gameObject.SetActive(false);
    iTween.FadeTo(this.gameObject, 0.0f, 0.0f);
  }

  private void OnDestroy()
  {
  }

  private void Update()
  {
    if (this.m_IsFadeNeeded)
    {
      this.m_TimePassed += Time.deltaTime;
      // With the default delay of 1, the fade-out starts on the first frame at or past 1 s after
      // show and lasts m_FadeOutTime.
      if ((double) this.m_TimePassed >= (double) this.m_FadeOutDelay)
      {
        this.m_IsFadeNeeded = false;
        iTween.FadeTo(this.gameObject, 0.0f, this.m_FadeOutTime);
      }
    }
    // None means show has not been called yet, so no input is watched before the first message or
    // after the level start.
    if (this.m_hasLevelStarted || this.m_CurrentSubtitleType == IngameSubtitles.SubtitleType.None)
      return;
    if (this.m_CurrentSubtitleType == IngameSubtitles.SubtitleType.ClickToStart)
    {
      this.m_TimePassed += Time.deltaTime;
      // For ClickToStart, input during the fade-in (0.5 s by default) is ignored; after that, a
      // left-button release or any active touch starts the level.
      if ((double) this.m_TimePassed <= (double) this.m_FadeInTime || !Input.GetMouseButtonUp(0) && Input.touchCount <= 0)
        return;
      this.levelStarted();
      Singleton<EventManager>.Instance.Trigger(GameEvent.LevelStarted, (object) null);
    }
    else
    {
      // Any other message starts the level on the first release or touch, with no wait.
      if (!Input.GetMouseButtonUp(0) && Input.touchCount <= 0)
        return;
      this.levelStarted();
      Singleton<EventManager>.Instance.Trigger(GameEvent.LevelStarted, (object) null);
    }
  }

  public void show(IngameSubtitles.SubtitleType type, bool notAProblem = false)
  {
    // The enum value is the array index; NoWood (3) selects the "problemNoManaWood" text.
    this.m_SubtitleText.text = this.m_Subtitles[(int) type];
    this.gameObject.SetActive(true);
    this.positionFrame();
    // With notAProblem true, the message stays up until hide or the level start instead of fading
    // on its own.
    this.m_IsFadeNeeded = !notAProblem;
    this.m_TimePassed = 0.0f;
    this.m_CurrentSubtitleType = type;
    iTween.FadeTo(this.gameObject, 1f, this.m_FadeInTime);
  }

  /// <summary>
  /// Only fades; the object stays active and the subtitle state is untouched.
  /// </summary>
  public void hide()
  {
    iTween.FadeTo(this.gameObject, 0.0f, this.m_FadeOutTime);
  }

  private void positionFrame()
  {
    // Pads the text width by its remainder mod 2 (7.3 becomes 8.6, 6 stays 6), then scales the
    // middle piece by padded width / current width; 8.6 over 4 multiplies scale x by 2.15.
    float num1 = this.m_SubtitleText.renderer.bounds.size.x;
    float num2 = num1 + num1 % 2f;
    float num3 = num2 / this.m_Renderer.bounds.size.x;
    Vector3 localScale = ((Component) this.m_Renderer).transform.localScale;
    localScale.x *= num3;
    ((Component) this.m_Renderer).transform.localScale = localScale;
    Vector3 extents = this.m_Renderer.bounds.extents;
    extents.y = extents.z = 0.0f;
    Vector3 center = this.m_Renderer.bounds.center;
    // Each end cap sits at the middle piece's edge plus its own half-width, so the caps touch the
    // stretched middle.
    this.m_EastPart.position = center + extents + this.m_SideExtents;
    this.m_WestPart.position = center - extents - this.m_SideExtents;
  }

  private void levelStarted()
  {
    this.m_hasLevelStarted = true;
    this.m_TimePassed = 0.0f;
    // Only ClickToStart fades itself out here; other messages rely on their timed fade or on hide.
    if (this.m_CurrentSubtitleType != IngameSubtitles.SubtitleType.ClickToStart)
      return;
    iTween.FadeTo(this.gameObject, 0.0f, this.m_FadeOutTime);
  }

  private void showComponents(bool isTrue)
  {
    foreach (Renderer componentsInChild in this.gameObject.GetComponentsInChildren<Renderer>())
      componentsInChild.enabled = isTrue;
  }

  public enum SubtitleType
  {
    None = -1,
    NoAcess = 0,
    CantOpen = 1,
    NoActors = 2,
    NoWood = 3,
    NoSeed = 4,
    NoTool = 5,
    NoRock = 6,
    NoCash = 7,
    LevelCompleted = 8,
    ClickToStart = 9,
    Count = 10,
  }
}
