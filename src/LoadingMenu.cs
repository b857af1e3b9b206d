/*
 * Loads a scene through an intermediate loading scene. The static LoadLevel stores the target name
 * and switches to "loadingMenu", whose Start reads it and loads the target, falling back to
 * "mainMenu" when it is null or empty. With a Pro license the load is asynchronous and Update
 * copies its progress to the bar; otherwise the load blocks and the bar stays at zero.
 */
using UnityEngine;

public class LoadingMenu : MonoBehaviour
{
  /// <summary>
  /// Static so the name survives the scene change; it defaults to "mainMenu".
  /// </summary>
  public static string LevelToLoad = "mainMenu";
  private GuiProgressbar m_ProgressBar;
  private AsyncOperation m_LoadingOperation;
  private bool m_bLoading;

  public static void LoadLevel(string levelName)
  {
    LoadingMenu.LevelToLoad = levelName;
    Application.LoadLevel("loadingMenu");
  }

  private void Awake()
  {
    this.transform.FindChild("loadingText").GetComponent<TextMesh>().text = Singleton<LangManager>.Instance.GetText("loading");
  }

  private void Start()
  {
    this.m_ProgressBar = this.transform.GetComponentInChildren<GuiProgressbar>();
    this.m_ProgressBar.Value = 0.0f;
    this.m_bLoading = false;
    if (string.IsNullOrEmpty(LoadingMenu.LevelToLoad))
    {
      Debug.Log((object) "Level to load is empty or null! Loading main menu...");
      if (Application.HasProLicense())
      {
        this.m_LoadingOperation = Application.LoadLevelAsync("mainMenu");
        this.m_bLoading = true;
      }
      else
        Application.LoadLevel("mainMenu");
    }
    else
    {
      Debug.Log((object) ("Loading level: " + LoadingMenu.LevelToLoad));
      if (Application.HasProLicense())
      {
        this.m_LoadingOperation = Application.LoadLevelAsync(LoadingMenu.LevelToLoad);
        this.m_bLoading = true;
      }
      else
        Application.LoadLevel(LoadingMenu.LevelToLoad);
    }
  }

  private void Update()
  {
    if (!this.m_bLoading)
      return;
    this.m_ProgressBar.Value = this.m_LoadingOperation.progress;
  }
}
