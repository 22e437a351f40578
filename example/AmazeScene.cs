/*
 * Builds the Amaze game and its level editor in code, then drives a short scripted game with
 * simulated input. Build creates one AmazeScene, stores it in Current, turns each text map in
 * Levels into a registered level prefab, then adds the controller, level controller, ball, ball
 * settings and shop and links their fields to each other. BuildLevelEditor reuses Current if Build
 * already set it. Swipe and Play read Current for the ball, controller and buttons, so Build must
 * run before either of them.
 */
using System;
using Amaze;
using UnityEngine;
using static SceneKit;

/// <summary>
/// The Amaze scene ("Amaze"), loaded additively by the hub, and the level editor scene
/// ("Amaze_LM"). The level prefabs Amaze_Level_1 to Amaze_Level_3 are registered as a build's
/// Resources folder holds them; from level 3 on the game picks random levels 2 and 3. The shop's
/// third ball unlocks at level 3.
/// </summary>
public class AmazeScene
{
	public const string LevelEditor = "Amaze_LM";

	/// <summary>
	/// Build replaces this on every call, and BuildLevelEditor creates one only when it is null.
	/// </summary>
	public static AmazeScene Current;

	public Amaze_MainController main;
	public Amaze_LevelController levelController;
	public Amaze_Ball ball;
	public Amaze_Shop shop;
	public Amaze_SelectItem[] shopItems;
	public Amaze_TBI skipLevel;
	public UIButton btnPlayAfterWin, btnOpenShop, btnCloseShop;
	public Amaze_LM levelEditor;
	public UIButton btnGenerate, btnSave;

	/// <summary>Rows from the top; '#' is a wall, '.' floor, 'S' the start cell.</summary>
	static readonly string[][] Levels = {
		new[] { "#####", "#S..#", "#.#.#", "#...#", "#####" },
		new[] { "#####", "#S..#", "###.#", "#...#", "#####" },
		new[] { "######", "#S...#", "####.#", "#....#", "######" },
	};

	public static void Build()
	{
		var s = Current = new AmazeScene();
		// Prefab names count from 1: index 0 becomes "Amaze_Level_1", so three maps register _1,
		// _2 and _3.
		for (int i = 0; i < Levels.Length; i++) Host.RegisterResource("Amaze_Level_" + (i + 1), LevelPrefab(Levels[i]));

		Transform root = Obj("Amaze").transform;
		s.main = Add<Amaze_MainController>("MainController", root);
		s.main.minLevelRandom = 2;
		// Derived from the map count, so adding a map to Levels widens the range; with three maps
		// this is 4.
		s.main.maxlevelRandom = Levels.Length + 1;
		s.main.currentLevelLabelUI = Add<UILabel>("CurrentLevel", root);
		s.main.fireworksParticles = new[] { Add<ParticleSystem>("Fireworks", root) };
		// The fireworks sound sits on the first particle system's object, so that array must keep
		// at least one element.
		s.main.fireworksSound = Audio(s.main.fireworksParticles[0].gameObject, "fireworks", 1f);

		s.main.gameOverWindowWin = Obj("GameOverWin", root);
		s.main.winLabel = Add<UILabel>("WinLabel", s.main.gameOverWindowWin.transform);
		s.main.winTweenPos = s.main.winLabel.gameObject.AddComponent<TweenPosition>();
		s.main.winTweenAlpha = s.main.winLabel.gameObject.AddComponent<TweenAlpha>();
		s.main.winTweenAlpha.from = 0f;
		s.btnPlayAfterWin = Add<UIButton>("BtnPlayAfterWin", s.main.gameOverWindowWin.transform);
		// NGUI looks up the method by this name, so renaming BtnPlayAfterWin on the controller
		// breaks the button without a compile error.
		s.btnPlayAfterWin.onClick.Add(new EventDelegate(s.main, "BtnPlayAfterWin"));

		s.skipLevel = Add<Amaze_TBI>("BtnSkipLevel", root);
		s.skipLevel.itemIndex = 70;
		s.skipLevel.rewardType = TypeOfReward.Video;
		// The controller keeps the GameObject, not the Amaze_TBI component.
		s.main.btnSkipLevel = s.skipLevel.gameObject;

		Amaze_BallSettings settings = s.main.ballSettings = Add<Amaze_BallSettings>("BallSettings", root);
		settings.backGroundColors = new[] { new Color(0.1f, 0.1f, 0.3f), new Color(0.3f, 0.1f, 0.1f), new Color(0.1f, 0.3f, 0.1f) };
		// The first ball has two colours and the others one; BallSetting derives the bright
		// colours from whatever it is given.
		settings.ballSettings = new[] {
			BallSetting(false, new Color(1f, 0.8f, 0.2f), new Color(0.2f, 0.9f, 1f)),
			BallSetting(true, new Color(1f, 0.4f, 0.7f)),
			BallSetting(false, new Color(0.5f, 1f, 0.3f)),
		};

		s.levelController = Add<Amaze_LevelController>("LevelController", root);
		Amaze_LevelController lc = s.levelController;
		// The level controller and the main controller hold references to each other, as the ball
		// and the controller do below; each side is set explicitly.
		lc.mc = s.main;
		lc.borderMask = new Texture2D(460, 760);
		lc.colorFloor = new Color(0.9f, 0.9f, 0.9f);
		lc.colorCell_Floor = new Color(0.8f, 0.8f, 0.8f);
		lc.maxBackGoundSimilarity = 0.3f;
		lc.gameSpriteUI = Add<UITexture>("GameSprite", root);
		lc.backGoundUI = Add<UI2DSprite>("BackGround", root);
		lc.borderSpriteUI = Add<UI2DSprite>("Border", root);
		lc.borderSprites = new[] { new Sprite { name = "border_0" }, new Sprite { name = "border_1" } };
		s.main.levelController = lc;

		s.ball = Add<Amaze_Ball>("Ball", root);
		Amaze_Ball ball = s.main.ball = s.ball;
		ball.mc = s.main;
		ball.baseSize = 1f;
		ball.stretchMultiplier = 1.2f;
		ball.moveTween = ball.gameObject.AddComponent<TweenPosition>();
		// Disabled so the move tween does not play at start; when it finishes it calls
		// EndTweenMove by name.
		ball.moveTween.enabled = false;
		ball.moveTween.onFinished.Add(new EventDelegate(ball, "EndTweenMove"));
		ball.model = Obj("Model", ball.transform);
		ball.tweenScale = ball.model.AddComponent<TweenScale>();
		ball.tweenScale.duration = 0.1f;
		ball.ballSprite = ball.model.AddComponent<SpriteRenderer>();
		ball.particleMove = Add<ParticleSystem>("ParticleMove", ball.transform);
		ball.soundMove = Audio(ball.gameObject, "roll", 0.5f);
		ball.soundMove.loop = true;

		s.shop = Add<Amaze_Shop>("Shop", root);
		s.shop.shopContainer = Obj("ShopContainer", root);
		s.shop.shopScrollView = Add<UIScrollView>("ScrollView", s.shop.shopContainer.transform);
		s.btnOpenShop = Button("BtnOpenShop", root, s.shop.BtnOpenShop);
		s.btnCloseShop = Button("BtnClose", s.shop.shopContainer.transform, s.shop.CloseShop);
		var balls = new Amaze_Shop_Info { name = "Balls", objectShop = Obj("Balls", s.shop.shopScrollView.transform) };
		// One shop item per ball setting, so item i has itemIndex i and matches ballSettings[i].
		s.shopItems = new Amaze_SelectItem[settings.ballSettings.Length];
		for (int i = 0; i < s.shopItems.Length; i++) {
			Amaze_SelectItem item = s.shopItems[i] = Add<Amaze_SelectItem>("Amaze_Balls_" + i, balls.objectShop.transform);
			item.itemType = Amaze_SelectItem_Type.Balls;
			item.itemIndex = i;
			item.spriteBall = Add<UI2DSprite>("Ball", item.transform);
			item.colorUnlocked = Color.white;
			item.colorLocked = Color.gray;
			item.selectedObj = Obj("Selected", item.transform);
		}
		// The index is fixed at 2, so at least three ball settings are needed or this throws
		// IndexOutOfRangeException.
		s.shopItems[2].type = Amaze_SelectItem_LockType.LevelReached;
		s.shopItems[2].unlockValue = 3;
		balls.items = s.shopItems;
		s.shop.shopsInfos = new[] { balls };
	}

	/// <summary>
	/// Width comes from the first row, so every row must be at least that long or indexing throws.
	/// Cells are stored as [x, y] with y = 0 the top row. For the first map this gives sizeX 5,
	/// sizeY 5 and start (1, 1). With no 'S', start stays at 0, 0; with several, the last one in
	/// row order wins.
	/// </summary>
	static GameObject LevelPrefab(string[] rows)
	{
		GameObject prefab = Prefab("Amaze_Level");
		Amaze_Level level = prefab.AddComponent<Amaze_Level>();
		level.sizeX = rows[0].Length;
		level.sizeY = rows.Length;
		level.tempCells = new Amaze_CellState[level.sizeX, level.sizeY];
		for (int y = 0; y < level.sizeY; y++) {
			for (int x = 0; x < level.sizeX; x++) {
				// Anything but '#' is floor, including the 'S' cell.
				level.tempCells[x, y] = rows[y][x] == '#' ? Amaze_CellState.Wall : Amaze_CellState.Floor;
				if (rows[y][x] == 'S') { level.startX = x; level.startY = y; }
			}
		}
		// Save runs after the grid and start are filled in.
		level.Save();
		return prefab;
	}

	static BallSetting BallSetting(bool isRotate, params Color[] colors)
	{
		// Unity's Color times a float scales all four channels, alpha included, and may exceed 1:
		// (1, 0.8, 0.2) becomes (1.2, 0.96, 0.24) with alpha 1.2.
		return new BallSetting {
			isRotate = isRotate,
			sprites = new[] { new Sprite { name = "ball_a" }, new Sprite { name = "ball_b" } },
			colors = colors,
			brightColors = Array.ConvertAll(colors, c => c * 1.2f),
		};
	}

	/// <summary>The level editor: a grid of switchers drawn with the mouse, and its buttons.</summary>
	public static void BuildLevelEditor()
	{
		// Reuses the instance from Build when there is one, so the editor fields land on the same
		// object as the game fields.
		var s = Current ?? (Current = new AmazeScene());
		Transform root = Obj(LevelEditor).transform;

		GameObject switcherPrefab = Prefab("Switcher");
		Amaze_LM_Switcher switcher = switcherPrefab.AddComponent<Amaze_LM_Switcher>();
		switcher.widget = switcherPrefab.AddComponent<UIWidget>();
		// Each enum value is cast to an index into this array of three, so the enum's values must
		// lie in 0 to 2.
		switcher.stateGameObjects = new GameObject[3];
		foreach (Amaze_LM_Switcher_State state in Enum.GetValues(typeof(Amaze_LM_Switcher_State)))
			switcher.stateGameObjects[(int)state] = Prefab(state.ToString(), switcherPrefab.transform);

		s.levelEditor = Add<Amaze_LM>("LevelEditor", root);
		Amaze_LM lm = s.levelEditor;
		lm.switcherPrefab = switcherPrefab;
		lm.gridSwitchers = Add<UIGrid>("Grid", root);
		lm.btnGenerate = (s.btnGenerate = Button("BtnGenerate", root, lm.BtnGenerate)).gameObject;
		lm.btnSave = (s.btnSave = Button("BtnSave", root, lm.BtnSave)).gameObject;
		lm.sliderSizeX = Add<UISlider>("SliderSizeX", root);
		lm.sliderSizeY = Add<UISlider>("SliderSizeY", root);
		// Both sliders call the same handler.
		lm.sliderSizeX.onChange.Add(new EventDelegate(lm, "OnSliderValueChanged"));
		lm.sliderSizeY.onChange.Add(new EventDelegate(lm, "OnSliderValueChanged"));
		lm.textSize = Add<UILabel>("TextSize", root);
		// Unlike LevelPrefab, this prefab's Amaze_Level is left empty.
		lm.levelPrefab = Prefab("Amaze_Level");
		lm.levelPrefab.AddComponent<Amaze_Level>();
		Add<Amaze_BtnGame>("BtnPlay", root).scene = "Amaze";
	}

	/// <summary>One swipe of the finger across the screen, then the frames until the ball stops.</summary>
	public static void Swipe(float dx, float dy)
	{
		// The press starts at (500, 800) and moves once by the offset, a frame for each position;
		// Swipe(100, 0) ends at (600, 800).
		Host.SetTouches(new Touch());
		Host.MouseMove(new Vector3(500f, 800f, 0f));
		Host.Step();
		Host.MouseMove(new Vector3(500f + dx, 800f + dy, 0f));
		Host.Step();
		Host.SetTouches();
		// Waits until the ball reports it has stopped, for at most 5 seconds, then lets 0.2 s more
		// pass.
		Host.RunUntil(() => !Current.ball.isMoving, 5f);
		Host.Run(0.2f);
	}

	/// <summary>Plays level 1 with four swipes, right, down, left and up, then takes the reward.</summary>
	public static void Play()
	{
		AmazeScene s = Current;
		// Lets the scene settle for half a second before the level is read.
		Host.Run(0.5f);
		Console.WriteLine("amaze: level " + s.main.currentLevel + ", " + s.levelController.level.countFloor + " cells to paint");

		// On the first map, a ball that rolls until a wall goes from (1, 1) right to (3, 1), down
		// to (3, 3), left to (1, 3) and up to (1, 1), crossing all 8 floor cells.
		Swipe(100f, 0f);
		Swipe(0f, -100f);
		Swipe(-100f, 0f);
		Swipe(0f, 100f);

		Console.WriteLine("amaze: cells left " + s.levelController.level.countFloor + ", win window " + s.main.gameOverWindowWin.activeSelf);
		Console.WriteLine("amaze: win label '" + s.main.winLabel.text + "', saved level " + PlayerPrefs.GetInt("Amaze_CurrentLevel"));
		// Coins and time are read before the click, so the difference printed after it is the
		// reward for this level.
		int coins = PlayerPrefs.GetInt("RewardedVideoController_Coins");
		float seconds = s.main.gameTimer;
		Host.Click(s.btnPlayAfterWin);
		Console.WriteLine("amaze: reward " + (PlayerPrefs.GetInt("RewardedVideoController_Coins") - coins) + " coins for " + seconds.ToString("0.0") + " s");
		Console.WriteLine("amaze: now playing level " + s.main.currentLevel);
	}
}
