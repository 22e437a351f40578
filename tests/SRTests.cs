/*
 * Drives the SR mini-game from the hub and checks its level config, road generation, ring pickups,
 * steering and the target payout. Open can save a starting level in PlayerPrefs before the hub
 * opens the game. The tests then read the generator, controller and ball straight off SRScene.
 * Most waits step the host at the fixed Dt. Coin rewards are checked as the change in the
 * PlayerPrefs count from a value sampled before the action. Each test ends by requiring that the
 * host logged no errors.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SRTests
{
	/// <summary>
	/// Frame step of 1/30 s handed to the host's waits, so each frame of ball travel and of
	/// steering input has the same length from run to run.
	/// </summary>
	const float Dt = 1f / 30f;

	/// <summary>Opens SR from the hub at the given saved level; the level waits for the tap.</summary>
	static SRScene Open(int level = 1)
	{
		HubScene hub = Scenes.StartHub();
		// Level 1 writes nothing and keeps whatever the key already holds; any other level must be
		// saved before hub.Open for the game to start there.
		if (level != 1) PlayerPrefs.SetInt("SR_Controller_CurrentLevel", level);
		hub.Open(MiniGameType.G6_SR);
		return SRScene.Current;
	}

	static int Coins() { return PlayerPrefs.GetInt("RewardedVideoController_Coins"); }

	[Fact]
	public void ALevelsConfigHasOneRoadAtLowLevelsAndMoreLater()
	{
		SRScene s = Open();
		SR_RoadGenerator g = s.generator;

		// Single() also asserts that the level-1 config has exactly one road.
		SlimeConfig.Platform[] platforms = g.levelConfig.roads.Single().platforms;
		Assert.Equal(80, platforms.Length);
		// Assert.Same checks identity: the config puts the preset's own platform objects into its
		// list, and slot 7 holds the generator's shared empty platform.
		Assert.Same(g.rf_presets[0].platformsPreset[3], platforms[6]);
		Assert.Same(g.emptyPlatform, platforms[7]);
		Assert.Equal(3, g.GenerateConfig(30).roads.Length);
		Assert.InRange(g.GenerateConfig(105).roads.Length, 8, 10);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ARoadIsGeneratedWithItsRingsAndEndsAtTheTarget()
	{
		SRScene s = Open();
		Assert.True(Host.RunUntil(() => s.generator.howManyRoadsWasGenerated == 1, 5f));

		var parts = s.generator.parts;
		Assert.Equal(80, parts.Count);
		Assert.All(parts.Take(5), p => Assert.Empty(p.rings));
		// Part 10 holds three rings, one per lane, at local x -0.2, 0 and 0.2.
		Assert.Equal(new[] { -0.2f, 0f, 0.2f }, parts[10].rings.Select(r => r.transform.localPosition.x));
		Assert.Equal(SR_Ring_Type.Selector, parts[8].rings.Single().ringType);
		// The last of the 80 parts jumps to the target, because this level's single road is also
		// its last.
		Assert.Equal(SR_Part_Type.JumpToTarget, parts[79].type);
		Assert.NotNull(SR_Target.Instance);
		Assert.Equal(SR_Controller_State.S0_None, s.controller.state);
		Assert.True(s.tapToGo.activeSelf);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TheNextRoadIsGeneratedWhenTheBallNearsTheEndAndTheBallJumpsOnIt()
	{
		SRScene s = Open(15);
		SR_RoadGenerator g = s.generator;
		Assert.Equal(2, g.levelConfig.roads.Length);
		Assert.True(Host.RunUntil(() => g.howManyRoadsWasGenerated == 1, 5f, Dt));
		Vector3 end = g.endPosition;
		Host.Click(s.tapToGo);

		// A squared distance under 12 means the ball is within about 3.46 units of the road's end,
		// and the next road is still not built at that point.
		Assert.True(Host.RunUntil(() => (end - s.ball.transform.position).sqrMagnitude < 12f, 30f, Dt));
		Assert.DoesNotContain(g.parts, p => p.road == 1);
		Assert.False(s.controller.isLastBasicRoad);

		Assert.True(Host.RunUntil(() => g.parts.Any(p => p.road == 1), 1f, Dt));
		// The next road appears while the squared distance lies between 9 and
		// generateNextRoadSqrDistance.
		Assert.InRange((end - s.ball.transform.position).sqrMagnitude, 9f, g.generateNextRoadSqrDistance);
		SR_Part first = g.parts.First(p => p.road == 1);
		// The new road's first part sits at the old end plus the ball's jump vector, to within
		// 0.001 units.
		Assert.True((end + s.ball.jumpVector - first.transform.position).sqrMagnitude < 1E-06f);
		Assert.True(s.controller.isLastBasicRoad);
		Assert.True(Host.RunUntil(() => s.ball.curPart == first && s.controller.state == SR_Controller_State.S1_Jumping, 5f, Dt));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ARingInTheBallsLaneIsTakenAndPaid()
	{
		SRScene s = Open();
		SR_Ring ring = s.generator.parts[6].rings.Single();
		int coins = Coins();
		Host.Click(s.tapToGo);

		Assert.True(Host.RunUntil(() => s.controller.ringsTaken == 1, 5f, Dt));
		Assert.False(ring.takeObjects.activeSelf);
		Assert.Equal(coins + 2, Coins());
		Assert.Equal("+2", s.LastReward().rewardLabel_value.text);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ATouchSteersTheBallOutOfTheLaneOfARingWhichIsThenNotTaken()
	{
		SRScene s = Open();
		SR_Ring ring = s.generator.parts[6].rings.Single();
		Host.Click(s.tapToGo);

		// One finger moving right by 5% of the screen a frame: the steering stops at its end.
		Host.SetTouches(new Touch());
		// Sixteen frames carry the pointer from 10% to 85% of the screen width.
		for (int i = 0; i <= 15; i++) {
			Host.MouseMove(new Vector3(Screen.width * (0.1f + 0.05f * i), 0f, 0f));
			Host.Step(Dt);
		}
		Assert.Equal(1f, s.controller.currentRotationValue);

		Assert.True(Host.RunUntil(() => s.ball.curPart.index == 7, 5f, Dt));
		// At full steering the ball runs 0.3 to the side of the part's centre, checked to 3
		// decimals, and so passes beside the part-6 ring.
		Assert.Equal(0.3f, s.ball.curPart.transform.InverseTransformPoint(s.ball.transform.position).x, 3);
		Assert.Equal(0, s.controller.ringsTaken);
		Assert.True(ring.takeObjects.activeSelf);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ASelectorRingGivesTheBallItsColourAndNoReward()
	{
		SRScene s = Open();
		Assert.Equal(SRScene.BallColor, s.ball.GetColor());
		Host.Click(s.tapToGo);

		Assert.True(Host.RunUntil(() => s.controller.ringsTaken == 1, 5f, Dt));
		// Coins are sampled after the first ring is paid, so only the selector ring on part 8
		// could change them.
		int coins = Coins();
		Assert.True(Host.RunUntil(() => s.controller.ringsTaken == 2, 5f, Dt));
		Assert.Equal(SRScene.RingColors[(int)SR_RoadGenerator_Colors.Color_02], s.ball.GetColor());
		Assert.Equal(coins, Coins());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void LandingOnTheTargetPaysByDistanceAndSavesTheNextLevel()
	{
		// Level 32: three roads that turn; the ball runs them all to the target.
		SRScene s = Open(32);
		Assert.True(Host.RunUntil(() => s.generator.howManyRoadsWasGenerated == 1, 5f, Dt));
		// An angle of 20 to 40 degrees between the forward axes of parts 0 and 40 shows that the
		// road turns.
		Assert.InRange(Vector3.Angle(s.generator.parts[0].transform.forward, s.generator.parts[40].transform.forward), 20f, 40f);
		Host.Click(s.tapToGo);
		Assert.True(Host.RunUntil(s.BallInTarget, 120f, Dt));
		Assert.Equal(3, s.generator.howManyRoadsWasGenerated);
		Assert.Equal(SR_Controller_State.S5_JumpInTarget, s.controller.state);

		// The slide stopped with the centre 0.05 beside the ball: between the 30 and 80 thresholds.
		SR_Target target = SR_Target.Instance;
		// The slide tween is turned off so it cannot move the centre point set on the next line.
		target.tweenPos.enabled = false;
		target.centerPoint.position = s.ball.transform.position + Vector3.right * 0.05f;
		int coins = Coins();
		s.HitTarget();

		Assert.Equal(SR_Controller_State.S6_End, s.controller.state);
		Assert.Equal(coins + 30, Coins());
		Assert.Equal("Great!", s.LastReward().rewardLabel_streak.text);
		Assert.Equal("+30", s.LastReward().rewardLabel_value.text);
		Assert.Equal(33, PlayerPrefs.GetInt("SR_Controller_CurrentLevel"));
		Assert.Empty(Host.Errors);
	}
}
