/*
 * Builds the Helix game in code and plays it with a scripted finger, computing the ball's vertical
 * fall itself. Build creates one HelixScene in Current and wires the game, ball, camera, block and
 * mesh generators, colours and UI windows to each other. During play, Frame adds gravity, uses
 * NextBlock and Top to find the ring below, uses PartAt and InSector to decide whether a part or a
 * gap lies under the ball, and snaps the ball onto a part before calling Collide. Player chooses a
 * turn from the same queries and moves the touch that fingerX tracks; PlayUntil alternates Player
 * and Frame.
 */
using System;
using System.Linq;
using UnityEngine;
using static SceneKit;

/// <summary>
/// The Helix scene ("Helix"), loaded additively by the hub: the tower with its ring builders, the
/// ball, the camera and the UI (level bar, win, lose and second-chance windows, ball select).
/// Physics is not simulated by the stand-in: Frame() does its part for the ball (gravity, landing on
/// the ring part under it, touching pick-ups) and Player() plays with touches.
/// </summary>
public class HelixScene
{
	public static HelixScene Current;

	/// <summary>
	/// Shared by the build (mesh height, check offset) and by the physics in Top, so changing
	/// either moves where the ball rests.
	/// </summary>
	public const float BallRadius = 0.25f, PartHeight = 0.3f;

	public HelixGame game;
	public HelixBall ball;
	public HelixCamera camera;
	public BlockGenerator blockGenerator;
	public HelixSecondChanceTBI secondChance;
	public HelixSelectBall[] selectBalls = new HelixSelectBall[2];
	public UIButton btnRetry, btnNext, btnNoThanks, btnCloseSelect;
	/// <summary>
	/// The x of the simulated touch; it starts at 0, so the first Player call lifts the finger and
	/// Lift recentres it.
	/// </summary>
	float fingerX;

	public static void Build()
	{
		var s = Current = new HelixScene();
		Transform root = Obj("Helix").transform;
		Transform world = Obj("HelixWorld", root).transform;
		Transform ui = Obj("HelixUI", root).transform;

		// Added without a parent, as are the block generator, mesh generator and colour settings.
		HelixGame g = s.game = Add<HelixGame>("HelixGame");
		g.helixGameObj = world.gameObject;
		g.helixGameObjUI = ui.gameObject;
		g.distanceBetweenBlocks = 2f;
		g.rotateObject = Obj("Tower", world).transform;
		g.cylinder = Obj("Cylinder", g.rotateObject).transform;
		g.cylinderPrefab = Prefab("CylinderPart");
		Add<MeshRenderer>("Mesh", g.cylinderPrefab.transform);
		g.rotateSpeed = 30000f;
		g.maxRotateSpeed = 540f;
		// With these constants this is -(0.15 + 0.25) = -0.4.
		g.offsetCheckHeight = -(PartHeight * 0.5f + BallRadius);
		g.rewardsParent = ui;
		g.rewardPrefab = RewardPrefab();
		g.crystalPrefab = BonusPrefab("Crystal", HelixBonus_Type.Crystal);
		// The crystal prefab carries HelixCrystal besides the HelixBonus set by BonusPrefab.
		g.crystalPrefab.AddComponent<HelixCrystal>();
		g.bonusImmortalPrefab = BonusPrefab("BonusImmortal", HelixBonus_Type.Immortal);
		g.soundImmortalBallDestroy = Audio(g.gameObject, "immortalDestroy");
		g.soundThrowBlock = Audio(Obj("SoundThrow", g.transform), "throwBlock");
		g.soundWin = Audio(Obj("SoundWin", g.transform), "win");
		g.fireworksParticles = new[] { Add<ParticleSystem>("Fireworks", world) };

		s.ball = BuildBall(world);
		g.ball = s.ball;
		s.camera = Add<HelixCamera>("HelixCamera", world);
		s.camera.gameObject.AddComponent<Camera>();
		s.camera.transform.localPosition = new Vector3(0f, 4.5f, -9f);
		s.camera.ball = s.ball.transform;
		s.camera.heightOffset = 3f;

		s.blockGenerator = BuildBlockGenerator();
		BuildColors(ui);
		BuildUI(s, g, ui);
	}

	static HelixBall BuildBall(Transform world)
	{
		HelixBall b = Add<HelixBall>("Ball", world);
		b.transform.localPosition = new Vector3(0f, 1.5f, -1.1f);
		b.rb = b.gameObject.AddComponent<Rigidbody>();
		b.models = new GameObject[2];
		for (int i = 0; i < b.models.Length; i++) {
			// currentModel and mr below point at model 0, the only one created with true.
			b.models[i] = Obj("Model_" + i, b.transform, i == 0);
			b.models[i].AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null) { name = "Ball_" + i };
		}
		b.currentModel = b.models[0];
		b.mr = b.models[0].GetComponent<MeshRenderer>();
		b.particleHit = Add<ParticleSystem>("ParticleHit", b.transform);
		b.particleFly = Add<ParticleSystem>("ParticleFly", b.transform);
		b.tweenScale = b.gameObject.AddComponent<TweenScale>();
		b.tweenScale.enabled = false;
		b.tweenScale.from = new Vector3(1.2f, 0.8f, 1.2f);
		b.tweenScale.duration = 0.2f;
		b.blotPrefab = Prefab("Blot");
		Blot blot = b.blotPrefab.AddComponent<Blot>();
		blot.spriteRenderer = b.blotPrefab.AddComponent<SpriteRenderer>();
		blot.blotSprites = new[] { new Sprite { name = "blot" } };
		blot.timeDestroy = 3f;
		b.soundHit = Audio(b.gameObject, "hit");
		b.forceUp = 240f;
		b.flyDistanceStartRed = 4.5f;
		b.flyDistanceEndRed = 8f;
		b.maxVelocityMagnitude = 12f;
		b.pf_startSize = 0.3f;
		b.pf_endSize = 0.8f;
		b.torqueMultiplier = 5f;
		b.isNeedVibrateOnHit = true;
		b.timeVibrateMS = 20;
		b.immortalTimeVibrateMS = 60;
		return b;
	}

	static BlockGenerator BuildBlockGenerator()
	{
		BlockGenerator bg = Add<BlockGenerator>("BlockGenerator");
		bg.anglePerUnit = 10;
		bg.typePart_Properties = new[] {
			new TypePart_Properties { typePart = TypePart.Empty, minAngleUnit = 4, maxAngleUnit = 7 },
			new TypePart_Properties { typePart = TypePart.Basic, minAngleUnit = 3, maxAngleUnit = 9, material = Mat("Basic", Color.white), material_original = Mat("BasicOriginal", Color.white) },
			new TypePart_Properties { typePart = TypePart.Death, minAngleUnit = 2, maxAngleUnit = 5, material = Mat("Death", Color.red), material_original = Mat("DeathOriginal", Color.red) },
		};
		// Three default entries, as many as the part types above.
		bg.chanceValues = new[] { new ChanceValuesForRandomize(), new ChanceValuesForRandomize(), new ChanceValuesForRandomize() };
		bg.blockPrefab = Prefab("Block");
		HelixBlock block = bg.blockPrefab.AddComponent<HelixBlock>();
		block.timeDestroy = 1.5f;
		block.throwEffect = Add<ParticleSystem>("ThrowEffect", bg.blockPrefab.transform, false);

		MeshGenerator mg = Add<MeshGenerator>("MeshGenerator");
		mg.innerRadius = 0.6f;
		mg.outerRadius = 1.6f;
		// Uses the same PartHeight as Top, so the resting height matches the generated mesh.
		mg.height = PartHeight;
		mg.partPrefab = Prefab("Part");
		HelixPart part = mg.partPrefab.AddComponent<HelixPart>();
		part.rb = mg.partPrefab.AddComponent<Rigidbody>();
		part.rb.isKinematic = true;
		mg.partPrefab.AddComponent<MeshFilter>();
		part.mr = mg.partPrefab.AddComponent<MeshRenderer>();
		// PartAt reads this collider's enabled flag and shared mesh to decide what lies under the
		// ball.
		part.mc = mg.partPrefab.AddComponent<MeshCollider>();
		part.vecForceMin = new Vector3(-100f, 100f, 50f);
		part.vecForceMax = new Vector3(100f, 200f, 150f);
		part.tweenRot = mg.partPrefab.AddComponent<TweenRotation>();
		part.tweenRot.enabled = false;
		part.tweenRot.style = UITweener.Style.PingPong;
		part.tweenRot.duration = 1.5f;
		part.rotateAngle = 60f;
		part.destroyAlpha = 0.3f;
		// DropOnto also aims the ball at this point.
		part.pointForCrystal = Obj("PointForCrystal", mg.partPrefab.transform).transform;
		return bg;
	}

	static void BuildColors(Transform ui)
	{
		ColorsSettings cs = Add<ColorsSettings>("ColorsSettings");
		cs.colorSettings = new[] {
			Palette(new Color(1f, 0.8f, 0.2f), new Color(0.9f, 0.9f, 0.9f), new Color(0.2f, 0.6f, 1f)),
			Palette(new Color(0.3f, 1f, 0.4f), new Color(0.8f, 0.8f, 1f), new Color(1f, 0.5f, 0.2f)),
			Palette(new Color(1f, 0.4f, 0.8f), new Color(1f, 1f, 0.8f), new Color(0.5f, 0.3f, 1f)),
		};
		cs.cylinderTowerMaterial = Mat("Cylinder", Color.white);
		cs.cylinderTowerMaterial_Original = Mat("CylinderOriginal", Color.white);
		cs.basicTransparentMaterial = Mat("Transparent", Color.white);
		cs.backgroundGradientUI = Add<UI2DSprite>("Background", ui);
	}

	static ColorSetting Palette(Color ball, Color tower, Color part)
	{
		return new ColorSetting {
			ballColor = ball, towerColor = tower, basicPartColor = part, deathMaterial = Mat("DeathPalette", new Color(0.6f, 0f, 0.2f)),
			backgroudGradientColorTop = part, backgroudGradientColorBottom = tower
		};
	}

	static void BuildUI(HelixScene s, HelixGame g, Transform ui)
	{
		g.progressBar = Add<UI2DSprite>("ProgressBar", ui);
		g.spriteCurLevel = Add<UI2DSprite>("CurLevel", ui);
		g.spriteCurLevel.color = Color.green;
		g.spriteNextLevel = Add<UI2DSprite>("NextLevel", ui);
		g.spriteNextLevel.color = Color.gray;
		g.labelCurLevel = Add<UILabel>("Label", g.spriteCurLevel.transform);
		g.labelNextLevel = Add<UILabel>("Label", g.spriteNextLevel.transform);

		g.gameOverWindowLose = Obj("GameOverLose", ui, false);
		g.percentLabel = Add<UILabel>("Percent", g.gameOverWindowLose.transform);
		s.btnRetry = Button("BtnRetry", g.gameOverWindowLose.transform, g, "BtnReset");

		g.gameOverWindowWin = Obj("GameOverWin", ui, false);
		g.winLabel = Add<UILabel>("WinLabel", g.gameOverWindowWin.transform);
		g.winTweenPos = g.winLabel.gameObject.AddComponent<TweenPosition>();
		g.winTweenPos.from = new Vector3(0f, -200f, 0f);
		g.winTweenPos.duration = 0.5f;
		g.winTweenAlpha = g.winLabel.gameObject.AddComponent<TweenAlpha>();
		g.winTweenAlpha.from = 0f;
		g.winTweenAlpha.duration = 0.5f;
		// Both win tweens start disabled.
		g.winTweenPos.enabled = g.winTweenAlpha.enabled = false;
		s.btnNext = Button("BtnNext", g.gameOverWindowWin.transform, g, "ResetGameAfterWin");

		// The second-chance window opens over the lose window; its countdown declines when it runs out.
		g.secondChanceWindow = Obj("SecondChance", ui, false);
		s.secondChance = g.helixSecondChanceTBI = Add<HelixSecondChanceTBI>("SecondChanceItem", g.secondChanceWindow.transform);
		s.secondChance.itemIndex = 100;
		s.secondChance.rewardType = TypeOfReward.Video;
		g.tweenFill = Add<TweenFill>("Countdown", g.secondChanceWindow.transform);
		g.tweenFill.gameObject.AddComponent<UI2DSprite>();
		g.tweenFill.enabled = false;
		g.tweenFill.duration = 5f;
		g.tweenFill.to = 0f;
		// The countdown finishing and the No Thanks button both call SecondChanceDeclined.
		g.tweenFill.onFinished.Add(new EventDelegate(g, "SecondChanceDeclined"));
		s.btnNoThanks = Button("BtnNoThanks", g.secondChanceWindow.transform, g, "SecondChanceDeclined");

		g.btnOpenSelect = Button("BtnOpenSelect", ui, g, "BtnOpenSelect").gameObject;
		g.ballSelect = Obj("BallSelect", ui, false);
		s.btnCloseSelect = Button("BtnClose", g.ballSelect.transform, g, "CloseMakeAndSelect");
		// The game holds the same array object, so the balls filled in below are visible through
		// ballsInShop too.
		g.ballsInShop = s.selectBalls;
		for (int i = 0; i < s.selectBalls.Length; i++) {
			HelixSelectBall sb = s.selectBalls[i] = Add<HelixSelectBall>("Ball_" + i, g.ballSelect.transform);
			sb.ballModelIndex = i;
			sb.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(sb, "SelectThisBall"));
		}
		// Only the second ball gets its own material and colour and stops using the basic colour.
		s.selectBalls[1].material = Mat("BallGold", new Color(1f, 0.85f, 0.1f));
		s.selectBalls[1].color = new Color(1f, 0.85f, 0.1f);
		s.selectBalls[1].isNeedUseBasicColor = false;
	}

	static GameObject RewardPrefab()
	{
		GameObject prefab = Prefab("Reward");
		HelixReward reward = prefab.AddComponent<HelixReward>();
		reward.rewardLabel = prefab.AddComponent<UILabel>();
		reward.tweenPos = prefab.AddComponent<TweenPosition>();
		reward.tweenPos.enabled = false;
		reward.tweenPos.duration = 0.6f;
		reward.tweenPos.onFinished.Add(new EventDelegate(reward, "EndTween"));
		reward.minEndPosition = new Vector2(-150f, 200f);
		reward.maxEndPosition = new Vector2(150f, 300f);
		return prefab;
	}

	static GameObject BonusPrefab(string name, HelixBonus_Type type)
	{
		GameObject prefab = Prefab(name);
		SphereCollider trigger = prefab.AddComponent<SphereCollider>();
		trigger.isTrigger = true;
		trigger.radius = 0.3f;
		prefab.AddComponent<HelixBonus>().bonusType = type;
		return prefab;
	}

	static UIButton Button(string name, Transform parent, MonoBehaviour target, string method)
	{
		UIButton button = Add<UIButton>(name, parent);
		button.onClick.Add(new EventDelegate(target, method));
		return button;
	}

	static Material Mat(string name, Color color)
	{
		return new Material((Shader)null) { name = name, color = color };
	}

	// ---- physics and play --------------------------------------------------------------------------

	/// <summary>One frame: the physics step for the ball, then the engine's frame.</summary>
	public void Frame(float dt = 1f / 60f)
	{
		Rigidbody rb = ball.rb;
		// Nothing moves while the ball is kinematic, but the engine frame below still runs.
		if (!rb.isKinematic) {
			Vector3 pos = ball.transform.position;
			rb.velocity += Physics.gravity * dt;
			// Gravity is added to the whole velocity, but only its y part moves the ball. From
			// rest at 60 frames per second with gravity -9.81, velocity becomes about -0.16 and
			// the ball drops about 0.0027.
			Vector3 next = pos + Vector3.up * rb.velocity.y * dt;
			HelixPart hit = null;
			// The ring is looked up from the position before this frame's move.
			HelixBlock block = NextBlock(pos.y);
			// The ball snaps to the ring top only when this move would pass below it and a part,
			// not a gap, lies under the ball; over a gap it keeps falling.
			if (block != null && next.y < Top(block) && (hit = PartAt(block, pos)) != null) next.y = Top(block);
			ball.transform.position = next;
			// Called after the snap, so the contact point is taken from the resting position.
			if (hit != null) Collide(hit);
			foreach (HelixBonus bonus in UnityEngine.Object.FindObjectsOfType<HelixBonus>()) {
				Collider c = bonus.GetComponent<Collider>();
				// A bonus counts as touched when its collider's closest point is within the ball
				// radius, a squared distance of 0.0625.
				if ((c.ClosestPoint(next) - next).sqrMagnitude <= BallRadius * BallRadius) ball.SendMessage("OnTriggerEnter", c);
			}
		}
		Host.Step(dt);
	}

	/// <summary>Delivers the ball's collision with the part, touching its top.</summary>
	public void Collide(HelixPart part)
	{
		// The contact is placed at the bottom of the ball.
		var contact = new ContactPoint { point = ball.transform.position - Vector3.up * BallRadius, otherCollider = part.mc };
		ball.SendMessage("OnCollisionEnter", new Collision(part.mc, contact));
	}

	/// <summary>The height of the ball's centre when it rests on the ring.</summary>
	public static float Top(HelixBlock block) { return block.transform.position.y + PartHeight * 0.5f + BallRadius; }

	/// <summary>The highest ring still on the tower whose top is below the ball.</summary>
	public HelixBlock NextBlock(float ballY)
	{
		// Takes the first match in list order. The 1E-04 tolerance keeps a ball resting exactly on
		// a ring top counting that ring, despite float error after the snap.
		return game.blocks.FirstOrDefault(b => b != null && !b.isThrow && Top(b) <= ballY + 1E-04f);
	}

	/// <summary>The ring part whose collider lies under the point, or null over a gap.</summary>
	public static HelixPart PartAt(HelixBlock block, Vector3 point)
	{
		foreach (HelixPart part in block.partsInBlock) {
			// Destroyed parts and parts whose collider is disabled are treated as gaps.
			if (part == null || !part.mc.enabled) continue;
			Vector3 p = part.transform.InverseTransformPoint(point);
			// Only the angle in the part's local XZ plane is tested, not the distance from the
			// axis.
			if (InSector(part.mc.sharedMesh, Mathf.Atan2(p.z, p.x) * Mathf.Rad2Deg)) return part;
		}
		return null;
	}

	/// <summary>A sector mesh covers every angle outside the widest angular gap between its vertices.</summary>
	static bool InSector(Mesh mesh, float angle)
	{
		// Vertex angles are sorted into 0 to 360. The wrap-around gap from the last angle to the
		// first plus 360 is the starting candidate. A mesh with no vertices throws here.
		float[] a = mesh.vertices.Select(v => Mathf.Repeat(Mathf.Atan2(v.z, v.x) * Mathf.Rad2Deg, 360f)).OrderBy(x => x).ToArray();
		float gapStart = a[a.Length - 1], gap = a[0] + 360f - gapStart;
		for (int i = 1; i < a.Length; i++)
			if (a[i] - a[i - 1] > gap) { gapStart = a[i - 1]; gap = a[i] - a[i - 1]; }
		// Example: vertices at 0, 30 and 60 give a gap of 300 from 60. Angle 20 gives Repeat(-40)
		// = 320 >= 300, inside; angle 90 gives 30, outside.
		return Mathf.Repeat(angle - gapStart, 360f) >= gap;
	}

	/// <summary>The scripted player: turns the tower with one finger until a gap of the ring below is
	/// under the ball, where it can, one above no deadly part of the ring after.</summary>
	public void Player()
	{
		HelixBlock block = NextBlock(ball.transform.position.y);
		// With no ring below or the game not started, the finger is lifted.
		if (block == null || !game.isStarted) { Lift(); return; }
		// The ring that follows the current one in list order.
		HelixBlock after = game.blocks.SkipWhile(b => b != block).Skip(1).FirstOrDefault();
		float turn = float.NaN, anyGap = float.NaN;
		for (int i = 0; i <= 72 && float.IsNaN(turn); i++) {
			// Integer division makes the offsets 0, -5, 5, -10, 10 and so on, out to -180 and 180
			// in 5-degree steps, nearest first.
			float d = (i % 2 == 0 ? 1 : -1) * (i + 1) / 2 * 5f;
			// The ball's position turned by -d about the tower axis, tested against the ring.
			Vector3 p = Quaternion.AngleAxis(-d, Vector3.up) * ball.transform.position;
			if (PartAt(block, p) != null) continue;
			// The nearest gap is kept as a fallback in case every gap leads onto a deadly part.
			if (float.IsNaN(anyGap)) anyGap = d;
			HelixPart below = after != null ? PartAt(after, p) : null;
			// A gap is preferred when the next ring has a gap or a harmless part under it, or when
			// there is no next ring.
			if (below == null || !below.isDeath) turn = d;
		}
		if (float.IsNaN(turn)) turn = anyGap;
		// Offsets are multiples of 5, so below 3 means the ball is already over a gap. A finger
		// within 100 px of either screen edge is lifted and recentred.
		if (float.IsNaN(turn) || Mathf.Abs(turn) < 3f || fingerX < 100f || fingerX > Screen.width - 100f) { Lift(); return; }
		// 2 px per degree, capped at 20 px a frame: a turn of -5 moves -10 px, a turn of 30 moves
		// 20 px.
		fingerX += Mathf.Clamp(turn * 2f, -20f, 20f);
		Host.MouseMove(new Vector3(fingerX, 800f));
		Host.SetTouches(new Touch { position = new Vector2(fingerX, 800f), phase = TouchPhase.Moved });
	}

	void Lift()
	{
		Host.SetTouches();
		fingerX = Screen.width * 0.5f;
	}

	/// <summary>Plays with the scripted player until the condition holds; says whether it did.</summary>
	public bool PlayUntil(Func<bool> done, float maxSeconds = 120f)
	{
		// Stops as soon as the condition holds; 120 seconds at 60 frames a second is at most 7200
		// rounds.
		for (float t = 0f; t < maxSeconds && !done(); t += 1f / 60f) {
			Player();
			Frame();
		}
		// The touch is released even when time runs out.
		Lift();
		return done();
	}

	/// <summary>Plays until the win or lose window shows.</summary>
	public bool PlayToEnd() { return PlayUntil(() => game.gameOverWindowWin.activeSelf || game.gameOverWindowLose.activeSelf); }

	/// <summary>Turns the tower so that the part is under the ball, puts the ball on its ring and
	/// delivers the landing.</summary>
	public void DropOnto(HelixPart part)
	{
		Host.Step(Time.fixedDeltaTime); // a physics step: a contact from the last one is over
		Vector3 target = part.pointForCrystal.position, at = ball.transform.position;
		// Turns the tower by the signed shortest angle, between -180 and 180, from the ball's
		// direction to the target's in the XZ plane.
		game.rotateObject.Rotate(Vector3.up, Mathf.DeltaAngle(Mathf.Atan2(at.z, at.x) * Mathf.Rad2Deg, Mathf.Atan2(target.z, target.x) * Mathf.Rad2Deg));
		// Keeps the ball's x and z and sets its height to rest on the part's ring.
		ball.transform.position = new Vector3(at.x, Top(part.parentBlock), at.z);
		Collide(part);
	}

	/// <summary>Plays one level with scripted touches and prints what the game shows.</summary>
	public static void Play()
	{
		HelixScene s = Current;
		HelixGame g = s.game;
		UILabel coins = HubScene.Current.coinsLabel;
		// The coin label must hold a plain integer, or int.Parse throws.
		int coinsBefore = int.Parse(coins.text);
		float cameraY = s.camera.transform.position.y;
		Console.WriteLine("helix: level " + g.labelCurLevel.text + " -> " + g.labelNextLevel.text + ", " + g.blocks.Count + " rings built of "
			+ g.maxBlockInTower + ", " + g.rewardPerBlock + " coins a ring");

		s.PlayToEnd();
		// The lose window is chosen whenever the win window is not showing, including when play
		// ran out of time with neither shown.
		GameObject window = g.gameOverWindowWin.activeSelf ? g.gameOverWindowWin : g.gameOverWindowLose;
		Console.WriteLine("helix: rings passed " + g.blocksWasPassed + ", coins earned " + (int.Parse(coins.text) - coinsBefore)
			+ " (coins shown " + coins.text + "), camera followed the ball down " + (cameraY - s.camera.transform.position.y).ToString("0.0"));
		Console.WriteLine("helix: window '" + window.name + "' shown: " + (window == g.gameOverWindowWin ? g.winLabel.text : g.percentLabel.text)
			+ (g.secondChanceWindow.activeSelf ? " (second chance offered)" : ""));
		// Reads 1 when the key has not been saved.
		Console.WriteLine("helix: saved HelixGame_CurrentLevel = " + PlayerPrefs.GetInt("HelixGame_CurrentLevel", 1)
			+ ", crystals " + Pet.CustomCurrencyData.Instance.currentValue);

		Host.Click(window == g.gameOverWindowWin ? s.btnNext : s.btnRetry);
		// One more frame lets the click take effect before the new state is printed.
		s.Frame();
		Console.WriteLine("helix: after " + (window == g.gameOverWindowWin ? "Next" : "Retry") + ": level " + g.labelCurLevel.text
			+ ", " + g.blocks.Count + " rings built, window shown " + (g.gameOverWindowWin.activeSelf || g.gameOverWindowLose.activeSelf));
	}
}
