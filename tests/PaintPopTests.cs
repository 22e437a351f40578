/*
 * Plays the PaintPop mini-game. Each test saves the wanted level in PlayerPrefs, opens the game
 * from the hub and steps one frame so the scene is built. Shots are fired either with s.Shoot,
 * which the tests treat as a hit on the disk, or with Tap, which clicks the tap area and waits out
 * the player's raycast delay so the hit is resolved. The tests cover the level layout, painting,
 * moving to the next disk, winning, losing on a wall with its second chance and retry, the rainbow
 * mode and the slime shop.
 */
using UnityEngine;
using Xunit;

public class PaintPopTests
{
	/// <summary>
	/// The level key must be set before hub.Open, and the extra Host.Step lets the scene finish
	/// building before Current is read.
	/// </summary>
	static PaintPopScene Open(int level)
	{
		HubScene hub = Scenes.StartHub();
		PlayerPrefs.SetInt("PaintPop_Controller_CurrentLevel", level);
		hub.Open(MiniGameType.G5_PaintPop);
		Host.Step();
		return PaintPopScene.Current;
	}

	/// <summary>Shows the current disk's walls with every part, so that any basic shot hits one.</summary>
	static void WallAllAround(PaintPopScene s)
	{
		// Uses the empty disk at the controller's current index and turns on every part of its
		// first wall only; the other walls keep their own state.
		PaintPop_EmptyDisk emptyDisk = s.levelController.emptydisks[s.controller.curDiskIndex];
		emptyDisk.WallSetActive(true);
		foreach (GameObject part in emptyDisk.walls[0].wallParts) part.SetActive(true);
	}

	static void Tap(PaintPopScene s)
	{
		Host.Click(s.tapArea);
		// The extra 0.05 s past raycastDelay lets the delayed hit check run before the test
		// asserts.
		Host.Run(s.player.raycastDelay + 0.05f);
	}

	[Fact]
	public void LevelStartBuildsTheLevelsDisksAndShowsTheFirstDisksWalls()
	{
		PaintPopScene s = Open(3);

		Assert.Equal(PaintPop_Controller_State.S1_Game, s.controller.state);
		Assert.Equal("3", s.controller.labelCurLevel.text);
		// Level 3 has two disks, and the second sits at z = 6.
		Assert.Equal(2, s.controller.countDisksInLevel);
		Assert.Equal(2, s.levelController.emptydisks.Count);
		Assert.Equal(6f, s.levelController.emptydisks[1].transform.position.z, 3);
		// Every wall of the first disk must be visible, have at least one active part and be
		// turning; the second disk's walls stay hidden until it is reached.
		foreach (PaintPop_LevelController_WallSettings wall in s.levelController.emptydisks[0].walls) {
			Assert.True(wall.wallParent.gameObject.activeInHierarchy);
			Assert.Contains(true, wall.wp_active);
			Assert.True(wall.wallRotation.isRotate);
		}
		Assert.False(s.levelController.emptydisks[1].walls[0].wallParent.gameObject.activeSelf);
		// Nothing is painted yet: curIndex is 0 and part 0 is still hidden.
		Assert.Equal(0, s.disk.curIndex);
		Assert.False(s.disk.parts[0].gameObject.activeSelf);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void AGoodShotPaintsTheNextPartInItsColour()
	{
		PaintPopScene s = Open(1);

		s.Shoot();

		// One shot shows part 0 in slime material 0's colour and moves curIndex to 1. The part's
		// material is the same object that s.colors.GetMaterial(0) returns.
		Assert.Equal(1, s.disk.curIndex);
		Assert.True(s.disk.parts[0].gameObject.activeSelf);
		Assert.False(s.disk.parts[1].gameObject.activeSelf);
		Assert.Same(s.colors.GetMaterial(0), s.disk.parts[0].mr.sharedMaterial);
		Assert.Equal(s.player.slimeMaterials[0].color, s.disk.parts[0].mr.sharedMaterial.color);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void AFullDiskBreaksItsWallsAndMovesToTheNextDisk()
	{
		PaintPopScene s = Open(3);
		PaintPop_EmptyDisk first = s.levelController.emptydisks[0], second = s.levelController.emptydisks[1];

		// maxIndex shots fill every part of the first disk.
		for (int i = 0; i < s.disk.maxIndex; i++) s.Shoot();

		// Filling the disk switches to the moving state and drops the first wall by making its
		// rigidbody non-kinematic. It also resets curIndex and moves the painted disk onto the
		// second empty disk, whose walls turn on.
		Assert.Equal(PaintPop_Controller_State.S2_GoToNextDisk, s.controller.state);
		Assert.Equal(1, s.controller.curDiskIndex);
		Assert.False(first.walls[0].rb.isKinematic);
		Assert.Equal(0, s.disk.curIndex);
		Assert.Equal(second.transform.position, s.disk.transform.position);
		Assert.True(second.walls[1].wallParent.gameObject.activeSelf);

		// About a second later the move is done: the player stands at z = 3, play resumes and the
		// old walls are hidden.
		Host.Run(1.05f);
		Assert.Equal(PaintPop_Controller_State.S1_Game, s.controller.state);
		Assert.Equal(3f, s.player.transform.position.z, 3);
		Assert.False(first.walls[0].wallParent.gameObject.activeSelf);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TheLastDiskWinsAndSavesTheNextLevel()
	{
		PaintPopScene s = Open(1);

		// Level 1 has a single disk, so filling it wins the level.
		for (int i = 0; i < s.disk.maxIndex; i++) s.Shoot();

		Assert.Equal(PaintPop_Controller_State.S3_GameOver, s.controller.state);
		Assert.True(s.controller.gameOverWindowWin.activeSelf);
		Assert.Equal("Level  1  passed!", s.controller.winLabel.text);
		// The next level number is saved at once, before Next is clicked.
		Assert.Equal(2, PlayerPrefs.GetInt("PaintPop_Controller_CurrentLevel"));

		Host.Click(s.btnNext);
		Assert.False(s.controller.gameOverWindowWin.activeSelf);
		Assert.Equal("2", s.controller.labelCurLevel.text);
		Assert.Equal(0, s.disk.curIndex);
		Assert.Equal(PaintPop_Controller_State.S1_Game, s.controller.state);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void AWallHitLosesPausesTheWallsAndOffersASecondChanceAndARetryTurnsTheWallsBack()
	{
		PaintPopScene s = Open(1);
		Transform ring = s.levelController.emptydisks[0].walls[0].wallRotation.rotateObject;
		// Waits a second so the walls turn away from their starting angle; the angle check below
		// relies on this.
		Host.Run(1f);
		WallAllAround(s);

		Tap(s);

		Assert.Equal(PaintPop_Controller_State.S3_GameOver, s.controller.state);
		Assert.Equal(0, s.disk.curIndex);
		Assert.True(s.controller.gameOverWindowLose.activeSelf);
		Assert.True(s.controller.secondChanceWindow.activeSelf);
		// The loss stops the walls where they are, still tilted more than 1 degree.
		Assert.False(s.levelController.emptydisks[0].walls[0].wallRotation.isRotate);
		Assert.True(Vector3.Angle(Vector3.up, ring.up) > 1f);

		Host.Click(s.btnRetry);
		Assert.Equal(PaintPop_Controller_State.S1_Game, s.controller.state);
		Assert.False(s.controller.gameOverWindowLose.activeSelf);
		// Retry turns the ring back upright, to within 0.01 degrees.
		Assert.True(Vector3.Angle(Vector3.up, ring.up) < 0.01f);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TheSecondChanceResumesTheDiskAndIsNotOfferedAgain()
	{
		PaintPopScene s = Open(1);
		s.Shoot();
		WallAllAround(s);
		Tap(s);

		Host.Click(s.secondChanceTBI);
		// A short run of 0.1 s lets the video reward arrive. The disk keeps its one painted part
		// and the walls start turning again.
		Host.Run(0.1f);

		Assert.Equal(PaintPop_Controller_State.S1_Game, s.controller.state);
		Assert.False(s.controller.gameOverWindowLose.activeSelf);
		Assert.False(s.controller.secondChanceWindow.activeSelf);
		Assert.True(s.levelController.emptydisks[0].walls[0].wallRotation.isRotate);
		Assert.Equal(1, s.disk.curIndex);

		// The second wall hit goes straight to the lose window, with no offer.
		Tap(s);
		Assert.True(s.controller.gameOverWindowLose.activeSelf);
		Assert.False(s.controller.secondChanceWindow.activeSelf);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ARainbowAttackShootsThroughWallsWhileItsSoundPlays()
	{
		PaintPopScene s = Open(1);
		// The meter is set to two shots, and the walls are cleared first so that both shots hit.
		s.controller.countShotsToRainbow = 2;
		s.levelController.ClearWalls();
		s.Shoot();
		s.Shoot();

		Assert.Equal(PaintPop_Controller_Mode.Rainbow, s.controller.mode);
		Assert.True(s.controller.soundRainbowAttackActivated.isPlaying);
		Assert.Same(s.colors.rainbowMaterial, s.player.slimeSMR.sharedMaterial);

		// In rainbow mode a tap through a full wall still paints: curIndex goes from 2 to 3, and
		// the bullet wears the rainbow material.
		WallAllAround(s);
		Tap(s);
		Assert.Equal(PaintPop_Controller_State.S1_Game, s.controller.state);
		Assert.Equal(3, s.disk.curIndex);
		Assert.Same(s.colors.rainbowMaterial, PaintPop_BulletsController.Instance.bullets[0].mr.sharedMaterial);

		// After 3 seconds the mode is back to basic with slime material 0, and the same tap now
		// loses.
		Host.Run(3f);
		Assert.Equal(PaintPop_Controller_Mode.Basic, s.controller.mode);
		Assert.Same(s.player.slimeMaterials[0], s.player.slimeSMR.sharedMaterial);
		Tap(s);
		Assert.Equal(PaintPop_Controller_State.S3_GameOver, s.controller.state);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TheShopSelectsASlimeAndRepaintsTheDiskButRefusesALockedSlimeBelowItsLevel()
	{
		PaintPopScene s = Open(1);
		s.Shoot();
		// Slime 2 is locked at level 1, so the shop shows it in its locked colour.
		PaintPop_SelectItem locked = s.slimesInShop[2];

		Host.Click(s.btnShop);
		Assert.True(s.shop.shopContainer.activeSelf);
		Assert.Equal(locked.colorLocked, locked.spriteBall.color);
		// Clicking the locked slime leaves the shop open and changes neither the material nor the
		// selected mark.
		Host.Click(locked);
		Assert.True(s.shop.shopContainer.activeSelf);
		Assert.Same(s.player.slimeMaterials[0], s.player.slimeSMR.sharedMaterial);
		Assert.False(locked.selectedObj.activeSelf);
		Host.Click(s.btnCloseShop);
		Assert.False(s.shop.shopContainer.activeSelf);
		// Closing the shop leaves timeScale at 1.
		Assert.Equal(1f, Time.timeScale);

		Host.Click(s.btnShop);
		// Choosing slime 1 closes the shop, saves index 1, moves the selected mark and repaints
		// the part that is already painted.
		Host.Click(s.slimesInShop[1]);

		Assert.False(s.shop.shopContainer.activeSelf);
		Assert.Equal(1f, Time.timeScale);
		Assert.Same(s.player.slimeMaterials[1], s.player.slimeSMR.sharedMaterial);
		Assert.Equal(1, PlayerPrefs.GetInt("PaintPop_Shop_Balls_CurrentItemNum"));
		Assert.True(s.slimesInShop[1].selectedObj.activeSelf);
		Assert.False(s.slimesInShop[0].selectedObj.activeSelf);
		Assert.Equal(s.player.slimeMaterials[1].color, s.disk.parts[0].mr.sharedMaterial.color);

		s.shop.FixSHopItems();
		Assert.Equal("PaintPop_Ball_1", s.slimesInShop[1].name);

		// The loop starts from 1 because one shot was made earlier. Finishing level 1 and clicking
		// Next reaches level 2, where slime 2 shows as unlocked.
		for (int i = 1; i < s.disk.maxIndex; i++) s.Shoot();
		Host.Click(s.btnNext);
		Host.Click(s.btnShop);
		Assert.Equal(locked.colorUnlocked, locked.spriteBall.color);
		Host.Click(locked);
		Assert.False(s.shop.shopContainer.activeSelf);
		Assert.Same(s.player.slimeMaterials[2], s.player.slimeSMR.sharedMaterial);
		Assert.Equal(2, PlayerPrefs.GetInt("PaintPop_Shop_Balls_CurrentItemNum"));
		Assert.Empty(Host.Errors);
	}
}
