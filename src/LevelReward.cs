/*
 * Badge on a completed level button. Flagged raises the badge and its bonus icon in sorting order
 * while the level is selected. RewardFrame picks the medal frame, and BonusDesignCompleted shows
 * or hides the bonus child. Awake must cache the "levelBonusReward" renderer before Flagged is
 * used.
 */
using UnityEngine;

public class LevelReward : MonoBehaviour
{
  private SpriteRenderer m_BonusRenderer;
  private bool m_IsFlagged;

  public bool Flagged
  {
    get
    {
      return this.m_IsFlagged;
    }
    set
    {
      this.m_IsFlagged = value;
      if (this.m_IsFlagged)
      {
        this.renderer.sortingOrder = 4;
        this.m_BonusRenderer.sortingOrder = 5;
      }
      else
      {
        this.renderer.sortingOrder = 1;
        this.m_BonusRenderer.sortingOrder = 1;
      }
    }
  }

  public bool BonusDesignCompleted
  {
    set
    {
      this.transform.FindChild("levelBonusReward").gameObject.SetActive(value);
    }
  }

  public int RewardFrame
  {
    set
    {
      this.GetComponent<FrameAssist>().Frame = value;
    }
  }

  private void Awake()
  {
    this.m_BonusRenderer = this.transform.FindChild("levelBonusReward").GetComponentInChildren<SpriteRenderer>();
    this.Flagged = false;
  }
}
