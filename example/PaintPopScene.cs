/*
 * Builds the PaintPop mini-game at run time under a "PaintPop" root with a UI child, keeping each
 * piece in the fields of a new Current. Build wires the controller's windows and buttons, the
 * level controller with its empty-disk prefab and rotation presets, the eight-part disk, the
 * player's rays, the bullets, the colors, the particles and the shop, using the small factories
 * below it. After Build, Play drives one level through Host. It waits for a gap with IsClear, taps
 * through Shoot, answers the second-chance and lose windows, and reports DisksPainted and the
 * saved level.
 */
using System;
using UnityEngine;
using static SceneKit;

/// <summary>
/// The PaintPop scene ("PaintPop"), loaded additively by the hub: the slime (player) shoots paint
/// along +z at the disk 3 units ahead; each of the disk's places has two rings of 12 wall parts
/// (layer 8) turning in front of it. The bullet point sits 1 unit up, so the lose ray meets the
/// wall part at the top of a ring.
/// </summary>
public class PaintPopScene
{
	/// <summary>
	/// Used both for each wall part's layer and for the player's ray mask (1 &lt;&lt; 8 = 256), so
	/// the rays see only wall parts.
	/// </summary>
	public const int WallLayer = 8;

	public static PaintPopScene Current;

	public PaintPop_Controller controller;
	public PaintPop_LevelController levelController;
	public PaintPop_Player player;
	public PaintPop_Disk disk;
	public PaintPop_ColorsController colors;
	public PaintPop_Shop shop;
	public PaintPop_TBI secondChanceTBI;
	public UIButton tapArea, btnNext, btnRetry, btnShop, btnNoThanks, btnCloseShop;
	/// <summary>
	/// Three shop slimes, the same count as the three slime materials given to the player.
	/// </summary>
	public PaintPop_SelectItem[] slimesInShop = new PaintPop_SelectItem[3];

	public static void Build()
	{
		var s = Current = new PaintPopScene();
		Transform root = Obj("PaintPop").transform;
		Transform ui = Obj("UI", root).transform;

		// Created first: its Start builds the level before the shop's Start selects the saved slime.
		PaintPop_Controller c = s.controller = Add<PaintPop_Controller>("PaintPop_Controller", root);
		c.labelCurLevel = Add<UILabel>("LabelCurLevel", ui);
		// Play later counts this clip's plays to report rainbow attacks.
		c.soundRainbowAttackActivated = Audio(c.gameObject, "rainbow_attack", 3f);
		c.gameOverWindowWin = Obj("WinWindow", ui, false);
		c.winLabel = Add<UILabel>("WinLabel", c.gameOverWindowWin.transform);
		// Next and Retry both call ResetGame.
		s.btnNext = Button("BtnNext", c.gameOverWindowWin.transform, c, "ResetGame");
		c.gameOverWindowLose = Obj("LoseWindow", ui, false);
		s.btnRetry = Button("BtnRetry", c.gameOverWindowLose.transform, c, "ResetGame");
		c.secondChanceWindow = Obj("SecondChanceWindow", ui, false);
		// Stored on both the scene and the controller, so Play can click the same button the
		// controller shows.
		s.secondChanceTBI = c.paintPopTBI = Add<PaintPop_TBI>("BtnSecondChance", c.secondChanceWindow.transform);
		c.paintPopTBI.itemIndex = 50;
		c.paintPopTBI.rewardType = TypeOfReward.Video;
		s.btnNoThanks = Button("BtnNoThanks", c.secondChanceWindow.transform, c, "SecondChanceDeclined");
		// The full-screen tap area calls GameTap, and Shoot clicks it.
		s.tapArea = Button("TapArea", ui, c, "GameTap");

		s.levelController = Add<PaintPop_LevelController>("PaintPop_LevelController", root);
		s.levelController.emptyDiskPrefab = EmptyDiskPrefab();
		// Four presets, each running two rotation steps. For example, Preset(60, -40) turns at
		// speed 60 for 2 seconds, then at -40 for 1.5 seconds.
		s.levelController.presets = new[] { Preset(60f, -40f), Preset(-50f, 70f), Preset(80f, 30f), Preset(-90f, -60f) };
		s.levelController.easyRot = new Vector2(0f, 3f);
		s.levelController.mediumRot = new Vector2(2f, 6f);
		s.levelController.hardRot = new Vector2(4f, 8f);
		s.levelController.TIME_MOVE_TO_DISK = 1f;

		s.disk = c.disk = Add<PaintPop_Disk>("Disk", root);
		s.disk.transform.position = new Vector3(0f, 0f, 3f);
		s.disk.parts = new PaintPop_Part[8];
		// Part spaces the eight sectors 45 degrees apart.
		for (int i = 0; i < s.disk.parts.Length; i++) s.disk.parts[i] = Part(i, s.disk.transform);

		s.player = c.player = Add<PaintPop_Player>("Player", root);
		PaintPop_Player p = s.player;
		p.slime = Obj("Slime", p.transform).transform;
		p.slimeSMR = p.slime.gameObject.AddComponent<SkinnedMeshRenderer>();
		p.tweenScaleSlime = Tween<TweenScale>(p.slime.gameObject);
		p.tweenPos = Tween<TweenPosition>(p.gameObject);
		p.bulletPoint = Obj("BulletPoint", p.transform).transform;
		p.bulletPoint.localPosition = Vector3.up;
		p.slimeMaterials = new[] { Mat("Slime_Green", new Color(0.3f, 0.9f, 0.3f)), Mat("Slime_Pink", new Color(1f, 0.4f, 0.7f)), Mat("Slime_Blue", new Color(0.3f, 0.5f, 1f)) };
		p.raycastLayerMask = 1 << WallLayer;
		p.raycastDelay = 0.15f;
		p.raycastVectorsLose = new[] { Vector3.forward };
		// The near rays lean 0.1 sideways per unit forward, one on each side of the lose ray, so a
		// wall part just beside the shot line also blocks IsClear.
		p.raycastVectorsNear = new[] { new Vector3(0.1f, 0f, 1f), new Vector3(-0.1f, 0f, 1f) };

		PaintPop_BulletsController bullets = Add<PaintPop_BulletsController>("PaintPop_BulletsController", root);
		bullets.bulletPrefab = Prefab("PaintPop_Bullet");
		PaintPop_Bullet bullet = bullets.bulletPrefab.AddComponent<PaintPop_Bullet>();
		bullet.mr = bullets.bulletPrefab.AddComponent<MeshRenderer>();
		// The bullet lives exactly as long as the player's delay before its rays are checked (0.15
		// seconds).
		bullet.lifeTime = p.raycastDelay;

		s.colors = Add<PaintPop_ColorsController>("PaintPop_ColorsController", root);
		// Four level colors, the same count as the four presets.
		s.colors.levelColors = new[] { Color.yellow, new Color(1f, 0.5f, 0f), new Color(0f, 1f, 1f), new Color(0.6f, 0.2f, 1f) };
		s.colors.paintMaterial = Mat("Paint", Color.white);
		s.colors.rainbowMaterial = Mat("Rainbow", Color.white);

		PaintPop_ParticleList particles = Add<PaintPop_ParticleList>("PaintPop_ParticleList", root);
		particles.particles = new ParticleSystem[3];
		for (int i = 0; i < 3; i++) particles.particles[i] = Add<ParticleSystem>("PaintSplash_" + i, particles.transform);

		s.shop = Add<PaintPop_Shop>("PaintPop_Shop", root);
		// Saved hidden (as the shop's Start leaves it), so the items check their lock only when shown.
		s.shop.shopContainer = Obj("ShopContainer", ui, false);
		s.shop.shopScrollView = Add<UIScrollView>("ScrollView", s.shop.shopContainer.transform);
		Transform sv = s.shop.shopScrollView.transform;
		var balls = new PaintPop_Shop_Info { name = "Balls", objectShop = Obj("ShopBalls", sv) };
		for (int i = 0; i < s.slimesInShop.Length; i++) {
			PaintPop_SelectItem item = s.slimesInShop[i] = Add<PaintPop_SelectItem>("Item_" + i, balls.objectShop.transform);
			item.itemType = PaintPop_SelectItem_Type.Ball;
			item.itemIndex = i;
			item.colorUnlocked = Color.white;
			item.colorLocked = Color.gray;
			item.spriteBall = Add<UI2DSprite>("Sprite", item.transform);
			item.selectedObj = Obj("Selected", item.transform);
			// The item's own object is the button, calling SelectThis on the item.
			Button(item.gameObject, item, "SelectThis");
		}
		// The last slime is locked until level 2.
		s.slimesInShop[2].type = PaintPop_SelectItem_LockType.LevelReached;
		s.slimesInShop[2].unlockValue = 2;
		balls.items = s.slimesInShop;
		// Given an empty array rather than null, so this shop has no items to walk.
		var custom = new PaintPop_Shop_Info { name = "Custom", objectShop = Obj("ShopCustom", sv), items = new PaintPop_SelectItem[0] };
		s.shop.shopsInfos = new[] { balls, custom };
		s.btnCloseShop = Button("BtnClose", s.shop.shopContainer.transform, s.shop, "CloseShop");
		s.btnShop = Button("BtnShop", ui, s.shop, "BtnOpenShop");
	}

	/// <summary>The place of a disk: two rings of 12 wall parts (hidden until the level generator
	/// shows them), each ring turning on a child of its own rigidbody.</summary>
	static GameObject EmptyDiskPrefab()
	{
		// Each ring sits a little in front of the place, at local z -0.3 and -0.4.
		GameObject go = Prefab("PaintPop_EmptyDisk");
		PaintPop_EmptyDisk emptyDisk = go.AddComponent<PaintPop_EmptyDisk>();
		emptyDisk.walls = new PaintPop_LevelController_WallSettings[2];
		for (int w = 0; w < 2; w++) {
			var wall = emptyDisk.walls[w] = new PaintPop_LevelController_WallSettings();
			wall.wallParent = Obj("Wall_" + w, go.transform).transform;
			wall.wallParent.localPosition = new Vector3(0f, 0f, -0.3f - 0.1f * w);
			wall.rb = wall.wallParent.gameObject.AddComponent<Rigidbody>();
			// Kinematic, so physics never moves the ring; only PaintPop_WallRotation turns it,
			// about the forward axis.
			wall.rb.isKinematic = true;
			wall.wallRotation = wall.wallParent.gameObject.AddComponent<PaintPop_WallRotation>();
			Transform ring = wall.wallRotation.rotateObject = Obj("Ring", wall.wallParent).transform;
			wall.wallRotation.rotateAxis = Vector3.forward;
			wall.justMesh = Obj("JustMesh", ring);
			wall.wallParts = new GameObject[12];
			for (int i = 0; i < 12; i++) {
				// The parts are 30 degrees apart on a circle of radius 1. Part 0 is at 90 degrees,
				// position (0, 1, 0), the top; part 3 is at 180 degrees, position (-1, 0, 0).
				float angle = 90f + 30f * i;
				GameObject part = wall.wallParts[i] = Obj("WallPart_" + i, ring, false);
				part.layer = WallLayer;
				part.transform.localPosition = new Vector3(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad), 0f);
				// Turning by angle - 90 leaves part 0 unrotated, so each box's 0.5-long side lies
				// along the ring's tangent.
				part.transform.localRotation = Quaternion.Euler(0f, 0f, angle - 90f);
				part.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.2f, 0.1f);
			}
		}
		return go;
	}

	static PP_Presets Preset(float speed0, float speed1)
	{
		// The first step lasts 2 seconds and the second 1.5 seconds; only the speeds vary between
		// presets.
		return new PP_Presets { program = new System.Collections.Generic.List<PaintPop_LevelController_RotSet> {
			new PaintPop_LevelController_RotSet { time = 2f, speed = speed0 },
			new PaintPop_LevelController_RotSet { time = 1.5f, speed = speed1 } } };
	}

	/// <summary>A sector of the disk with its start scale tween and hit tweens, wired by the part's
	/// own EditorSet.</summary>
	static PaintPop_Part Part(int i, Transform disk)
	{
		PaintPop_Part part = Add<PaintPop_Part>("Part_" + i, disk);
		// Sectors sit at radius 0.5; for example, part 2 is at 90 degrees, position (0, 0.5, 0),
		// turned 90 degrees.
		float angle = 45f * i;
		part.transform.localPosition = new Vector3(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad), 0f) * 0.5f;
		part.transform.localRotation = Quaternion.Euler(0f, 0f, angle);
		part.gameObject.AddComponent<MeshRenderer>();
		TweenScale scale = Tween<TweenScale>(part.gameObject);
		// The start tween grows the part from zero scale over 0.2 seconds.
		scale.from = Vector3.zero;
		scale.duration = 0.2f;
		Tween<TweenPosition>(part.gameObject).tweenGroup = 1;
		Tween<TweenPosition>(part.gameObject).tweenGroup = 2;
		// Called last because it wires the tweens that were just added; calling it earlier would
		// find none of them.
		part.EditorSet();
		return part;
	}

	static T Tween<T>(GameObject go) where T : UITweener
	{
		T tween = go.AddComponent<T>();
		// Disabled on creation so the tween does not play as soon as it is added.
		tween.enabled = false;
		return tween;
	}

	static Material Mat(string name, Color color)
	{
		// The cast selects Material's Shader constructor overload, since a bare null would match
		// more than one.
		return new Material((Shader)null) { name = name, color = color };
	}

	static UIButton Button(string name, Transform parent, MonoBehaviour target, string method)
	{
		return Button(Obj(name, parent), target, method);
	}

	static UIButton Button(GameObject go, MonoBehaviour target, string method)
	{
		UIButton button = go.AddComponent<UIButton>();
		// The click is bound by method name through an EventDelegate on the target.
		button.onClick.Add(new EventDelegate(target, method));
		return button;
	}

	/// <summary>Whether the lose and near rays from the bullet point are clear of the walls.</summary>
	public bool IsClear()
	{
		// Each ray runs 10 units from the bullet point against wall parts only. The lose rays are
		// checked first, and any hit makes the result false.
		foreach (Vector3 v in player.raycastVectorsLose) if (Physics.Raycast(player.bulletPoint.position, v, 10f, player.raycastLayerMask)) return false;
		foreach (Vector3 v in player.raycastVectorsNear) if (Physics.Raycast(player.bulletPoint.position, v, 10f, player.raycastLayerMask)) return false;
		return true;
	}

	/// <summary>Waits until the game takes taps and the walls leave a gap, taps, and waits until the
	/// shot is checked.</summary>
	public void Shoot()
	{
		// Gives up waiting after 10 seconds.
		Host.RunUntil(() => controller.state == PaintPop_Controller_State.S1_Game && IsClear(), 10f);
		Host.Click(tapArea);
		// Runs 0.2 seconds (the 0.15 delay plus 0.05), so the shot's check has happened before the
		// next loop.
		Host.Run(player.raycastDelay + 0.05f);
	}

	/// <summary>
	/// Counts a full current disk as painted; for example, disk index 2 with every part full gives
	/// 3.
	/// </summary>
	public int DisksPainted { get { return controller.curDiskIndex + (disk.IsFull() ? 1 : 0); } }

	/// <summary>Plays one level with scripted input and prints what the game shows.</summary>
	public static void Play()
	{
		PaintPopScene s = Current;
		PaintPop_Controller c = s.controller;
		// Also reports whether the first empty disk's first ring is already shown when the level
		// starts.
		Console.WriteLine("paintpop: level " + c.currentLevel + " (label " + c.labelCurLevel.text + "), " + c.countDisksInLevel + " disk(s) of " + s.disk.maxIndex + " parts, walls shown "
			+ s.levelController.emptydisks[0].walls[0].wallParent.gameObject.activeSelf);
		int shots = 0;
		// The 200-shot cap ends the loop even if the win window never appears.
		while (!c.gameOverWindowWin.activeSelf && shots < 200) {
			// The second chance is checked before the lose window. After either click, the loop
			// still shoots in the same pass.
			if (c.secondChanceWindow.activeSelf) {
				Console.WriteLine("paintpop: wall hit, second chance taken");
				Host.Click(s.secondChanceTBI);
			} else if (c.gameOverWindowLose.activeSelf) {
				Console.WriteLine("paintpop: wall hit, retry");
				Host.Click(s.btnRetry);
			}
			s.Shoot();
			shots++;
		}
		Console.WriteLine("paintpop: " + shots + " shots, disks painted " + s.DisksPainted + "/" + c.countDisksInLevel + ", rainbow attacks " + c.soundRainbowAttackActivated.played.Count);
		Console.WriteLine("paintpop: window shown " + (c.gameOverWindowWin.activeSelf ? "win" : c.gameOverWindowLose.activeSelf ? "lose" : "none") + ": \"" + c.winLabel.text + "\"");
		// Prints the saved level as stored in PlayerPrefs after the run.
		Console.WriteLine("paintpop: PaintPop_Controller_CurrentLevel = " + PlayerPrefs.GetInt("PaintPop_Controller_CurrentLevel"));
	}
}
