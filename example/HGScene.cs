using System;
using System.Collections.Generic;
using UnityEngine;
using static SceneKit;

/// <summary>
/// The HG scene ("HG"), loaded additively by the hub: the controller, the line drawer, the water
/// with its pooled drops, two glasses, the tube, the shop with its three tabs, the hint and x3
/// items, and the level prefabs HG_Level_1 (one glass) and HG_Level_2 (two glasses) that the
/// build's Resources folder holds.
/// </summary>
public class HGScene
{
	public static HGScene Current;

	public HG_Controller controller;
	public HG_Draw draw;
	public HG_WaterController water;
	public HG_Shop shop;
	public HG_Glass glass, glass2;
	public HG_TBI hint, reward_x3;
	public UIButton btnNext, btnRetry;
	public UIButton btnOpenShop, btnCloseShop;
	/// <summary>The shop's tabs, each the button that opens its shop (GlassSkin, ColorDrop, ColorLine).</summary>
	public UIButton[] btnShopTabs;
	public GameObject backgroundBasic, backgroundNeon;
	/// <summary>The drops physics has settled in a glass (with their glass) or let fall away.</summary>
	public Dictionary<Transform, HG_Glass> settled = new Dictionary<Transform, HG_Glass>();

	public static void Build()
	{
		var s = Current = new HGScene();
		Transform root = Obj("HG").transform;

		RegisterLevel(1, new Vector3(-1.5f, 3.5f), new Vector3(1.5f, -3.5f), null, 30);
		RegisterLevel(2, new Vector3(0f, 3.5f), new Vector3(-1.5f, -3.5f), new Vector3(1.5f, -3.5f), 40);

		s.controller = Add<HG_Controller>("HG_Controller", root);
		HG_Controller c = s.controller;
		c.levelParent = Obj("Levels", root).transform;
		c.glass = s.glass = Glass("Glass", root);
		c.glass2 = s.glass2 = Glass("Glass2", root);
		c.tube = Add<HG_Tube>("Tube", root);
		c.tube.sprites = new[] { Add<SpriteRenderer>("Water_0", c.tube.transform), Add<SpriteRenderer>("Water_1", c.tube.transform) };
		s.backgroundBasic = Obj("Background_Basic", root);
		s.backgroundNeon = Obj("Background_Neon", root);
		c.typeBackgrounds = new[] { s.backgroundBasic, s.backgroundNeon };
		c.soundCollision = Audio(c.gameObject, "impact", 0.2f);

		s.draw = Add<HG_Draw>("Line", root);
		s.draw.distance = 0.2f;
		s.draw.line = s.draw.gameObject.AddComponent<LineRenderer>();
		s.draw.edge = s.draw.gameObject.AddComponent<EdgeCollider2D>();
		s.draw.colors = new[] { Color.white, Color.yellow };

		s.water = Add<HG_WaterController>("Water", root);
		HG_WaterController w = s.water;
		w.pourForce = 100f;
		w.checkFillSqrMagn = 0.09f;
		w.maxDrop = 40;
		// Drops not yet poured wait here, far from the glasses.
		w.dropsParent = Obj("Drops", root).transform;
		w.dropsParent.position = new Vector3(0f, 20f);
		GameObject drop = Prefab("Drop");
		drop.AddComponent<Rigidbody2D>();
		drop.AddComponent<CircleCollider2D>().radius = 0.1f;
		Add<SpriteRenderer>("Sprite", drop.transform).gameObject.AddComponent<TweenColor>().enabled = false;
		w.dropPrefrab = drop;
		w.colorsPresets = new[] {
			new HG_Colors { colors = new[] { new Color(0.2f, 0.4f, 1f), new Color(0.3f, 0.6f, 1f) } },
			new HG_Colors { colors = new[] { new Color(1f, 0.2f, 0.8f), new Color(0.6f, 0.2f, 1f) } },
		};
		w.soundWater = Audio(w.gameObject, "water", 4f);

		Transform ui = Obj("HG UI", root).transform;
		s.hint = Item("BtnHint", ui, HG_TBI_Type.Hint, 30);
		s.btnRetry = Button("BtnRetry", ui, "BtnRetry");
		c.gameOverWindowWin = Obj("WinWindow", ui, false);
		c.winLabel = Add<UILabel>("WinLabel", c.gameOverWindowWin.transform);
		c.rewardLabel = Add<UILabel>("RewardLabel", c.gameOverWindowWin.transform);
		s.reward_x3 = Item("BtnReward_x3", c.gameOverWindowWin.transform, HG_TBI_Type.IncreaseReward, 31);
		c.btnReward_x3 = s.reward_x3.gameObject;
		s.btnNext = Button("BtnNext", c.gameOverWindowWin.transform, "BtnNext");
		c.gameOverWindowLose = Obj("LoseWindow", ui, false);
		Button("BtnRetry", c.gameOverWindowLose.transform, "BtnRetry");

		s.shop = Add<HG_Shop>("Shop", ui);
		s.shop.shopContainer = Obj("ShopContainer", s.shop.transform);
		s.shop.shopScrollView = Add<UIScrollView>("ScrollView", s.shop.shopContainer.transform);
		s.shop.shopsInfos = new[] {
			ShopInfo("GlassSkin", s.shop.shopScrollView.transform),
			ShopInfo("ColorDrop", s.shop.shopScrollView.transform),
			ShopInfo("ColorLine", s.shop.shopScrollView.transform),
		};
		s.btnShopTabs = Array.ConvertAll(s.shop.shopsInfos, info => info.tab.GetComponent<UIButton>());
		s.btnCloseShop = Button("BtnClose", s.shop.shopContainer.transform, "CloseShop", s.shop);
		s.btnOpenShop = Button("BtnShop", ui, "BtnOpenShop", s.shop);
	}

	/// <summary>A level prefab: glass marks, the water spawn pointing down, a platform under each
	/// glass and one hint, registered as Resources "HG_Level_n".</summary>
	static void RegisterLevel(int n, Vector3 spawn, Vector3 glassAt, Vector3? glass2At, int drops)
	{
		GameObject go = Prefab("HG_Level_" + n);
		HG_Level level = go.AddComponent<HG_Level>();
		level.countDrops = drops;
		level.waterSpawn = Add<HG_WaterSpawn>("WaterSpawn", go.transform);
		level.waterSpawn.transform.position = spawn;
		level.waterSpawn.transform.rotation = Quaternion.Euler(0f, 0f, 180f);
		Add<SpriteRenderer>("Triangle", level.waterSpawn.transform);
		level.glass = Add<HG_Glass>("Glass", go.transform);
		level.glass.transform.position = glassAt;
		Add<BoxCollider2D>("Platform", go.transform).transform.position = glassAt + Vector3.down * 0.9f;
		if (glass2At != null) {
			level.glass2 = Add<HG_Glass>("Glass2", go.transform);
			level.glass2.transform.position = glass2At.Value;
			Add<BoxCollider2D>("Platform2", go.transform).transform.position = glass2At.Value + Vector3.down * 0.9f;
		}
		GameObject hint = Obj("_hint", go.transform, false);
		Add<SpriteRenderer>("Hint", hint.transform);
		level.hints = new[] { hint };
		Host.RegisterResource("HG_Level_" + n, go);
	}

	/// <summary>A glass 1.2 wide and 1.4 high with three check points low in it, skins and jars for
	/// both types, the border and the impact sound check.</summary>
	static HG_Glass Glass(string name, Transform parent)
	{
		HG_Glass g = Add<HG_Glass>(name, parent);
		g.rb = g.gameObject.AddComponent<Rigidbody2D>();
		g.coll = g.gameObject.AddComponent<CompositeCollider2D>();
		g.spriteRendererJar = Add<SpriteRenderer>("Jar", g.transform);
		g.tweenAlphaJar = g.spriteRendererJar.gameObject.AddComponent<TweenAlpha>();
		g.tweenAlphaJar.from = 0.5f;
		g.tweenAlphaJar.duration = 1f;
		g.tweenAlphaJar.style = UITweener.Style.PingPong;
		g.jars = new[] { new Sprite { name = "jar_basic" }, new Sprite { name = "jar_neon" } };
		g.spriteRendererSkin = Add<SpriteRenderer>("Skin", g.transform);
		g.skins = new[] { new Sprite { name = "skin_0" }, new Sprite { name = "skin_1" } };
		g.checkPoints = new Transform[3];
		Vector2[] points = { new Vector2(-0.3f, -0.5f), new Vector2(0.3f, -0.5f), new Vector2(0f, -0.1f) };
		for (int i = 0; i < 3; i++)
			(g.checkPoints[i] = Obj("CheckPoint_" + i, g.transform).transform).localPosition = points[i];
		g.border = new Vector2(4f, 6f);
		g.gameObject.AddComponent<HG_CheckCollisionForSound>();
		return g;
	}

	static HG_TBI Item(string name, Transform parent, HG_TBI_Type type, int index)
	{
		HG_TBI item = Add<HG_TBI>(name, parent);
		item.type = type;
		item.itemIndex = index;
		item.rewardType = TypeOfReward.Video;
		return item;
	}

	static UIButton Button(string name, Transform parent, string method, MonoBehaviour target = null)
	{
		UIButton b = Add<UIButton>(name, parent);
		EventDelegate.Add(b.onClick, new EventDelegate(target ?? Current.controller, method));
		return b;
	}

	/// <summary>A shop tab, a button that opens its shop, with two items: item 1 is the neon one.</summary>
	static HG_Shop_Info ShopInfo(string name, Transform parent)
	{
		var info = new HG_Shop_Info { name = name, objectShop = Obj("Shop_" + name, parent) };
		info.tab = Add<UI2DSprite>("Tab_" + name, parent).gameObject.AddComponent<Tab>();
		info.tab.spriteOn = new Sprite { name = "tab_on" };
		info.tab.spriteOff = new Sprite { name = "tab_off" };
		EventDelegate.Add(info.tab.gameObject.AddComponent<UIButton>().onClick, new EventDelegate(Current.shop, "OpenShop_" + name));
		info.items = new HG_SelectItem[2];
		for (int i = 0; i < 2; i++) {
			HG_SelectItem item = info.items[i] = Add<HG_SelectItem>("HG_" + name + "_" + i, info.objectShop.transform);
			item.itemType = (HG_SelectItem_Type)Array.IndexOf(new[] { "GlassSkin", "ColorDrop", "ColorLine" }, name);
			item.itemIndex = i;
			item.hg_Controller_Type = (HG_Controller_Type)i;
			item.selectedObj = Obj("Selected", item.transform, false);
		}
		return info;
	}

	/// <summary>The screen point that HG_Draw maps to this world point.</summary>
	public static Vector3 ScreenPoint(Vector2 p)
	{
		return new Vector3(Screen.width * 0.5f + p.x * Screen.height / 10f, Screen.height * 0.5f + p.y * Screen.height / 10f);
	}

	/// <summary>Presses the mouse at the first point, drags through the others in small steps and
	/// releases it, a frame each.</summary>
	public static void DrawLine(params Vector2[] points)
	{
		Host.MouseDown(ScreenPoint(points[0]));
		Host.Step();
		for (int i = 1; i < points.Length; i++) {
			for (int k = 1; k <= 10; k++) {
				Host.MouseMove(ScreenPoint(Vector2.Lerp(points[i - 1], points[i], k / 10f)));
				Host.Step();
			}
		}
		Host.MouseUp();
		Host.Step();
	}

	/// <summary>What physics would do to the poured drops: they fall, slide down the drawn line,
	/// stack from the bottom of a glass they fall into (four a row), or fall away.</summary>
	public void MoveDrops(float dt)
	{
		for (int i = 0; i < water.indexDrop; i++) {
			Transform d = water.drops[i];
			Rigidbody2D rb = d.GetComponent<Rigidbody2D>();
			if (!rb.simulated || settled.ContainsKey(d)) continue;
			Vector2 p = d.position;
			Vector2 v = rb.velocity + new Vector2(0f, -9.81f) * dt;
			Vector2 next = p + v * dt;
			List<Vector2> line = draw.edge.enabled ? draw.curPoints : new List<Vector2>();
			for (int j = 1; j < line.Count; j++) {
				Vector2 a = line[j - 1], b = line[j];
				if (next.x < Mathf.Min(a.x, b.x) || next.x > Mathf.Max(a.x, b.x) || a.x == b.x) continue;
				float y = Mathf.Lerp(a.y, b.y, (next.x - a.x) / (b.x - a.x));
				if (p.y >= y - 0.05f && next.y <= y) {
					Vector2 dir = (a.y > b.y ? b - a : a - b).normalized;
					v = dir * Mathf.Max(Vector2.Dot(v, dir), 1f);
					next = new Vector2(next.x, y + 0.01f);
				}
			}
			rb.velocity = v;
			d.position = next;
			foreach (HG_Glass g in new[] { glass, glass2 }) {
				Vector3 local = g.transform.InverseTransformPoint(next);
				if (!g.isGlassEnabled || Mathf.Abs(local.x) > 0.6f || Mathf.Abs(local.y) > 0.7f) continue;
				int k = 0;
				foreach (HG_Glass o in settled.Values) if (o == g) k++;
				d.position = g.transform.TransformPoint(new Vector3(-0.3f + k % 4 * 0.2f, -0.5f + k / 4 * 0.2f));
				settled[d] = g;
			}
			if (next.y < -8f) settled[d] = null;
		}
	}

	/// <summary>Plays level 1: draws a ramp from under the spawn down towards the glass, lets the
	/// water pour until the round ends, prints the result, then takes the next level.</summary>
	public static void Play()
	{
		HGScene s = Current;
		HG_Controller c = s.controller;
		Host.Step();
		Console.WriteLine("hg: level " + c.currentLevel + " loaded (" + c.level.name + "), glass at " + s.glass.transform.position + ", glass2 enabled " + s.glass2.isGlassEnabled + ", drops " + s.water.maxDrop);

		DrawLine(new Vector2(-2.3f, 1.5f), new Vector2(0.6f, -1.2f));
		Console.WriteLine("hg: line drawn with " + s.draw.curPoints.Count + " points; glass " + s.glass.rb.bodyType + ", pouring " + s.water.isPour + ", water sound " + s.water.soundWater.isPlaying);

		for (float t = 0f; t < 15f && c.isStart; t += 1f / 60f) {
			s.MoveDrops(1f / 60f);
			Host.Step();
		}
		int inGlass = 0;
		foreach (HG_Glass g in s.settled.Values) if (g != null) inGlass++;
		Console.WriteLine("hg: " + s.water.indexDrop + " drops poured, " + inGlass + " in the glass; filled " + s.glass.isGlassFilled);
		Console.WriteLine("hg: win window " + c.gameOverWindowWin.activeSelf + " (" + c.winLabel.text + ", reward " + c.rewardLabel.text + "), lose window " + c.gameOverWindowLose.activeSelf);
		Console.WriteLine("hg: saved level " + PlayerPrefs.GetInt("HG_Controller_CurrentLevel") + ", coins " + PlayerPrefs.GetInt("RewardedVideoController_Coins") + " (label " + HubScene.Current.coinsLabel.text + ")");

		Host.Click(s.btnNext);
		s.settled.Clear();
		Host.Step();
		Console.WriteLine("hg: next: level " + c.currentLevel + " loaded (" + c.level.name + "), glass2 enabled " + s.glass2.isGlassEnabled + ", win window " + c.gameOverWindowWin.activeSelf);
	}
}
