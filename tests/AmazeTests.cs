/*
 * Plays the Amaze minigame through the hub. Open saves a starting level in PlayerPrefs before the
 * scene starts, and the tests then drive it with AmazeScene.Swipe, Host.Click and Host.Run. They
 * check painting, walls, the win's reward and saved level, skipping, random levels, the ball shop
 * and the level editor, reading results back under the PlayerPrefs keys the game writes.
 */
using Amaze;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class AmazeTests
{
	/// <summary>
	/// The level is saved before hub.Open so the scene reads it as it starts, and the half-second
	/// run lets the load and the start finish before AmazeScene.Current is read.
	/// </summary>
	static AmazeScene Open(int savedLevel = 1)
	{
		HubScene hub = Scenes.StartHub();
		PlayerPrefs.SetInt("Amaze_CurrentLevel", savedLevel);
		hub.Open(MiniGameType.G7_Amaze);
		Host.Run(0.5f);
		return AmazeScene.Current;
	}

	/// <summary>
	/// These are the four swipes that, as the first test shows, paint every floor cell of level 1
	/// and win it.
	/// </summary>
	static void PaintLevel1()
	{
		AmazeScene.Swipe(100f, 0f);
		AmazeScene.Swipe(0f, -100f);
		AmazeScene.Swipe(-100f, 0f);
		AmazeScene.Swipe(0f, 100f);
	}

	[Fact]
	public void SwipingOverEveryFloorCellWinsAndSavesTheNextLevel()
	{
		AmazeScene s = Open();
		Assert.Equal(7, s.levelController.level.countFloor);

		// The ball rolls from (1,1) to (3,1) and paints the two cells it enters, so the unpainted
		// count falls from 7 to 5; the start cell is not in the count.
		AmazeScene.Swipe(100f, 0f);
		Assert.Equal(new[] { 3, 1 }, new[] { s.ball.ballPos.x, s.ball.ballPos.y });
		Assert.Equal(5, s.levelController.level.countFloor);
		Assert.False(s.main.gameOverWindowWin.activeSelf);

		AmazeScene.Swipe(0f, -100f);
		AmazeScene.Swipe(-100f, 0f);
		AmazeScene.Swipe(0f, 100f);
		Assert.Equal(0, s.levelController.level.countFloor);
		Assert.True(s.main.gameOverWindowWin.activeSelf);
		Assert.Equal("Level  1  passed!", s.main.winLabel.text);
		// The next level is saved at the win itself, before any button is pressed.
		Assert.Equal(2, PlayerPrefs.GetInt("Amaze_CurrentLevel"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void AWallStopsTheBallAndASwipeIntoItDoesNothing()
	{
		AmazeScene s = Open();
		AmazeScene.Swipe(0f, 100f);
		Assert.Equal(new[] { 1, 1 }, new[] { s.ball.ballPos.x, s.ball.ballPos.y });
		Assert.Equal(7, s.levelController.level.countFloor);
	}

	[Fact]
	public void TheNextLevelPaysLessTheLongerTheLevelTook()
	{
		AmazeScene s = Open();
		Host.Run(13f);
		PaintLevel1();
		int coins = PlayerPrefs.GetInt("RewardedVideoController_Coins");
		Assert.InRange(s.main.gameTimer, 14f, 15f);

		// The play button pays for the finished level: 150 − 4 × 10 = 110.
		Host.Click(s.btnPlayAfterWin);

		// 14 whole seconds in all: 150 less 10 for each whole second past 10.
		Assert.Equal(coins + 110, PlayerPrefs.GetInt("RewardedVideoController_Coins"));
		Assert.False(s.main.gameOverWindowWin.activeSelf);
		Assert.Equal("2", s.main.currentLevelLabelUI.text);
		// With cells read row by row, index 2 * 5 + 1 is row 2, column 1 of a grid five cells
		// wide.
		Assert.Equal(Amaze_CellState.Wall, s.levelController.level.cells[2 * 5 + 1]);
	}

	[Fact]
	public void TheNextLevelReplacesTheOldLevelObject()
	{
		AmazeScene s = Open();
		s.main.SkipLevel();
		// The extra Step gives the old level object a frame to go before the controller's children
		// are counted.
		Host.Click(s.btnPlayAfterWin);
		Host.Step();
		Assert.Equal(1, s.levelController.transform.childCount);
	}

	[Fact]
	public void TheSkipButtonSkipsTheLevelAfterTheVideo()
	{
		AmazeScene s = Open();
		// The skip button plays a video; the short run lets it finish and its reward end the
		// level.
		Host.Click(s.skipLevel);
		Host.Run(0.2f);

		Assert.True(s.main.gameOverWindowWin.activeSelf);
		Assert.Equal(2, PlayerPrefs.GetInt("Amaze_CurrentLevel"));
		Assert.False(s.skipLevel.available);

		// A later video, shown for anything else, skips nothing more.
		AdMob.Instance.ShowVideoBanner();
		Host.Run(0.2f);
		Assert.Equal(2, PlayerPrefs.GetInt("Amaze_CurrentLevel"));
	}

	[Fact]
	public void PastTheFixedLevelsARandomLevelIsKeptUntilItIsWon()
	{
		AmazeScene s = Open(7);
		// Saved level 7 lies past the fixed levels, so a random one is picked and its index saved.
		int random = PlayerPrefs.GetInt("Amaze_CurrentRandomLevel");
		Assert.InRange(random, 2, 3);

		// Starting again keeps the saved random level, while skipping, which wins it, clears it to
		// -1.
		s.main.Init();
		Assert.Equal(random, PlayerPrefs.GetInt("Amaze_CurrentRandomLevel"));
		s.main.SkipLevel();
		Assert.Equal(-1, PlayerPrefs.GetInt("Amaze_CurrentRandomLevel"));
	}

	[Fact]
	public void TheShopFreezesTheGameAndSelectsABall()
	{
		AmazeScene s = Open();
		Host.Click(s.btnOpenShop);
		Assert.Equal(0f, Time.timeScale);
		Assert.False(s.ball.gameObject.activeSelf);

		Host.Click(s.shopItems[1]);
		Assert.Equal(1, s.main.ballSettings.curIndexSetting);
		Assert.Equal(1, PlayerPrefs.GetInt("Amaze_Shop_Balls_CurrentItemNum"));
		Assert.True(s.shopItems[1].selectedObj.activeSelf);
		Assert.False(s.shopItems[0].selectedObj.activeSelf);
		Assert.True(s.ball.isRotateSprite);

		Host.Click(s.btnCloseShop);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(s.ball.gameObject.activeSelf);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ALevelLockedBallIsRefusedBelowItsLevelAndChosenAtIt()
	{
		AmazeScene s = Open(2);
		Host.Click(s.btnOpenShop);
		// At saved level 2, ball 2 shows as locked, and a click on it leaves ball 0 selected.
		Assert.Equal(s.shopItems[2].colorLocked, s.shopItems[2].spriteBall.color);
		Host.Click(s.shopItems[2]);
		Assert.Equal(0, s.main.ballSettings.curIndexSetting);
		Assert.True(s.shopItems[0].selectedObj.activeSelf);

		// Winning level 2 reaches level 3; the shop opened again shows the ball unlocked.
		Host.Click(s.btnCloseShop);
		AmazeScene.Swipe(100f, 0f);
		AmazeScene.Swipe(0f, -100f);
		AmazeScene.Swipe(-100f, 0f);
		Host.Click(s.btnPlayAfterWin);
		Host.Click(s.btnOpenShop);
		Assert.Equal(s.shopItems[2].colorUnlocked, s.shopItems[2].spriteBall.color);
		Host.Click(s.shopItems[2]);
		Assert.Equal(2, s.main.ballSettings.curIndexSetting);
		Assert.True(s.shopItems[2].selectedObj.activeSelf);
	}

	[Fact]
	public void TheLevelEditorSavesTheCellsDrawnWithTheMouse()
	{
		Scenes.StartHub();
		// The queued additive load runs on the next frame, and the second Step lets the editor
		// start.
		SceneManager.LoadScene(AmazeScene.LevelEditor, LoadSceneMode.Additive);
		Host.Step();
		Host.Step();
		Amaze_LM lm = AmazeScene.Current.levelEditor;
		// Slider 0 gives a width of 4, and the height shown reads 20, flagged with the marks,
		// until the Y slider at 0.1 brings it to 5.
		lm.sliderSizeX.value = 0f;
		Assert.Equal("! (4x20) !", lm.textSize.text);
		lm.sliderSizeY.value = 0.1f;
		Assert.Equal("(4x5)", lm.textSize.text);

		Host.Click(AmazeScene.Current.btnGenerate);
		// Generate shows only the switchers inside 4 by 5, so [3,4] is on and [4,4] is off.
		Assert.True(lm.switchers[3, 4].gameObject.activeSelf);
		Assert.False(lm.switchers[4, 4].gameObject.activeSelf);

		// With button 0 held, a press on (1,1) and a drag over (2,1) make two floor cells; a press
		// with button 2 on (1,2) sets the start, also floor, giving 3.
		Host.MouseDown(Vector3.zero, 0);
		lm.switchers[1, 1].SendMessage("OnPress");
		lm.switchers[2, 1].SendMessage("OnDragOver");
		Host.MouseUp(0);
		Host.MouseDown(Vector3.zero, 2);
		lm.switchers[1, 2].SendMessage("OnPress");
		Host.Click(AmazeScene.Current.btnSave);

		Amaze_Level level = GameObject.Find("Amaze_Level_").GetComponent<Amaze_Level>();
		Assert.Equal(20, level.cells.Length);
		Assert.Equal(3, level.countFloor);
		// Index 1 * 4 + 2 is row 1, column 2 of the four-wide grid, which is the cell dragged
		// over.
		Assert.Equal(Amaze_CellState.Floor, level.cells[1 * 4 + 2]);
		Assert.Equal(new[] { 1, 2 }, new[] { level.startX, level.startY });
		Assert.Empty(Host.Errors);
	}
}
