/*
 * Fills the info panel for the selected map level. Start caches the TextMesh under the "score",
 * "title" and "subtitle" children. On non-tablet devices it enlarges both titles and switches the
 * score to a mobile font. SetLevelInfo derives localization keys from a level button name. It then
 * shows either the best time and score or a not-completed text, based on save data.
 */
using UnityEngine;

public class LevelInfo : MonoBehaviour
{
  public Font m_ScoreMobileFont;
  private TextMesh m_ScoreText;
  private TextMesh m_TitleText;
  private TextMesh m_SubTitleText;

  private void Start()
  {
    foreach (Transform transform in this.gameObject.transform)
    {
      string name = ((UnityEngine.Object) transform).name;
      switch (name)
      {
        case "score":
          this.m_ScoreText = transform.GetComponentInChildren<TextMesh>();
          break;
        case "title":
          this.m_TitleText = transform.GetComponentInChildren<TextMesh>();
          break;
        case "subtitle":
          this.m_SubTitleText = transform.GetComponentInChildren<TextMesh>();
          break;
      }
    }
    // Tablets keep the prefab's text styling.
    if (MobileUtils.IsTablet)
      return;
    this.m_TitleText.fontSize += 3;
    this.m_SubTitleText.fontSize += 3;
    this.m_ScoreText.font = this.m_ScoreMobileFont;
    this.m_ScoreText.renderer.material = this.m_ScoreMobileFont.material;
    this.m_ScoreText.characterSize = 4.5f;
    this.m_ScoreText.lineSpacing = 0.8f;
    // The position is reset and then lowered, so it ends at local (0, -27, 0).
    this.m_ScoreText.transform.localPosition = new Vector3(0.0f, 0.0f);
    this.m_ScoreText.transform.localPosition -= new Vector3(0.0f, 27f);
  }

  public void SetLevelInfo(string levelCodeName)
  {
    LangManager instance1 = Singleton<LangManager>.Instance;
    string str1 = instance1.GetText("levelMenuChapterTitle");
    // "levelBtn3" gives the level id "3" and the keys "3_number" and "3_title".
    string str2 = levelCodeName.Replace("levelBtn", string.Empty);
    string str3 = levelCodeName.Replace("levelBtn", string.Empty) + "_number";
    string str4 = levelCodeName.Replace("levelBtn", string.Empty) + "_title";
    // The chapter word fills "[CHAPTER]" and the level's number text fills "[NUMBER]".
    string str5 = str1.Replace("[CHAPTER]", instance1.GetText("chapter")).Replace("[NUMBER]", instance1.GetText(str3));
    SaveManager instance2 = Singleton<SaveManager>.Instance;
    this.m_TitleText.text = str5;
    this.m_SubTitleText.text = instance1.GetText(str4);
    SaveData.ProfileLevelData levelData = instance2.ProfileData.GetLevelData(str2);
    if (levelData.LevelCompleted)
    {
      // Best time and best score are joined on two lines before their placeholders are filled.
      string text = instance1.GetText("levelBestTime") + "\n" + instance1.GetText("levelBestScore");
      string str6 = text.Replace("[TIME]", Utils.TimeToString(levelData.BestCompletionTime)).Replace("[SCORE]", levelData.BestLevelScore.ToString());
      this.m_ScoreText.text = str6;
    }
    else
      this.m_ScoreText.text = instance1.GetText("levelNotCompleted");
  }
}
