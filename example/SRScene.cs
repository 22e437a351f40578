/*
 * Builds the SR mini-game's objects in code and plays one level of it with scripted input. Build
 * makes a fresh object tree under one root, stores the instance in the static Current, and wires
 * the controller, ball, colour themes, camera mover and cube generator before handing the road
 * generator to BuildGenerator. BuildGenerator fills the generator from small factory helpers: ring
 * conditions come from the condition enum's names, and road presets come from hand-written
 * platforms. Play needs Build to have run first. It reads the level config, clicks tap-to-go, runs
 * the host until the ball overlaps the target's trigger, delivers that trigger itself, and prints
 * the reward, state, coins and saved level.
 */
using System;
using System.Linq;
using UnityEngine;
using static SceneKit;
using C = SR_RoadGenerator_Colors;
using RC = SR_RoadGenerator_RingsCondition;
using R = SR_Ring_Type;

/// <summary>
/// The SR scene ("SR"), loaded additively by the hub: the controller, road generator with its part,
/// ring and target prefabs and road presets, the ball, camera, colour themes and side cubes.
/// </summary>
public class SRScene
{
	/// <summary>
	/// Replaced on every Build. Play and the instance helpers below read it, so they act on the
	/// most recently built scene.
	/// </summary>
	public static SRScene Current;

	/// <summary>
	/// References kept after Build so that Play and the helpers can inspect and drive the running
	/// game.
	/// </summary>
	public SR_Controller controller;
	public SR_RoadGenerator generator;
	public SR_Ball ball;
	/// <summary>
	/// Its radius (0.08) is also the sphere radius that BallInTarget tests. It is the collider
	/// passed to the target in HitTarget.
	/// </summary>
	public SphereCollider ballCollider;
	public GameObject tapToGo;
	public Transform rewardsParent;

	/// <summary>Ring colours by SR_RoadGenerator_Colors.</summary>
	public static readonly Color[] RingColors = { new Color(1f, 0.2f, 0.2f), new Color(0.2f, 0.9f, 0.3f), new Color(0.2f, 0.4f, 1f), new Color(1f, 0.8f, 0.1f) };
	/// <summary>
	/// Shared by the ball's material and by both colour themes, so the ball keeps the same colour
	/// whichever theme is used.
	/// </summary>
	public static readonly Color BallColor = new Color(0.95f, 0.95f, 0.95f);

	/// <summary>
	/// Every call creates a new "SR" root with its own UI child and a new Current, so objects from
	/// earlier builds are not reused.
	/// </summary>
	public static void Build()
	{
		// Current is assigned before any part is filled, so it already points at the instance
		// being built.
		var s = Current = new SRScene();
		Transform root = Obj("SR").transform;
		Transform ui = Obj("SR UI", root).transform;

		s.controller = Add<SR_Controller>("SR_Controller", root);
		SR_Controller c = s.controller;
		c.rotateSpeed = 60f;
		c.maxRotateSpeed = 4f;
		c.labelCurLevel = Add<UILabel>("LevelLabel", ui);
		// The window starts inactive. The same object is the controller's tap-to-go window and the
		// object Play clicks; its button runs GameTap.
		s.tapToGo = c.tapToGoWindow = Obj("TapToGo", ui, false);
		EventDelegate.Add(s.tapToGo.AddComponent<UIButton>().onClick, c.GameTap);
		// Shared with the controller, which parents reward labels here; LastReward searches this
		// object's children.
		s.rewardsParent = c.rewardsParent = Obj("Rewards", ui).transform;
		c.particleRingTakePrefab = ParticlePrefab("ParticleRingTake");
		c.rewardPrefab = RewardPrefab("Reward", true);
		c.rewardAfterTargetPrefab = RewardPrefab("RewardAfterTarget", false);
		// Unlike the ring reward, the after-target reward gets no rise tween. Instead it gets a
		// particle component holding one particle system on the same object.
		c.rewardAfterTargetPrefab.AddComponent<SR_ParticleRingTake>().particleSystems = new[] { c.rewardAfterTargetPrefab.AddComponent<ParticleSystem>() };

		s.ball = Add<SR_Ball>("Ball", root);
		s.ball.jumpVector = new Vector3(0f, -0.5f, 2f);
		s.ball.mr = s.ball.gameObject.AddComponent<MeshRenderer>();
		s.ball.mr.sharedMaterial = Mat("Ball", BallColor);
		s.ballCollider = s.ball.gameObject.AddComponent<SphereCollider>();
		// A small sphere. BallInTarget overlaps with this radius, so changing it changes when the
		// ball counts as on the target.
		s.ballCollider.radius = 0.08f;

		SR_ColorSettings colors = Add<SR_ColorSettings>("SR_ColorSettings", root);
		// Two themes with the same ball colour. They differ only in the pair of road colours.
		colors.colorSettings = new[] {
			new SlimeRoad_ColorSettings_ColorSetting { ballColor = BallColor, road = new[] { new Color(0.3f, 0.3f, 0.35f), new Color(0.4f, 0.4f, 0.45f) } },
			new SlimeRoad_ColorSettings_ColorSetting { ballColor = BallColor, road = new[] { new Color(0.35f, 0.25f, 0.4f), new Color(0.45f, 0.35f, 0.5f) } },
		};

		Camera camera = Add<Camera>("SR Camera", root);
		SR_CameraMoveController cam = Add<SR_CameraMoveController>("SR_CameraMoveController", root);
		cam.cameraTransform = camera.transform;
		cam.offset = new Vector3(0f, 0f, -1f);

		SR_CubesGenerator cubes = Add<SR_CubesGenerator>("SR_CubesGenerator", root);
		cubes.cubesParent = Obj("Cubes", root).transform;
		cubes.cubePrefab = Prefab("Cube");
		cubes.cubePrefab.AddComponent<MeshRenderer>();
		cubes.cubePrefab.AddComponent<SR_RandomRotation>().customAxis = new Vector3(20f, 35f, 0f);

		s.generator = Add<SR_RoadGenerator>("SR_RoadGenerator", root);
		// Runs last, after the controller, ball, colour settings, camera and cubes exist.
		BuildGenerator(s.generator, root);
	}

	/// <summary>The generator's prefabs, materials, ring conditions and road presets.</summary>
	static void BuildGenerator(SR_RoadGenerator g, Transform root)
	{
		g.partsParent = Obj("Parts", root).transform;
		// Two grey road materials. Mat also gives each a grey emission colour.
		g.mats = new[] { Mat("Road_0", Color.gray), Mat("Road_1", Color.gray) };
		// One material per ring colour, numbered from 1. For example, i = 0 gives "Color_01" and i
		// = 3 gives "Color_04".
		g.colorsMaterials_settings = RingColors.Select((c, i) => Mat("Color_0" + (i + 1), c)).ToArray();
		g.cameraPositionsOffset = new Vector3(0f, 0.6f, -1f);
		g.partPrefab = PartPrefab("Part", SR_Part_Type.Basic);
		g.partJumperPrefab = PartPrefab("PartJumper", SR_Part_Type.JumpToNext);
		// The last argument is the number of materials on the ring's renderer: the selector gets
		// two, the ball and coin rings get one each.
		g.ringBallPrefab = RingPrefab("RingBall", SR_Ring_Type.Ball, 1);
		g.ringSelectorPrefab = RingPrefab("RingSelector", SR_Ring_Type.Selector, 2);
		g.ringCoinPrefab = RingPrefab("RingCoin", SR_Ring_Type.Coin, 1);
		g.targetPrefab = TargetPrefab();

		// One entry a condition, read from its name: RC_0110 puts rings in lanes 1 and 2, _Move moves them.
		g.ringscondition_settings = Enum.GetNames(typeof(SR_RoadGenerator_RingsCondition)).Select(n => new SR_RoadGenerator_RingsCondition_Settings {
			bools = n.Split('_')[1].Select(ch => ch == '1').ToArray(),
			isMove = n.EndsWith("_Move"),
		}).ToArray();

		// The config is a component on a child of the generator. levelConfig points at the same
		// object, so both fields name one SlimeConfig.
		g.generatedConfig = Add<SlimeConfig>("GeneratedConfig", g.transform);
		g.levelConfig = g.generatedConfig;
		// By the naming rule, RC_000 gives three false lane flags, so this platform has no ring
		// lanes.
		g.emptyPlatform = Platform(R.Ball, RC.RC_000);
		// Preset 0 starts every road; its rings begin at its fourth platform (the road's sixth part).
		g.rf_presets = new[] {
			Preset(Platform(R.Ball, RC.RC_000), Platform(R.Ball, RC.RC_000),
				Platform(R.Ball, RC.RC_000),
				Platform(R.Ball, RC.RC_010, C.Color_01, C.Color_01, C.Color_01),
				Platform(R.Selector, RC.RC_010, C.Color_02, C.Color_02, C.Color_02),
				RandomColors(Platform(R.Ball, RC.RC_111), false),
				Platform(R.Coin, RC.RC_010, C.Color_01, C.Color_01, C.Color_01),
				RandomColors(Platform(R.Ball, RC.RC_101), true),
				Platform(R.Selector, RC.RC_100_Move, C.Color_03, C.Color_03, C.Color_03),
				Platform(R.Ball, RC.RC_0110, C.Color_01, C.Color_02, C.Color_03, C.Color_04)),
			Preset(RandomColors(Platform(R.Ball, RC.RC_111), false),
				Platform(R.Coin, RC.RC_001, C.Color_01, C.Color_01, C.Color_01),
				Platform(R.Ball, RC.RC_1111, C.Color_04, C.Color_03, C.Color_02, C.Color_01),
				Platform(R.Selector, RC.RC_011, C.Color_03, C.Color_01, C.Color_01),
				RandomColors(Platform(R.Ball, RC.RC_110), true),
				Platform(R.Coin, RC.RC_010_Move, C.Color_02, C.Color_02, C.Color_02),
				RandomColors(Platform(R.Ball, RC.RC_111), true),
				Platform(R.Ball, RC.RC_000),
				Platform(R.Ball, RC.RC_1001, C.Color_01, C.Color_01, C.Color_01, C.Color_01),
				Platform(R.Coin, RC.RC_100, C.Color_01, C.Color_01, C.Color_01)),
		};
	}

	/// <summary>
	/// With no colours given, params yields an empty array. The presets pass one colour per lane:
	/// three for three-digit conditions and four for four-digit ones.
	/// </summary>
	static SlimeConfig.Platform Platform(SR_Ring_Type type, SR_RoadGenerator_RingsCondition condition, params SR_RoadGenerator_Colors[] colors)
	{
		return new SlimeConfig.Platform { ringType = type, ringsCondition = condition, colors = colors };
	}

	/// <summary>A platform whose three lanes get one random colour, or three different ones.</summary>
	static SlimeConfig.Platform RandomColors(SlimeConfig.Platform p, bool oneColor)
	{
		// Exactly one of the two flags is set. true selects one shared random colour, false
		// selects three different ones.
		p.isRandomColor = oneColor;
		p.isRandomColors = !oneColor;
		return p;
	}

	static SR_RoadGenerator_RoadsFragmentsPresets Preset(params SlimeConfig.Platform[] platforms)
	{
		return new SR_RoadGenerator_RoadsFragmentsPresets { platformsPreset = platforms };
	}

	/// <summary>
	/// The material has no shader; only its name and colours matter here. Emission is the colour
	/// scaled by 0.8 in every channel: Color.gray (0.5, 0.5, 0.5, 1) becomes (0.4, 0.4, 0.4, 0.8).
	/// </summary>
	static Material Mat(string name, Color color)
	{
		var m = new Material((Shader)null) { name = name, color = color };
		m.SetColor("_EmissionColor", color * 0.8f);
		return m;
	}

	/// <summary>A road part: a 0.6 wide, 0.2 long quad whose start edge (z = 0) joins the previous part.</summary>
	static GameObject PartPrefab(string name, SR_Part_Type type)
	{
		GameObject go = Prefab(name);
		SR_Part part = go.AddComponent<SR_Part>();
		part.type = type;
		part.mf = go.AddComponent<MeshFilter>();
		// Two triangles (0,2,1 and 2,3,1) cover the quad, which spans x from -0.3 to 0.3 and z
		// from 0 to 0.2.
		part.mf.sharedMesh = new Mesh { vertices = new[] { new Vector3(-0.3f, 0f, 0f), new Vector3(0.3f, 0f, 0f), new Vector3(-0.3f, 0f, 0.2f), new Vector3(0.3f, 0f, 0.2f) }, triangles = new[] { 0, 2, 1, 2, 3, 1 } };
		// Only the two start-edge vertices (indices 0 and 1) are listed, each with its x offset of
		// ±0.3 from the centre line.
		part.verticesInfo = new System.Collections.Generic.List<SR_RoadGenerator_VertexInfo> {
			new SR_RoadGenerator_VertexInfo { vertexIndex = 0, delta = new Vector3(-0.3f, 0f, 0f) },
			new SR_RoadGenerator_VertexInfo { vertexIndex = 1, delta = new Vector3(0.3f, 0f, 0f) },
		};
		part.mr = go.AddComponent<MeshRenderer>();
		part.mr.sharedMaterial = Mat(name, Color.gray);
		// Lane x offsets: three lanes 0.2 apart around the centre, or four lanes 0.2 apart whose
		// outer ones sit on the part's edges at ±0.3.
		part.offsets_X_For3Colors = new[] { -0.2f, 0f, 0.2f };
		part.offsets_X_For4Colors = new[] { -0.3f, -0.1f, 0.1f, 0.3f };
		return go;
	}

	static GameObject RingPrefab(string name, SR_Ring_Type type, int materials)
	{
		GameObject go = Prefab(name);
		SR_Ring ring = go.AddComponent<SR_Ring>();
		ring.ringType = type;
		ring.ringCenter = Obj("Center", go.transform).transform;
		// The centre sits 0.1 above the ring's origin.
		ring.ringCenter.localPosition = new Vector3(0f, 0.1f, 0f);
		ring.takeObjects = Obj("TakeObjects", go.transform);
		ring.mr = ring.takeObjects.AddComponent<MeshRenderer>();
		// One white material per slot, named after the prefab. For example, "RingSelector" with 2
		// gives RingSelector_0 and RingSelector_1.
		ring.mr.sharedMaterials = Enumerable.Range(0, materials).Select(i => Mat(name + "_" + i, Color.white)).ToArray();
		return go;
	}

	static GameObject ParticlePrefab(string name)
	{
		GameObject go = Prefab(name);
		go.AddComponent<SR_ParticleRingTake>().particleSystems = new[] { go.AddComponent<ParticleSystem>() };
		return go;
	}

	/// <summary>A reward label; the ring reward floats up and removes itself when its tween ends.</summary>
	static GameObject RewardPrefab(string name, bool tween)
	{
		GameObject go = Prefab(name);
		SR_Reward reward = go.AddComponent<SR_Reward>();
		reward.rewardLabel_streak = Add<UILabel>("Streak", go.transform);
		reward.rewardLabel_value = Add<UILabel>("Value", go.transform);
		if (tween) {
			TweenPosition tp = go.AddComponent<TweenPosition>();
			tp.to = new Vector3(0f, 100f, 0f);
			// The tween's finish calls the reward's EndTween by name, so this only works if that
			// method exists on SR_Reward.
			EventDelegate.Add(tp.onFinished, new EventDelegate(reward, "EndTween"));
		}
		return go;
	}

	/// <summary>The target: a trigger over the platform that slides sideways, with its centre and blot.</summary>
	static GameObject TargetPrefab()
	{
		GameObject go = Prefab("Target");
		SR_Target t = go.AddComponent<SR_Target>();
		BoxCollider trigger = go.AddComponent<BoxCollider>();
		trigger.isTrigger = true;
		// The trigger is on the target's root and is 1.8 wide, three times a 0.6 road part. It
		// does not move with the sliding platform child below.
		trigger.size = new Vector3(1.8f, 0.1f, 0.8f);
		GameObject platform = Obj("Platform", go.transform);
		t.tweenPos = platform.AddComponent<TweenPosition>();
		// The platform child ping-pongs between x = -0.3 and x = 0.3 every 1.5 seconds.
		t.tweenPos.from = new Vector3(-0.3f, 0f, 0f);
		t.tweenPos.to = new Vector3(0.3f, 0f, 0f);
		t.tweenPos.duration = 1.5f;
		t.tweenPos.style = UITweener.Style.PingPong;
		t.centerPoint = Obj("Center", platform.transform).transform;
		t.blot = Obj("Blot", platform.transform, false).transform;
		Blot blot = t.blot.gameObject.AddComponent<Blot>();
		blot.spriteRenderer = t.blot.gameObject.AddComponent<SpriteRenderer>();
		// A single sprite cut from a blank 4 by 4 texture.
		blot.blotSprites = new[] { Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero) };
		t.colorMaterial = Mat("Target", Color.white);
		// Four tiers in rising distanceToResult order (30, 80, 150, 1000), with money falling from
		// 50 to 10.
		t.rewardInfos = new[] {
			new SR_Target_Reward { distanceToResult = 30, textScore = "Perfect!", money = 50, color = Color.yellow },
			new SR_Target_Reward { distanceToResult = 80, textScore = "Great!", money = 30, color = Color.green },
			new SR_Target_Reward { distanceToResult = 150, textScore = "Good", money = 20, color = Color.blue },
			new SR_Target_Reward { distanceToResult = 1000, textScore = "OK", money = 10, color = Color.white },
		};
		return go;
	}

	/// <summary>True once the ball's collider touches the target's trigger, as physics would report it.</summary>
	public bool BallInTarget()
	{
		// False until a target exists, so RunUntil keeps stepping while the road is still being
		// played.
		if (SR_Target.Instance == null) return false;
		// Asks physics for every collider within the ball's radius of its position. It is true
		// when the target's first BoxCollider, the trigger, is among them.
		return Physics.OverlapSphere(ball.transform.position, ballCollider.radius).Contains(SR_Target.Instance.GetComponent<BoxCollider>());
	}

	/// <summary>What physics does when the ball enters the target's trigger.</summary>
	public void HitTarget()
	{
		// SendMessage calls OnTriggerEnter on every component of the target object, with the
		// ball's collider as argument. It needs SR_Target.Instance to be set, which Play ensures
		// by calling it only after landing.
		SR_Target.Instance.gameObject.SendMessage("OnTriggerEnter", ballCollider);
	}

	/// <summary>The label of the last reward shown.</summary>
	public SR_Reward LastReward()
	{
		// Returns null when no SR_Reward exists under rewardsParent. Otherwise it returns the last
		// one in hierarchy order.
		return rewardsParent.GetComponentsInChildren<SR_Reward>().LastOrDefault();
	}

	/// <summary>Plays one level with scripted input and prints what the game shows.</summary>
	public static void Play()
	{
		SRScene s = Current;
		SlimeConfig config = s.generator.levelConfig;
		// Printed before the tap. It reads roads[0], so the config must already hold at least one
		// road.
		Console.WriteLine("sr: level " + s.controller.labelCurLevel.text + ", roads " + config.roads.Length + ", platforms a road " + config.roads[0].platforms.Length + ", tap to go shown " + s.tapToGo.activeSelf);
		Host.Click(s.tapToGo);
		// Steps the host until BallInTarget is true or 120 seconds of game time pass.
		bool landed = Host.RunUntil(s.BallInTarget, 120f);
		Console.WriteLine("sr: roads generated " + s.generator.howManyRoadsWasGenerated + ", ball on the target " + landed + ", rings taken " + s.controller.ringsTaken + ", ball colour " + s.ball.GetColor());
		// Without a landing there is no target reward to report, so the rest is skipped.
		if (!landed) return;
		// The host's physics does not fire the trigger, so the message is sent here once overlap
		// is seen.
		s.HitTarget();
		SR_Reward reward = s.LastReward();
		Console.WriteLine("sr: target reward '" + reward.rewardLabel_streak.text + "' " + reward.rewardLabel_value.text + ", state " + s.controller.state);
		Console.WriteLine("sr: coins " + HubScene.Current.coinsLabel.text + ", saved SR_Controller_CurrentLevel = " + PlayerPrefs.GetInt("SR_Controller_CurrentLevel"));
	}
}
