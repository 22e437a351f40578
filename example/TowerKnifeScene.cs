using System;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using TowerKnife;
using UnityEngine;
using static SceneKit;
using Object = UnityEngine.Object;

/// <summary>
/// The TowerKnife scene ("ToweKnife_game"), loaded additively by the hub: the game controller with
/// its windows and level settings, the tower, the knife thrower in front of the tower's foot, a
/// wall behind it, and the prefabs of the ring, the knife and the bonuses. The game settings keep
/// themselves across reloads (DontDestroyOnLoad), so their level labels are their children.
/// Physics is the host's: Frame moves the thrown knives and delivers their collisions.
/// </summary>
public class TowerKnifeScene
{
	public static TowerKnifeScene Current;
	public const int BonusLayer = 8, KnifeLayer = 9;

	public GameController gc;
	public Tower tower;
	public KnifeThrower thrower;
	public SoundManager sound;
	public TowerKnife_TBI secondChance;
	public GameObject gameWindow, settingsWindow, winWindow, gameOverWindow, secondChanceWindow, shieldEffect;
	public UIButton pauseButton, resumeButton, restartButton;
	public UILabel knifeCounter, rewardMoney;
	public UISlider progress;
	public GameObject goldPrefab, slowPrefab, shieldPrefab, reducePrefab;

	public static void Build()
	{
		var s = Current = new TowerKnifeScene();

		GameSettings settings = Add<GameSettings>("GameSettings");
		settings.curLevelUI = Add<UILabel>("CurLevel", settings.transform);
		settings.nextLevelUI = Add<UILabel>("NextLevel", settings.transform);

		Transform root = Obj("ToweKnife_game").transform;
		s.sound = Add<SoundManager>("SoundManager", root);
		s.sound.audioSource = s.sound.gameObject.AddComponent<AudioSource>();
		s.sound.towerHit = AudioClip.Create("towerHit", 0.2f);
		s.sound.knifeHit = AudioClip.Create("knifeHit", 0.2f);
		s.sound.wallHit = AudioClip.Create("wallHit", 0.2f);
		s.sound.ringBrake = AudioClip.Create("ringBrake", 0.5f);
		s.sound.win = AudioClip.Create("win", 1f);
		s.sound.loose = AudioClip.Create("loose", 1f);
		s.sound.getMoney = AudioClip.Create("getMoney", 0.3f);
		Add<SceneReloader>("SceneReloader", root);

		s.thrower = Add<KnifeThrower>("KnifeThrower", root);
		s.thrower.transform.position = new Vector3(0f, 0f, -12f);
		s.thrower.knifePrefab = KnifePrefab();

		s.tower = Add<Tower>("Tower", root);
		s.tower.towerPartPrefab = RingPrefab();
		s.tower.towerProperties.spawnHeightInterval = 1f;

		GameObject wall = Obj("Wall", root);
		wall.tag = "Wall";
		wall.transform.position = new Vector3(0f, 0f, 10f);
		wall.transform.localScale = new Vector3(40f, 40f, 1f);
		wall.AddComponent<BoxCollider>();

		s.gc = Add<GameController>("GameController", root);
		BuildLevels(s.gc);
		BuildWindows(s, root);
		s.gc.locations = new[] { Obj("Location_Forest", root, false), Obj("Location_Desert", root, false) };
		s.gc.colorsForLocation = new[] { new Color(0.4f, 0.7f, 0.5f), new Color(0.9f, 0.8f, 0.5f) };
		s.goldPrefab = s.gc.goldBonusPrefab = BonusPrefab("GoldBonus", TowerBonusType.Gold);
		s.slowPrefab = BonusPrefab("SlowBonus", TowerBonusType.SlowTower);
		s.shieldPrefab = BonusPrefab("ShieldBonus", TowerBonusType.Shield);
		s.reducePrefab = BonusPrefab("ObstacleReduceBonus", TowerBonusType.ObstacleReduce);
		s.gc.bonusesPrefabs.Add(s.slowPrefab);
		s.gc.bonusesPrefabs.Add(s.shieldPrefab);
		s.gc.bonusesPrefabs.Add(s.reducePrefab);
	}

	static void BuildWindows(TowerKnifeScene s, Transform root)
	{
		GameController gc = s.gc;
		Transform ui = Obj("UI", root).transform;
		s.gameWindow = gc.gameWindow = Obj("GameWindow", ui, false);
		s.knifeCounter = gc.knifeCounterLabel = Add<UILabel>("KnifeCounter", s.gameWindow.transform);
		s.progress = gc.levelProgressSlider = Add<UISlider>("LevelProgress", s.gameWindow.transform);
		gc.progressIndicator = Add<UI2DSprite>("ProgressIndicator", s.gameWindow.transform);
		s.shieldEffect = gc.shieldEffect = Obj("ShieldEffect", root, false);
		// Pause opens the settings window over the game; its resume button closes it again.
		s.settingsWindow = gc.settingsWindow = Obj("SettingsWindow", ui, false);
		s.pauseButton = Button("PauseButton", s.gameWindow.transform, gc.GamePause, () => s.settingsWindow.SetActive(true));
		s.resumeButton = Button("ResumeButton", s.settingsWindow.transform, () => s.settingsWindow.SetActive(false), gc.GameUnPause);
		s.winWindow = gc.winWindow = Obj("WinWindow", ui, false);
		s.rewardMoney = gc.rewardMoney = Add<UILabel>("RewardMoney", s.winWindow.transform);
		gc.rewardCrystal = Add<UILabel>("RewardCrystal", s.winWindow.transform);
		s.gameOverWindow = gc.gameOverWindow = Obj("GameOverWindow", ui, false);
		s.restartButton = Button("RestartButton", s.gameOverWindow.transform, gc.RestartCurrentLevel);

		s.secondChanceWindow = gc.secondChanceWindow = Obj("SecondChanceWindow", ui, false);
		s.secondChance = gc.towerKnifeTBI = Add<TowerKnife_TBI>("SecondChanceButton", s.secondChanceWindow.transform);
		s.secondChance.itemIndex = 4;
		s.secondChance.rewardType = TypeOfReward.Video;
		gc.tweenFill = Add<TweenFill>("SecondChanceTimer", s.secondChanceWindow.transform);
		gc.tweenFill.gameObject.AddComponent<UI2DSprite>();
		gc.tweenFill.from = 1f;
		gc.tweenFill.to = 0f;
		gc.tweenFill.duration = 5f;
		gc.tweenFill.enabled = false;
		gc.tweenFill.onFinished.Add(new EventDelegate(gc, "SecondChanceDeclined"));
	}

	/// <summary>Levels 1-2 easy, 3-4 normal, hard from the 5th on.</summary>
	static void BuildLevels(GameController gc)
	{
		gc.levelDifficulties.AddRange(new[] { LevelDifficulity.Easy, LevelDifficulity.Easy, LevelDifficulity.Normal, LevelDifficulity.Normal });
		Level(gc.easySettings, 3, 2, 1);
		Level(gc.normalSettings, 4, 3, 2);
		Level(gc.hardSettings, 5, 4, 3);
	}

	/// <summary>rings common rings and one boss ring; hits to hits + 1 lives and obstacles knives a ring.</summary>
	static void Level(LevelSettings level, int rings, int hits, int obstacles)
	{
		TowerSettings tower = level.towerSettings;
		Set(tower, "commonRingsRange", Range(rings, rings));
		Set(tower, "bossRingsRange", Range(1, 1));
		Set(tower, "boostersChances", new[] { Range(0, 50), Range(50, 100) });
		// The serializer makes this class though it has no parameterless constructor.
		var part = level.towerPartsSettings = (TowerPartSettings)RuntimeHelpers.GetUninitializedObject(typeof(TowerPartSettings));
		Set(part, "sizeRange", Range(0, 2));
		Set(part, "sizeStep", 0.1f);
		Set(part, "hitsRange", Range(hits, hits + 1));
		Set(part, "obstaclesRange", Range(obstacles, obstacles));
		Set(part, "goldBoostersRange", Range(1, 1));
		Set(part, "goldBoostersChances", new[] { 0f, 50f });
		Set(level.rotationSettings, "rotationSpeedRange", Range(1, 1));
		Set(level.rotationSettings, "startRotateDirection", TowerPartRotateDirection.Random);
	}

	static RangeBetweenTwoValues Range(float min, float max) { return new RangeBetweenTwoValues { min = min, max = max }; }

	/// <summary>Sets a private serialized field, as the inspector would.</summary>
	static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
	}

	/// <summary>A thin box with two skins, flying along +z when thrown.</summary>
	static GameObject KnifePrefab()
	{
		GameObject knife = Prefab("Knife");
		knife.tag = "Knife";
		knife.layer = KnifeLayer;
		knife.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
		knife.AddComponent<Rigidbody>().useGravity = false;
		knife.AddComponent<BoxCollider>();
		Knife k = knife.AddComponent<Knife>();
		k.bonusLayerMask = 1 << BonusLayer;
		k.knivesList.Add(Obj("Skin_Steel", knife.transform, false));
		k.knivesList.Add(Obj("Skin_Gold", knife.transform, false));
		return knife;
	}

	/// <summary>A ring of eight pieces around its axis (outer radius 2 before TowerPart scales it).</summary>
	static TowerPart RingPrefab()
	{
		GameObject ring = Prefab("TowerPart");
		TowerPart part = ring.AddComponent<TowerPart>();
		part.towerNormalSkins = new[] { Skin("Wood"), Skin("Wood_Dark") };
		part.towerBossSkins = new[] { Skin("Boss") };
		part.towerCakeSkins = new[] { Skin("Cake") };
		part.layerMask = (1 << BonusLayer) | (1 << KnifeLayer);
		part.blowSettings.throwSpeed = 50f;
		part.blowSettings.rotationSpeed = 10f;
		part.parts = new GameObject[8];
		for (int i = 0; i < 8; i++) {
			GameObject piece = part.parts[i] = Obj("Piece" + i, ring.transform);
			piece.tag = "Tower";
			piece.transform.localPosition = Quaternion.Euler(0f, i * 45f, 0f) * new Vector3(0f, 0f, 1.5f);
			piece.AddComponent<MeshRenderer>();
			piece.AddComponent<MeshCollider>();
		}
		TowerRotator rotator = ring.AddComponent<TowerRotator>();
		rotator.rotateSettings.curveDown = AnimationCurve.Linear(0f, 1f, 0.5f, 0f);
		rotator.rotateSettings.curveUp = AnimationCurve.Linear(0f, 0f, 0.5f, 1f);
		return part;
	}

	static Material Skin(string name) { return new Material(Shader.Find("Standard")) { name = name }; }

	static GameObject BonusPrefab(string name, TowerBonusType type)
	{
		GameObject bonus = Prefab(name);
		bonus.layer = BonusLayer;
		bonus.AddComponent<MeshRenderer>();
		bonus.AddComponent<SphereCollider>().isTrigger = true;
		bonus.AddComponent<Rigidbody>().isKinematic = true;
		TowerBonus b = bonus.AddComponent<TowerBonus>();
		b.type = type;
		b.hitEffect = Obj("HitEffect", bonus.transform, false).AddComponent<ParticleSystem>();
		b.destroyEffect = Obj("DestroyEffect", bonus.transform, false).AddComponent<ParticleSystem>();
		return bonus;
	}

	// ---- the host's part: taps and physics ----------------------------------------------------

	/// <summary>The ring at the tower's foot, the one the knives fly at.</summary>
	public TowerPart BottomRing { get { return tower.towerProperties.towerParts.LastOrDefault(); } }

	/// <summary>One frame, then the thrown knives move on and hit what lies in their way.</summary>
	public static void Frame()
	{
		Host.Step();
		foreach (Knife knife in Object.FindObjectsOfType<Knife>()) {
			Rigidbody body = knife.GetComponent<Rigidbody>();
			if (!knife.canMove || body == null || body.velocity == Vector3.zero) continue;
			Vector3 step = body.velocity * Time.deltaTime;
			Collider hit = FirstHit(knife.transform.position, step.normalized, step.magnitude + 0.5f, knife.gameObject);
			if (hit == null) knife.transform.position += step;
			else knife.SendMessage("OnCollisionEnter", new Collision(hit));
		}
	}

	/// <summary>The nearest solid collider along the ray (triggers let knives through).</summary>
	public static Collider FirstHit(Vector3 from, Vector3 direction, float distance, GameObject self)
	{
		Collider first = null;
		foreach (Collider c in Object.FindObjectsOfType<Collider>()) {
			if (c.enabled && !c.isTrigger && c.gameObject != self && c.bounds.IntersectRay(new Ray(from, direction), out float d) && d <= distance) {
				first = c;
				distance = d;
			}
		}
		return first;
	}

	/// <summary>A tap: the thrower throws on it if it may. Returns the knife thrown, if any.</summary>
	public Knife Tap()
	{
		Knife[] before = Object.FindObjectsOfType<Knife>();
		Host.MouseDown(new Vector3(540f, 400f, 0f));
		Frame();
		Host.MouseUp();
		return Object.FindObjectsOfType<Knife>().Except(before).FirstOrDefault();
	}

	/// <summary>What a careful player waits for: the tower settled, no knife in the air, and only
	/// the ring (no knife sticking out) in a band in front of the thrower wide enough for the turn
	/// the ring makes while the knife flies.</summary>
	public bool WayClear()
	{
		if (tower.towerProperties.towerParts.Any(p => p.isMoving) || Object.FindObjectsOfType<Knife>().Any(k => k.canMove)) return false;
		for (float x = -2f; x <= 2f; x += 0.25f) {
			Collider c = FirstHit(thrower.transform.position + Vector3.right * x, Vector3.forward, 100f, null);
			if (c == null || !c.CompareTag("Tower")) return false;
		}
		return true;
	}

	/// <summary>Plays until the round ends (won or lost) or the time is up; says whether it was won.</summary>
	public bool PlayRound(float maxSeconds = 300f)
	{
		for (float t = 0f; t < maxSeconds && gc.gameStarted; t += 1f / 60f) {
			if (WayClear()) Tap(); else Frame();
		}
		return winWindow.activeSelf;
	}

	/// <summary>Plays one level with scripted input and prints what the game shows.</summary>
	public static void Play()
	{
		TowerKnifeScene s = Current;
		Console.WriteLine("towerknife: level " + GameSettings.Instance.curLevelUI.text + " (next " + GameSettings.Instance.nextLevelUI.text + "), rings " + s.tower.towerProperties.towerParts.Count
			+ " (lives " + string.Join(" ", s.tower.towerProperties.towerParts.Select(p => p.lifeCount)) + "), knives " + s.knifeCounter.text
			+ ", coins " + HubScene.Current.coinsLabel.text);
		float start = Time.time;
		bool won = s.PlayRound();
		Console.WriteLine("towerknife: " + (won ? "won" : "not won") + " in " + (Time.time - start).ToString("0.0") + " s, knives left " + s.knifeCounter.text + ", progress " + s.progress.value
			+ ", reward " + s.rewardMoney.text + ", coins " + HubScene.Current.coinsLabel.text + ", crystals " + Pet.CustomCurrencyData.Instance.currentValue);
		Console.WriteLine("towerknife: saved TH_CurrentPlayerLevel = " + PlayerPrefs.GetInt("TH_CurrentPlayerLevel") + ", FastGameLvlIndex = " + PlayerPrefs.GetInt("FastGameLvlIndex"));
		Host.Run(2.1f);
		s = Current;
		Console.WriteLine("towerknife: scene reloaded, level " + GameSettings.Instance.curLevelUI.text + ", rings " + s.tower.towerProperties.towerParts.Count + ", knives " + s.knifeCounter.text);
	}
}
