using System;
using UnityEngine;
using Xunit;

// Job 7's special objects, each on a level scene with its plainest data, and one test of its rule.
public class SpecialObjectTests : GameTest
{
	static ResourceManager Res { get { return Singleton<ResourceManager>.Instance; } }
	static T Get<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }
	static Worker Jill() { return Get<Worker>("worker1"); }

	static void Play(string level, Action<LevelScene> extra)
	{
		LevelScene.Start(level, extra);
		LevelScene.BeginLevel();
	}

	// A level object's dynamic fields (the level editor's key/value rows).
	static void Fields(GameObject go, params string[] pairs)
	{
		DynamicFields f = go.AddComponent<DynamicFields>();
		for (int i = 0; i < pairs.Length; i += 2) f.AddField(new DynamicFields.Field(pairs[i], pairs[i + 1]));
	}

	// Issue 5: a built chapel (frame 1) asks praycosts "wood 2 2 time 3 3" (sum 5): the prayer takes 2 wood from
	// the Wood slot and 3 s from the clock (the Time slot), then the chapel rests praytimeout (2 s); a prayer
	// also respawns the bonuses that cool down.
	[Fact]
	public void ChapelPrayerCostsWoodAndTimeThenRests()
	{
		Play("f06", s =>
		{
			GameObject chapel = s.Thing("Chapel1", "Chapel", typeof(Chapel), 1, 1);
			Fields(chapel, "praycosts", "wood 2 2 time 3 3", "praysum", "5 5", "praytimeout", "2000");
			Chapel c = chapel.GetComponent<Chapel>();
			c.m_FireObject = LevelScene.Obj("fire", chapel.transform, typeof(SpriteRenderer));
			c.m_BuildIcon = LevelScene.Obj("buildIcon", chapel.transform, typeof(SpriteRenderer));
			chapel.GetComponent<FrameAssist>().Frame = 1;
		});
		Chapel altar = Get<Chapel>("Chapel1");
		Assert.Equal(-2, altar.getObjectCosts()[(int)ResourceType.Wood]);
		Assert.Equal(-3, altar.getObjectSpecialCosts()[(int)SpecialResourceType.Time]);

		BonusMenu.Instance.GetBonusButtonByName("fastRun").TurnIntoCooldown(1f);
		int[] before = { Res.GetResource(ResourceType.Wood), Res.GetResource(ResourceType.Tool), Res.GetResource(ResourceType.Seed) };
		Host.ClickObject(altar.gameObject);
		Assert.True(Host.RunUntil(() => !altar.isDead(), 10f));   // prayed: resting
		Assert.Equal(new[] { before[0] - 2, before[1], before[2] }, new[] { Res.GetResource(ResourceType.Wood), Res.GetResource(ResourceType.Tool), Res.GetResource(ResourceType.Seed) });
		Assert.Equal(420f - 3f, GameWorld.Instance.TimeLeft + GameWorld.Instance.GameTime, 2);   // f06: 7 minutes
		Assert.True(BonusMenu.Instance.GetBonusButtonByName("fastRun").Clickable);
		Assert.Equal(1, Singleton<SaveManager>.Instance.ProfileData.TrophyAltarCount);
		Host.Run(2.1f);
		Assert.True(altar.isDead());   // ready to pray again
	}
}
