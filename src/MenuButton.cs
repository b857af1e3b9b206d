/*
 * In-game menu button that opens the pause menu. Awake spawns the pause menu from its prefab,
 * links the menu back to this button, sets the label and click handler, and leaves the button
 * unclickable. Escape while clickable, or the app pausing mid-level, calls action, which shows the
 * pause menu and disables this button.
 */
using UnityEngine;

public class MenuButton : GuiBehavior
{
  public Object m_PauseMenuPrefab = (Object) null;
  private PauseMenu m_PauseMenu;

  public bool Activate
  {
    set
    {
      this.Clickable = value;
    }
  }

  public int SetFrameDisabled
  {
    set
    {
      this.FrameDisabled = value;
    }
  }

  public override void Awake()
  {
    base.Awake();
    if ((Object) this.m_PauseMenuPrefab != (Object) null)
      this.m_PauseMenu = (UnityEngine.Object.Instantiate(this.m_PauseMenuPrefab) as GameObject).GetComponentInChildren<PauseMenu>();
    this.gameObject.GetComponentInChildren<TextMesh>().text = Singleton<LangManager>.Instance.GetText("ingameMenuButtonMenu");
    this.m_PauseMenu.MenuButton = this;
    this.OnMouseClick = (GuiBehavior.MouseDelegate) (ob => this.action());
    // Stays unclickable until Activate is set to true, so Escape is ignored until then as well.
    this.Clickable = false;
  }

  private void Update()
  {
    if (!this.Clickable || !Input.GetKeyUp(KeyCode.Escape))
      return;
    this.OnApplicationPause(true);
  }

  public void OnApplicationPause(bool paused)
  {
    if (paused && GameWorld.Instance.IsLevelStarted && !GameWorld.Instance.IsLevelFinished)
    {
      Debug.Log((object) "Paused");
      this.action();
    }
    else
    {
      if (paused)
        return;
      Debug.Log((object) "Unpaused");
    }
  }

  public void action()
  {
    this.m_PauseMenu.show();
    this.SetFrameDisabled = 1;
    this.Activate = false;
  }
}
