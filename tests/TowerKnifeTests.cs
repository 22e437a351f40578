/*
 * Drives the knife-throwing tower mini-game from the hub: building the tower from level settings,
 * hits that take ring lives and break rings, knife-on-knife losses and shields, pause, the gold,
 * reduce and slow bonuses, the win and the second chance. Open always writes the saved level
 * index, which counts from 0 while the level label shows one more, and the round starts in the
 * same frame. ThrowAt skips the knife's flight by sending it a collision with a collider the test
 * picks: a ring piece from Piece, or a knife-tagged box from Obstacle. Coins are read as the hub
 * label's text, so tests parse or compare strings.
 */
using System.Linq;
using TowerKnife;
using UnityEngine;
using Xunit;

public class TowerKnifeTests
{
	/// <summary>Opens the game from the hub at the saved level; the round starts in that frame.</summary>
	static TowerKnifeScene Open(int savedLevel = 0)
	{
		HubScene hub = Scenes.StartHub();
		// Written even for 0, so a level saved before cannot carry over.
		PlayerPrefs.SetInt("TH_CurrentPlayerLevel", savedLevel);
		hub.Open(MiniGameType.G4_KH);
		return TowerKnifeScene.Current;
	}

	/// <summary>Taps and delivers the thrown knife's collision with the collider, as physics would.</summary>
	static GameObject ThrowAt(TowerKnifeScene s, Collider target)
	{
		Knife knife = s.Tap();
		// One frame passes between the tap and the collision message, and another after it, so the
		// hit has been handled before the caller checks.
		Host.Step();
		knife.SendMessage("OnCollisionEnter", new Collision(target));
		Host.Step();
		return knife.gameObject;
	}

	static Collider Piece(TowerPart ring) { return ring.parts[0].GetComponent<Collider>(); }

	/// <summary>
	/// Knife-tagged box colliders are the knives already stuck in a ring; hitting one is the
	/// knife-on-knife case.
	/// </summary>
	static Collider Obstacle(TowerPart ring) { return ring.GetComponentsInChildren<BoxCollider>().First(c => c.CompareTag("Knife")); }

	static string Coins() { return HubScene.Current.coinsLabel.text; }

	/// <summary>Takes the bonuses the tower was built with, so only a test's own bonus pays.</summary>
	static void ClearBonuses()
	{
		// DestroyImmediate removes them at once rather than at the end of the frame, so they are
		// gone before the test's own throw.
		foreach (TowerBonus bonus in Object.FindObjectsOfType<TowerBonus>()) Object.DestroyImmediate(bonus.gameObject);
	}

	[Fact]
	public void OpeningTheGameStartsARoundAtTheSavedLevel()
	{
		TowerKnifeScene s = Open(2);

		Assert.True(s.gc.gameStarted);
		Assert.True(s.gameWindow.activeSelf);
		Assert.Equal(2, s.gc.playingLvlIndex);
		Assert.Equal("3", GameSettings.Instance.curLevelUI.text);
		Assert.Single(s.gc.locations, l => l.activeSelf);
		Assert.NotNull(s.Tap());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TheTowerIsBuiltFromTheLevelsSettings()
	{
		TowerKnifeScene s = Open(2);
		var rings = s.tower.towerProperties.towerParts;

		// Level 3 is normal: four common rings under one boss ring, 3-4 lives and 2 knives each.
		Assert.Equal(5, rings.Count);
		Assert.True(rings[0].isBoss);
		Assert.DoesNotContain(rings.Skip(1), r => r.isBoss);
		for (int i = 0; i < rings.Count; i++) {
			Assert.Equal(s.tower.transform, rings[i].transform.parent);
			// Ring i sits at height count - 1 - i: with five rings, boss ring 0 is on top at 4 and
			// the last ring is at 0.
			Assert.Equal(rings.Count - 1 - i, rings[i].transform.position.y, 3);
			Assert.InRange(rings[i].lifeCount, 3, 4);
			Assert.Equal(2, rings[i].GetComponentsInChildren<BoxCollider>().Count(c => c.CompareTag("Knife")));
			Assert.True(rings[i].GetComponent<TowerRotator>().rotate);
		}
		// The knife counter starts at the sum of all ring lives.
		Assert.Equal(rings.Sum(r => r.lifeCount).ToString(), s.knifeCounter.text);
		Assert.Equal(0f, s.progress.value);
		Assert.NotEmpty(Object.FindObjectsOfType<TowerBonus>());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void AHitTakesARingsLifeAndBreaksItAtZero()
	{
		TowerKnifeScene s = Open();
		var rings = s.tower.towerProperties.towerParts;
		TowerPart ring = s.BottomRing;
		int lives = ring.lifeCount, count = rings.Count, knives = int.Parse(s.knifeCounter.text);

		Assert.True(Host.RunUntil(s.WayClear));
		Knife knife = s.Tap();
		GameObject thrown = knife.gameObject;
		// Real physics here: up to 30 frames, stopping early once the Knife component tests false,
		// as Unity objects do after destruction.
		for (int i = 0; i < 30 && knife; i++) TowerKnifeScene.Frame();
		Assert.Equal(lives - 1, ring.lifeCount);
		Assert.Equal(ring.transform, thrown.transform.parent);
		Assert.Equal((knives - 1).ToString(), s.knifeCounter.text);
		Assert.Contains(s.sound.towerHit, s.sound.audioSource.played);

		ring.lifeCount = 1;
		// With one life left the hit breaks the ring. The ring is destroyed and leaves the list,
		// and progress becomes 1/count, e.g. 0.2 for five rings.
		ThrowAt(s, Piece(ring));
		Assert.True(ring == null);
		Assert.Equal(count - 1, rings.Count);
		Assert.Equal(1f / count, s.progress.value, 3);
		Assert.Contains(s.sound.ringBrake, s.sound.audioSource.played);
		Host.Run(1f);
		// A second later, the new bottom ring has come down to height 0.
		Assert.Equal(0f, s.BottomRing.transform.position.y, 3);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void AKnifeOnAKnifeEndsTheRoundUnlessAShieldTakesIt()
	{
		TowerKnifeScene s = Open();
		string knives = s.knifeCounter.text;
		s.gc.BonusHit(s.shieldPrefab.GetComponent<TowerBonus>());
		Assert.True(s.shieldEffect.activeSelf);

		// The shield takes the first knife-on-knife hit: the round goes on, the counter is
		// unchanged and the shield turns off.
		ThrowAt(s, Obstacle(s.BottomRing));
		Assert.True(s.gc.gameStarted);
		Assert.Equal(knives, s.knifeCounter.text);
		Assert.False(s.shieldEffect.activeSelf);
		Assert.Contains(s.sound.knifeHit, s.sound.audioSource.played);

		ThrowAt(s, Obstacle(s.BottomRing));
		// Without a shield the same hit ends the round, and taps throw nothing.
		Assert.False(s.gc.gameStarted);
		Assert.True(s.gameOverWindow.activeSelf);
		Assert.True(s.secondChanceWindow.activeSelf);
		Assert.Contains(s.sound.loose, s.sound.audioSource.played);
		Assert.Null(s.Tap());

		// Restart plays the same level again in a reloaded scene.
		Host.Click(s.restartButton);
		Host.Step();
		Assert.NotSame(s, TowerKnifeScene.Current);
		Assert.Equal(0, TowerKnifeScene.Current.gc.playingLvlIndex);
		Assert.True(TowerKnifeScene.Current.gc.gameStarted);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ATapWhilePausedThrowsNothingAndAfterResumeItThrows()
	{
		TowerKnifeScene s = Open();
		string knives = s.knifeCounter.text;

		Host.Click(s.pauseButton);
		Assert.True(s.settingsWindow.activeSelf);
		Assert.Null(s.Tap());
		Assert.Equal(knives, s.knifeCounter.text);

		Host.Click(s.resumeButton);
		Assert.False(s.settingsWindow.activeSelf);
		Assert.NotNull(s.Tap());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void AGoldBonusNextToTheHitIsPaid()
	{
		TowerKnifeScene s = Open();
		TowerPart ring = s.BottomRing;
		string coins = Coins();
		ClearBonuses();
		GameObject gold = Object.Instantiate(s.goldPrefab, ring.transform);
		// The bonus is placed as a child of the ring, offset toward -z by twice the ring's x scale
		// plus 0.1.
		gold.transform.position = ring.transform.position + Vector3.back * (ring.transform.localScale.x * 2f + 0.1f);

		ThrowAt(s, Piece(ring));
		Assert.Equal((int.Parse(coins) + s.gc.goldBonusAmount).ToString(), Coins());
		Assert.Equal(1, PlayerPrefs.GetInt("Achieve_KH_Apple"));
		Assert.Contains(s.sound.getMoney, s.sound.audioSource.played);
		// The gold bonus is destroyed within 11 seconds.
		Host.Run(11f);
		Assert.True(gold == null);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TheObstacleReduceBonusTakesHalfTheKnivesStuckInEachRing()
	{
		TowerKnifeScene s = Open(4);
		TowerPart ring = s.BottomRing;
		ClearBonuses();
		// Level 5 is hard: three knives in each ring; two hits make five in the bottom one.
		ring.lifeCount = 10;
		ThrowAt(s, Piece(ring));
		GameObject reduce = Object.Instantiate(s.reducePrefab, ring.transform);
		reduce.transform.position = ring.transform.position + Vector3.back * (ring.transform.localScale.x * 2f + 0.1f);

		ThrowAt(s, Piece(ring));
		// Half the stuck knives are taken, rounding the number taken down: 5 becomes 3 here, and 3
		// becomes 2 in each other ring.
		Assert.Equal(3, ring.GetComponentsInChildren<BoxCollider>().Count(c => c.CompareTag("Knife")));
		Assert.All(s.tower.towerProperties.towerParts.Where(r => r != ring), r => Assert.Equal(2, r.GetComponentsInChildren<BoxCollider>().Count(c => c.CompareTag("Knife"))));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void BreakingTheLastRingWinsSavesTheNextLevelAndReloadsTheScene()
	{
		TowerKnifeScene s = Open();
		string coins = Coins();
		ClearBonuses();
		// Each bottom ring in turn is set to one life and broken, until none remain.
		while (s.BottomRing != null) {
			s.BottomRing.lifeCount = 1;
			ThrowAt(s, Piece(s.BottomRing));
		}

		Assert.True(s.winWindow.activeSelf);
		Assert.False(s.gc.gameStarted);
		// Both saved level keys move to index 1.
		Assert.Equal(1, PlayerPrefs.GetInt("TH_CurrentPlayerLevel"));
		Assert.Equal(1, PlayerPrefs.GetInt("FastGameLvlIndex"));
		Assert.Equal("+50", s.rewardMoney.text);
		Assert.Equal((int.Parse(coins) + 50).ToString(), Coins());
		Assert.Equal(1, Pet.CustomCurrencyData.Instance.currentValue);
		Assert.Contains(s.sound.win, s.sound.audioSource.played);

		// After 2.1 seconds the scene has reloaded. The old references are destroyed, and a single
		// tower is built for the next level.
		Host.Run(2.1f);
		TowerKnifeScene next = TowerKnifeScene.Current;
		Assert.NotSame(s, next);
		Assert.True(s.gc == null && s.tower == null);
		Assert.Equal(1, next.gc.playingLvlIndex);
		Assert.True(next.gc.gameStarted);
		Assert.Single(Object.FindObjectsOfType<Tower>());
		Assert.Equal("2", GameSettings.Instance.curLevelUI.text);
		Assert.NotNull(GameObject.Find("UI Root"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TheSecondChanceAfterAnAdGivesBackAKnife()
	{
		TowerKnifeScene s = Open();
		ThrowAt(s, Obstacle(s.BottomRing));
		// Counter value after the losing throw, which the ad raises by one.
		int knives = int.Parse(s.knifeCounter.text);
		Assert.True(s.secondChanceWindow.activeSelf);

		Host.Click(s.secondChance);
		Host.Run(0.2f);
		Assert.True(s.gc.gameStarted);
		Assert.Equal((knives + 1).ToString(), s.knifeCounter.text);
		Assert.False(s.gameOverWindow.activeSelf);
		Assert.False(s.secondChanceWindow.activeSelf);
		Assert.False(s.secondChance.available);
		Assert.NotNull(s.Tap());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TheRingsTurnAndTheSlowBonusSlowsThemForAWhile()
	{
		TowerKnifeScene s = Open();
		Transform ring = s.BottomRing.transform;
		TowerRotator rotator = ring.GetComponent<TowerRotator>();
		Host.Run(1.5f);

		float y = ring.eulerAngles.y;
		Host.Run(0.5f);
		// DeltaAngle handles the wrap past 360; half a second at normal speed turns the ring about
		// 30 degrees.
		float normal = Mathf.Abs(Mathf.DeltaAngle(y, ring.eulerAngles.y));
		Assert.Equal(30f, normal, 1);

		s.gc.BonusHit(s.slowPrefab.GetComponent<TowerBonus>());
		Assert.All(s.tower.towerProperties.towerParts, r => Assert.Equal(s.gc.slowdownFactor, r.GetComponent<TowerRotator>().rotateSettings.slowdownFactor));
		y = ring.eulerAngles.y;
		Host.Run(0.5f);
		// The slow bonus scales the turn by 1 - slowdownFactor: for example, a factor of 0.5 would
		// turn the 30 degrees into 15.
		Assert.Equal(normal * (1f - s.gc.slowdownFactor), Mathf.Abs(Mathf.DeltaAngle(y, ring.eulerAngles.y)), 1);

		Host.Run(s.gc.slowSpeedTime);
		// After slowSpeedTime the factor is back to 0.
		Assert.Equal(0f, rotator.rotateSettings.slowdownFactor);
		Assert.Empty(Host.Errors);
	}
}
