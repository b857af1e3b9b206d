using UnityEngine;
using Xunit;

// Job 15 in a level: an object with a triggerstory field tells its mystery once it is done; the mystery
// trophy it gives pops up (job 13) for its visible time.
public class StoryTests : GameTest
{
	[Fact]
	public void ClearingAStoryObjectShowsItsMysteryAndPopsUpTheMysteryTrophy()
	{
		StartLevel("f06");
		BeginLevel();
		GameObject story = GameObject.Find("storyMenu(Clone)");
		Assert.False(story.transform.FindChild("storyMysteryText").renderer.enabled);

		Host.ClickObject(GameObject.Find("Bush2"));
		Assert.True(Host.RunUntil(() => IngameMenu.Instance.MenuVisible, 30f));
		Assert.Equal("A key is hidden in the van.", story.transform.FindChild("storyMysteryText").GetComponent<TextMesh>().text);
		Assert.Equal("Mystery found!", story.transform.FindChild("storyDiscoveryText").GetComponent<TextMesh>().text);
		Assert.True(story.transform.FindChild("storyMysteryText").renderer.enabled);
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(3, Singleton<SaveManager>.Instance.ProfileData.GetTrophyLevel("trophyRealMysteryF06"));
		IngameTrophy popUp = IngameTrophy.Instance;
		Assert.True(popUp.Shown);
		Assert.Equal("Mystery F06 (gold)", popUp.transform.FindChild("trophyDescTitle").GetComponent<TextMesh>().text);

		Host.ClickObject(story.transform.FindChild("storyButton").gameObject);
		Assert.False(IngameMenu.Instance.MenuVisible);
		Assert.False(story.transform.FindChild("storyMysteryText").renderer.enabled);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(Host.RunUntil(() => !popUp.Shown, 3f));   // 2 s visible, 0.2 s fade
		Assert.Equal(0f, popUp.transform.FindChild("trophyDescTitle").renderer.material.color.a);
	}
}
