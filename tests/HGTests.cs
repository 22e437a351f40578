/*
 * Plays the HG minigame through the hub. Open saves a starting level and lets the scene start.
 * HGScene.DrawLine draws the round's one line, which sets the first glass moving and starts the
 * pour. Drops are then moved frame by frame with MoveDrops or placed on a glass's check points by
 * Fill. The tests check level loading and retry, winning and losing, the level cycle, the shop's
 * tabs, hints with the tripled reward, and the impact sound.
 */
using UnityEngine;
using Xunit;

public class HGTests
{
	/// <summary>Opens HG from the hub at the given saved level and lets its scene start.</summary>
	static HGScene Open(int level = 1)
	{
		HubScene hub = Scenes.StartHub();
		// Level 1 writes no key, so a test can still check that a loss saved nothing.
		if (level > 1) PlayerPrefs.SetInt("HG_Controller_CurrentLevel", level);
		hub.Open(MiniGameType.G3_HG);
		Host.Step();
		return HGScene.Current;
	}

	static void DrawRamp()
	{
		// The line runs from upper left to lower right, and the tests rely on it to lead the water
		// into a level's glass.
		HGScene.DrawLine(new Vector2(-2.3f, 1.5f), new Vector2(0.6f, -1.2f));
	}

	/// <summary>Puts poured drops on every check point of the glass, as physics would settle them,
	/// and lets the glass check.</summary>
	static void Fill(HGScene s, HG_Glass g, int firstDrop)
	{
		// firstDrop lets two glasses be filled with different drops, as the level 2 tests do with
		// 0 and 3.
		for (int i = 0; i < g.checkPoints.Length; i++)
			s.water.drops[firstDrop + i].position = g.checkPoints[i].position;
		Host.Run(0.6f);
	}

	[Fact]
	public void TheSavedLevelIsLoadedAndRetryResetsIt()
	{
		HGScene s = Open(2);
		HG_Controller c = s.controller;

		// The level is an instance of the HG_Level_2 prefab, hence the (Clone) name.
		Assert.Equal("HG_Level_2(Clone)", c.level.name);
		// The scene's glasses take the places the level marks, the level's own glass stays hidden,
		// and the first glass stays static until a line is drawn.
		Assert.Equal(c.level.glass.transform.position, s.glass.transform.position);
		Assert.Equal(c.level.glass2.transform.position, s.glass2.transform.position);
		Assert.False(c.level.glass.gameObject.activeSelf);
		Assert.True(s.glass2.isGlassEnabled);
		Assert.Equal(RigidbodyType2D.Static, s.glass.rb.bodyType);
		Assert.Same(c.level.waterSpawn, s.water.waterSpawn);
		Assert.Equal(40, s.water.maxDrop);
		Assert.Equal(c.level.waterSpawn.transform.position, c.tube.transform.position);

		DrawRamp();
		Host.Run(1f);
		// The glass is moved off its place so the retry can be seen putting it back, and the Step
		// lets the level be rebuilt.
		s.glass.transform.position = new Vector3(1f, 1f);
		Host.Click(s.btnRetry);
		Host.Step();

		Assert.Equal("HG_Level_2(Clone)", c.level.name);
		// The old level object is gone, leaving one HG_Level under the parent.
		Assert.Single(c.levelParent.GetComponentsInChildren<HG_Level>());
		Assert.Equal(c.level.glass.transform.position, s.glass.transform.position);
		Assert.False(s.water.isPour);
		Assert.False(s.water.drops[0].GetComponent<Rigidbody2D>().simulated);
		Assert.Equal(s.water.dropsParent.position, s.water.drops[0].position);
		Assert.Empty(s.draw.curPoints);
		Assert.True(s.draw.isDrawEnabled);
		Assert.True(c.isStart);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void DrawingALineTurnsTheGlassesPhysicsOnAndPours()
	{
		HGScene s = Open();

		// A tap draws no line and pours nothing.
		Host.MouseDown(HGScene.ScreenPoint(Vector2.zero));
		Host.Step();
		Host.MouseUp();
		Host.Step();
		Assert.False(s.water.isPour);
		Assert.True(s.draw.isDrawEnabled);

		DrawRamp();
		Assert.Equal(11, s.draw.curPoints.Count);
		Assert.Equal(new Vector2(-2.3f, 1.5f), s.draw.curPoints[0]);
		Assert.Equal(11, s.draw.line.positionCount);
		Assert.True(s.draw.edge.enabled);
		Assert.Equal(11, s.draw.edge.points.Length);
		Assert.False(s.draw.isDrawEnabled);
		// Drawing turns the first glass dynamic, while glass2 stays static because level 1 does
		// not enable it.
		Assert.Equal(RigidbodyType2D.Dynamic, s.glass.rb.bodyType);
		Assert.Equal(RigidbodyType2D.Static, s.glass2.rb.bodyType);
		Assert.True(s.water.isPour);
		Assert.True(s.water.soundWater.isPlaying);

		// One line a round: a second drag adds nothing.
		HGScene.DrawLine(new Vector2(1f, 1f), new Vector2(2f, 2f));
		Assert.Equal(11, s.draw.curPoints.Count);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void WaterLedIntoTheGlassWinsOnceSavesTheNextLevelAndPays()
	{
		HGScene s = Open();
		HG_Controller c = s.controller;
		DrawRamp();

		// The loop runs at most 600 frames of 1/60 s, about ten seconds, and stops as soon as the
		// win ends the round.
		for (int i = 0; i < 600 && c.isStart; i++) {
			s.MoveDrops(1f / 60f);
			Host.Step();
		}

		Assert.True(s.glass.isGlassFilled);
		Assert.True(c.gameOverWindowWin.activeSelf);
		Assert.Equal("Level  1  passed!", c.winLabel.text);
		Assert.Equal(2, PlayerPrefs.GetInt("HG_Controller_CurrentLevel"));
		Assert.Equal(50, PlayerPrefs.GetInt("RewardedVideoController_Coins"));

		// The glass falling out after the win ends nothing more.
		s.glass.transform.position = new Vector3(0f, -7f);
		Host.Run(0.6f);
		Assert.False(c.gameOverWindowLose.activeSelf);
		Assert.Equal(2, PlayerPrefs.GetInt("HG_Controller_CurrentLevel"));
		Assert.Equal(50, PlayerPrefs.GetInt("RewardedVideoController_Coins"));

		Host.Click(s.btnNext);
		Host.Step();
		Assert.Equal("HG_Level_2(Clone)", c.level.name);
		Assert.False(c.gameOverWindowWin.activeSelf);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void EveryEnabledGlassMustBeFilledToWin()
	{
		HGScene s = Open(2);
		DrawRamp();
		Host.Run(0.6f);

		// Filling glass alone is no win while glass2 is enabled; drops from index 3 on then fill
		// glass2.
		Fill(s, s.glass, 0);
		Assert.True(s.glass.isGlassFilled);
		Assert.False(s.controller.gameOverWindowWin.activeSelf);

		Fill(s, s.glass2, 3);
		Assert.True(s.controller.gameOverWindowWin.activeSelf);
		Assert.Equal(3, PlayerPrefs.GetInt("HG_Controller_CurrentLevel"));
	}

	[Fact]
	public void NextPastTheLastLevelLoadsTheFirstAgainWhileTheLevelCountGoesOn()
	{
		HGScene s = Open(2);
		HG_Controller c = s.controller;
		DrawRamp();
		Host.Run(0.6f);
		Fill(s, s.glass, 0);
		Fill(s, s.glass2, 3);

		// Level 3 reuses the HG_Level_1 prefab while currentLevel keeps counting, and glass2 is
		// off again.
		Host.Click(s.btnNext);
		Host.Step();
		Assert.Equal(3, c.currentLevel);
		Assert.Equal("HG_Level_1(Clone)", c.level.name);
		Assert.False(s.glass2.isGlassEnabled);
		Assert.True(c.isStart);

		DrawRamp();
		for (int i = 0; i < 600 && c.isStart; i++) {
			s.MoveDrops(1f / 60f);
			Host.Step();
		}
		Assert.True(c.gameOverWindowWin.activeSelf);
		Assert.Equal("Level  3  passed!", c.winLabel.text);
		Assert.Equal(4, PlayerPrefs.GetInt("HG_Controller_CurrentLevel"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void AGlassOutOfTheBorderLosesTheRound()
	{
		HGScene s = Open();
		HG_Controller c = s.controller;
		DrawRamp();

		// At −6.5 the glass lies past the border, and the run gives the check time to see it.
		s.glass.transform.position = new Vector3(0f, -6.5f);
		Host.Run(0.6f);

		Assert.True(c.gameOverWindowLose.activeSelf);
		Assert.False(c.gameOverWindowWin.activeSelf);
		Assert.False(c.isStart);
		Assert.False(PlayerPrefs.HasKey("HG_Controller_CurrentLevel"));

		// The lose window's button restarts the same level, with the glass back at its mark.
		Host.Click(c.gameOverWindowLose.GetComponentInChildren<UIButton>());
		Host.Step();
		Assert.False(c.gameOverWindowLose.activeSelf);
		Assert.Equal(1, c.currentLevel);
		Assert.Equal(c.level.glass.transform.position, s.glass.transform.position);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TheShopsTabsSetTheGlassSkinTheDropColoursAndTheLineColour()
	{
		HubScene hub = Scenes.StartHub();
		// This saves item 1 of the line-colour tab before the scene opens.
		PlayerPrefs.SetInt("HG_Shop_ColorLine_CurrentItemNum", 1);
		hub.Open(MiniGameType.G3_HG);
		Host.Step();
		HGScene s = HGScene.Current;
		HG_Shop shop = s.shop;

		// The saved line colour is applied when the shop starts.
		Assert.Equal(Color.yellow, s.draw.line.startColor);
		Assert.False(shop.shopContainer.activeSelf);

		// Opening the shop freezes time, stops drawing and shows the first tab, since no last tab
		// is saved.
		Host.Click(s.btnOpenShop);
		Assert.Equal(0f, Time.timeScale);
		Assert.False(s.draw.isDrawEnabled);
		Assert.True(shop.shopsInfos[0].objectShop.activeSelf);
		Host.Click(s.btnShopTabs[1]);
		Assert.Equal(1, PlayerPrefs.GetInt("HG_Shop_LastShopIndex"));
		Assert.True(shop.shopsInfos[1].objectShop.activeSelf);
		Assert.False(shop.shopsInfos[0].objectShop.activeSelf);
		Assert.Equal(shop.shopsInfos[1].tab.spriteOn, shop.shopsInfos[1].tab.GetComponent<UI2DSprite>().sprite2D);

		// Skin item 1 of the first tab changes both glasses' sprites and switches the scene to the
		// Neon look.
		Host.Click(shop.shopsInfos[0].items[1]);
		Assert.Same(s.glass.skins[1], s.glass.spriteRendererSkin.sprite);
		Assert.Same(s.glass2.jars[1], s.glass2.spriteRendererJar.sprite);
		Assert.True(s.glass.tweenAlphaJar.enabled);
		Assert.Equal(HG_Controller_Type.Neon, s.controller.type);
		Assert.True(s.backgroundNeon.activeSelf);
		Assert.False(s.backgroundBasic.activeSelf);
		Assert.True(shop.shopsInfos[0].items[1].selectedObj.activeSelf);
		Assert.False(shop.shopsInfos[0].items[0].selectedObj.activeSelf);

		Host.Click(shop.shopsInfos[1].items[1]);
		// Each drop's pulse starts from one of the preset's colours dimmed to 0.7, and the tube's
		// second sprite takes the preset's colour 1.
		Color[] neon = s.water.colorsPresets[1].colors;
		TweenColor pulse = s.water.drops[0].GetComponentInChildren<TweenColor>();
		Assert.Contains(neon, n => n * 0.7f == pulse.from);
		Assert.True(pulse.enabled);
		Assert.Equal(neon[1], s.controller.tube.sprites[1].color);

		Host.Click(s.btnShopTabs[2]);
		Assert.True(shop.shopsInfos[2].objectShop.activeSelf);
		Host.Click(shop.shopsInfos[2].items[0]);
		Assert.Equal(Color.white, s.draw.line.endColor);
		Assert.Equal(0, PlayerPrefs.GetInt("HG_Shop_ColorLine_CurrentItemNum"));

		Host.Click(s.btnShopTabs[0]);
		Assert.Equal(0, PlayerPrefs.GetInt("HG_Shop_LastShopIndex"));
		// Closing the shop restores time, drawing and the running round.
		Host.Click(s.btnCloseShop);
		Assert.False(shop.shopContainer.activeSelf);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(s.draw.isDrawEnabled);
		Assert.True(s.controller.isStart);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void AVideoShowsAHintAndTriplesTheWinsReward()
	{
		HGScene s = Open();
		HG_Controller c = s.controller;
		GameObject hint = c.level.hints[0];
		Assert.False(hint.activeSelf);

		// The hint button plays a video, and RunUntil waits up to a second for the hint to be
		// counted.
		Host.Click(s.hint);
		Assert.True(Host.RunUntil(() => c.countHints == 1, 1f));
		Assert.True(hint.activeSelf);

		DrawRamp();
		Host.Run(0.6f);
		Fill(s, s.glass, 0);
		Assert.Equal(50, PlayerPrefs.GetInt("RewardedVideoController_Coins"));
		Assert.True(s.reward_x3.gameObject.activeInHierarchy);

		// The x3 video adds 100 to the 50 already paid, so the balance and the label both show
		// 150.
		Host.Click(s.reward_x3);
		Assert.True(Host.RunUntil(() => !s.reward_x3.gameObject.activeSelf, 1f));
		Assert.Equal(150, PlayerPrefs.GetInt("RewardedVideoController_Coins"));
		Assert.Equal("+150", c.rewardLabel.text);

		// A hint bought for a level is gone on the next one.
		Host.Click(s.btnNext);
		Host.Step();
		Assert.Equal(0, c.countHints);
		Assert.False(c.level.hints[0].activeSelf);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void AGlassHittingSomethingFastPlaysTheImpactSound()
	{
		HGScene s = Open();
		DrawRamp();
		AudioSource sound = s.controller.soundCollision;
		// This builds a collision with one of the level's box colliders.
		Collision2D platform = new Collision2D(s.controller.level.GetComponentInChildren<BoxCollider2D>());

		// At a speed of 0.5 the hit makes no sound; at 2 a drop still makes none, while the
		// level's collider plays the sound once.
		s.glass.rb.velocity = new Vector2(0f, -0.5f);
		s.glass.SendMessage("OnCollisionEnter2D", platform);
		Assert.Empty(sound.played);

		s.glass.rb.velocity = new Vector2(0f, -2f);
		s.glass.SendMessage("OnCollisionEnter2D", new Collision2D(s.water.drops[0].GetComponent<Collider2D>()));
		Assert.Empty(sound.played);
		s.glass.SendMessage("OnCollisionEnter2D", platform);
		Assert.Single(sound.played);
		Assert.Empty(Host.Errors);
	}
}
