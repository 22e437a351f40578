using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The build's scene list: the hub first (build index 0), then one scene a mini-game, in the order
/// of MiniGameType, as GGGame's sceneNames lists them.
/// </summary>
public static class Scenes
{
	public const string Hub = "Menu";

	public class Game
	{
		public string name, scene;
		public MiniGameType type;
		/// <summary>Builds the game's scene when GGGame loads it.</summary>
		public Action build;
		/// <summary>Plays one level with scripted input and prints what the game shows.</summary>
		public Action play;
	}

	public static readonly Game[] Games = {
		new Game { name = "helix", type = MiniGameType.G1_Helix, scene = "Helix", build = HelixScene.Build, play = HelixScene.Play },
		new Game { name = "slimeroad", type = MiniGameType.G2_SlimeRoad, scene = "SlimeRoad", build = SlimeRoadScene.Build, play = SlimeRoadScene.Play },
		new Game { name = "hg", type = MiniGameType.G3_HG, scene = "HG", build = HGScene.Build, play = HGScene.Play },
		new Game { name = "towerknife", type = MiniGameType.G4_KH, scene = "ToweKnife_game", build = TowerKnifeScene.Build, play = TowerKnifeScene.Play },
		new Game { name = "paintpop", type = MiniGameType.G5_PaintPop, scene = "PaintPop", build = PaintPopScene.Build, play = PaintPopScene.Play },
		new Game { name = "sr", type = MiniGameType.G6_SR, scene = "SR", build = SRScene.Build, play = SRScene.Play },
		new Game { name = "amaze", type = MiniGameType.G7_Amaze, scene = "Amaze", build = AmazeScene.Build, play = AmazeScene.Play },
	};

	public static Game Find(string name) { return Array.Find(Games, g => g.name == name); }

	public static void RegisterAll()
	{
		Host.RegisterScene(Hub, HubScene.Build);
		foreach (Game game in Games) Host.RegisterScene(game.scene, game.build);
		Host.RegisterScene(AmazeScene.LevelEditor, AmazeScene.BuildLevelEditor);
		Host.RegisterScene(LoaderScene.Name, LoaderScene.Build);
	}

	/// <summary>Clears everything left from a run (the ad service fills again), registers the scenes
	/// and loads the hub.</summary>
	public static HubScene StartHub()
	{
		Host.Reset();
		GoogleMobileAds.Api.MobileAds.fill = true;
		GoogleMobileAds.Api.MobileAds.shown.Clear();
		Firebase.Analytics.FirebaseAnalytics.logged.Clear();
		RegisterAll();
		SceneManager.LoadScene(Hub);
		Host.Step();
		return HubScene.Current;
	}
}
