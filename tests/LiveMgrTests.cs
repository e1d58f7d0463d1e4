using UnityEngine;
using Xunit;

// the creature's stats drift over time by personality
public class LiveMgrTests
{
	[Fact]
	public void AwakeStatsDriftByPersonality()
	{
		Game.Start();
		Engine.Frame();
		var live = Game.JS<js5LiveMgr>();
		// The drift rates depend on personality, so its private value is set to 0 by reflection.
		typeof(js5LiveMgr).GetField("_PersonalityValue", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(live, 0f);
		live.JSBEhav = js5LiveMgr.JSBehavType.優良;
		live.HitPoints = 100f;
		live.Tired = 0f;
		live.UnkoTankValue = 0f;
		live.Danger = 10f;
		live.Happy = 0f;
		Engine.RunSeconds(10f);
		// 優良 at personality 0, per second: HP -0.05, UnkoTank +0.8, Danger -0.2, Happy -0.05, Tired +0.5 x |Happy-100|/200
		Assert.Equal(99.5f, live.HitPoints, 1);
		Assert.Equal(8f, live.UnkoTankValue, 1);
		Assert.Equal(8f, live.Danger, 1);
		Assert.Equal(-0.5f, live.Happy, 1);
		Assert.Equal(2.5f, live.Tired, 1);
	}
}
