/*
 * Drives the Helix mini-game from the hub and checks its rules from start to finish: ring
 * building, coin rewards, losing on deadly parts, winning, the fireball and immortal smashing, the
 * second chance, retry and next, and choosing a ball. Each test opens the game through Open, which
 * can preset the saved level and ball in PlayerPrefs before the game is opened. The tests then
 * move the player with the scene helpers PlayUntil, PlayToEnd, DropOnto and Frame, and with Host's
 * input and clock. Each test ends by requiring that Host recorded no errors.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class HelixTests
{
	/// <summary>
	/// Writes a key only when its value differs from the default, so a plain Open() leaves whatever
	/// StartHub set. The writes must come before hub.Open, because the level labels and ball models
	/// checked later show that the game picks these values up when it opens.
	/// </summary>
	static HelixScene Open(int level = 1, int ball = 0)
	{
		HubScene hub = Scenes.StartHub();
		if (level != 1) PlayerPrefs.SetInt("HelixGame_CurrentLevel", level);
		if (ball != 0) PlayerPrefs.SetInt("HelixGame_LastPreparedBallIndex", ball);
		hub.Open(MiniGameType.G1_Helix);
		return HelixScene.Current;
	}

	/// <summary>
	/// Parses the hub's coin label text, so int.Parse throws if the label ever holds anything but
	/// an integer.
	/// </summary>
	static int Coins { get { return int.Parse(HubScene.Current.coinsLabel.text); } }

	/// <summary>The first deadly part on a ring below the ball.</summary>
	static HelixPart DeathBelow(HelixScene s)
	{
		// Keeps the rings whose top is below the ball's height, then takes the first deadly part
		// in block order. First throws if no deadly part is left below, so the test fails here
		// rather than dropping onto nothing.
		return s.game.blocks.Where(b => HelixScene.Top(b) < s.ball.transform.position.y)
			.SelectMany(b => b.partsInBlock).First(p => p.isDeath);
	}

	[Fact]
	public void StartBuildsTenRingsAndShowsTheLevel()
	{
		// Level 12 makes the labels and the reward differ from the defaults: the current label
		// shows 12, the next shows 13, and each ring pays 8 coins, against 6 at level 1.
		HelixScene s = Open(12);
		HelixGame g = s.game;

		Assert.Equal(10, g.blocks.Count);
		Assert.Equal(10, g.cylinders.Count);
		Assert.Equal(21, g.maxBlockInTower);
		Assert.Equal("12", g.labelCurLevel.text);
		Assert.Equal("13", g.labelNextLevel.text);
		Assert.Equal(8, g.rewardPerBlock);
		Assert.False(g.ball.rb.isKinematic);
		// Each part's sector holds its own crystal point; deadly parts wear the deadly material.
		BlockGenerator bg = s.blockGenerator;
		// Index 2 of typePart_Properties is expected on deadly parts and index 1 on the rest.
		// Assert.Same compares the shared material reference, not just its colour.
		foreach (HelixPart part in g.blocks.SelectMany(b => b.partsInBlock)) {
			Assert.Same(part, HelixScene.PartAt(part.parentBlock, part.pointForCrystal.position));
			Assert.Same(bg.typePart_Properties[part.isDeath ? 2 : 1].material, part.mr.sharedMaterial);
		}
		Assert.Contains(g.blocks.SelectMany(b => b.partsInBlock), p => p.isDeath);
		// The first ring has a gap to fall through.
		Assert.Contains(Enumerable.Range(0, 36), i => HelixScene.PartAt(g.blocks[0], Quaternion.AngleAxis(i * 10f, Vector3.up) * s.ball.transform.position) == null);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void PassingARingPaysCoinsAndAddsARing()
	{
		HelixScene s = Open();
		HelixGame g = s.game;
		HelixBlock first = g.blocks[0];

		// PlayUntil reports whether the condition came true, so asserting it makes a stalled run
		// fail here instead of at a later check.
		Assert.True(s.PlayUntil(() => g.blocksWasPassed == 1));
		Assert.True(first.isThrow);
		// At level 1 one ring pays 6 coins; the amount shows both in the hub balance and in the
		// floating reward label.
		Assert.Equal(6, Coins);
		Assert.Equal("+ 6", Object.FindObjectOfType<HelixReward>().rewardLabel.text);
		Assert.False(g.btnOpenSelect.activeSelf);
		// Level 1 is won after exactly 14 rings (see the win test), so one ring fills 1/14 ≈
		// 0.0714 of the bar, compared to 4 decimals.
		Assert.Equal(1f / 14f, g.progressBar.fillAmount, 4);
		// The extra ring appears one frame later: the 10 built at start plus one gives 11 created.
		s.Frame();
		Assert.Equal(11, g.howManyBlockWasCreated);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void AThrownRingLeavesTheTurningTower()
	{
		HelixScene s = Open();
		HelixGame g = s.game;
		HelixBlock first = g.blocks[0];
		Assert.True(s.PlayUntil(() => first.isThrow));
		// The thrown ring's rotation is recorded so the test can show it no longer follows
		// rotateObject while the drag turns the tower.
		Quaternion tower = g.rotateObject.rotation, thrown = first.transform.rotation;

		for (int i = 0; i < 5; i++) {
			// Feeds both mouse and touch input, moving 20 pixels right each frame, so the drag
			// registers whichever input the game reads.
			Host.MouseMove(new Vector3(300f + i * 20f, 800f));
			Host.SetTouches(new Touch { position = new Vector2(300f + i * 20f, 800f), phase = TouchPhase.Moved });
			s.Frame();
		}
		// Clears the touches so the held finger does not carry into later frames.
		Host.SetTouches();
		Assert.NotEqual(tower, g.rotateObject.rotation);
		Assert.Equal(thrown, first.transform.rotation);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ThePaletteColoursTheRingsAndKeepsItsDeadlyMaterial()
	{
		HelixScene s = Open();
		ColorSetting palette = ColorsSettings.Instance.colorSettings[0];
		TypePart_Properties[] parts = s.blockGenerator.typePart_Properties;

		Assert.Equal(palette.basicPartColor, parts[1].material.color);
		// The deadly palette colour is fixed at (0.6, 0, 0.2), and the deadly type's material
		// takes that colour.
		Assert.Equal(new Color(0.6f, 0f, 0.2f), palette.deathMaterial.color);
		Assert.Equal(palette.deathMaterial.color, parts[2].material.color);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void LandingOnADeadlyPartLoses()
	{
		// Level 30 is used so that a deadly part lies below the ball from the very start.
		HelixScene s = Open(30);
		HelixGame g = s.game;
		HelixPart death = DeathBelow(s);

		s.DropOnto(death);
		Assert.True(g.gameOverWindowLose.activeSelf);
		// No ring was passed, so the lose window reports 0%.
		Assert.Equal("0% completed", g.percentLabel.text);
		Assert.False(g.isStarted);
		// The ball is frozen by making its rigidbody kinematic, and loseBlock holds the ring that
		// killed it.
		Assert.True(s.ball.rb.isKinematic);
		Assert.Same(death.parentBlock, g.loseBlock);
		// Every hit vibrates the phone.
		Assert.Contains("Android: vibrate(20)", Host.Log);
		// Five rings or fewer passed: no second chance.
		Assert.False(g.secondChanceWindow.activeSelf);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ReachingTheLastRingWinsAndSavesTheNextLevel()
	{
		HelixScene s = Open();
		float cameraY = s.camera.transform.position.y;

		// PlayToEnd plays until the run ends and reports whether it did. The camera must have
		// followed the ball down by more than 20 units.
		Assert.True(s.PlayToEnd());
		HelixGame g = s.game;
		Assert.True(g.gameOverWindowWin.activeSelf);
		Assert.False(g.gameOverWindowLose.activeSelf);
		Assert.Equal("Level  1  passed!", g.winLabel.text);
		Assert.Equal(14, g.blocksWasPassed);
		// 14 rings at 6 coins each gives 84 coins.
		Assert.Equal(14 * 6, Coins);
		Assert.Equal(2, PlayerPrefs.GetInt("HelixGame_CurrentLevel"));
		// Winning also grants one crystal through the shared custom currency.
		Assert.Equal(1, Pet.CustomCurrencyData.Instance.currentValue);
		Assert.True(s.camera.transform.position.y < cameraY - 20f);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ALongFallMakesAFireballThatSmashesDeadlyParts()
	{
		HelixScene s = Open(30);
		HelixGame g = s.game;

		// Plays until the fall is long enough to make the ball immortal. By then flyDistance has
		// reached flyDistanceStartRed and the ball's colour no longer matches basicColor.
		Assert.True(s.PlayUntil(() => s.ball.isImmortal));
		Assert.True(s.ball.flyDistance >= s.ball.flyDistanceStartRed);
		Assert.NotEqual(s.ball.basicColor, s.ball.mr.sharedMaterial.color);
		HelixPart death = DeathBelow(s);
		int passed = g.blocksWasPassed;

		// While immortal, landing on a deadly part smashes that ring instead of losing: the ring
		// is thrown, counts as passed, and the ball bounces up.
		s.DropOnto(death);
		Assert.True(death.parentBlock.isThrow);
		Assert.False(g.gameOverWindowLose.activeSelf);
		Assert.Equal(passed + 1, g.blocksWasPassed);
		Assert.True(s.ball.rb.velocity.y > 0f);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TheImmortalPickUpTurnsTheBallRedAndBreaksFourRings()
	{
		HelixScene s = Open();
		HelixGame g = s.game;
		// Single throws unless level 1 holds exactly one immortal bonus.
		HelixBonus bonus = Object.FindObjectsOfType<HelixBonus>().Single(b => b.bonusType == HelixBonus_Type.Immortal);
		s.DropOnto(bonus.GetComponentInParent<HelixPart>());
		Host.Step();
		// The counts are taken after one step, before the frame in which the pickup takes effect.
		int passed = g.blocksWasPassed;
		HelixBlock[] upper = g.blocks.Take(4).ToArray();

		s.Frame();
		// A destroyed Unity object compares equal to null, so this checks that the pickup removed
		// itself.
		Assert.True(bonus == null);
		Assert.True(s.ball.isImmortal);
		Assert.Equal(Color.red, s.ball.mr.sharedMaterial.color);
		// Half a second is enough for the red ball to break the top four rings, playing one
		// destroy sound for each.
		Host.Run(0.5f);
		Assert.All(upper, b => Assert.True(b.isThrow));
		Assert.Equal(passed + 4, g.blocksWasPassed);
		Assert.Equal(4, g.soundImmortalBallDestroy.played.Count);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TheSecondChanceContinuesTheRunAfterTheVideo()
	{
		HelixScene s = Open(30);
		HelixGame g = s.game;
		// More than five rings must be passed for the offer to appear; the lose test, with none
		// passed, shows no offer. The ball must not be immortal, or the deadly hit would smash the
		// ring instead of losing.
		Assert.True(s.PlayUntil(() => g.blocksWasPassed > 5 && !s.ball.isImmortal));
		HelixPart death = DeathBelow(s);

		s.DropOnto(death);
		Assert.True(g.secondChanceWindow.activeSelf);
		Host.Step();
		Host.Click(s.secondChance);
		// RunUntil waits at most 1 second for the video reward to close the window.
		Assert.True(Host.RunUntil(() => !g.secondChanceWindow.activeSelf, 1f));
		Assert.False(g.gameOverWindowLose.activeSelf);
		Assert.True(g.isStarted);
		Assert.False(s.ball.rb.isKinematic);
		// The killing ring's parts are all made safe so that the ball can carry on through it.
		Assert.All(death.parentBlock.partsInBlock, p => Assert.False(p.isDeath));
		// available is cleared, so the next deadly hit goes straight to the lose window.
		Assert.False(s.secondChance.available);

		// Offered once a round.
		s.DropOnto(DeathBelow(s));
		// This is the second deadly hit in the same round.
		Assert.True(g.gameOverWindowLose.activeSelf);
		Assert.False(g.secondChanceWindow.activeSelf);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void RetryRestartsTheLevelAndNextStartsTheNextOne()
	{
		HelixScene s = Open(30);
		HelixGame g = s.game;
		Vector3 start = s.ball.transform.position;
		s.DropOnto(DeathBelow(s));

		Host.Click(s.btnRetry);
		Host.Step();
		Assert.False(g.gameOverWindowLose.activeSelf);
		Assert.Equal(10, g.blocks.Count);
		Assert.Equal(0, g.blocksWasPassed);
		// Retry rebuilds 10 rings, resets the passed count and puts the ball back exactly where it
		// started.
		Assert.Equal(start, s.ball.transform.position);
		Assert.True(g.isStarted);

		Assert.True(s.PlayToEnd());
		Assert.True(g.gameOverWindowWin.activeSelf);
		Host.Click(s.btnNext);
		s.Frame();
		Assert.False(g.gameOverWindowWin.activeSelf);
		Assert.Equal("31", g.labelCurLevel.text);
		// Counts only the entries that are not destroyed objects, using Unity's null comparison.
		Assert.Equal(10, g.blocks.Count(b => b != null));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ChoosingABallChangesModelAndColourAndIsKept()
	{
		HelixScene s = Open();
		HelixGame g = s.game;

		// Opening the ball selector pauses the run, and choosing a ball starts it again.
		Host.Click(g.btnOpenSelect);
		Assert.True(g.ballSelect.activeSelf);
		Assert.False(g.isStarted);
		Host.Click(s.selectBalls[1]);
		Assert.False(g.ballSelect.activeSelf);
		Assert.True(g.isStarted);
		Assert.True(s.ball.models[1].activeSelf);
		Assert.False(s.ball.models[0].activeSelf);
		// The ball's renderer reference moves to the chosen model's MeshRenderer, so later colour
		// changes reach the visible model.
		Assert.Same(s.ball.models[1].GetComponent<MeshRenderer>(), s.ball.mr);
		Assert.Equal(s.selectBalls[1].color, s.ball.basicColor);
		Assert.Equal(1, PlayerPrefs.GetInt("HelixGame_LastPreparedBallIndex"));
		Assert.Empty(Host.Errors);

		// Reopening with the saved index 1 shows that the choice is restored on the next opening.
		s = Open(ball: 1);
		Assert.True(s.ball.models[1].activeSelf);
		Assert.False(s.ball.models[0].activeSelf);
	}
}
