/*
 * Resource counter frame with a red overlay that can blink. Awake finds the normal frame on this
 * object and the "resRedFrame" child, then makes the red one transparent. Blink runs as a
 * coroutine: it ping-pongs the overlay's alpha with iTween and schedules StopBlink. StopBlink
 * stops the tween, restores transparency and cancels any pending call.
 */
using System.Collections;
using UnityEngine;

public class ResFrame : MonoBehaviour
{
  private static float BLINK_TIME = 0.25f;
  private static Hashtable BLINK_PARAMS = iTween.Hash((object[]) new object[6]
  {
    (object) "time",
    (object) ResFrame.BLINK_TIME,
    (object) "alpha",
    (object) 1f,
    (object) "looptype",
    (object) iTween.LoopType.pingPong
  });
  private static Color TRANSPARENT = new Color(1f, 1f, 1f, 0.0f);
  private GuiBehavior m_NormalFrame;
  private GuiBehavior m_RedFrame;
  private bool m_IsBlinking;

  public string LabelCount
  {
    set
    {
      if (!((Object) this.m_NormalFrame != (Object) null))
        return;
      this.m_NormalFrame.Label.text = value;
    }
  }

  public int ResourceFrame
  {
    set
    {
      if ((Object) this.m_NormalFrame != (Object) null)
        this.m_NormalFrame.FrameGlobal = value;
      if (!((Object) this.m_RedFrame != (Object) null))
        return;
      this.m_RedFrame.FrameGlobal = value;
    }
  }

  private void Awake()
  {
    this.m_IsBlinking = false;
    this.m_NormalFrame = this.gameObject.transform.GetComponent<GuiBehavior>();
    this.m_RedFrame = this.gameObject.transform.FindChild("resRedFrame").GetComponent<GuiBehavior>();
    this.m_RedFrame.renderer.material.color = ResFrame.TRANSPARENT;
  }

  public IEnumerator Blink()
  {
    this.m_IsBlinking = true;
    yield return (object) new WaitForSeconds(0.01f);
    iTween.FadeTo(this.m_RedFrame.gameObject, ResFrame.BLINK_PARAMS);
    // At 0.25 s per pass, StopBlink runs after 1 s, which is four passes or two full ping-pong
    // cycles.
    this.Invoke("StopBlink", ResFrame.BLINK_TIME * 4f);
  }

  public void StopBlink()
  {
    // The flag makes repeated stops harmless, and cancelling the invoke lets an early stop replace
    // the scheduled one.
    if (!this.m_IsBlinking)
      return;
    iTween.Stop(this.m_RedFrame.gameObject);
    this.m_RedFrame.renderer.material.color = ResFrame.TRANSPARENT;
    this.m_IsBlinking = false;
    if (!this.IsInvoking("StopBlink"))
      return;
    this.CancelInvoke("StopBlink");
  }
}
