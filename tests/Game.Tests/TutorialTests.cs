/*
 * Checks the tutorial's blocking info in level f01. While the info targets Bush1, time stops and a
 * click on Bush2 does nothing. Clicking Bush1 chains it, hides the info, ends blocking and
 * restores the time scale.
 */
using UnityEngine;
using Xunit;

// Job 16 in a level: a blocking info pauses the level and holds every click but its target's.
public class TutorialTests : GameTest
{
	[Fact]
	public void ABlockingInfoHoldsOtherClicksUntilItsTargetIsClicked()
	{
		StartLevel("f01");
		BeginLevel();
		Tutorial tutorial = Tutorial.Instance;
		ObjectBase bush1 = GameObject.Find("Bush1").GetComponent<ObjectBase>();
		ObjectBase bush2 = GameObject.Find("Bush2").GetComponent<ObjectBase>();

		// The fourth argument, true, makes this info blocking, as the next assertion confirms.
		tutorial.ShowInfo("tut_villa_2", new Vector2(0f, 0f), bush1, true, false, null, "S");
		Assert.True(tutorial.Shown && tutorial.IsBlocking);
		Assert.Equal(Singleton<LangManager>.Instance.GetTextWithNewLines("tut_villa_2"), tutorial.transform.FindChild("Text").GetComponent<TextMesh>().text);
		Assert.Equal(0f, Time.timeScale);

		Host.ClickObject(bush2.gameObject);
		Assert.False(bush2.Chained);
		Assert.True(tutorial.Shown);

		Host.ClickObject(bush1.gameObject);
		Assert.True(bush1.Chained);
		Assert.False(tutorial.Shown || tutorial.IsBlocking);
		Assert.Equal(1f, Time.timeScale);
	}
}
