/*
 * Drives the SlimeRoad mini-game from the hub: building a level's road, starting with a tap,
 * steering, paying rings by streak, missing, the fly bonus road, winning on the target, the second
 * chance, retry and next, and the ball and road shop. Open can save a starting level before the
 * hub opens the game, then records the coin and crystal counts. Rewards are then checked as
 * offsets from that baseline. Started adds the tap that sets the ball jumping. The scene's
 * PlayUntil runs play until a condition holds, and is given NearMiss or FarMiss where a test needs
 * the ball to miss a ring. Each test ends by requiring that the host logged no errors.
 */
using UnityEngine;
using Xunit;

public class SlimeRoadTests
{
	/// <summary>
	/// Miss values given to PlayUntil: the tests show that NearMiss ends the round, while FarMiss
	/// lets the ball pass and only breaks the ring.
	/// </summary>
	const float NearMiss = 0.17f, FarMiss = 0.4f;
	/// <summary>
	/// Baseline counts that every Open call overwrites, so they hold only for the scene opened
	/// last.
	/// </summary>
	static int coins0, crystals0;

	static SlimeRoadScene Open(int level = 1)
	{
		HubScene hub = Scenes.StartHub();
		// Only levels above 1 are saved; level 1 keeps whatever the key already holds.
		if (level > 1) PlayerPrefs.SetInt("SlimeRoad_CurrentLevel", level);
		hub.Open(MiniGameType.G2_SlimeRoad);
		coins0 = Coins;
		crystals0 = Crystals;
		return SlimeRoadScene.Current;
	}

	static SlimeRoadScene Started(int level = 1)
	{
		SlimeRoadScene s = Open(level);
		Host.Click(s.tapToGo);
		return s;
	}

	/// <summary>
	/// Until coins have been saved, the count reads as the controller's startCoins.
	/// </summary>
	static int Coins { get { return PlayerPrefs.GetInt("RewardedVideoController_Coins", RewardedVideoController.Instance.startCoins); } }
	static int Crystals { get { return Pet.CustomCurrencyData.Instance.currentValue; } }
	/// <summary>
	/// Reads SlimeRoadScene.Current rather than a passed scene, so it checks whichever scene was
	/// opened last.
	/// </summary>
	static bool Is(SlimeRoad_Controller_State state) { return SlimeRoadScene.Current.controller.state == state; }

	[Fact]
	public void OpeningALevelBuildsItsRoadAndWaitsForATap()
	{
		SlimeRoadScene s = Open();
		SlimeRoad_Controller c = s.controller;

		Assert.Equal("1", c.labelCurLevel.text);
		Assert.Equal("2", c.labelNextLevel.text);
		Assert.Equal(5, c.scoreToEndLevel);
		Assert.True(Is(SlimeRoad_Controller_State.S0_None));
		Assert.True(s.tapToGo.activeSelf);
		// Level 1's road has 47 parts, and the ball starts on the first one.
		Assert.Equal(47, s.road.parts.Count);
		Assert.Same(s.road.parts[0], s.ball.curPart);
		// Levels up to 3 end on this road: its jumper leads to the target.
		Assert.Equal(SlimeRoad_Part_Type.JumpToTarget, s.road.parts[46].type);
		Assert.NotNull(SlimeRoad_Target.Instance);
		// At level 1 the progress bar takes the second road colour of colour setting 0.
		Assert.Equal(s.colors.colorSettings[0].road[1], c.progressBar.color);

		// Before the tap, the ball stays exactly where it is through a full second of play.
		Vector3 at = s.ball.transform.position;
		Host.Run(1f);
		Assert.Equal(at, s.ball.transform.position);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ATapStartsTheBallJumpingAndAFingerSteersIt()
	{
		SlimeRoadScene s = Open();
		float z = s.ball.transform.position.z;

		Host.Click(s.tapToGo);
		Assert.True(Is(SlimeRoad_Controller_State.S1_Jumping));
		Assert.False(s.tapToGo.activeSelf);

		Host.SetTouches(new Touch());
		// With one touch held, a 60-pixel drag to the right over one frame gives a positive
		// steering value.
		Host.MouseMove(new Vector3(500f, 400f));
		Host.Step();
		Host.MouseMove(new Vector3(560f, 400f));
		Host.Run(1f);
		Assert.True(s.controller.currentRotationValue > 0f);
		Assert.True(s.ball.targetPosition.localPosition.x > 0f);
		// Within a second the jumping ball moves more than 0.5 forward along z.
		Assert.True(s.ball.transform.position.z > z + 0.5f);
		Assert.NotEmpty(s.ball.jumpSound.played);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TakingRingsScoresBuildsTheStreakAndPaysCoins()
	{
		SlimeRoadScene s = Started();
		SlimeRoad_Controller c = s.controller;
		SlimeRoad_Ring ring = s.NextRing();

		Assert.True(s.PlayUntil(() => c.currentScore == 1));
		Assert.False(ring.takeObjects.activeSelf);
		Assert.Equal(1, c.currentStreak);
		// Level 1 pays clamp(2.1, 5, 15) x 1 x 0.5 = 2 coins a ring.
		Assert.Equal(coins0 + 2, Coins);
		SlimeRoad_Reward reward = c.rewardsParent.GetComponentInChildren<SlimeRoad_Reward>();
		Assert.Equal("+2", reward.rewardLabel_value.text);
		// After one ring of the five the level needs, the bar tweens to 0.19, checked to 4
		// decimals.
		Assert.Equal(0.19f, c.progressBar.GetComponent<TweenFill>().to, 4);

		// The fourth ring is paid at the streak of 3 before it: the "Good!" tier, x 1.5.
		Assert.True(s.PlayUntil(() => c.currentScore == 4));
		Assert.Equal(4, c.currentStreak);
		// Three rings at 2 coins each, then the fourth at 2 x 1.5 = 3.
		Assert.Equal(coins0 + 2 + 2 + 2 + 3, Coins);
		Assert.Contains(c.rewardsParent.GetComponentsInChildren<SlimeRoad_Reward>(), r => r.rewardLabel_streak.text == "Good!");
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ANearMissLosesAndAFarMissOnlyBreaksTheRing()
	{
		SlimeRoadScene s = Started();
		SlimeRoad_Controller c = s.controller;
		SlimeRoad_Ring first = s.NextRing();

		// On a FarMiss the ring is passed while the ball keeps jumping. The ring stays untaken and
		// falls apart, as its first piece is no longer kinematic.
		Assert.True(s.PlayUntil(() => s.NextRing() != first, FarMiss));
		Assert.True(Is(SlimeRoad_Controller_State.S1_Jumping));
		Assert.True(first.takeObjects.activeSelf);
		Assert.False(first.parts[0].isKinematic);
		Assert.Equal(0, c.currentScore);

		Assert.True(s.PlayUntil(() => c.gameOverWindowLose.activeSelf, NearMiss));
		Assert.True(Is(SlimeRoad_Controller_State.S6_End));
		// No ring was taken, so the loss reports 0% of the level.
		Assert.Equal("0% completed", c.percentLabel.text);
		// Below 40% of the bar no second chance is offered.
		Assert.False(c.secondChanceWindow.activeSelf);
		Assert.NotEmpty(c.soundLose.played);
		// After the loss the ball stays put for a second.
		Vector3 at = s.ball.transform.position;
		Host.Run(1f);
		Assert.Equal(at, s.ball.transform.position);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void FromLevel4TheRoadLeadsToAFlyBonusRoadAndOnToANewRoad()
	{
		SlimeRoadScene s = Started(4);
		SlimeRoad_Controller c = s.controller;
		// From level 4 the first road ends in a jump to the fly road, and no target is built.
		Assert.Null(SlimeRoad_Target.Instance);
		Assert.Equal(SlimeRoad_Part_Type.JumpToFly, s.road.parts[s.road.parts.Count - 1].type);

		Assert.True(s.PlayUntil(() => Is(SlimeRoad_Controller_State.S3_Fly)));
		// In flight, the part list holds only the fly road: ten Fly parts followed by one EndFly
		// part.
		Assert.Equal(11, s.road.parts.Count);
		Assert.All(s.road.parts.GetRange(0, 10), p => Assert.Equal(SlimeRoad_Part_Type.Fly, p.type));
		Assert.Equal(SlimeRoad_Part_Type.EndFly, s.road.parts[10].type);
		Assert.NotEmpty(c.soundStartFly.played);
		Assert.True(s.ball.isParticleFly);
		float y = s.ball.transform.position.y;
		Host.Run(0.5f);
		// The flying ball climbs more than 0.5 in half a second.
		Assert.True(s.ball.transform.position.y > y + 0.5f);

		Assert.True(s.PlayUntil(() => Is(SlimeRoad_Controller_State.S1_Jumping)));
		// Three roads have been generated by now: the first road, the fly road and the road after
		// it.
		Assert.Equal(3, s.road.howManyRoadsWasGenerated);
		Assert.Equal(SlimeRoad_Part_Type.StartJump, s.ball.curPart.type);
		// The goal of 6 is reached, so this road ends at the target.
		Assert.Equal(6, c.currentScore);
		Assert.NotNull(SlimeRoad_Target.Instance);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TheCrystalRingAtTheEndOfTheFlyRoadGivesACrystalInSlowMotion()
	{
		SlimeRoadScene s = Started(4);
		Assert.True(s.PlayUntil(() => Is(SlimeRoad_Controller_State.S3_Fly)));
		// The crystal ring sits on the fly road's last part, the EndFly one.
		SlimeRoad_Ring crystal = s.road.parts[10].ring;
		Assert.Equal(SlimeRoad_Ring_Type.Crystal, crystal.type);
		Assert.True(crystal.to_crystal.activeSelf);

		Assert.True(s.PlayUntil(() => !crystal.takeObjects.activeSelf));
		int coins = Coins;
		Assert.Equal(crystals0 + 1, Crystals);
		// Taking the crystal drops time below half speed. The crystal pays no coins, and time is
		// back to 1 within the wait that follows.
		Assert.True(Time.timeScale < 0.5f);
		Host.Run(1f);
		// After a second, the break tween has shrunk the ring below 0.1 scale.
		Assert.True(crystal.tweensScale_breakRing3[0].transform.localScale.x < 0.1f);
		Assert.Equal(coins, Coins);
		Assert.True(s.PlayUntil(() => Time.timeScale == 1f, 0f, 3f));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void LandingOnTheTargetWinsAndSavesTheNextLevel()
	{
		SlimeRoadScene s = Started();
		SlimeRoad_Controller c = s.controller;

		Assert.True(s.PlayUntil(() => Is(SlimeRoad_Controller_State.S6_End)));
		Assert.True(c.gameOverWindowWin.activeSelf);
		// The win label keeps two spaces on each side of the level number.
		Assert.Equal("Level  1  passed!", c.winLabel.text);
		Assert.Equal(2, PlayerPrefs.GetInt("SlimeRoad_CurrentLevel"));
		Assert.Equal(2, c.currentLevel);
		Assert.Equal(crystals0 + 1, Crystals);
		Assert.False(s.ball.modelsParent.gameObject.activeSelf);
		Assert.True(SlimeRoad_Target.Instance.blot.gameObject.activeSelf);
		Assert.False(SlimeRoad_Target.Instance.enabled);
		SlimeRoad_Reward reward = c.rewardsParent.GetComponentInChildren<SlimeRoad_Reward>();
		// The reward label's streak text names the target reward tier that was paid, which gives
		// the expected money.
		SlimeRoad_Target_Reward paid = System.Array.Find(SlimeRoad_Target.Instance.rewardInfos, r => r.textScore == reward.rewardLabel_streak.text);
		Assert.Equal("+" + paid.money, reward.rewardLabel_value.text);
		Assert.Equal(coins0 + 12 + paid.money, Coins);
		Assert.True(c.fireworksParticles[0].isPlaying);
		Assert.Equal(1f, c.progressBar.GetComponent<TweenFill>().to);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void JumpingIntoTheTargetTheCameraStaysAtTheRoadsLastCameraPoint()
	{
		SlimeRoadScene s = Started();
		Assert.True(s.PlayUntil(() => Is(SlimeRoad_Controller_State.S6_End)));
		Host.Run(1f);
		// Past the last point the camera holds there, near the ball, and does not head for the origin.
		Vector3 last = SlimeRoad_CameraMoveController.Instance.cameraPositions[SlimeRoad_CameraMoveController.Instance.cameraPositions.Count - 1];
		// Past the road's end, the camera target rests on the last stored camera point.
		Assert.Equal(last, s.ball.ballCameraTargetPosition.position);
		// The camera stays less than 2 units behind the ball along z.
		Assert.True(s.ball.ballCamera.transform.position.z > s.ball.transform.position.z - 2f);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void AfterALossTheSecondChanceVideoResumesTheSameRound()
	{
		SlimeRoadScene s = Started();
		SlimeRoad_Controller c = s.controller;
		Assert.True(s.PlayUntil(() => c.currentScore == 3));
		Assert.True(s.PlayUntil(() => c.gameOverWindowLose.activeSelf, NearMiss));
		// With 3 rings taken, the loss offers the second chance.
		Assert.True(c.secondChanceWindow.activeSelf);
		SlimeRoad_Part part = s.ball.curPart;

		// The video is shown at once; the game is told at the end of a frame.
		Host.Click(s.secondChance);
		Assert.True(Host.RunUntil(() => Is(SlimeRoad_Controller_State.S0_None), 0.2f));
		Assert.False(c.gameOverWindowLose.activeSelf);
		Assert.False(c.secondChanceWindow.activeSelf);
		Assert.True(Is(SlimeRoad_Controller_State.S0_None));
		Assert.True(s.tapToGo.activeSelf);
		Assert.False(c.buttonsContainer.activeSelf);
		// The ring on the part where the ball lost is hidden before the round resumes.
		Assert.False(part.ring.gameObject.activeSelf);
		// The second chance is now used up, and a saved time for it is written to PlayerPrefs.
		Assert.False(s.secondChance.available);
		Assert.True(PlayerPrefs.HasKey("timebaseditem_12_lastTime"));

		Host.Click(s.tapToGo);
		Assert.True(s.PlayUntil(() => Is(SlimeRoad_Controller_State.S6_End)));
		Assert.True(c.gameOverWindowWin.activeSelf);
		// The 3 rings before the loss are kept and one more is taken on the way to the target.
		Assert.Equal(4, c.currentScore);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void RetryReplaysTheLevelAndNextStartsTheSavedOne()
	{
		SlimeRoadScene s = Started();
		SlimeRoad_Controller c = s.controller;
		Assert.True(s.PlayUntil(() => c.gameOverWindowLose.activeSelf, NearMiss));

		// Retry counts the loss, rebuilds level 1's 47-part road and waits for a tap.
		Host.Click(s.retryButton);
		Assert.False(c.gameOverWindowLose.activeSelf);
		Assert.True(s.tapToGo.activeSelf);
		Assert.Equal("1", c.labelCurLevel.text);
		Assert.Equal(1, c.countLoses);
		Assert.Equal(47, s.road.parts.Count);

		Host.Click(s.tapToGo);
		Assert.True(s.PlayUntil(() => c.gameOverWindowWin.activeSelf));
		// Next starts the saved level 2 from a score of 0. It shows the ball models again and
		// takes colour setting 1 for the bar.
		Host.Click(s.nextButton);
		Assert.False(c.gameOverWindowWin.activeSelf);
		Assert.True(Is(SlimeRoad_Controller_State.S0_None));
		Assert.Equal("2", c.labelCurLevel.text);
		Assert.Equal("3", c.labelNextLevel.text);
		Assert.Equal(0, c.currentScore);
		Assert.True(s.ball.modelsParent.gameObject.activeSelf);
		Assert.Equal(s.colors.colorSettings[1].road[1], c.progressBar.color);
		Host.Click(s.tapToGo);
		Assert.True(s.PlayUntil(() => c.currentScore == 1));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TheShopChangesTheBallAndTheRoad()
	{
		SlimeRoadScene s = Open();
		SlimeRoad_Controller c = s.controller;

		Host.Click(s.ballsButton);
		Assert.True(c.selectBalls.activeInHierarchy);
		Assert.False(c.selectRoads.activeSelf);
		// The gold ball unlocks at level 5 of SlimeRoad: locked at level 1, a click does nothing.
		Assert.Equal(Color.gray, s.balls[2].spriteBall.color);
		// Clicking the locked gold ball leaves the picker open and the first model shown.
		Host.Click(s.balls[2]);
		Assert.True(c.selectBalls.activeInHierarchy);
		Assert.True(s.ball.models[0].activeSelf);

		// An unlocked ball is applied at once: the picker closes, its model replaces model 0 and
		// its index is saved.
		Host.Click(s.balls[1]);
		Assert.False(c.selectBallsAndRoads.activeSelf);
		Assert.True(s.ball.models[1].activeSelf);
		Assert.False(s.ball.models[0].activeSelf);
		Assert.Same(s.balls[1], c.currentSelectItem_Ball);
		Assert.Equal(1, PlayerPrefs.GetInt("SlimeRoad_Controller_CurrentBall"));

		Host.Click(s.roadsButton);
		Assert.True(c.selectRoads.activeInHierarchy);
		// Road 1 is the neon style. It sets the neon skybox, makes the ball camera clear to the
		// skybox, copies the neon ring emission colour and shows the target's second model, then
		// saves index 1.
		Host.Click(s.roads[1]);
		Assert.False(c.selectBallsAndRoads.activeSelf);
		Assert.Equal(SlimeRoad_ColorSettings_Type.Neon, s.colors.type);
		Assert.Same(s.neonSkybox, RenderSettings.skybox);
		Assert.Equal(CameraClearFlags.Skybox, s.ball.ballCamera.clearFlags);
		Assert.Equal(s.roads[1].neonRingMaterial.GetColor("_EmissionColor"), s.ringMaterial.GetColor("_EmissionColor"));
		Assert.True(SlimeRoad_Target.Instance.targetModels[1].activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt("SlimeRoad_ColorSettings_CurrentRoad"));
		Assert.Empty(Host.Errors);
	}
}
