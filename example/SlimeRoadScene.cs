/*
 * Builds the SlimeRoad mini-game in code and drives one level with a simulated finger. Build
 * stores a new instance in Current and creates the road generator and its prefabs first, then the
 * ball, effect helpers, material emission and colour settings, and the controller with its windows
 * and shop last. Later steps read objects made by earlier ones: the colour settings take the
 * ball's camera, and the emission helper takes the generator's glow materials. Play reads Current
 * and clicks tap-to-go. It then repeats Frame through PlayUntil; each Frame turns the gap between
 * the ball's target and the next ring into a finger position, steps the host by Dt, and delivers
 * the target trigger. After the end state Play prints windows, rewards, currencies and the saved
 * level, then clicks next.
 */
using System;
using System.Reflection;
using UnityEngine;
using static SceneKit;

/// <summary>
/// The SlimeRoad scene ("SlimeRoad"), loaded additively by the hub: the controller, the ball with its
/// camera, the road generator with its part, jumper, fly-part, ring and target prefabs, the colour
/// settings, the camera mover, the second-chance item and the UI. The ball is moved by the game's own
/// code; the host only steers with a finger and tells the target when the ball falls into it.
/// </summary>
public class SlimeRoadScene
{
	/// <summary>
	/// Replaced on every Build. Play, Frame and NextRing all work on the latest instance.
	/// </summary>
	public static SlimeRoadScene Current;
	/// <summary>
	/// One frame at 60 per second. It is both the host step in Frame and the loop increment in
	/// PlayUntil.
	/// </summary>
	public const float Dt = 1f / 60f;

	public SlimeRoad_Controller controller;
	public SlimeRoad_Ball ball;
	public SlimeRoad_RoadGenerator road;
	public SlimeRoad_ColorSettings colors;
	public SlimeRoadSecondChanceTBI secondChance;
	public SlimeRoad_SelectItem[] balls, roads;
	public GameObject tapToGo, retryButton, nextButton, noThanksButton, ballsButton, roadsButton;
	public Material ringMaterial, neonSkybox;
	public Collider ballCollider;
	/// <summary>
	/// Finger position as a fraction of screen width, starting at the middle. It persists between
	/// frames so steering builds up, and Frame resets it to 0.5 when it leaves 0.05 to 0.95.
	/// </summary>
	float fingerX = 0.5f;

	public static void Build()
	{
		var s = Current = new SlimeRoadScene();
		Transform root = Obj("SlimeRoad").transform;
		Transform ui = Obj("SlimeRoad UI", root).transform;

		// The generator comes first: its Start clears its part list, so it must run before the
		// controller's Start builds the first road.
		SlimeRoad_RoadGenerator road = s.road = Add<SlimeRoad_RoadGenerator>("RoadGenerator", root);
		// Materials 0 and 1 are plain. Materials 2 and 3 are glow materials, whose blue and pink
		// emission is set just below.
		road.partsParent = Obj("Parts", root).transform;
		road.mats = new[] { Mat("Road0", Color.white), Mat("Road1", Color.white), Mat("RoadGlow0", Color.white), Mat("RoadGlow1", Color.white) };
		road.mats[2].SetColor("_EmissionColor", new Color(0.2f, 0.6f, 1f));
		road.mats[3].SetColor("_EmissionColor", new Color(1f, 0.3f, 0.8f));
		road.cameraPositionsOffset = new Vector3(0f, 0.8f, -1.2f);
		// Shared by the jumper part and the colour settings (colors.jumper), so both refer to the
		// same two materials.
		Material[] jumper = { Mat("Jumper0", Color.white), Mat("Jumper1", Color.white) };
		// Basic and jumper parts are 0.2 long with progress speed 4. The fly part is 1 long with
		// speed 1.5 and gets no materials, so PartPrefab gives it no mesh, renderer or collider.
		road.partPrefab = PartPrefab("Part", SlimeRoad_Part_Type.Basic, 0.2f, 4f, road.mats[0]);
		road.partJumperPrefab = PartPrefab("PartJumper", SlimeRoad_Part_Type.JumpToFly, 0.2f, 4f, jumper);
		road.flyPartPrefab = PartPrefab("FlyPart", SlimeRoad_Part_Type.Fly, 1f, 1.5f);
		// One ring material shared by every ring piece, the emission list and the colour settings.
		s.ringMaterial = Mat("Ring", Color.white);
		road.ringPrefab = RingPrefab(s.ringMaterial);
		road.targetPrefab = TargetPrefab();

		// Must come before the colour settings, which take the ball's camera as mainCamera.
		s.BuildBall(root);

		SlimeRoad_ParticleFly fly = Add<SlimeRoad_ParticleFly>("ParticleFly", root);
		fly.prefab = Prefab("FlyDot");
		fly.prefab.transform.localScale = Vector3.one * 0.08f;
		// At most 40 fly particles, resized at 0.2 or, when slow, at 0.1.
		fly.max = 40;
		fly.speedResize = 0.2f;
		fly.speedResizeSlow = 0.1f;
		Add<SlimeRoad_TweenTimeScale>("TweenTimeScale", root);
		Add<SlimeRoad_CameraMoveController>("CameraMoveController", root).offset = new Vector3(0f, 0f, -1.2f);

		// Set before SetColorsFromMaterials is called on a list that contains this material.
		s.ringMaterial.SetColor("_EmissionColor", Color.white);
		SlimeRoad_MaterialEmission emission = Add<SlimeRoad_MaterialEmission>("MaterialEmission", root);
		// The two glow road materials and the ring material.
		emission.materials = new[] { road.mats[2], road.mats[3], s.ringMaterial };
		emission.SetColorsFromMaterials();

		SlimeRoad_ColorSettings colors = s.colors = Add<SlimeRoad_ColorSettings>("ColorSettings", root);
		colors.colorSettings = new[] {
			Theme(new Color(0.2f, 0.8f, 0.3f), new Color(0.9f, 0.9f, 0.8f), new Color(0.7f, 0.8f, 0.9f)),
			Theme(new Color(1f, 0.5f, 0.1f), new Color(0.8f, 0.9f, 1f), new Color(0.6f, 0.6f, 0.9f)),
			Theme(new Color(0.9f, 0.2f, 0.5f), new Color(1f, 0.95f, 0.7f), new Color(0.9f, 0.7f, 0.5f)),
		};
		// Two looks, Basic and Neon, each with two road and two glow materials made by Materials.
		colors.roadMaterials = new[] { Materials("Basic"), Materials("Neon") };
		colors.jumper = jumper;
		colors.mainCamera = s.ball.ballCamera;
		colors.neonSkyboxMaterial = s.neonSkybox = Mat("NeonSkybox", Color.black);
		colors.basicLightingColor = Color.white;
		colors.neonLightingColor = new Color(0.3f, 0.2f, 0.5f);
		colors.ringMaterial = s.ringMaterial;
		// A separate white material from ringMaterial, so the two can differ later.
		colors.ringMaterial_Original = Mat("RingOriginal", Color.white);

		// Built last, after the generator, ball and colour settings it is wired to.
		s.BuildController(root, ui);
	}

	void BuildBall(Transform root)
	{
		GameObject go = Obj("Ball", root);
		// Layer 2 is Unity's Ignore Raycast layer. raycastLayerMask 1 (below) selects only layer
		// 0, so a raycast with that mask misses the ball and the target.
		go.layer = 2;
		ball = go.AddComponent<SlimeRoad_Ball>();
		ballCollider = go.AddComponent<SphereCollider>();
		((SphereCollider)ballCollider).radius = 0.1f;
		// Both targets are separate objects under the root, not children of the ball, so moving
		// them does not move the ball directly.
		ball.targetPosition = Obj("BallTarget", root).transform;
		ball.targetPosition2 = Obj("BallTarget2", root).transform;
		ball.followSpeed = 12f;
		// The curve rises from 0 to 1 at the halfway point and returns to 0.
		ball.jumpCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f));
		ball.jumpHeight = 0.25f;
		ball.modelsParent = Obj("Models", go.transform).transform;
		GameObject models = ball.modelsParent.gameObject;
		// All three scale tweens sit on the models object. Tween adds them disabled, so none plays
		// until the game starts it.
		ball.tweenScale = Tween<TweenScale>(models, 0.3f);
		ball.tweenScale.from = new Vector3(1.3f, 0.7f, 1.3f);
		ball.tweenScaleSuperJump = Tween<TweenScale>(models, 0.4f);
		ball.tweenScaleSuperJump.to = new Vector3(1.4f, 0.6f, 1.4f);
		// When the super-jump squash ends, the ball's TweenSuperJumpEnd runs by name.
		ball.tweenScaleSuperJump.onFinished.Add(new EventDelegate(ball, "TweenSuperJumpEnd"));
		ball.tweenScaleSuperJump_Reverse = Tween<TweenScale>(models, 0.2f);
		ball.tweenScaleSuperJump_Reverse.from = new Vector3(1.4f, 0.6f, 1.4f);
		ball.timeVibrationMS = 30;
		ball.jumpSound = Audio(go, "jump");
		ball.ballCamera = Add<Camera>("SlimeRoad Camera", root);
		ball.ballCameraTargetPosition = Obj("CameraTarget", root).transform;
		ball.particleHit = Add<ParticleSystem>("ParticleHit", root);
		// Three models; Model leaves only "Slime" active. The renderer and ball material below
		// come from that first model.
		ball.models = new[] { Model("Slime", Color.white), Model("Neon", new Color(0.3f, 1f, 1f)), Model("Gold", new Color(1f, 0.8f, 0.2f)) };
		ball.mr = ball.models[0].GetComponent<MeshRenderer>();
		ball.materialBall = ball.mr.sharedMaterial;
		ball.blotPrefab = BlotPrefab(Prefab("Blot"));
		ball.jit_vec = new Vector3(0f, 1.6f, 0.8f);
		ball.raycastLayerMask = 1;
		// Matches Frame's divisor. A 0.35 gap between aim and ball target is treated as a full
		// move.
		ball.maxMoveX = 0.35f;
	}

	/// <summary>
	/// Adds the model under modelsParent, active only when named "Slime", with its own coloured
	/// material.
	/// </summary>
	GameObject Model(string name, Color color)
	{
		MeshRenderer mr = Add<MeshRenderer>(name, ball.modelsParent, name == "Slime");
		mr.sharedMaterial = Mat("Ball" + name, color);
		return mr.gameObject;
	}

	void BuildController(Transform root, Transform ui)
	{
		SlimeRoad_Controller c = controller = Add<SlimeRoad_Controller>("Controller", root);
		// Used by Frame. With Dt = 1/60, one frame allows a step of at most 3/60 = 0.05, which
		// moves the finger 0.05 / (300/60) = 0.01 of the screen width.
		c.rotateSpeed = 300f;
		c.maxRotateSpeed = 3f;
		c.fireworksParticles = new[] { Add<ParticleSystem>("Fireworks1", root), Add<ParticleSystem>("Fireworks2", root) };
		c.fireworksSound = Audio(c.gameObject, "fireworks", 2f);
		c.soundWin = Audio(c.gameObject, "win", 1f);
		c.soundTake = Audio(c.gameObject, "take");
		c.soundLose = Audio(c.gameObject, "lose");
		c.soundStartFly = Audio(c.gameObject, "startFly");
		c.particleRingTakePrefab = ParticlePrefab("ParticleRingTake");
		c.particleRingTakePrefab_Crystal = ParticlePrefab("ParticleRingTake_Crystal");
		c.loseParticlePrefab = ParticlePrefab("LoseParticle");
		c.rewardPrefab = RewardPrefab("Reward", false);
		c.rewardAfterTargetPrefab = RewardPrefab("RewardAfterTarget", true);
		c.rewardsParent = Obj("Rewards", ui).transform;
		// Tiers from 0, 3, 6 and 10 upward. The 0 tier has no text and multiplier 1.
		SetStreaks(c, (0, "", 1f), (3, "Good!", 1.5f), (6, "Great!", 2f), (10, "Perfect!", 3f));

		c.progressBar = Add<UI2DSprite>("ProgressBar", ui);
		// The fill tween is added disabled and is not kept in a field; the game finds it on the
		// bar.
		Tween<TweenFill>(c.progressBar.gameObject, 0.3f);
		c.progressSlider = Add<UISlider>("ProgressSlider", ui);
		c.labelCurLevel = Add<UILabel>("Label", Add<UI2DSprite>("CurLevel", ui).transform);
		c.labelNextLevel = Add<UILabel>("Label", Add<UI2DSprite>("NextLevel", ui).transform);
		// This button's object is both the controller's tap-to-go window and what Play clicks. A
		// click runs GameTap.
		tapToGo = c.tapToGoWindow = Button("TapToGo", ui, c, "GameTap");

		// The lose window starts hidden, holding the percent label, the retry button (BtnReset)
		// and three splash sprites.
		c.gameOverWindowLose = Obj("GameOverLose", ui, false);
		c.percentLabel = Add<UILabel>("Percent", c.gameOverWindowLose.transform);
		retryButton = Button("BtnRetry", c.gameOverWindowLose.transform, c, "BtnReset");
		c.loseSprites = new[] { new Sprite { name = "splash1" }, new Sprite { name = "splash2" } };
		c.loseSpr = new UI2DSprite[3];
		for (int i = 0; i < c.loseSpr.Length; i++) {
			c.loseSpr[i] = Add<UI2DSprite>("LoseSplash" + i, c.gameOverWindowLose.transform);
			// Each splash grows from zero scale over 0.3 seconds once its tween is played.
			Tween<TweenScale>(c.loseSpr[i].gameObject, 0.3f).from = Vector3.zero;
		}

		// The win window starts hidden. Its label slides in from 300 above while fading in from
		// alpha 0, both over 0.5 seconds.
		c.gameOverWindowWin = Obj("GameOverWin", ui, false);
		c.winLabel = Add<UILabel>("WinLabel", c.gameOverWindowWin.transform);
		c.winTweenPos = Tween<TweenPosition>(c.winLabel.gameObject, 0.5f);
		c.winTweenPos.from = new Vector3(0f, 300f, 0f);
		c.winTweenAlpha = Tween<TweenAlpha>(c.winLabel.gameObject, 0.5f);
		c.winTweenAlpha.from = 0f;
		// Play clicks this after a level. It calls ResetGameAfterWin.
		nextButton = Button("BtnNext", c.gameOverWindowWin.transform, c, "ResetGameAfterWin");

		c.secondChanceWindow = Obj("SecondChanceWindow", ui, false);
		// A 5-second countdown that empties the timer sprite's fill.
		c.tweenFill = Tween<TweenFill>(Add<UI2DSprite>("Timer", c.secondChanceWindow.transform).gameObject, 5f);
		c.tweenFill.to = 0f;
		// When the countdown finishes it calls SecondChanceDeclined, the same method as the No
		// Thanks button, so waiting has the same effect as declining.
		c.tweenFill.onFinished.Add(new EventDelegate(c, "SecondChanceDeclined"));
		secondChance = c.slimeRoadSecondChanceTBI = Add<SlimeRoadSecondChanceTBI>("BtnSecondChance", c.secondChanceWindow.transform);
		secondChance.itemIndex = 12;
		secondChance.rewardType = TypeOfReward.Video;
		noThanksButton = Button("BtnNoThanks", c.secondChanceWindow.transform, c, "SecondChanceDeclined");

		c.buttonsContainer = Obj("Buttons", ui);
		ballsButton = Button("BtnBalls", c.buttonsContainer.transform, c, "OpenShopBalls");
		roadsButton = Button("BtnRoads", c.buttonsContainer.transform, c, "OpenShopRoads");
		// The shop panel and both item lists start hidden. The Balls and Roads buttons call
		// OpenShopBalls and OpenShopRoads, and Close calls CloseShops.
		c.selectBallsAndRoads = Obj("Select", ui, false);
		c.selectSV = Add<UIScrollView>("ScrollView", c.selectBallsAndRoads.transform);
		c.selectBalls = Obj("Balls", c.selectSV.transform, false);
		c.selectRoads = Obj("Roads", c.selectSV.transform, false);
		Button("BtnClose", c.selectBallsAndRoads.transform, c, "CloseShops");
		// Three ball items. The first two are unlocked, and the third unlocks at level 5.
		balls = c.ballsInShop = new[] {
			Item(c.selectBalls, SlimeRoad_SelectItem_Type.Ball, 0, SlimeRoad_ColorSettings_Type.Basic, 0),
			Item(c.selectBalls, SlimeRoad_SelectItem_Type.Ball, 1, SlimeRoad_ColorSettings_Type.Neon, 0),
			Item(c.selectBalls, SlimeRoad_SelectItem_Type.Ball, 2, SlimeRoad_ColorSettings_Type.Basic, 5),
		};
		roads = c.roadsInShop = new[] {
			Item(c.selectRoads, SlimeRoad_SelectItem_Type.Road, 0, SlimeRoad_ColorSettings_Type.Basic, 0),
			Item(c.selectRoads, SlimeRoad_SelectItem_Type.Road, 1, SlimeRoad_ColorSettings_Type.Neon, 0),
		};
		// Only the neon road item gets a target model index and its own cyan ring material with
		// stronger emission.
		roads[1].targetModelIndex = 1;
		roads[1].neonRingMaterial = Mat("NeonRing", new Color(0f, 1f, 1f));
		roads[1].neonRingMaterial.SetColor("_EmissionColor", new Color(0f, 2f, 2f));
	}

	/// <summary>
	/// A level above 0 locks the item behind LevelReached with that level as unlockValue; 0 means
	/// no lock. Clicking the item runs its SelectThis.
	/// </summary>
	static SlimeRoad_SelectItem Item(GameObject shop, SlimeRoad_SelectItem_Type type, int index, SlimeRoad_ColorSettings_Type look, int level)
	{
		SlimeRoad_SelectItem item = Add<SlimeRoad_SelectItem>(type + "_" + index, shop.transform);
		item.itemType = type;
		item.itemIndex = index;
		item.slimeRoad_ColorSettings_Type = look;
		item.type = level > 0 ? SlimeRoad_SelectItem_LockType.LevelReached : SlimeRoad_SelectItem_LockType.None;
		item.unlockValue = level;
		item.colorUnlocked = Color.white;
		item.colorLocked = Color.gray;
		item.spriteBall = Add<UI2DSprite>("Sprite", item.transform);
		item.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(item, "SelectThis"));
		return item;
	}

	/// <summary>The controller's streak tiers: a private serialized field of an internal class, which
	/// the scene holds as data.</summary>
	static void SetStreaks(SlimeRoad_Controller c, params (int min, string text, float multiplier)[] tiers)
	{
		// The field's array element type is found at run time, and the array is built by
		// reflection. Activator.CreateInstance with true also allows a non-public constructor.
		// Type.GetField with a bare name finds only public fields, so minValue, textStreak and
		// multiplier must be public on the element type.
		FieldInfo field = typeof(SlimeRoad_Controller).GetField("streakInfo", BindingFlags.Instance | BindingFlags.NonPublic);
		Type type = field.FieldType.GetElementType();
		Array array = Array.CreateInstance(type, tiers.Length);
		for (int i = 0; i < tiers.Length; i++) {
			object tier = Activator.CreateInstance(type, true);
			type.GetField("minValue").SetValue(tier, tiers[i].min);
			type.GetField("textStreak").SetValue(tier, tiers[i].text);
			type.GetField("multiplier").SetValue(tier, tiers[i].multiplier);
			array.SetValue(tier, i);
		}
		field.SetValue(c, array);
	}

	static GameObject PartPrefab(string name, SlimeRoad_Part_Type type, float length, float speed, params Material[] mats)
	{
		GameObject go = Prefab(name);
		SlimeRoad_Part part = go.AddComponent<SlimeRoad_Part>();
		part.type = type;
		part.partLength = length;
		part.partSpeedProgress = speed;
		part.distanceTake = 0.1f;
		part.maxDistanceLose = 0.25f;
		part.speedMoveRing = 0.4f;
		// With no materials the part has only its settings: no mesh, renderer or MeshCollider.
		if (mats.Length == 0) return go;
		part.mf = go.AddComponent<MeshFilter>();
		// A 0.9 by 0.2 quad with vertices but no triangles. The mesh is assigned before
		// CalculateVertexInfo is called on the part.
		part.mf.sharedMesh = new Mesh { vertices = new[] { new Vector3(-0.45f, 0f, 0f), new Vector3(0.45f, 0f, 0f), new Vector3(-0.45f, 0f, 0.2f), new Vector3(0.45f, 0f, 0.2f) } };
		part.CalculateVertexInfo();
		part.mr = go.AddComponent<MeshRenderer>();
		part.mr.sharedMaterials = mats;
		part.mc = go.AddComponent<MeshCollider>();
		return go;
	}

	static GameObject RingPrefab(Material material)
	{
		GameObject go = Prefab("Ring");
		SlimeRoad_Ring ring = go.AddComponent<SlimeRoad_Ring>();
		// Ring children are made with Prefab, so they stay with the prefab rather than appearing
		// in the scene.
		ring.ringCenter = Prefab("Center", go.transform).transform;
		ring.ringCenter.localPosition = new Vector3(0f, 0.25f, 0f);
		GameObject model = Prefab("Model", go.transform);
		ring.reveal = Tween<TweenScale>(model, 0.3f);
		ring.reveal.from = Vector3.zero;
		ring.tweenScale_BreakRing2 = Tween<TweenScale>(model, 0.5f);
		ring.tweenScale_BreakRing2.to = Vector3.zero;
		ring.takeObjects = Prefab("Take", go.transform);
		ring.to_slime = Prefab("Slime", model.transform);
		ring.to_crystal = Prefab("Crystal", model.transform);
		ring.to_crystal.AddComponent<Rigidbody>();
		ring.to_crystal.AddComponent<SlimeRoad_RandomRotation>();
		ring.parts = new Rigidbody[4];
		ring.tweensPos_breakRing3 = new TweenPosition[4];
		ring.tweensScale_breakRing3 = new TweenScale[4];
		for (int i = 0; i < 4; i++) {
			GameObject piece = Prefab("Piece" + i, model.transform);
			// Places the four pieces on a 0.25-radius circle centred 0.25 up. For example, i = 0
			// gives (0, 0.5, 0), i = 1 gives (-0.25, 0.25, 0), i = 2 gives (0, 0, 0) and i = 3
			// gives (0.25, 0.25, 0).
			Vector3 at = Quaternion.Euler(0f, 0f, 90f * i) * new Vector3(0f, 0.25f, 0f) + new Vector3(0f, 0.25f, 0f);
			piece.transform.localPosition = at;
			ring.parts[i] = piece.AddComponent<Rigidbody>();
			// Kinematic, so the pieces keep their places until something turns physics on for
			// them.
			ring.parts[i].isKinematic = true;
			piece.AddComponent<MeshRenderer>().sharedMaterial = material;
			ring.tweensPos_breakRing3[i] = Tween<TweenPosition>(piece, 0.5f);
			ring.tweensPos_breakRing3[i].from = at;
			ring.tweensScale_breakRing3[i] = Tween<TweenScale>(piece, 0.5f);
			ring.tweensScale_breakRing3[i].to = Vector3.zero;
		}
		// Called only after all four position and scale tweens exist.
		ring.BreakRing3_ChangeTweens();
		ring.crystalSound = AudioClip.Create("crystalRing", 0.4f);
		return go;
	}

	static GameObject TargetPrefab()
	{
		GameObject go = Prefab("Target");
		// Both the target and its board are on Ignore Raycast, like the ball.
		go.layer = 2;
		SlimeRoad_Target target = go.AddComponent<SlimeRoad_Target>();
		GameObject board = Prefab("Board", go.transform);
		board.layer = 2;
		// The trigger is on the moving board itself. Frame finds this box with
		// GetComponentInChildren and tests the ball's position against its bounds.
		BoxCollider box = board.AddComponent<BoxCollider>();
		box.size = new Vector3(1.6f, 0.4f, 1.2f);
		box.isTrigger = true;
		// The board ping-pongs between x = -0.4 and x = 0.4 every 2 seconds.
		target.tweenPos = Tween<TweenPosition>(board, 2f);
		target.tweenPos.style = UITweener.Style.PingPong;
		target.tweenPos.from = new Vector3(-0.4f, 0f, 0f);
		target.tweenPos.to = new Vector3(0.4f, 0f, 0f);
		target.centerPoint = Prefab("Center", board.transform).transform;
		GameObject blot = Prefab("Blot", board.transform);
		blot.SetActive(false);
		// The blot starts inactive. BlotPrefab adds its components and returns the same object.
		target.blot = BlotPrefab(blot).transform;
		target.colorMaterial = Mat("Target", Color.white);
		// Distance tiers 100, 250, 500 and 100000, with money falling from 30 to 5.
		target.rewardInfos = new[] {
			Reward(100, "Perfect!", 30, new Color(1f, 0.8f, 0f)),
			Reward(250, "Great!", 20, new Color(0.3f, 1f, 0.3f)),
			Reward(500, "Good!", 10, new Color(0.3f, 0.7f, 1f)),
			Reward(100000, "Nice", 5, Color.white),
		};
		// Two target models on the board.
		target.targetModels = new[] { Prefab("Model0", board.transform), Prefab("Model1", board.transform) };
		return go;
	}

	static SlimeRoad_Target_Reward Reward(int distance, string text, int money, Color color)
	{
		return new SlimeRoad_Target_Reward { distanceToResult = distance, textScore = text, money = money, color = color };
	}

	/// <summary>
	/// Adds the Blot and its SpriteRenderer to the given object instead of creating a new one.
	/// </summary>
	static GameObject BlotPrefab(GameObject go)
	{
		Blot blot = go.AddComponent<Blot>();
		blot.spriteRenderer = go.AddComponent<SpriteRenderer>();
		blot.blotSprites = new[] { new Sprite { name = "blot1" }, new Sprite { name = "blot2" } };
		return go;
	}

	static GameObject ParticlePrefab(string name)
	{
		GameObject go = Prefab(name);
		// Two particle systems: one on the prefab and one on its "Sparks" child.
		go.AddComponent<SlimeRoad_ParticleRingTake>().particleSystems = new[] { go.AddComponent<ParticleSystem>(), Prefab("Sparks", go.transform).AddComponent<ParticleSystem>() };
		return go;
	}

	static GameObject RewardPrefab(string name, bool particles)
	{
		GameObject go = Prefab(name);
		SlimeRoad_Reward reward = go.AddComponent<SlimeRoad_Reward>();
		reward.rewardLabel_streak = Prefab("Streak", go.transform).AddComponent<UILabel>();
		reward.rewardLabel_value = Prefab("Value", go.transform).AddComponent<UILabel>();
		// Every reward rises 200 over 1.5 seconds and then calls EndTween. Only the after-target
		// reward (true at the call) also gets particles.
		TweenPosition rise = go.AddComponent<TweenPosition>();
		rise.to = new Vector3(0f, 200f, 0f);
		rise.duration = 1.5f;
		rise.onFinished.Add(new EventDelegate(reward, "EndTween"));
		if (particles) go.AddComponent<SlimeRoad_ParticleRingTake>().particleSystems = new[] { go.AddComponent<ParticleSystem>() };
		return go;
	}

	static SlimeRoad_ColorSettings_ColorSetting Theme(Color ball, Color road0, Color road1)
	{
		// The take-ring colours reuse the theme's ball colour and its two road colours, in that
		// order.
		return new SlimeRoad_ColorSettings_ColorSetting { ballColor = ball, road = new[] { road0, road1 }, takeRing = new[] { ball, road0, road1 } };
	}

	static MaterialsArray Materials(string look)
	{
		// For example, "Neon" gives NeonRoad0, NeonRoad1, NeonGlow0 and NeonGlow1.
		return new MaterialsArray { materials = new[] { Mat(look + "Road0", Color.white), Mat(look + "Road1", Color.white), Glow(look + "Glow0"), Glow(look + "Glow1") } };
	}

	static Material Glow(string name)
	{
		Material m = Mat(name, Color.white);
		// Names starting with "Neon" get a bright cyan emission (0, 1.5, 2). Others, such as
		// "BasicGlow0", get mid grey.
		m.SetColor("_EmissionColor", name.StartsWith("Neon") ? new Color(0f, 1.5f, 2f) : new Color(0.5f, 0.5f, 0.5f));
		return m;
	}

	static Material Mat(string name, Color color)
	{
		// Unlike the SR scene's helper, this one sets no emission. Callers that need a glow set it
		// themselves.
		return new Material((Shader)null) { name = name, color = color };
	}

	static T Tween<T>(GameObject go, float duration) where T : UITweener
	{
		T tween = go.AddComponent<T>();
		tween.duration = duration;
		// Added disabled so the tween does not run until the game enables or plays it.
		tween.enabled = false;
		return tween;
	}

	static GameObject Button(string name, Transform parent, MonoBehaviour target, string method)
	{
		UIButton button = Add<UIButton>(name, parent);
		// The click calls the method by name on the target.
		button.onClick.Add(new EventDelegate(target, method));
		return button.gameObject;
	}

	// ---- playing --------------------------------------------------------------------------------

	/// <summary>The next ring ahead of the ball that is still to be judged.</summary>
	public SlimeRoad_Ring NextRing()
	{
		// Walks road.parts in list order. It skips the ball's current part, missing parts, parts
		// without a ring and rings whose object is inactive, and returns the first that remains.
		// It returns null when none is left.
		foreach (SlimeRoad_Part part in road.parts)
			if (part != ball.curPart && part != null && part.ring != null && part.ring.gameObject.activeSelf) return part.ring;
		return null;
	}

	/// <summary>One frame of play. A finger held on the screen steers the ball at the next ring, off by
	/// `miss` toward the road's middle; when the finger nears the screen's edge it is lifted and put down
	/// in the middle again. When the ball falls into the target, the host delivers the trigger.</summary>
	public void Frame(float miss = 0f)
	{
		SlimeRoad_Ring ring = NextRing();
		if (ring != null) {
			// Shifts the aim by miss toward the road's middle. For example, a ring centre at x =
			// 0.2 with positive local x and miss 0.05 gives aim 0.15. Mathf.Sign(0) is 1, so a
			// centred ring is shifted toward negative x.
			float aim = ring.ringCenter.position.x - Mathf.Sign(ring.transform.localPosition.x) * miss;
			// The gap is scaled by maxMoveX and capped per frame. With aim 0.15 and ball target at
			// 0.08: 0.07 / 0.35 = 0.2, capped to 0.05.
			float step = Mathf.Clamp((aim - ball.targetPosition.position.x) / ball.maxMoveX, -controller.maxRotateSpeed * Dt, controller.maxRotateSpeed * Dt);
			// Converts the step into screen fraction. 0.05 / (300 × 1/60) moves fingerX by 0.01.
			fingerX += step / (controller.rotateSpeed * Dt);
		}
		// Near an edge the finger is lifted, with no touches this frame, and fingerX returns to
		// the middle for the next frame.
		if (fingerX < 0.05f || fingerX > 0.95f) {
			fingerX = 0.5f;
			Host.SetTouches();
		} else {
			// A single touch and a matching mouse move at the same point, 400 pixels up the
			// screen.
			Host.SetTouches(new Touch { position = new Vector2(fingerX * Screen.width, 400f) });
			Host.MouseMove(new Vector3(fingerX * Screen.width, 400f, 0f));
		}
		Host.Step(Dt);

		// Only in the jump-into-target state. OnTriggerEnter is sent on every frame that the
		// ball's position lies inside the board's box bounds.
		if (controller.state == SlimeRoad_Controller_State.S5_JumpInTarget && SlimeRoad_Target.Instance != null
			&& SlimeRoad_Target.Instance.GetComponentInChildren<BoxCollider>().bounds.Contains(ball.transform.position))
			SlimeRoad_Target.Instance.SendMessage("OnTriggerEnter", ballCollider);
	}

	/// <summary>Plays frames until the condition holds or the time is up; says whether it held.</summary>
	public bool PlayUntil(Func<bool> done, float miss = 0f, float maxSeconds = 60f)
	{
		// done is checked before each frame, so a condition that already holds plays no frame. 60
		// seconds is about 3600 frames, with one last check after the time is up.
		for (float t = 0f; t < maxSeconds; t += Dt) {
			if (done()) return true;
			Frame(miss);
		}
		return done();
	}

	/// <summary>Plays one level with scripted input and prints what the game shows.</summary>
	public static void Play()
	{
		SlimeRoadScene s = Current;
		SlimeRoad_Controller c = s.controller;
		Console.WriteLine("slimeroad: level " + c.labelCurLevel.text + " -> " + c.labelNextLevel.text + ", goal " + c.scoreToEndLevel
			+ " rings, " + s.road.parts.Count + " parts ahead, tap to go shown " + s.tapToGo.activeSelf);
		Host.Click(s.tapToGo);
		Console.WriteLine("slimeroad: tapped, state " + c.state);
		// The default miss of 0 aims straight at each ring's centre.
		s.PlayUntil(() => c.state == SlimeRoad_Controller_State.S5_JumpInTarget);
		Console.WriteLine("slimeroad: jumps at the target with score " + c.currentScore + ", streak " + c.currentStreak
			+ ", progress bar " + c.progressBar.fillAmount.ToString("0.00"));
		// Allows up to 10 more seconds for the jump into the target to end the level.
		s.PlayUntil(() => c.state == SlimeRoad_Controller_State.S6_End, 0f, 10f);
		// Runs another second so that the end windows and reward labels appear before they are
		// read.
		Host.Run(1f);
		// May be null. The reward line is printed only when one was found.
		SlimeRoad_Reward reward = c.rewardsParent.GetComponentInChildren<SlimeRoad_Reward>();
		Console.WriteLine("slimeroad: window shown: " + (c.gameOverWindowWin.activeSelf ? "win '" + c.winLabel.text + "'" : c.gameOverWindowLose.activeSelf ? "lose '" + c.percentLabel.text + "'" : "none"));
		if (reward != null) Console.WriteLine("slimeroad: target reward " + reward.rewardLabel_streak.text + " " + reward.rewardLabel_value.text);
		Console.WriteLine("slimeroad: coins " + PlayerPrefs.GetInt("RewardedVideoController_Coins") + ", crystals " + Pet.CustomCurrencyData.Instance.currentValue
			+ ", SlimeRoad_CurrentLevel = " + PlayerPrefs.GetInt("SlimeRoad_CurrentLevel"));
		// The Next button sits in the win window and calls ResetGameAfterWin. The line after it
		// shows the level and goal the reset produced.
		Host.Click(s.nextButton);
		Console.WriteLine("slimeroad: next: level " + c.labelCurLevel.text + ", goal " + c.scoreToEndLevel + ", tap to go shown " + s.tapToGo.activeSelf);
	}
}
